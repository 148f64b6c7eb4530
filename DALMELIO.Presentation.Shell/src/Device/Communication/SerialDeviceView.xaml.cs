/*
 * Code-behind for the serial device view that keeps an interval text box from staying empty: its
 * text is saved on focus and put back if the box is empty on a key press or on losing focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.Device.Communication
{
    /// <summary>
    /// SerialDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class SerialDeviceView : UserControl
    {
        /// <summary>
        /// Set by TextBox_GetFocus; a single field, so it holds the text of whichever box last
        /// gained focus.
        /// </summary>
        private string _lastInterval;
        public SerialDeviceView()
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

        private void TextBox_GetFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            _lastInterval = textBox.Text;
        }
    }
}
