/*
 * Hands left-button presses and releases on the dock panel to the HMIOKNGViewModel's matching
 * commands, passing the raw mouse event args; when DataContext is any other type, the handlers do
 * nothing.
 */
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.ViewModels.HMI.Tools;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result
{
    /// <summary>
    /// OKNG.xaml 的交互逻辑
    /// </summary>
    public partial class OKNG : UserControl
    {
        /// <summary>
        /// Loads the pass/fail indicator layout defined in the matching XAML.
        /// </summary>
        public OKNG()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Preview events tunnel, so this runs before child elements can handle the press.
        /// </summary>
        private void DockPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as HMIOKNGViewModel)?.PreviewMouseLeftButtonDownCommand.Execute(e);
        }

        /// <summary>
        /// The release goes to a separate command from the press.
        /// </summary>
        private void DockPanel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (DataContext as HMIOKNGViewModel)?.PreviewMouseLeftButtonUpCommand.Execute(e);
        }
    }
}
