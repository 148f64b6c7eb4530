/*
 * Code-behind for a control built around a data grid of PLC data rows. On first load it subscribes
 * to the parent window's Closing event so that closing clears the DataContext and cancels any
 * pending grid edit. A mouse-up on the grid selects the row under the pointer and puts the grid
 * into edit mode, except when the view model reports runtime or the click lands on a button or
 * check box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.Device.PLC
{
    /// <summary>
    /// OpcOperationView.xaml 的交互逻辑
    /// </summary>
    public partial class OpcOperationView : UserControl
    {
        /// <summary>
        /// Captured on first load and needed again in ParentWindow_Closing to remove the handler.
        /// </summary>
        private Window _parentWindow;
        public OpcOperationView()
        {
            InitializeComponent();
            this.Loaded += PLCCommonOperationView_Loaded;
            this.Unloaded += PLCCommonOperationView_Unloaded;
        }

        /// <summary>
        /// The handler removes itself at the end, so the window lookup runs only on the first
        /// Loaded event. Removing the Closing handler before adding it keeps it from being
        /// subscribed twice.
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
        /// Only detaches itself; the window's Closing subscription stays until the window closes.
        /// </summary>
        private void PLCCommonOperationView_Unloaded(object sender, RoutedEventArgs e)
        {
            // 取消对卸载事件的订阅
            this.Unloaded -= PLCCommonOperationView_Unloaded;
        }
        public void ParentWindow_Closing(object sender, CancelEventArgs e)
        {
            CleanupResources();

            // 在关闭事件处理器中移除事件订阅，防止内存泄漏
            _parentWindow.Closing -= ParentWindow_Closing;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void CleanupResources()
        {
            // Clearing DataContext drops the bindings to the view model, and CancelEdit discards
            // any uncommitted cell edit.
            this.DataContext = null;
            this.dataGrid.CancelEdit();
        }

        // 在选择单元格时直接进入编辑状态
        private void DataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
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
                var row = Utility.GetParentObject<DataGridRow>(element);
                var plcViewModel = row?.DataContext as PlcDataInfoViewModel;

                if (plcViewModel != null)
                {
                    // The row is found by its view model in Items; -1 means it is not in the list,
                    // and the selection is left unchanged.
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
                // This also covers a hit on an element inside a button's template, through the
                // ButtonBase ancestor check; the row selection above has already happened.
                return;
            }

            // 进入编辑状态
            grid.BeginEdit();
        }

    }
}
