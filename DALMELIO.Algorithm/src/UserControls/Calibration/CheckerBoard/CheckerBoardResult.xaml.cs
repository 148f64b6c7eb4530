/*
 * Keeps the calibration point grid scrolled to the view model's selected point whenever the grid
 * selection changes.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Calibration.CheckerBoard;

namespace DALMELIO.Algorithm.UserControls.Calibration.CheckerBoard
{
    /// <summary>
    /// CheckerBoardResult.xaml 的交互逻辑
    /// </summary>
    public partial class CheckerBoardResult : UserControl
    {
        public CheckerBoardResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is AtomCheckerBoardResultPageViewModel vm)
            {
                //  用ScrollIntoView自动滚动datagrid到当前选中item行
                var index = vm.CalibPoints.IndexOf(vm.SelectedCalibPoint);
                // IndexOf gives -1 when the selected point is not in CalibPoints, and then no
                // scrolling happens. Otherwise the same index is read from the grid's Items, which
                // relies on the grid listing CalibPoints in the same order.
                if (index >= 0)
                {
                    this.dg.ScrollIntoView(this.dg.Items.GetItemAt(index));
                }
            }
        }
    }
}
