/*
 * Code-behind for a message view whose data context is a MessageBoxViewModel; its click handler
 * copies that model's Info text to the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// Interaction logic for DialogConfirmMessageInnerContent.xaml
    /// </summary>
    public partial class DialogConfirmMessageInnerContent : UserControl
    {
        public DialogConfirmMessageInnerContent()
        {
            InitializeComponent();
        }

        private void CopyInfo_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the cast or the clipboard call is caught and ignored, so the
            // click never surfaces an error.
            try
            {
                MessageBoxViewModel msg = this.DataContext as MessageBoxViewModel;
                if (msg != null)
                {
                    string info = msg.Info;
                    // Null or empty text is skipped, so the clipboard keeps its previous contents.
                    if (info != null && info.Length > 0)
                    {
                        Clipboard.SetText(msg.Info);
                    }
                }
            }
            catch
            {

            }
        }
    }
}
