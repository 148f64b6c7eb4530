/*
 * Maintains an ordered list of item view models, each wrapping one RefItemBase, with commands to
 * add, remove and reorder entries. Additions and removals are reported through RefItemCRUDEvent
 * after the list has changed. Edits inside an item are forwarded through RefItemUpdateEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Presentation.ViewModels.Property
{
    /// <summary>
    /// 显示可引用对象组件
    /// </summary>
    public class RefControlListViewModel : HeaderControlViewModel
    {
        #region Field

        /// <summary>
        /// This setting creates new reference items and is handed to every item view model.
        /// </summary>
        private IInputSetting _inputSetting;
        private ObservableCollection<RefItemControlViewModel> _items;
        private int _selectedIndex;

        #endregion Field

        #region Property

        public ObservableCollection<RefItemControlViewModel> Items
        {
            get => _items;
            set
            {
                if (value != _items)
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }

        /// <summary>
        /// Assigning SelectedIndex notifies only on a real change. The move commands write it back
        /// after reordering, so the selection follows the moved entry.
        /// </summary>
        public int SelectedIndex 
        { 
            get => _selectedIndex; 

            set
            {
                if(value != _selectedIndex)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public ICommand AddCommand { get; private set; }

        public ICommand UpCommand { get; private set; }

        public ICommand DownCommand { get; private set; }

        public ICommand RemoveRefCommand { get; private set; }

        #endregion Property

        #region Event

        public event RefItemCRUDEventHandler RefItemCRUDEvent;

        public event RefItemUpdateEventHandler RefItemUpdateEvent;

        #endregion Event

        #region Constructor
        public RefControlListViewModel(IInputSetting inputSetting, ICollection<RefItemBase> refItems)
        {
            _inputSetting = inputSetting;
            _items = new ObservableCollection<RefItemControlViewModel>();
            RemoveRefCommand = new ButtonCommand("RemoveRef", OnRemoveRefCommandExecuted)
            {
                Icon = IconEnum.DeleteRow,
                Description = "Delete",
                IsShowText = false
            };

            UpCommand = new ButtonCommand("MoveUp", OnMoveUpCommandExecute)
            {
                Icon = IconEnum.GridMove_Up,
                Description = "StringTool.MoveUp",
                IsShowText = false
            };
            DownCommand = new ButtonCommand("MoveDown", OnMoveDownCommandExecute)
            {
                Icon = IconEnum.GridMove_Down,
                Description = "StringTool.MoveDown",
                IsShowText = false
            };
            AddCommand = new ButtonCommand("Add", OnAddCommandExecute)
            {
                Icon = IconEnum.GridAddRow,
                Description = "CommonControl.Add",
                IsShowText = false
            };

            // A null collection simply leaves the list empty. Each wrapped item's description is
            // numbered from the running count, giving Output1, Output2 and so on.
            if (refItems != null)
            {
                foreach (var refItem in refItems)
                {
                    _items.Add(CreateItem(refItem));
                }
            }
        }

        #endregion Constructor

        #region Method

        private void OnAddCommandExecute(object obj)
        {
            // A fresh reference item of type object is obtained from the input setting, wrapped
            // and appended. The Create event fires only after the item is already in Items.
            var refItem = _inputSetting.CreateRefItem(typeof(object), null);
            Items.Add(CreateItem(refItem));
            RefItemCRUDEvent?.Invoke(RefItemOPType.Create, refItem);
        }

        protected override void OnClean()
        {
            // The base cleanup runs first. Then every item is cleaned before the list is emptied.
            base.OnClean();
            foreach(var refItem in Items)
            {
                refItem.Clean();
            }
            Items.Clear();
        }

        private void OnMoveDownCommandExecute(object obj)
        {
            var index = SelectedIndex;
            // The selection must lie between 0 and Count - 2. With three items and selection 1,
            // the item moves to 2 and the selection becomes 2. A selection of -1 or the last index
            // does nothing.
            if (index >= 0 && index < Items.Count - 1)
            {
                var item = Items[index];
                Items.RemoveAt(index);
                int m = (index + 1);
                Items.Insert(m, item);

                SelectedIndex = m;
            }
        }

        private void OnMoveUpCommandExecute(object obj)
        {
            int index = SelectedIndex;
            // The selection must lie between 1 and Count - 1, so the first item or an index of -1
            // leaves the list unchanged.
            if (index > 0 && index < Items.Count)
            {
                var item = Items[index];
                Items.RemoveAt(index);
                int m = (index - 1);
                Items.Insert(m, item);

                SelectedIndex = m;
            }
        }

        private void OnRemoveRefCommandExecuted(object obj)
        {
            // The command parameter must be the RefItemControlViewModel to remove; any other
            // argument is ignored.
            if(obj != null)
            {
                var vm = obj as RefItemControlViewModel;
                if(vm != null)
                {
                    vm.Clean();
                    // The handler is detached so the removed item no longer forwards updates. The
                    // reference is released through the item's own setting before the list entry
                    // is removed and the Remove event is raised.
                    vm.RefItemChanged -= RefItemControlVM_RefItemChanged;
                    vm.Setting.RemoveReference(vm.RefItem);
                    Items.Remove(vm);
                    RefItemCRUDEvent?.Invoke(RefItemOPType.Remove, vm.RefItem);
                }
            }
        }

        /// <summary>
        /// The title is computed on each read, from the FileContent key passed to
        /// TranslateHelper.Translate.
        /// </summary>
        public string Title => TranslateHelper.Translate("FileContent", true, false);
        #endregion Method

        #region Utility
        private RefItemControlViewModel CreateItem(RefItemBase refItem)
        {
            // The label number comes from the count at creation time and is never renumbered on
            // move or remove.
            var item = new HMIRefItemControlViewModel(_inputSetting, refItem)
            {
                Description = "Output" + (Items.Count + 1).ToString(),
                DirectoryMode = DirectoryMode.None,
                DataSourceFilter = DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.SystemVariable,
                SystemVariableItemFilter = SystemVariableItemGroup.Common | SystemVariableItemGroup.WritePLC | SystemVariableItemGroup.CommandPLC,
            };
            item.RefItemChanged += RefItemControlVM_RefItemChanged;

            return item;
        }

        private void RefItemControlVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // The sender is dropped; listeners receive only the change mode and the value-change
            // arguments.
            RefItemUpdateEvent?.Invoke(mode, e);
        }
        #endregion Utility

        public delegate void RefItemCRUDEventHandler(RefItemOPType opType, RefItemBase refItem);
        public enum RefItemOPType
        {
            Create = 0,
            Remove = 1,
        }

        public delegate void RefItemUpdateEventHandler(RefChangeMode mode, ExtendedValueChangedEventArgs<object> e);
    }
}
