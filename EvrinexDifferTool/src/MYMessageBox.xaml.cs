/*
 * Shows a modal confirm-or-cancel dialog and reports the choice. ShowMessageBox creates the
 * window, fills in the title and the message, and blocks in ShowDialog. It then returns the
 * DialogResult that the confirm or cancel handler set; setting DialogResult is what closes the
 * modal window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static System.Net.Mime.MediaTypeNames;
using Application = System.Windows.Application;

namespace EvrinexDifferTool
{
    /// <summary>
    /// MYMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class MYMessageBox : Window
    {
        #region 构造函数
        /// <summary>
        /// The constructor is private, so the dialog can only be created through ShowMessageBox.
        /// </summary>
        private MYMessageBox() { InitializeComponent(); }
        #endregion

        #region 对外接口
        /// <summary>
        /// 消息窗口
        /// </summary>
        /// <param name="message">消息文本</param>
        /// <param name="title">标题文本</param>
        /// <returns>如果确定则返回True，如果取消则返回False</returns>
        public static bool? ShowMessageBox(string message, string title)
        {
            var mymsg = new MYMessageBox();

            
            mymsg.Title = title;
            mymsg.Message.Text = message;
            // Blocks until the window closes; DialogResult is read afterwards.
            mymsg.ShowDialog();

            return mymsg.DialogResult;
        }

        #endregion

        #region 事件处理
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult on a modal window closes it and ends ShowDialog with that
            // value.
            this.DialogResult = false;
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Canfirm(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// PopUp区域Border上按下鼠标，进行界面拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check; pressing on this
            // border moves the whole window.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #endregion
    }
}
