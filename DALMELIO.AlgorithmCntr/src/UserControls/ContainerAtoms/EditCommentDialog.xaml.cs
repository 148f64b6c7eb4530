/*
 * Modal dialog for editing a comment; unlike the rename dialog, it shows the title as placeholder
 * text in the box. The box is focused and fully selected when it loads, and Enter or the button
 * copies its text into InputText and sets DialogResult true. Closing it any other way leaves
 * InputText at the value given.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.Controls;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// EditCommentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EditCommentDialog : UiServiceAwareWindow
    {
        public string InputText { get; set; }
        public EditCommentDialog(string title, string inputText)
        {
            InitializeComponent();

            InputText = inputText;
            CommentEditTextBox.Text = InputText;
            DALMELIO.Presentation.Controls.Primitives.ControlHelper.SetPlaceholderText(CommentEditTextBox, title);
        }

        private void CommentEditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Button_Click(null, null);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            InputText = CommentEditTextBox.Text;
            DialogResult = true;
        }

        private void CommentEditTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            CommentEditTextBox.Focus();
            CommentEditTextBox.SelectAll();
        }
    }
}
