/*
 * Holds one Header/Parameter pair with change notification; ConfigHelper stores the
 * CustomParameters list as entries of this type. Each setter stores the value and raises
 * PropertyChanged only when it differs, so assigning the same string again notifies nothing.
 */
using System.Windows;
using System.Windows.Interop;

namespace ImitateImage
{
    /// <summary>
    /// 衍生自ViewModelBase类
    /// 值变更的时候会自动触发事件
    /// </summary>
    public class CommandViewModel : ViewModelBase
    {
        // 值得注意的是不管是属性还是字段都不自动产生notify事件的
        // 所以自己定义一个字段来保存数据,_header的创建是为了header更容易识别而已
        private string _header = string.Empty;
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                // String comparison is by value, so only a different text counts as a change.
                if (_header != value)
                {
                    _header = value;
                    // Observer Pattern中的 : 数据变化后的通知
                    RaisePropertyChanged("Header");
                }
            }
        }

        // 默认值
        private string _parameter = string.Empty;
        public string Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                if (_parameter != value)
                {
                    _parameter = value;
                    RaisePropertyChanged("Parameter");
                }
            }
        }

        /// <summary>
        /// ImagePath starts with a fixed placeholder text rather than empty, and ConfigHelper
        /// neither reads nor writes it.
        /// </summary>
        private string _imagePath = "文件名";
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    RaisePropertyChanged("ImagePath");
                }
            }
        }
    }
}
