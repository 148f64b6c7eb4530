/*
 * Button control that opens the help-topic dialog through the popup service registered with
 * ServiceManager.
 */
using System.Windows.Controls;
using System.Windows;
using Telerik.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls.HelpTopic
{
    /// <summary>
    /// Interaction logic for HelpTopicButton.xaml
    /// </summary>
    public partial class HelpTopicButton : UserControl
    {
        public HelpTopicButton()
        {
            InitializeComponent();
        }
        private void IconButton_Click(object sender, RoutedEventArgs e)
        {
            // ParentOfType, a Telerik extension, walks up the element tree to the enclosing
            // Window, which is passed to the dialog as its owner.
            Window window = this.ParentOfType<Window>();

            IWindowPopupService windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            windowPopupService.ShowDialogWindow(WindowType.HelpTopic, window);
        }
    }
}
