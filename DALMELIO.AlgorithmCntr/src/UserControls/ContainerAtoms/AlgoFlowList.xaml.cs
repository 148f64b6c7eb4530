/*
 * Code-behind for a list of flows that forwards mouse actions to the AtomAlgoCntrViewModel found
 * in DataContext. A mouse press marks the flow under the pointer as selected, and a double-click
 * asks the view model to edit the selected flow. Right-click is swallowed while the
 * IZalnovioService status is not Stopped. Wheel input is redirected to an outer scroll viewer one
 * line per notch.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using System.Windows.Input;
using System.Windows.Media;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AlgoFlowList.xaml 的交互逻辑
    /// </summary>
    public partial class AlgoFlowList : UserControl
    {
        public AlgoFlowList()
        {
            InitializeComponent();
        }

        private void FlowsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as AtomAlgoCntrViewModel;
            if (vm != null)
            {
                // The selected index is the command parameter. This handler and the press handler
                // do nothing when DataContext is not that view model.
                vm.EditFlowCommand.Execute(this.FlowsList.SelectedIndex);
 
            }
        }

        private void FlowsList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            
            var listBox = sender as ListBox;

            
            Point hitPoint = e.GetPosition(listBox);
            // Walks up from the hit visual to the enclosing ListBoxItem. A press on empty space
            // finds none and leaves SelectedFlowVM unchanged. Running in the preview phase sets it
            // before the list itself handles the press.
            HitTestResult result = VisualTreeHelper.HitTest(listBox, hitPoint);
            if (result != null)
            {
                
                DependencyObject currentObject = result.VisualHit;
                while (currentObject != null && !(currentObject is ListBoxItem))
                {
                    currentObject = VisualTreeHelper.GetParent(currentObject);
                }

                
                var listBoxItem = currentObject as ListBoxItem;
                if (listBoxItem != null)
                {
                    var vm = this.DataContext as AtomAlgoCntrViewModel;
                    if (vm != null)
                    {
                        vm.SelectedFlowVM = listBoxItem.DataContext as AlgoFlowTreeViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// 右键弹起时
        /// </summary>
        private void FlowsList_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
           
            // Any status other than Stopped marks the event handled, keeping right-clicks from
            // reaching the list during a run.
            if(ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Stopped)
            {
                
                e.Handled = true;
            }
            
        }

        // 事件处理程序,用于处理PreviewMouseWheel事件
        private void FlowsList_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 阻止事件的进一步传播
            e.Handled = true;
            // 手动滚动外部ScrollViewer
            if (e.Delta > 0)
            {
                // 向上滚动
                this.outerScrollViewer.LineUp();
            }
            else
            {
                // 向下滚动
                this.outerScrollViewer.LineDown();
            }


        }
    }
}
