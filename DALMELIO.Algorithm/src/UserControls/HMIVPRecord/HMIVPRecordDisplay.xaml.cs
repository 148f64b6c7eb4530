/*
 * Code-behind for a record display control bound to an HMIVPRecordViewModel. A record refresh is
 * requested only when the user picks from the combo box while its drop-down is open, and a
 * double-click asks the view model to maximize. On load, the display is shown only when the HMI
 * service reports runtime. In that case the control also hooks its parent window's Closed event so
 * it can drop its DataContext when that window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Algorithm.ViewModels.HMI.Record;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.UserControls.HMIVPRecord
{
    /// <summary>
    /// record数据
    /// </summary>
    public partial class HMIVPRecordDisplay : UserControl
    {
        #region 公共方法

        public HMIVPRecordDisplay()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// 下拉框是否展开
        /// </summary>
        private bool _isCmbDisplayOpened;

        /// <summary>
        /// 父窗口
        /// </summary>
        private Window _parentWindow;

        /// <summary>
        /// Calls UpdateRecord only for user selections made through the open drop-down, which
        /// avoids refreshing on programmatic changes such as initial binding.
        /// </summary>
        private void CmbDisplay_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_isCmbDisplayOpened)
                return;
            (DataContext as HMIVPRecordViewModel).UpdateRecord();
        }

        private void CmbDisplay_OnDropDownOpened(object sender, EventArgs e)
        {
            _isCmbDisplayOpened = true;
        }

        private void CmbDisplay_OnDropDownClosed(object sender, EventArgs e)
        {
            _isCmbDisplayOpened = false;
        }

        /// <summary>
        /// OnMaximize is called with a null argument, and nothing happens when the DataContext is
        /// not an HMIVPRecordViewModel.
        /// </summary>
        private void VPRecordDisplay_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as HMIVPRecordViewModel;
            vm?.OnMaximize(null);
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree, so the Closed
        /// handler is removed before it is added to keep at most one subscription.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (ServiceManager.Instance.GetService<IHMIService>().IsRuntime)
            {
                recordDisplay.Visibility = Visibility.Visible;
                _parentWindow = FindAncestor<Window>(this);
                if (_parentWindow != null)
                {
                    _parentWindow.Closed -= ParentWindow_Closed;
                    _parentWindow.Closed += ParentWindow_Closed;
                }
            }
            else
            {
                // Outside runtime the record display is collapsed, and no window hook is made.
                recordDisplay.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The handler detaches itself first so the closed window no longer references this
        /// control, then clears the DataContext to let the view model be released.
        /// </summary>
        private void ParentWindow_Closed(object sender, EventArgs e)
        {
            _parentWindow.Closed -= ParentWindow_Closed;
            OnClean();
        }

        /// <summary>
        /// RecordFit界面关闭时释放资源
        /// </summary>
        private void OnClean()
        {
            this.DataContext = null;
        }

        /// <summary>
        /// Walks up the visual tree recursively: it returns the element itself if it is a T, and
        /// null once GetParent reaches the root.
        /// </summary>
        private T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            return element switch
            {
                null => null,
                T correctlyTyped => correctlyTyped,
                _ => FindAncestor<T>(System.Windows.Media.VisualTreeHelper.GetParent(element))
            };
        }
    }
}
