/*
 * Edits one output item of an atom: its name, its type and the view state of its editor. Renames
 * and type changes are passed to the atom by the item's id, and are then reported through
 * OutputChanged with the old and new values. Rename refuses empty names and, when a parent
 * collection is given, names already used by a sibling; on refusal it re-raises Name so the bound
 * text reverts. The runtime flag follows the service status through a handler attached in the
 * constructor and detached in OnClean.
 */
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Linq;
using System.Windows.Input;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class OutputItemControlViewModel : ViewModel
    {
        private IAtom _atom;
        private IOutputItem _outputItem;
        private Type _type;
        private bool _showHeader = true;
        private bool _isEditable = true;
        private bool _canSelectType = true;

        public OutputItemControlViewModel(IAtom atom, IOutputItem outputItem, OutputItemCollectionControlViewModel parent)
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                // Removing the handler before adding it keeps this instance's handler from being
                // attached twice.
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }
            _atom = atom;
            // Type is a local copy of the item's type, taken here.
            _type = outputItem.Type;
            _outputItem = outputItem;
            Parent = parent;
            TypeChangedCommand = new Command("TypeChanged", OnTypeChangedCommandExecuted);
        }

        public ICommand TypeChangedCommand { get; }


        /// <summary>
		/// 算子
		/// </summary>
		public IAtom Atom
        {
            get { return _atom; }
        }

        /// <summary>
        /// 集合管理
        /// </summary>
        public OutputItemCollectionControlViewModel Parent { get; }


        /// <summary>
		/// OutputItem
		/// </summary>
		public IOutputItem OutputItem
        {
            get { return _outputItem; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                // Read straight from the output item on every access.
                return _outputItem.Name;
            }
            set
            {
                if (_outputItem.Name == value) return;
                // The rename is applied by the atom using the item's id, not by writing to the
                // item directly.
                _atom.RenameOutputItem(_outputItem.Id, value);
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value) return;
                _type = value;
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// 显示头部
        /// </summary>
        public bool ShowHeader
        {
            get
            {
                return _showHeader;
            }
            set
            {
                if (_showHeader == value) return;
                _showHeader = value;
                RaisePropertyChanged("ShowHeader");
            }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                if (_isEditable == value) return;
                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// 运行态
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                // Any status other than Editing counts as runtime. The value is re-read on each
                // access and re-raised whenever the service status changes.
                return ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Editing;
            }
        }

        /// <summary>
        /// 是否可选择类型
        /// </summary>
        public bool CanSelectType
        {
            get
            {
                return _canSelectType;
            }
            set
            {
                if (_canSelectType == value) return;
                _canSelectType = value;
                RaisePropertyChanged("CanSelectType");
            }
        }

        public event OutputChangedEventHandler OutputChanged;

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("IsRuntime");
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        public void ChangeType(Type type)
        {
            // The old type is read before the atom changes it, so the event carries both the type
            // before and the type after.
            var oldType = _outputItem.Type;
            _atom.ChangeOutputItemType(_outputItem.Id, type);
            OutputChanged?.Invoke(this, OutputChangeMode.Type, new ExtendedValueChangedEventArgs<object>(_outputItem, oldType, type));
        }

        /// <summary>
        /// 使用指定文件名进行重命名
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool Rename(string newName)
        {
            var oldName = Name;
            // Renaming to the current name succeeds without raising an event.
            if (oldName == newName) return true;
            // Empty old or new names are refused. CancelRename re-raises Name so a bound editor
            // shows the stored name again.
            if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
            {
                CancelRename();
                return false;
            }

            // Without a parent collection there are no siblings to check for duplicates, so the
            // rename goes straight through.
            if (Parent == null)
            {
                Name = newName;
                OutputChanged?.Invoke(this, OutputChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>(_outputItem, oldName, newName));
                return true;
            }
            // Duplicates are checked against the current names of all items in the parent. The
            // item's own name equals oldName, which differs from newName at this point, so the
            // item never matches itself.
            if (Parent.OutputViewModels.Any(x => x.OutputItem.Name == newName))
            {
                CancelRename();
                return false;
            }
            Name = newName;
            OutputChanged?.Invoke(this, OutputChangeMode.Renamed, new ExtendedValueChangedEventArgs<object>(_outputItem, oldName, newName));
            return true;
        }

        /// <summary>
        /// 取消重命名
        /// </summary>
        public void CancelRename()
        {
            // Nothing is changed here; the notification only makes bindings re-read Name.
            RaisePropertyChanged("Name");
        }

        private void OnTypeChangedCommandExecuted(object obj)
        {
            if (obj is ValueChangedEventArgs<Type> param)
            {
                // Only a change between two known types is applied. Arguments of any other kind,
                // or with either value null, are ignored.
                if (param.OldValue == null || param.NewValue == null) return;
                ChangeType(param.NewValue);
            }

        }

        protected override void OnClean()
        {
            // Detaches the handler that was attached in the constructor.
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            }
            base.OnClean();
        }
    }
}
