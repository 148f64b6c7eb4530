/*
 * Code-behind for the TCP stream view; a text box's text is remembered when it gains focus and
 * restored whenever the box is found empty on a key press or on losing focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Communication
{
    /// <summary>
    /// TcpStreamView.xaml 的交互逻辑
    /// </summary>
    public partial class TcpStreamView : UserControl
    {
        private string _lastInterval;
        public TcpStreamView()
        {
            InitializeComponent();
        }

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

        /// <summary>
        /// The other two handlers restore whatever this last stored, so it must run before they
        /// find the box empty.
        /// </summary>
        private void TextBox_GetFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            _lastInterval = textBox.Text;
        }
    }
}
