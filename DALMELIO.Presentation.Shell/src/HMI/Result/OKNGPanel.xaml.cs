/*
 * Code-behind for the OK/NG panel; it passes clear-button presses and releases to the panel view
 * model's commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result
{
    /// <summary>
    /// OKNGPanel.xaml 的交互逻辑
    /// </summary>
    public partial class OKNGPanel : UserControl
    {
        public OKNGPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The button's tag names the counts its hold clears.
        /// </summary>
        private void ClearButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press sends the button, the event args and the button's Tag; a release sends only
            // the event args. Both do nothing when DataContext is not an HMIOKNGPanelViewModel.
            var button = (FrameworkElement)sender;
            (DataContext as HMIOKNGPanelViewModel)?.PreviewMouseLeftButtonDownCommand.Execute(new CommandParameterArgs(button, e, button.Tag));
        }

        private void ClearButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as HMIOKNGPanelViewModel)?.PreviewMouseLeftButtonUpCommand.Execute(e);
        }
    }
}
