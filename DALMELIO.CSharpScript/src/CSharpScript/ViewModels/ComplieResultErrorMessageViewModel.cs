/*
 * Bindable holder for one compile result message: a severity that defaults to Error, the message
 * text and a line number stored as a string. Each setter raises PropertyChanged whenever it is
 * called, even if the value is the same.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.Controls.CustomControls.Enums;

namespace DALMELIO.CSharpScript.ViewModels
{
    /// <summary>
    /// コンパイル時エラーメッセージを扱うコントロールのモデル
    /// </summary>
    public class ComplieResultErrorMessageViewModel : ViewModel
    {
        /// <summary>
        /// エラーレベル
        /// </summary>
        public InfoBarSeverity Severity
        {
            get { return _severity; }
            set
            {
                // The field initializer sets Error, so this setter is needed only for other
                // severities.
                _severity = value;
                RaisePropertyChanged("Severity");
            }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        /// <summary>
        /// 行番号
        /// </summary>
        public string LineRowNumber
        {
            get { return _lineRowNumber; }
            set
            {
                // The value is stored as text, as given, with no parsing or range check.
                _lineRowNumber = value;
                RaisePropertyChanged("LineRowNumber");
            }
        }

        // コンパイル時の実行結果エラーレベル
        private InfoBarSeverity _severity = InfoBarSeverity.Error;
        private string _message;
        private string _lineRowNumber;

        /// <summary>
        /// The constructor does nothing, so Message and LineRowNumber stay null until they are set.
        /// </summary>
        public ComplieResultErrorMessageViewModel()
        {
        }
    }
}
