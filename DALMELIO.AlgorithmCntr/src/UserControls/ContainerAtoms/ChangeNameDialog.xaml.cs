/*
 * Modal rename dialog. The constructor fills the text box and window title, and on load the text
 * is focused and fully selected so typing replaces it. The button or Enter copies the text into
 * InputText and sets DialogResult true. If the dialog is closed any other way, InputText keeps the
 * value passed in.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// ChangeNameDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeNameDialog : UiServiceAwareWindow
    {
        public string InputText { get; set; }
        public ChangeNameDialog(string title, string inputText)
        {
            InitializeComponent();

            InputText = inputText;
            NameEditTextbox.Text = InputText;
            Title = title;
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            InputText = NameEditTextbox.Text;
            DialogResult = true;
        }

        private void UiServiceAwareWindow_Loaded(object sender, RoutedEventArgs e)
        {
            NameEditTextbox.Focus();
            NameEditTextbox.SelectAll();
        }

        private void NameEditTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Button_Click(null, null);
            }
        }

        private void UiServiceAwareWindow_Loaded_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
