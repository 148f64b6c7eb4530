/*
 * Holds the editable, ordered list of a grouped step's outputs and keeps two parallel lists in
 * step: the item view models the view binds to, and the RefInputItem list passed in by the caller,
 * which is changed in place. Add, insert, remove and move calls change both lists at the same
 * index and then raise RefInputItemChanged with Added, Removed or Moved. Each item's own changes,
 * such as rename, type and source, are forwarded through the same event. Display flags and the
 * data source filter set on the list are pushed to the existing items and given to newly inserted
 * ones. The three-argument constructor also follows the running service's status so items can
 * refresh their runtime flag, and OnClean must be called to unhook from that service and clean the
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Attributes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Core.Collections;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// View model for the editable list of a grouped step's outputs; it keeps OutputViewModels and
    /// the underlying item list in the same order.
    /// </summary>
    public class RefGroupOutputCollectionViewModel : ViewModel
    {
        private bool isRuntime;
        /// <summary>
        /// Not cached: every read calls GetAvailableAtoms again, so the result follows the current
        /// group flow page.
        /// </summary>
        public IEnumerable<IAtom> ContainerAtoms
        {
            get
            {
                return GetAvailableAtoms();
            }
        }
        /// <summary>
        /// Unlike the other commands this has a setter and is created only by the three-argument
        /// constructor; with the other constructor it stays null.
        /// </summary>
        public ButtonCommand AddMultiOutputExCommand { get; set; }
        /// <summary>
        /// Set from the running service status; each item is told to refresh its own runtime flag.
        /// </summary>
        public bool IsRuntime
        {
            // The setter has no equality check, so every status change raises a notice even when
            // the flag is unchanged.
            get => isRuntime; set
            {
                isRuntime = value;
                RaisePropertyChanged(nameof(IsRuntime));
            }
        }

        #region Properties
        /// <summary>
        /// Prefix for generated names; a change affects only names generated afterwards, not
        /// existing items.
        /// </summary>
        public string DefaultName { get; set; } = "Item";
        public bool CanRemoveInput { get; set; } = true;
        public bool CanAddInput { get; set; } = true;
        #endregion

        /// <summary>
        /// Keeps inputItems by reference, so later adds, removes and moves also change the caller's
        /// list.
        /// </summary>
        public RefGroupOutputCollectionViewModel(IAtomGroup atom, IList<RefInputItem> inputItems, DataSource dataSourceFilter)
        {
            _atom = atom;
            _outputItems = inputItems;
            // Item view models are built in the same order as inputItems, so index i names the
            // same output in both lists. At this point the flag fields still hold their initial
            // values.
            _outputViewModels = new ObservableCollection<RefGroupOutputlItemViewModel>(
                inputItems.Select(x => new RefGroupOutputlItemViewModel(atom, x, this)
                {
                    ShowSelectType = _showSelectType,
                    ShowHeader = _showHeader,
                    IsNameEditable = _isNameEditable,
                }
                ));
            // Each item is hooked so its renames, type changes and source changes reach
            // OnRefOutputItemChanged and are raised again from this list.
            foreach (var item in _outputViewModels)
            {
                item.RefInputItemChanged += OnRefOutputItemChanged;
            }

            // Set after the items exist so the setter can push the filter into them; if the value
            // equals the default, the setter returns early and the items are left as built.
            DataSourceFilter = dataSourceFilter;
            AddCommand = new ButtonCommand("Add", OnAddExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Add,
                Description = Translate("Add"),
            };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Remove,
                Description = Translate("Remove"),
            };
            MoveForewardCommand = new ButtonCommand("MoveForeward", OnMoveForewardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MoveUp,
                Description = Translate("Foreward"),
            };
            MoveBackwardCommand = new ButtonCommand("MoveBackward", OnMoveBackwardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MoveDown,
                Description = Translate("Backward"),
            };
            // Its parameter must be a list of SelectableReferenceTreeData; see AddMultiOutputEX.
            AddMultiOutputExCommand = new ButtonCommand("AlgoCntr.AddMulitOutput", AddMultiOutputEX)
            {
                Icon = IconEnum.AlgoAddMultiOutput,
                IsShowText = false
            };
            // This subscription is released in OnClean.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += AtomSettingConstantViewModel_StatusChanged;
            // Called once directly so the runtime flag is right before the first status change.
            AtomSettingConstantViewModel_StatusChanged(null, null);
        }

        private void AtomSettingConstantViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Any status other than Stopped, paused or running alike, counts as runtime here.
            IsRuntime = ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Stopped;           
            OutputViewModels.Foreach(x => { x.UpdateRuntimeStatus(); });
        }
        /// <summary>
        /// Adds one output per selected entry, typed as that entry, and links it to the entry's id
        /// when the atom is a group module.
        /// </summary>
        private void AddMultiOutputEX(object obj)
        {
            // Any other parameter type is ignored without effect.
            if (obj is IList<SelectableReferenceTreeData> data)
            {
                foreach (var item in data)
                {
                    // Each new output gets the next free generated name and is appended at the end
                    // of both lists.
                    var mchIII = AddOutputItem(item.Type);
                    // Only an AtomGroupModule gets the link to the selected id; for other atoms
                    // the outputs are added without a source.
                    if (_atom as AtomGroupModule is AtomGroupModule atommodule)
                    {
                        // The link uses the new output's reference item and its generated name.
                        atommodule.MySetting.SetReference(mchIII.Item, item.Id, mchIII.Name);
                    }
                }
            }
        }
        public IList<IAtom> GetAvailableAtoms()
        {
            // The module's group flow page is passed as the first argument; for an atom that is
            // not an AtomGroupModule, null is passed instead.
            return FlowPage.GetAvailableAtoms(((_atom as AtomGroupModule))?.MySetting.MyGroupFlowPage, _atom, false);
        }

        /// <summary>
        /// This constructor sets no data source filter and does not follow the running status, so
        /// IsRuntime stays false and the extra add command is not created.
        /// </summary>
        public RefGroupOutputCollectionViewModel(IAtomGroup atom, IList<RefInputItem> inputItems)
        {
            _atom = atom;
            _outputItems = inputItems;
            _outputViewModels = new ObservableCollection<RefGroupOutputlItemViewModel>(
                inputItems.Select(x => new RefGroupOutputlItemViewModel(atom, x, this)
                {
                    ShowSelectType = _showSelectType,
                    ShowHeader = _showHeader,
                    IsNameEditable = _isNameEditable,
                }
                ));
            foreach (var item in _outputViewModels)
            {
                item.RefInputItemChanged += OnRefOutputItemChanged;
            }
            AddCommand = new ButtonCommand("Add", OnAddExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Add,
                Description = Translate("Add"),
            };
            RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Remove,
                Description = Translate("Remove"),
            };
            MoveForewardCommand = new ButtonCommand("MoveForeward", OnMoveForewardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MoveUp,
                Description = Translate("Foreward"),
            };
            MoveBackwardCommand = new ButtonCommand("MoveBackward", OnMoveBackwardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MoveDown,
                Description = Translate("Backward"),
            };
        }

        #region Service
        /// <summary>
        /// These four commands are created by both constructors.
        /// </summary>
        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand MoveForewardCommand { get; }
        public ICommand MoveBackwardCommand { get; }

        #endregion       

        /// <summary>
        /// Default filter: every listed source kind is allowed.
        /// </summary>
        private DataSource _dataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput;

        #region Properties
        /// <summary>
        /// Flags combine with bitwise OR; the default above allows all five listed kinds.
        /// </summary>
        public DataSource DataSourceFilter
        {
            get => _dataSourceFilter;
            set
            {
                // Equal values return early, so neither a notice nor a push to the items happens.
                if (_dataSourceFilter == value)
                {
                    return;
                }
                _dataSourceFilter = value;
                RaisePropertyChanged(nameof(DataSourceFilter));

                // Pushes the filter into each item's control so their source pickers follow it.
                if (OutputViewModels != null)
                {
                    foreach (var item in OutputViewModels)
                    {
                        item.RefItemControlViewModel.DataSourceFilter = value;
                    }
                }
            }
        }

        private IAtomGroup _atom;
        /// <summary>
        /// Exposed as IAtom; inside this class the IAtomGroup field is used so item view models can
        /// be built.
        /// </summary>
        public IAtom Atom => _atom;

        /// <summary>
        /// The caller's list, kept in the same order as _outputViewModels; MoveOutputItem and
        /// InsertOutputItem depend on that.
        /// </summary>
        private IList<RefInputItem> _outputItems;

        /// <summary>
        /// Backing field shared by OutputViewModels and InputViewModels.
        /// </summary>
        private ObservableCollection<RefGroupOutputlItemViewModel> _outputViewModels;
        public ObservableCollection <RefGroupOutputlItemViewModel> OutputViewModels
        {
            get => _outputViewModels;
            set
            {
                _outputViewModels = value;
                RaisePropertyChanged(nameof(OutputViewModels));
            }
        }
        /// <summary>
        /// Second name for the same collection; setting either replaces what both return.
        /// </summary>
        public ObservableCollection <RefGroupOutputlItemViewModel> InputViewModels
        {
            get => _outputViewModels;
            set
            {
                _outputViewModels = value;
                RaisePropertyChanged(nameof(InputViewModels));
            }
        }

        /// <summary>
        /// Type given to outputs added by the parameterless AddOutputItem, which the Add command
        /// uses.
        /// </summary>
        private Type _defaultType = typeof(string);
        public Type DefaultType
        {
            get => _defaultType;
            set
            {
                if (_defaultType == value)
                {
                    return;
                }
                _defaultType = value;
                RaisePropertyChanged(nameof(DefaultType));
            }
        }

        private string _title = TranslateHelper.Translate("CommonControl.Output");
        private bool _showSelectType = true;
        private bool _showHeader = true;
        private bool _isNameEditable = true;

        public bool IsNameEditable
        {
            get => _isNameEditable;
            set
            {
                if (_isNameEditable == value)
                {
                    return;
                }
                _isNameEditable = value;
                RaisePropertyChanged(nameof(IsNameEditable));
                // Every existing item gets the new value; items inserted later copy it from the
                // field.
                foreach (var item in _outputViewModels)
                {
                    item.IsNameEditable = IsNameEditable;
                }
            }
        }

        public bool ShowSelectType
        {
            get => _showSelectType;
            set
            {
                if (_showSelectType == value)
                {
                    return;
                }
                _showSelectType = value;
                RaisePropertyChanged(nameof(ShowSelectType));
                foreach(var item in _outputViewModels)
                {
                    item.ShowSelectType = ShowSelectType;
                }
            }
        }

        public bool ShowHeader
        {
            get => _showHeader;
            set
            {
                if (_showHeader == value)
                {
                    return;
                }
                _showHeader = value;
                RaisePropertyChanged(nameof(ShowHeader));
                foreach (var item in _outputViewModels)
                {
                    item.ShowHeader = ShowHeader;
                }
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (_title == value)
                {
                    return;
                }
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// The move commands act on this item rather than on their command parameter.
        /// </summary>
        private RefGroupOutputlItemViewModel _selectedItem;
        public RefGroupOutputlItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        private bool _movable;
        public bool Movable
        {
            get => _movable;
            set
            {
                if (_movable == value)
                {
                    return;
                }
                _movable = value;
                RaisePropertyChanged(nameof(Movable));
            }
        }
        #endregion

        #region Events      

        /// <summary>
        /// Raised with this list as sender for its own adds, removes and moves, and with the item
        /// as sender for forwarded item changes.
        /// </summary>
        public event RefChangedEventHandler RefInputItemChanged;

        #endregion

        #region Public Methods
        public RefInputItem AddOutputItem()
        {
            // Appends at the end with a generated name and DefaultType. Example: two outputs plus
            // an add gives index 2.
            return InsertOutputItem(OutputViewModels.Count, GenerateNewName(), _defaultType);
        }

        public RefInputItem AddOutputItem(Type type)
        {
            // InputViewModels returns the same collection, so this count equals
            // OutputViewModels.Count.
            return InsertOutputItem(InputViewModels.Count, GenerateNewName(), type);
        }

        public RefInputItem AddOutputItem(string name, Type type)
        {
            return InsertOutputItem(OutputViewModels.Count, name, type);
        }

        /// <summary>
        /// The view models and the item list are both inserted at index, which is why they must
        /// stay in the same order.
        /// </summary>
        public RefInputItem InsertOutputItem(int index, string name, Type type)
        {
            // The atom's setting creates the item, so its id and reference come from the setting.
            var refInputItem = Atom.Setting.CreateRefInputItem(name, type);
            var refOutputItemViewModel = new RefGroupOutputlItemViewModel(_atom, refInputItem, this)
            {
                ShowSelectType = _showSelectType,
                ShowHeader = _showHeader,
                IsNameEditable = _isNameEditable,
            };

            // Set explicitly because the new item's control is built inside the item view model
            // without the list's filter.
            refOutputItemViewModel.RefItemControlViewModel.DataSourceFilter = DataSourceFilter;
            // index must lie from 0 to Count; ObservableCollection.Insert throws
            // ArgumentOutOfRangeException otherwise, before either list is changed.
            OutputViewModels.Insert(index, refOutputItemViewModel);
            // Hooked only after insertion, so the Added event below is the first notice for this
            // item.
            refOutputItemViewModel.RefInputItemChanged += OnRefOutputItemChanged;

            // Guards against inserting an item the list already holds.
            if (!_outputItems.Contains(refInputItem))
            { _outputItems.Insert(index, refInputItem); }
            // For Added, the event's old value is null and the new value is the item.
            RefInputItemChanged?.Invoke(this, RefChangeMode.Added, new ExtendedValueChangedEventArgs<object>(refInputItem, null, refInputItem));
            return refInputItem;
        }

        public void RemoveOutputItem(RefInputItem refInputItem)
        {
            // Items are matched by name, so this relies on names being unique in the list.
            var outputViewModel = OutputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (outputViewModel != null)
            {
                // Removing from the bound collection is what takes the row off the view.
                OutputViewModels.Remove(outputViewModel);
                // Cleaned after leaving the list, so the view no longer shows a cleaned item.
                outputViewModel.Clean();
                outputViewModel.RefInputItemChanged -= OnRefOutputItemChanged;
                // The reference is removed from the setting only for items this list holds.
                if (_outputItems.Contains(refInputItem))
                {
                    // The setting's reference is dropped before the item leaves the list.
                    Atom.Setting.RemoveReference(refInputItem.Item);
                    _outputItems.Remove(refInputItem);
                }
                // For Removed, the old value is the item and the new value is null; it is raised
                // even when the item was not in the list.
                RefInputItemChanged?.Invoke(this, RefChangeMode.Removed, new ExtendedValueChangedEventArgs<object>(refInputItem, refInputItem, null));
            }
        }

        public (int oldIndex, int newIndex) MoveForeword(RefInputItem refInputItem)
        {
            // Looked up by name, like removal, so the view model found may wrap a different
            // RefInputItem instance with the same name.
            var outputViewModel = OutputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (outputViewModel != null)
            {
                var oldIndex = OutputViewModels.IndexOf(outputViewModel);
                // The first item cannot move forward; (-1, -1) means nothing moved.
                if (oldIndex > 0)
                {
                    MoveOutputItem(oldIndex, oldIndex - 1);
                    // For Moved, the event's old and new values are the two indexes.
                    RefInputItemChanged?.Invoke(this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>(refInputItem, oldIndex, oldIndex - 1));
                    return (oldIndex, oldIndex - 1);
                }
            }
            return (-1, -1);
        }

        public (int oldIndex, int newIndex) MoveBackword(RefInputItem refInputItem)
        {
            // Same lookup as MoveForeword; an unknown name returns (-1, -1) without an event.
            var outputViewModel = OutputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (outputViewModel != null)
            {
                var oldIndex = OutputViewModels.IndexOf(outputViewModel);
                // The last item cannot move back; (-1, -1) means nothing moved.
                if (oldIndex < OutputViewModels.Count - 1)
                {
                    // Example: with three items, index 1 moves to 2, while index 2 is the last and
                    // stays put.
                    MoveOutputItem(oldIndex, oldIndex + 1);
                    RefInputItemChanged?.Invoke(this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>(refInputItem, oldIndex, oldIndex + 1));
                    return (oldIndex, oldIndex + 1);
                }
            }
            return (-1, -1);
        }

        /// <summary>
        /// Both lists are moved the same way. Example: moving from 2 to 1 takes the item out and
        /// puts it in again at 1 in each list.
        /// </summary>
        public void MoveOutputItem(int oldIndex, int newIndex)
        {
            // Both indexes must be valid for OutputViewModels or the indexer and Insert throw. The
            // item list is updated by item, not index, so it relies on both lists being in the
            // same order.
            var item = OutputViewModels[oldIndex];
            OutputViewModels.Remove(item);
            OutputViewModels.Insert(newIndex, item);
            // List.Remove takes the first equal entry, so a duplicate entry earlier in the list
            // would be moved instead.
            _outputItems.Remove(item.RefInputItem);
            _outputItems.Insert(newIndex, item.RefInputItem);
        }

        public bool RenameOutputItem(RefInputItem refInputItem, string oldName, string newName)
        {
            // The item is found by the old name; its Rename refuses empty names, names the atom
            // rejects and names already in this list.
            var outputViewModel = OutputViewModels.FirstOrDefault(x => x.RefInputItem.Name == oldName);
            if (outputViewModel != null)
            {
                return outputViewModel.Rename(newName);
            }
            // An unknown old name is reported as success with nothing changed.
            return true;
        }
        #endregion

        #region Event Handlers
        private void OnAddExecuted(object obj)
        {
            // The command parameter is ignored; a new output with a generated name and DefaultType
            // is appended.
            AddOutputItem();
        }

        private void OnRemoveExecuted(object obj)
        {
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            // Only an item view model passed as the command parameter is removed; any other
            // parameter does nothing.
            if (obj is RefGroupOutputlItemViewModel item)
            {
                // Removal goes through the item's RefInputItem, so the lookup is by name as in
                // RemoveOutputItem.
                RemoveOutputItem(item.RefInputItem);
            }
        }

        private void OnMoveForewardExecuted(object obj)
        {
            // The selection is stored before the move so it can be put back afterwards.
            var selectedItem = SelectedItem;
            if (SelectedItem != null)
            {
                // The returned indexes are not used; at the first position nothing moves and the
                // selection is still restored.
                MoveForeword(SelectedItem.RefInputItem);
                // Puts the selection back, since removing and reinserting the item in the bound
                // collection can clear it.
                SelectedItem = selectedItem;
            }         
        }

        private void OnMoveBackwardExecuted(object obj)
        {
            var selectedItem = SelectedItem;
            if (SelectedItem != null)
            {
                // At the last position nothing moves, and the selection is set back to the same
                // item.
                MoveBackword(SelectedItem.RefInputItem);
                SelectedItem = selectedItem;
            }          
        }

        /// <summary>
        /// Takes the first free number after the default name. Example: with Item1 and Item2
        /// present, Item3 is returned.
        /// </summary>
        private string GenerateNewName()
        {
            // Numbering starts at 1 and takes the first free number, not the largest plus one.
            // Example: with only Item2 present, Item1 is returned.
            int index = 1;
            // Checks names in the item list, not the view models; both hold the same items.
            while (_outputItems.Any(x => x.Name == DefaultName + index.ToString()))
            {
                index++;
            }
            return DefaultName + index.ToString();
        }

        private void OnRefOutputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Forwarded with the item as sender, so listeners can tell an item's change from the
            // list's own add, remove or move.
            RefInputItemChanged?.Invoke(sender, mode, e);
            #region remake for Update DataSource Filter
            // A type change gives the item a new control, which still has the default filter; this
            // applies the list's filter to it.
            if (mode == RefChangeMode.Type)
            {
                if (sender is RefGroupOutputlItemViewModel refGroupOutputlItemViewModel)
                {
                    refGroupOutputlItemViewModel.RefItemControlViewModel.DataSourceFilter = DataSourceFilter;
                }
            }
            #endregion
        }

        #endregion

        #region Helper       
        protected override void OnClean()
        {
            // Base cleanup runs first, then this list's own hooks are released.
            base.OnClean();
            // Unhooks from the running service, which would otherwise keep this list alive and
            // keep calling it.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= AtomSettingConstantViewModel_StatusChanged;
            // Each item is unhooked before it is cleaned, so its cleanup cannot raise events back
            // into this list.
            foreach (var item in _outputViewModels)
            {
                item.RefInputItemChanged -= OnRefOutputItemChanged;
                item.Clean();
            }
        }

        #endregion

        #region Translate
        private static string Translate(string key)
        {
            // All keys used here share the CommonControl prefix. Example: Add becomes
            // CommonControl.Add.
            return TranslateHelper.Translate("CommonControl." + key);
        }
        #endregion
    }
}
