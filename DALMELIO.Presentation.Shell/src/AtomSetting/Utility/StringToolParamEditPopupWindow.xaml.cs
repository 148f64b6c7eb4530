/*
 * A dialog window whose OK and Cancel buttons set the public status field and then DialogResult.
 */
using DALMELIO.Presentation.Controls.Primitives;
using System.Windows;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// StringToolParamEditPopupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StringToolParamEditPopupWindow : UiServiceAwareWindow
    {
        /// <summary>
        /// This is true after OK and false after Cancel. It stays null if the window closes any
        /// other way.
        /// </summary>
        public bool? status = null;
        public StringToolParamEditPopupWindow()
        {
            InitializeComponent();
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            status = true;
            // Setting DialogResult closes a window that was opened with ShowDialog, and ShowDialog
            // then returns this value.
            this.DialogResult = true;
        }

        private void Button_Click_Cancle(object sender, RoutedEventArgs e)
        {
            status = false;
            this.DialogResult = false;
        }
    }
}
