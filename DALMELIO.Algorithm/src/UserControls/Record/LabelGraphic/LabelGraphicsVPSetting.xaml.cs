/*
 * Moves a settings grid out of this control into a separate window when the view model raises
 * ShowSettingOnDialogExecuted, and puts the grid back when that window closes. Loaded subscribes
 * to that event and Unloaded unsubscribes and closes any open window, whose Closing handler
 * returns the grid. The PopupWindow field is the shared state: while it is non-null, a repeated
 * request only activates the open window. The two radio button handlers set BindingToBoolResult on
 * the view model's selected item.
 */
using System;
using DALMELIO.Algorithm.ViewModels.Record.LabelGraphic;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.Controls.Primitives;


namespace DALMELIO.Algorithm.UserControls.Record.LabelGraphic
{
    /// <summary>
    /// LabelGraphicsVPSetting.xaml 的互動邏輯
    /// </summary>
    public partial class LabelGraphicsVPSetting : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Non-null only while the popup is open; cleared when it closes so the next request builds
        /// a new window.
        /// </summary>
        private UiServiceAwareWindow PopupWindow;
        /// <summary>
        /// Keeps the grid taken from SelectedItemContainer so it can be added back there after the
        /// window closes.
        /// </summary>
        private System.Windows.Controls.Grid SettingContentGrid = null;
        private System.Windows.Controls.ScrollViewer scrollViewer;
        public LabelGraphicsVPSetting()
        {
            InitializeComponent();
        }

        void Vm_ShowSettingOnDialogExecuted(object sender, EventArgs e)
        {
            try
            {
                if (this.PopupWindow == null)
                {
                    this.PopupWindow = new UiServiceAwareWindow();
                    // The owner is set only if the popup service is registered; otherwise the
                    // null-conditional call skips it.
                    ServiceManager.Instance.GetService<IWindowPopupService>()?.SetOwner(WindowType.ModalDialog, this.PopupWindow);
                    this.PopupWindow.Width = 480;
                    this.PopupWindow.Height = 700;
                    WindowAssist.SetMinimizeButtonVisibility(this.PopupWindow, System.Windows.Visibility.Collapsed);
                    WindowAssist.SetMaximizeButtonVisibility(this.PopupWindow, System.Windows.Visibility.Collapsed);
                    this.PopupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                    this.PopupWindow.Style = this.PopupWindow.FindResource("DefaultWindowStyle") as System.Windows.Style;
                    // The container is cleared before the grid is reparented, because a WPF
                    // element can have only one logical parent and would be rejected as
                    // ScrollViewer content while still in the container.
                    SelectedItemContainer.Children.Clear();
                    SettingContentGrid = SelectedItemGrid;
                    scrollViewer = new System.Windows.Controls.ScrollViewer();
                    scrollViewer.Content = SettingContentGrid;
                    this.PopupWindow.Content = scrollViewer;
                    // Sharing the DataContext lets bindings in the moved grid keep resolving
                    // against the same view model.
                    this.PopupWindow.DataContext = this.DataContext;
                    this.PopupWindow.Closing += PopupWindow_Closing;
                    // Show does not block, so this method returns while the window stays open.
                    this.PopupWindow.Show();
                }
                else
                {
                    this.PopupWindow.Activate();
                }
            }
            catch (Exception ex)
            {
            }
        }
        void PopupWindow_Closing(object sender, EventArgs e)
        {
            try
            {
                (sender as UiServiceAwareWindow).Closing -= PopupWindow_Closing;
                UiServiceAwareWindow window = sender as UiServiceAwareWindow;
                // The grid is detached from the scroll viewer, and the scroll viewer from the
                // window, so the grid has no parent when it is added back below.
                scrollViewer.Content = null;
                window.Content = null;
                // Clearing the field makes the next request create a new window instead of
                // activating a closed one.
                this.PopupWindow = null;
                SelectedItemContainer.Children.Add(SettingContentGrid);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves keyboard focus into the text box as soon as it loads.
        /// </summary>
        private void TextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).Focus();
        }

        /// <summary>
        /// Fixed sets BindingToBoolResult to false; Dynamic below sets it to true. Nothing changes
        /// if the DataContext is another type or no item is selected.
        /// </summary>
        private void radioButtonFixed_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var itemSetting = (this.DataContext as AtomLabelGraphicsVPSettingViewModel);
            if (itemSetting != null)
            {
                if (itemSetting.SelectedItem != null)
                {
                    itemSetting.SelectedItem.BindingToBoolResult = false;
                }
            }
        }

        private void radioButtonDynamic_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var itemSetting = (this.DataContext as AtomLabelGraphicsVPSettingViewModel);
            if (itemSetting != null)
            {
                if (itemSetting.SelectedItem != null)
                {
                    itemSetting.SelectedItem.BindingToBoolResult = true;
                }
            }
        }

        private void UserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var itemSetting = (this.DataContext as AtomLabelGraphicsVPSettingViewModel);
            if (itemSetting != null)
            {
                // Closing the window raises Closing, which puts the grid back in the container and
                // clears PopupWindow.
                itemSetting.ShowSettingOnDialogExecuted -= Vm_ShowSettingOnDialogExecuted;
                if (this.PopupWindow != null)
                    this.PopupWindow.Close();
            }
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var itemSetting = (this.DataContext as AtomLabelGraphicsVPSettingViewModel);
            if (itemSetting != null)
            {
                // Removing before adding keeps a single subscription when Loaded fires more than
                // once; removing a handler that is not attached has no effect.
                itemSetting.ShowSettingOnDialogExecuted -= Vm_ShowSettingOnDialogExecuted;
                itemSetting.ShowSettingOnDialogExecuted += Vm_ShowSettingOnDialogExecuted;
            }
        }
    }
}
