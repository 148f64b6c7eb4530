/*
 * Code-behind for the step view. RaiseWhellEvent stops an inner control from consuming the mouse
 * wheel and re-raises the wheel event on the sender's logical parent, so the enclosing container
 * scrolls instead. DataGrid_MouseLeftButtonDown clears a grid's SelectedItem when the press lands
 * on neither a column header nor a row, so a bound selection can be emptied by clicking blank
 * space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtomStep_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtomStep_View : UserControl
    {
        public InnerAtomStep_View()
        {
            InitializeComponent();
        }
        public void RaiseWhellEvent(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the original event handled stops the inner control from scrolling
                // itself; the copy carries the same device, timestamp and delta.
                e.Handled = true;
                MouseWheelEventArgs wheelEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                wheelEvent.RoutedEvent = UIElement.MouseWheelEvent;
                // The copy's source is set to the control that received the wheel, not to the
                // element that was under the cursor.
                wheelEvent.Source = sender;

                // The logical Parent is used here, not the visual parent; when it is missing or is
                // not a UIElement, the wheel input is dropped.
                UIElement parent2 = ((Control)sender).Parent as UIElement;
                if (parent2 != null)
                {
                    parent2.RaiseEvent(wheelEvent);
                }
            }
        }

        /// <summary>
        /// 解决VM绑定了DataGrid的SelectedItem,此列表没有选中对象的情况下
        /// 当选中另一个列表的数据时，当前列表不能同步清空选中状态的问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                // Presses on a header are left alone, so sorting or resizing a column keeps the
                // current selection.
                if (!(e.OriginalSource is DataGridColumnHeader))
                {
                    if (!(e.OriginalSource is DataGridRow))
                    {
                        // 执行此行代码，由于该DataGrid在选中对象时绑定了SeledItem(MVVM)
                        // 当执行此行代码后，SeledItem不为空，此事件将不被触发
                        // 没有选中对象时，当光标滚动到空数据时，此事件执行清空操作
                        dataGrid.SelectedItem = null;
                        return;
                    }
                }
            }
        }
    }
}
