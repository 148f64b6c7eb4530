/*
 * Code-behind for a user control that moves keyboard focus into a TextBox when the TextBox loads,
 * and calls Focus on the control itself when the TextBox unloads.
 */
using System.Windows.Controls;
using System.Windows;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ResultDataAnalysis
{
    /// <summary>
    /// ResultDataAnalyseView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultDataAnalyseView : UserControl
    {
        public ResultDataAnalyseView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 文本框加载时获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox { } textBox)
            {
                textBox.Focus();
            }
        }
        private void TextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                // Focus is called on the UserControl itself, not on the TextBox that is unloading.
                Focus();
            }
        }
    }
}
