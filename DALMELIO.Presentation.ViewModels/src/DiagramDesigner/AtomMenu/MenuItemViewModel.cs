/*
 * Represents one menu entry that can hold nested entries and carries a command, icon, key gesture
 * text and checked state. It also acts as an ICommand itself: Execute and CanExecute forward to
 * the wrapped Command, so the entry can be bound directly as a command. SubItems holds the
 * children, and MutuallyExclusiveCheck applies group-based checking among them. Clear and OnClean
 * tear the tree down through each child's Clean.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu
{
    public class MenuItemViewModel : MenuItemViewModelBase, IIconHost, ICommand
    {
        #region 构造函数

        /// <summary>
        /// 初始化<see cref="MenuItemViewModel"/>类型
        /// </summary>
        public MenuItemViewModel()
        {
            // SubItems is get-only and created only here, so the other constructors chain to this
            // one to avoid a null collection.
            this.SubItems = new ObservableCollection<MenuItemViewModelBase>();
        }

        /// <summary>
        /// 初始化<see cref="MenuItemViewModel"/>类型
        /// </summary>
        /// <param name="command">命令</param>
        public MenuItemViewModel(ICommand command) : this()
        {
            this.Command = command;
            // The entry passes itself as the parameter, so the command receives the menu entry
            // that invoked it.
            this.CommandParameter = this;
        }

        public MenuItemViewModel(string description, Action<object> executeAction) : this()
        {
            // This form builds its own Command from the description and action and leaves
            // CommandParameter null.
            this.Command = new Command(description, executeAction);
            this.Description = description;
        }

        #endregion

        #region 字段

        private ICommand _command;

        private bool _isCheckable;

        private bool _isChecked;

        /// <summary>
        /// 标识是否显示文本的字段
        /// </summary>
        private bool _isShowText;

        /// <summary>
        /// Icon的字段
        /// </summary>
        private object _icon;

        /// <summary>
        /// Submenu的字段
        /// </summary>
        private bool _isSubmenuOpen;

        /// <summary>
        /// 命令参数
        /// </summary>
        private object _commandParameter;

        /// <summary>
        /// Tag的字段
        /// </summary>
        private object _tag;

        private string _groupName;

        private string _keyGestureText;

        #endregion

        #region 属性

        /// <summary>
        /// 菜单命令
        /// </summary>
        public ICommand Command 
        { 
            get => _command;
            set
            {
                if (_command != value)
                {
                    _command = value;
                    this.RaisePropertyChanged("Command");
                }
            }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                // Tag, Icon and CommandParameter are typed object, so != compares references:
                // reassigning an equal boxed value still counts as a change and raises
                // PropertyChanged.
                if (_tag != value)
                {
                    _tag = value;
                    this.RaisePropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// 命令参数
        /// </summary>
        public object CommandParameter
        {
            get
            {
                return _commandParameter;
            }
            set
            {
                if (_commandParameter != value)
                {
                    _commandParameter = value;
                    this.RaisePropertyChanged("CommandParameter");
                }
            }
        }

        /// <summary>
        /// 获取或设置菜单是否可选择
        /// </summary>
        public bool IsCheckable
        {
            get => _isCheckable;
            set
            {
                if(value != _isCheckable)
                {
                    _isCheckable = value;
                    this.RaisePropertyChanged("IsCheckable");
                }
            }
        }

        /// <summary>
        /// 指示菜单是否被选中的值
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    // Setting IsChecked does not touch other items; group exclusivity is applied
                    // by MutuallyExclusiveCheck on the parent entry or the context menu.
                    this.RaisePropertyChanged(() => this.IsChecked);
                }
            }
        }

        /// <summary>
        /// 菜单项图标
        /// </summary>
        public object Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if(_icon != value)
                {
                    _icon = value;
                    this.RaisePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// 标识是否显示文本的值
        /// </summary>
        public bool IsShowText
        {
            get
            {
                return this._isShowText;
            }
            set
            {
                if (_isShowText != value)
                {
                    _isShowText = value;
                    this.RaisePropertyChanged("IsShowText");
                }
            }
        }

        /// <summary>
        /// 获取或设置菜单项的子项是否打开
        /// </summary>
        public bool IsSubmenuOpen
        {
            get
            {
                return _isSubmenuOpen;
            }
            set
            {
                if(_isSubmenuOpen != value)
                {
                    _isSubmenuOpen = value;
                    this.RaisePropertyChanged("IsSubmenuOpen");
                }
            }
        }

        /// <summary>
        /// GroupName links entries for MutuallyExclusiveCheck; entries whose GroupName is null also
        /// match each other, since string == treats two nulls as equal.
        /// </summary>
        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                if (value != this._groupName)
                {
                    this._groupName = value;
                    this.RaisePropertyChanged("GroupName");
                }
            }
        }

        public string KeyGestureText
        {
            get
            {
                return _keyGestureText;
            }
            set
            {
                if(_keyGestureText != value)
                {
                    _keyGestureText = value;
                    this.RaisePropertyChanged("KeyGestureText");
                }
            }
        }

        /// <summary>
        /// 获取菜单集合
        /// </summary>
        public ObservableCollection<MenuItemViewModelBase> SubItems { get; }

        #endregion

        /// <summary>
        /// Looks only at the direct SubItems of this entry, unchecks every other MenuItemViewModel
        /// with the same GroupName, then checks menuItem, which must not be null. Example: with A
        /// and B in group "x" and C in "y", checking B unchecks A and leaves C alone.
        /// </summary>
        public void MutuallyExclusiveCheck(MenuItemViewModel menuItem)
        {
            foreach (MenuItemViewModel item in this.SubItems.OfType<MenuItemViewModel>())
            {
                if (item != menuItem && item.GroupName == menuItem.GroupName)
                {
                    item.IsChecked = false;
                }
            }

            menuItem.IsChecked = true;
        }

        protected override void OnClean()
        {
            base.OnClean();

            // The command reference is dropped on cleanup; children are cleaned but stay in
            // SubItems.
            this.Command = null;
            foreach (var item in SubItems)
            {
                item.Clean();
            }
        }

        /// <summary>
        /// Cleans each child first, then empties that child's own SubItems through a recursive
        /// Clear. Only after the loop are the children removed from this entry, so the collection
        /// is not modified while it is being enumerated.
        /// </summary>
        public void Clear()
        {
            foreach(var item in SubItems)
            {
                item.Clean();
                if(item is MenuItemViewModel menuItemViewModel)
                {
                    menuItemViewModel.Clear();
                }
            }

            SubItems.Clear();
        }

        public void Add(MenuItemViewModelBase item)
        {
            this.SubItems.Add(item);
        }

        public bool CanExecute(object parameter)
        {
            // With no command the entry reports itself executable; otherwise the wrapped command
            // decides.
            return Command == null || Command.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Does nothing when no Command is set.
            Command?.Execute(parameter);
        }
    }
}
