using System;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.View
{
    /// <summary>
    /// Shows the help page of a topic (the address the help topic service gives for it); no address
    /// leaves the page blank.
    /// </summary>
    public partial class UserHelp : UserControl
    {
        public UserHelp()
        {
            InitializeComponent();
        }

        public void SetUri(string uri)
        {
            browser.Source = string.IsNullOrEmpty(uri) ? null : new Uri(uri, UriKind.RelativeOrAbsolute);
        }
    }
}
