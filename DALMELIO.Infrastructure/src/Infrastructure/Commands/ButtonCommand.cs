/*
 * Extends the command base with an icon and a show-text flag that views can bind to. Each setter
 * returns early when the new value matches the stored one; otherwise it stores the value and
 * raises a property-changed notification, so assigning the same value again causes no update.
 */
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.Enums;


namespace DALMELIO.Infrastructure.Commands
{
    public class ButtonCommand : CommandBase, IIconHost
    {
        private bool _isShowText;
        /// <summary>
        /// Starts as the template icon. This initial value is stored as given, while values
        /// assigned through Icon first go through the icon repository.
        /// </summary>
        private object _icon = IconEnum.IconTemplate;

        /// <summary>
        /// Cmdbase初始化时 必须含有执行和命令谓词
        /// </summary>
        /// <param name="id"></param>
        /// <param name="executeMethod"></param>
        /// <param name="postExecuteMethod"></param>
        /// <param name="canExecuteMethod"></param>
        /// <param name="description"></param>
        public ButtonCommand(string id, Action<object> executeMethod, Action<object> postExecuteMethod = null, Func<object, bool> canExecuteMethod = null, string description = null)
            : base(id, executeMethod, postExecuteMethod, canExecuteMethod, description)
        {
        }

        public ButtonCommand(string id, string description = null)
            : base(id, description)
        {
        }

        /// <summary>
        /// A command with a can-execute predicate and no post-execute step.
        /// </summary>
        public ButtonCommand(string id, Action<object> executeMethod, Func<object, bool> onCanExecute)
            : base(id, executeMethod, null, onCanExecute)
        {
        }

        public object Icon
        {
            get { return _icon; }
            set
            {
                if (_icon == value)
                    return;

                // Stores the repository's result for the value rather than the raw value, so the
                // getter returns the resolved icon.
                _icon = IconRepository.GetIcon(value);
                RaisePropertyChanged("Icon");
            }
        }

        public bool IsShowText
        {
            get { return _isShowText; }
            set
            {
                if (_isShowText == value)
                    return;
                _isShowText = value;
                RaisePropertyChanged("IsShowText");
            }
        }
    }
}
