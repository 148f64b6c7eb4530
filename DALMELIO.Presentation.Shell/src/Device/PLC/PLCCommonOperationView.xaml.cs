/*
 * Manages a PLC data editing control with three data grids inside a tab control. On first load it
 * finds the hosting window and subscribes to its Closing event. On close it clears the
 * DataContext, cancels any pending edit in each grid, then detaches. A mouse-up handler shared by
 * the grids selects the clicked row and starts editing unless runtime mode is on or a button was
 * clicked. A visibility handler keeps the tab selection off a tab that has just been hidden.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.Device.PLC
{
    /// <summary>
    /// PLC运行时角色操作数据的用户控件
    /// </summary>
    public partial class PLCCommonOperationView : UserControl
    {
        /// <summary>
        /// Assigned in the Loaded handler; Closing is only subscribed when this is non-null, so the
        /// Closing handler always has a window to detach from.
        /// </summary>
        private Window _parentWindow;
        /// <summary>
        /// Same lifetime handling as the OPC view, with three grids to cancel on close.
        /// </summary>
        public PLCCommonOperationView()
        {
            InitializeComponent();
            this.Loaded += PLCCommonOperationView_Loaded;
            this.Unloaded += PLCCommonOperationView_Unloaded;
        }
        /// <summary>
        /// Removing Closing before adding it keeps at most one subscription on the window, even if
        /// this handler runs more than once.
        /// </summary>
        private void PLCCommonOperationView_Loaded(object sender, RoutedEventArgs e)
        {
            // 查找最近的父窗口
            _parentWindow = Window.GetWindow(this);

            // 如果父窗口对象存在，表示此控件拥有窗口作为父级
            if (_parentWindow is not null)
            {
                // 在关闭事件处理器中移除事件订阅，防止内存泄漏
                _parentWindow.Closing -= ParentWindow_Closing;

                // 订阅父窗口的关闭事件
                _parentWindow.Closing += ParentWindow_Closing;
            }

            // 取消订阅加载事件
            Loaded -= PLCCommonOperationView_Loaded;
        }
        /// <summary>
        /// The window's Closing subscription is left in place, so cleanup still runs when the
        /// window closes after this control has been unloaded.
        /// </summary>
        private void PLCCommonOperationView_Unloaded(object sender, RoutedEventArgs e)
        {
            // 取消对卸载事件的订阅
            this.Unloaded -= PLCCommonOperationView_Unloaded;
        }
        public void ParentWindow_Closing(object sender, CancelEventArgs e)
        {
            // Cleanup comes before detaching from the window.
            CleanupResources();

            // 在关闭事件处理器中移除事件订阅，防止内存泄漏
            _parentWindow.Closing -= ParentWindow_Closing;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void CleanupResources()
        {
            this.DataContext = null;
            this.dataGrid.CancelEdit();
            // Each grid may hold its own pending edit, so all three are cancelled.
            this.dataGridReadOnly.CancelEdit();
            this.dataGridWriteOnly.CancelEdit();
        }

        /// <summary>
        /// When the selected tab becomes hidden, selection falls back to the first tab so the
        /// control never shows an invisible page.
        /// </summary>
        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Example: tabs A, B and C with B selected (index 1); when B becomes hidden, IndexOf
            // gives 1, which matches, so selection moves to A. Hiding an unselected tab changes
            // nothing.
            TabItem tabItem = sender as TabItem;
            if (tabItem is not null && !tabItem.IsVisible)
            {
                int index = tabControl.Items.IndexOf(tabItem);
                if (tabControl.SelectedIndex == index)
                {
                    tabControl.SelectedIndex = 0;
                }
            }
        }

        // 在选择单元格时直接进入编辑状态
        private void DataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the sender rather than a named grid, so the same handler serves whichever grid
            // raised the event.
            DataGrid grid = sender as DataGrid;
            PlcViewModeBase plcViewModeBase = this.DataContext as PlcViewModeBase;
            if (grid == null || plcViewModeBase == null)
            {
                return;
            }

            //运行状态仍可选中行，但只能展示数值，不能修改
            if (plcViewModeBase.IsRuntime)
            {
                return;
            }

            // 先通过鼠标选中行
            if (e.OriginalSource is FrameworkElement element)
            {
                // A click outside any row, or on a row not bound to a PlcDataInfoViewModel, leaves
                // the current selection unchanged.
                var row = Utility.GetParentObject<DataGridRow>(element);
                var plcViewModel = row?.DataContext as PlcDataInfoViewModel;

                if (plcViewModel != null)
                {
                    // IndexOf returns -1 when the item is not in this grid's Items, and selection
                    // is then left as it was.
                    int rowIndex = grid.Items.IndexOf(plcViewModel);
                    if (rowIndex != -1)
                    {
                        grid.SelectedIndex = rowIndex;
                    }
                }
            }

            // 如果点击的是控制按钮，不进入编辑状态
            if (e.OriginalSource is DALMELIO.Presentation.Controls.CustomControls.IconButton
                || e.OriginalSource is CheckBox
                || e.OriginalSource is System.Windows.Controls.Primitives.ButtonBase
                || e.OriginalSource is FrameworkElement hit && Utility.GetParentObject<System.Windows.Controls.Primitives.ButtonBase>(hit) != null)
            {
                // A click on a button or checkbox, or on anything inside a ButtonBase, keeps its
                // own action and opens no editor. The row has already been selected above.
                return;
            }

            // 进入编辑状态
            grid.BeginEdit();
        }


    }
}
