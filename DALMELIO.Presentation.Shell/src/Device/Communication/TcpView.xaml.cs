/*
 * Code-behind for the TCP view that refuses an empty interval box by restoring the text it held
 * when it last gained focus, checked on each key press and on focus loss.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Communication
{
    /// <summary>
    /// TcpView.xaml 的交互逻辑
    /// </summary>
    public partial class TcpView : UserControl
    {
        private string _lastInterval;

        public TcpView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a fully empty box is restored; whitespace or partial text is kept as typed.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox.Text == string.Empty)
                textBox.Text = _lastInterval;

        }

        private void TexBox_KeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox.Text == string.Empty)
                textBox.Text = _lastInterval;
        }

        private void TextBox_GetFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            _lastInterval = textBox.Text;
        }
    }
}
