using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.MessageBoxViewModels
{
    /// <summary>
    /// 对语言功能进行扩展的消息提示框
    /// </summary>
    public class MessageBoxExViewModel : MessageBoxViewModel
    {
        #region Fields

        /// <summary>
        /// xaml界面
        /// </summary>
        private readonly IPopUiViewModel _customizedResult;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxExViewModel" /> class.
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="info">信息</param>
        /// <param name="buttonType">按钮</param>
        /// <param name="window">窗口</param>
        /// <param name="option">选项</param>
        /// <param name="customizedResult">自定义结果</param>
        public MessageBoxExViewModel(string title, string info, MessageBoxButtonEnum buttonType, IDialogWindow window, MessageBoxOption option, IPopUiViewModel customizedResult = null)
            : base(title, info, buttonType, window, option)
        {
            _customizedResult = customizedResult;
        }

        #endregion Construction

        /// <summary>
        /// 重写界面OK的执行方法
        /// </summary>
        /// <param name="e">执行参数</param>
        protected override void OnOkCommandExecute(object e)
        {
            // With a custom popup attached, OK closes the box only once that popup reports
            // Confirmed; otherwise the click is ignored and the box stays open.
            if (_customizedResult == null || _customizedResult.Result == PopUiResult.Confirmed)
            {
                base.OnOkCommandExecute(e);
            }
        }
    }
}
