/*
 * Moves the selected item's setting grid between its inline container and a popup window. On load,
 * the control subscribes to the view model's ShowSettingOnDialogExecuted event and unsubscribes on
 * unload. The first request builds the window and reparents the grid into it through a
 * ScrollViewer; later requests only activate that window. Closing the window returns the grid to
 * the container. Two radio buttons set the selected item's BindingToBoolResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.AtomSetting;


namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex
{
    /// <summary>
    /// LabelGraphics.xaml 的交互逻辑
    /// </summary>
    public partial class LabelGraphics : UserControl
    {
        /// <summary>
        /// Non-null exactly while the popup is open, so it doubles as the "already showing" flag.
        /// </summary>
        private DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow PopupWindow = null;

        /// <summary>
        /// Holds the grid while it lives in the popup so the close handler can put it back.
        /// </summary>
        private Grid SettingContentGrid;

        private ScrollViewer scrollViewer;
        public LabelGraphics()
        {
            InitializeComponent();
        }
        private void Vm_ShowSettingOnDialogExecuted(object sender, EventArgs e)
        {
            try
            {
                if (PopupWindow is null)
                {
                    PopupWindow = new DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow();
                    // The owner is set only if the popup service is registered; otherwise the
                    // window is shown without it.
                    DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IWindowPopupService>()?.SetOwner(DALMELIO.Models.Base.Specific.Enums.WindowType.WPD2, PopupWindow);
                    PopupWindow.Width = 480;
                    PopupWindow.Height = 700;
                    PopupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    PopupWindow.Style = PopupWindow.FindResource("DefaultWindowStyle") as Style;
                    DALMELIO.Presentation.Controls.CustomControls.WindowAssist.SetMinimizeButtonVisibility(PopupWindow, Visibility.Collapsed);
                    DALMELIO.Presentation.Controls.CustomControls.WindowAssist.SetMaximizeButtonVisibility(PopupWindow, Visibility.Collapsed);
                    // A WPF element can have only one parent, so the container is cleared before
                    // the grid becomes ScrollViewer content.
                    this.SelectedItemContainer.Children.Clear();
                    this.SettingContentGrid = this.SelectedItemGrid;
                    scrollViewer = new ScrollViewer();
                    scrollViewer.Content = this.SettingContentGrid;
                    PopupWindow.Content = scrollViewer;
                    // The detached grid keeps binding to the same view model through the window's
                    // DataContext.
                    PopupWindow.DataContext = this.DataContext;
                    PopupWindow.Closing += PopupWindow_Closing;
                    PopupWindow.Show();
                }
                else
                {
                    // A repeated request brings the existing window forward instead of opening a
                    // second one.
                    PopupWindow.Activate();
                }
            }
            catch (Exception ex)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.CC,
                 typeof(LabelGraphics).Name,
                 "0x00411250",
                 ex.ToString());
            }
        }

        private void PopupWindow_Closing(object sender, EventArgs e)
        {
            try
            {
                (sender as DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow).Closing -= PopupWindow_Closing;
                var window = sender as DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow;
                // Both the ScrollViewer and the window let go of their content so the grid has no
                // parent before it is added back; adding an element that still has a parent
                // throws.
                this.scrollViewer.Content = null;
                window.Content = null;
                // Clearing the field lets the next request build a fresh window.
                PopupWindow = null;
                this.SelectedItemContainer.Children.Add(this.SettingContentGrid);
            }
            catch (Exception ex)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.CC,
                 typeof(LabelGraphics).Name,
                 "0x00411251",
                 ex.ToString());
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Focus();
        }

        private void radioButtonFixed_Click(object sender, RoutedEventArgs e)
        {
            // Fixed mode stores false; nothing happens when no item is selected.
            if (this.DataContext is AtomSettingLabelGraphicsViewModel vm && vm.SelectedItem != null)
            {
                vm.SelectedItem.BindingToBoolResult = false;
            }
        }

        private void radioButtonDynamic_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AtomSettingLabelGraphicsViewModel vm && vm.SelectedItem != null)
            {
                // Dynamic mode stores true; nothing happens when no item is selected.
                vm.SelectedItem.BindingToBoolResult = true;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AtomSettingLabelGraphicsViewModel vm)
            {
                vm.ShowSettingOnDialogExecuted -= Vm_ShowSettingOnDialogExecuted;
                if (PopupWindow != null)
                {
                    // Closing here runs PopupWindow_Closing, which returns the grid to the inline
                    // container.
                    PopupWindow.Close();
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AtomSettingLabelGraphicsViewModel vm)
            {
                // Removing before adding keeps repeated Loaded events from attaching the handler
                // twice.
                vm.ShowSettingOnDialogExecuted -= Vm_ShowSettingOnDialogExecuted;
                vm.ShowSettingOnDialogExecuted += Vm_ShowSettingOnDialogExecuted;
            }
        }
    }
}
