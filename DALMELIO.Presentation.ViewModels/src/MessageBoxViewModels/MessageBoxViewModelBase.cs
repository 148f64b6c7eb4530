/*
 * Holds the title and message text shared by message box view models. Every assignment raises a
 * property change notification, even when the value is unchanged, so the bound view refreshes each
 * time.
 */
using System.Windows;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.MessageBoxViewModels
{
    /// <summary>
    /// 消息弹出框基础模型
    /// </summary>
    public class MessageBoxViewModelBase : ViewModel
    {
        #region Fields

        /// <summary>
        /// 信息
        /// </summary>
        private string _info;

        /// <summary>
        /// 标题
        /// </summary>
        private string _title;

        #endregion Fields

        #region Properties

        /// <summary>
        /// 信息
        /// </summary>
        public string Info
        {
            get { return _info; }
            set
            {
                _info = value;
                this.RaisePropertyChanged(() => Info);
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged(() => Title);
            }
        }

        #endregion Properties
    }
}
