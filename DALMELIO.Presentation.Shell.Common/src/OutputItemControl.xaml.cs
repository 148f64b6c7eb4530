/*
 * A user control whose name text box commits a rename to its OutputItemControlViewModel
 * DataContext when Enter is pressed or focus is lost. Text equal to the current name is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// OutputItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class OutputItemControl : UserControl
    {
        public OutputItemControl()
        {
            InitializeComponent();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Rename(sender as TextBox);
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.Rename(sender as TextBox);
            }
        }

        private void Rename(TextBox textBox)
        {
           // The DataContext must be an OutputItemControlViewModel. Any other DataContext makes
           // viewModel null, and the next line throws.
           var viewModel = (this.DataContext as OutputItemControlViewModel);
            string oldName = viewModel.Name;
            string newName = textBox.Text;
            // String == is an ordinal comparison, so a case-only change such as "a" to "A" still
            // renames.
            if (oldName == newName)
            {
                return;
            }
            viewModel.Rename(textBox.Text);
        }
    }
}
