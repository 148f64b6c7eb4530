/*
 * Shows a message window with a caller-given title and text, and picks its buttons from a plain
 * string. Each button handler stores its result in the public MyDialogResult field and then closes
 * the window. A caller reads that field once the window has closed.
 */
using System.Windows;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    public partial class HMIAdvanceCommonAtomEditorMessagebox : UiServiceAwareWindow
    {
        /// <summary>
        /// Stays Cancel when the window is closed without a button handler running, for example
        /// from the title bar.
        /// </summary>
        public MessageBoxResult MyDialogResult = MessageBoxResult.Cancel;

        public HMIAdvanceCommonAtomEditorMessagebox(string title, string content, string buttonEnum)
        {
            InitializeComponent();
            this.Title = title;
            ContentTB.Text = content;

            // Only the exact, case-sensitive strings "OK" and "YesNo" are matched; any other
            // value, such as "ok" or null, hides none of the three named buttons.
            if (buttonEnum == "OK")
            {
                Button_Yes.Visibility = Visibility.Collapsed;
                Button_No.Visibility = Visibility.Collapsed;
            }
            else if (buttonEnum == "YesNo")
            {
                Button_OK.Visibility = Visibility.Collapsed;
            }
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            MyDialogResult = MessageBoxResult.OK;
            Close();
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            MyDialogResult = MessageBoxResult.Yes;
            Close();
        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            MyDialogResult = MessageBoxResult.No;
            Close();
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            MyDialogResult = MessageBoxResult.Cancel;
            Close();
        }
    }
}
