/*
 * Manages an ordered, editable list of reference inputs. It keeps the model list of RefInputItem
 * objects and an ObservableCollection of per-item view models aligned, and applies every add,
 * insert, remove and move to both at matching indices. Derived classes supply the view-model
 * factories and must call Initialize to build the collection and subscribe to each child. Child
 * change events are re-raised through RefInputItemChanged, next to the collection's own Added,
 * Removed and Moved events. Shared settings such as compatible types, the data-source filter and
 * the editing flags are pushed down to the children when they change, and Remove is enabled only
 * while the running service reports MANUAL.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public abstract class RefInputItemCollectionControlViewModel<T> : ViewModel where T : RefInputItemControlViewModel
    {
        public event RefChangedEventHandler RefInputItemChanged;

        /// <summary>
        /// Prefix for generated names; GenerateNewName appends the first free counter, giving
        /// Item1, Item2 and so on.
        /// </summary>
        public string DefaultName { get; set; } = "Item";
        /// <summary>
        /// Type used by the parameterless Add and, when CompatibleTypes is null, as the only entry
        /// of FilterTypes.
        /// </summary>
        private Type _defaultType = typeof(string);
        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand MoveForewardCommand { get; }
        public ICommand MoveBackwardCommand { get; }

        /// <summary>
        /// Its handler is AddMultiOutputEx, and its IsVisible is exposed through
        /// IsAddMultiOutputVisible.
        /// </summary>
        public ButtonCommand AddMultiOutputExCommand { get; set; }

        /// <summary>
        /// Re-evaluated on every read, because each read calls the abstract GetAvailableAtoms.
        /// </summary>
        public IEnumerable<IAtom> ContainerAtoms => GetAvailableAtoms();
        public abstract IEnumerable<IAtom> GetAvailableAtoms();

        /// <summary>
        /// Types offered for selection: CompatibleTypes when it is set, otherwise a new one-element
        /// list holding DefaultType, which is just string by default.
        /// </summary>
        public IEnumerable<Type> FilterTypes
        {
            get
            {
                if (CompatibleTypes != null)
                {
                    return CompatibleTypes;
                }

                var typeList = new List<Type> { DefaultType };
                return typeList;
            }
        }
        public IInputSetting Setting { get; }

        /// <summary>
        /// Model list shared with the caller; inserts, removes and moves are mirrored into it at
        /// the same indices as InputViewModels.
        /// </summary>
        private IList<RefInputItem> _inputItems;
        public IList<RefInputItem> InputItems => _inputItems;

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private ObservableCollection<T> _inputViewModels;
        public ObservableCollection<T> InputViewModels
        {
            get => _inputViewModels;
            set
            {
                _inputViewModels = value;
                RaisePropertyChanged(nameof(InputViewModels));
            }
        }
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
        private IList<Type> _compatibleTypes;
        public IList<Type> CompatibleTypes
        {
            get => _compatibleTypes;
            set
            {
                _compatibleTypes = value;
                RaisePropertyChanged(nameof(CompatibleTypes));
                // The null check is needed because the constructor assigns this before Initialize
                // has built the child view models.
                if (InputViewModels != null)
                {
                    foreach (var inputViewModel in InputViewModels)
                    {
                        // Each child stores the list on its RefInputItem, so the model items
                        // receive the same list instance.
                        inputViewModel.CompatibleTypes = value;
                    }
                }
            }
        }

        /// <summary>
        /// All five sources are allowed unless the constructor argument or a caller narrows the
        /// flags.
        /// </summary>
        private DataSource _dataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput;
        public DataSource DataSourceFilter
        {
            get => _dataSourceFilter;
            set
            {
                if (_dataSourceFilter == value)
                {
                    return;
                }

                _dataSourceFilter = value;
                RaisePropertyChanged(nameof(DataSourceFilter));
                // Null-checked for the same reason as CompatibleTypes: the constructor sets this
                // before Initialize runs.
                if (InputViewModels != null)
                {
                    foreach (var inputViewModel in InputViewModels)
                    {
                        // Applied to each child's inner reference control, which is the object
                        // that holds the filter.
                        inputViewModel.RefItemControlViewModel.DataSourceFilter = value;
                    }
                }
            }
        }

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
                // There is no null check here, so this setter and the ShowSelectType,
                // CanSelectType and ShowHeader setters below need Initialize to have run.
                foreach (var item in _inputViewModels)
                {
                    item.IsNameEditable = IsNameEditable;
                }
            }
        }
        private bool _showSelectType = true;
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
                foreach (var item in _inputViewModels)
                {
                    item.ShowSelectType = ShowSelectType;
                }
            }
        }

        private bool _canSelectType = true;
        public bool CanSelectType
        {
            get => _canSelectType;
            set
            {
                if (_canSelectType == value)
                {
                    return;
                }

                _canSelectType = value;
                RaisePropertyChanged(nameof(CanSelectType));
                foreach (var item in _inputViewModels)
                {
                    item.CanSelectType = CanSelectType;
                }
            }
        }
        /// <summary>
        /// Unlike the flags above, CanRemoveInput, CanAddInput and CanSortInput only raise change
        /// notification and are not pushed to the children.
        /// </summary>
        private bool _canRemoveInput = true;
        public bool CanRemoveInput
        {
            get => _canRemoveInput;
            set
            {
                if (_canRemoveInput == value)
                {
                    return;
                }

                _canRemoveInput = value;
                RaisePropertyChanged(nameof(CanRemoveInput));
            }
        }

        private bool _canAddInput = true;
        public bool CanAddInput
        {
            get => _canAddInput;
            set
            {
                if (_canAddInput == value)
                {
                    return;
                }

                _canAddInput = value;
                RaisePropertyChanged(nameof(CanAddInput));
            }
        }

        private bool _canSortInput = true;
        public bool CanSortInput
        {
            get => _canSortInput;
            set
            {
                if (_canSortInput == value)
                {
                    return;
                }

                _canSortInput = value;
                RaisePropertyChanged(nameof(CanSortInput));
            }
        }

        private bool _showHeader = true;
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
                foreach (var item in _inputViewModels)
                {
                    item.ShowHeader = ShowHeader;
                }
            }
        }

        /// <summary>
        /// The default title is the translated CommonControl.Input text.
        /// </summary>
        private string _title = TranslateHelper.Translate("CommonControl.Input", true, false);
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

        private T _selectedItem;
        public T SelectedItem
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

        /// <summary>
        /// True whenever the service status is anything other than MANUAL;
        /// ZalnovioService_StatusChanged tells the view to read it again.
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                var service = ServiceManager.Instance.GetService<IZalnovioService>();
                return service.Status != RunningStatus.MANUAL;
            }
        }

        /// <summary>
        /// Proxies the visibility of AddMultiOutputExCommand and raises change notification only
        /// when the value differs.
        /// </summary>
        public bool IsAddMultiOutputVisible
        {
            get
            {
                return AddMultiOutputExCommand.IsVisible;
            }
            set
            {
                if (AddMultiOutputExCommand.IsVisible == value)
                {
                    return;
                }
                AddMultiOutputExCommand.IsVisible = value;
                this.RaisePropertyChanged("IsAddMultiOutputVisible");
            }
        }

        /// <summary>
        /// The service lookup is checked for null before subscribing, but RemoveCommand below reads
        /// zalnovioService.Status unguarded, so construction throws if the service is not registered.
        /// </summary>
        public RefInputItemCollectionControlViewModel(IInputSetting setting, IList<RefInputItem> inputItems, IList<Type> compatibleTypes = null, DataSource dataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput)
        {
            // Unsubscribing first keeps the handler from being attached twice to the same service.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }
            Setting = setting;
            _inputItems = inputItems;
            // These go through the setters so that notifications fire; no children exist yet, so
            // nothing is propagated here.
            CompatibleTypes = compatibleTypes;
            DataSourceFilter = dataSourceFilter;

            AddCommand = new ButtonCommand("Add", OnAddExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.ADD,
                Description = Translate("Add")
            };
            // Its enabled state is taken from the current status here and later updated by
            // ZalnovioService_StatusChanged.
            RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.DELTE,
                Description = Translate("Remove"),
                IsEnabled = zalnovioService.Status == RunningStatus.MANUAL,
            };
            MoveForewardCommand = new ButtonCommand("MoveForeward", OnMoveForewardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MOVE_FOREWARD,
                Description = Translate("Foreward")
            };
            MoveBackwardCommand = new ButtonCommand("MoveBackward", OnMoveBackwardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MOVE_BACKWARD,
                Description = Translate("Backward")
            };

            this.AddMultiOutputExCommand = new ButtonCommand("AddEX", this.AddMultiOutputEx);
        }

        /// <summary>
        /// Derived classes call this once their state is ready. The factory result becomes
        /// InputViewModels, and each child's changes are forwarded through OnRefInputItemChanged.
        /// The add, move and editing-flag members read InputViewModels, so they need this to have
        /// run first.
        /// </summary>
        protected void Initialize()
        {
            InputViewModels = CreateRefInputItemControlViewModels();
            foreach (var item in InputViewModels)
            {
                item.RefInputItemChanged += OnRefInputItemChanged;
            }
        }

        /// <summary>
        /// Expects a list of tree entries; any other argument is ignored. Each checked entry is
        /// appended at the end under a generated name with the entry's type, and its item is then
        /// referenced to the entry's Id. Unchecked entries are skipped.
        /// </summary>
        public void AddMultiOutputEx(object obj)
        {
            if (obj is IList<SelectableReferenceTreeData> lstData) 
            {
                foreach (var data in lstData) 
                { 
                    if (data.IsChecked) 
                    {
                        var refInputItem = InsertInputItem(InputViewModels.Count, GenerateNewName(), data.Type);
                        Setting.SetReference(refInputItem.Item, data.Id, string.Empty);
                    }
                }
            }
        }
        abstract protected T CreateRefInputItemControlViewModel(RefInputItem refInputItem);
        abstract protected ObservableCollection<T> CreateRefInputItemControlViewModels();

        /// <summary>
        /// All three overloads append at the end by passing the current count as the insert index.
        /// </summary>
        public RefInputItem AddInputItem()
        {
            return InsertInputItem(InputViewModels.Count, GenerateNewName(), _defaultType);
        }

        public RefInputItem AddInputItem(Type type)
        {
            return InsertInputItem(InputViewModels.Count, GenerateNewName(), type);
        }

        public RefInputItem AddInputItem(string name, Type type)
        {
            return InsertInputItem(InputViewModels.Count, name, type);
        }

        /// <summary>
        /// Builds the model item through Setting, then wraps it in a child view model that gets the
        /// current compatible types and filter. Both are inserted at the same index, the child is
        /// subscribed, and Added is raised with no old value and the new item as new value. The
        /// Contains check skips the model insert when the item is already in the shared list, so it
        /// is never listed twice.
        /// </summary>
        public RefInputItem InsertInputItem(int index, string name, Type type)
        {
            var refInputItem = Setting.CreateRefInputItem(name, type);
            refInputItem.CompatibleTypes = CompatibleTypes;
            var item = CreateRefInputItemControlViewModel(refInputItem);
            item.RefItemControlViewModel.DataSourceFilter = DataSourceFilter;
            InputViewModels.Insert(index, item);
            item.RefInputItemChanged += OnRefInputItemChanged;
            if (!_inputItems.Contains(refInputItem))
            {
                _inputItems.Insert(index, refInputItem);
            }
            RefInputItemChanged?.Invoke(this, RefChangeMode.Added, new ExtendedValueChangedEventArgs<object>(refInputItem, null, refInputItem));
            return refInputItem;
        }

        /// <summary>
        /// Lets other code raise the collection's event with this collection as sender.
        /// </summary>
        public void RaiseRefInputItemChanged(RefChangeMode mode, ExtendedValueChangedEventArgs<object> args)
        {
            RefInputItemChanged?.Invoke(this, mode, args);
        }

        /// <summary>
        /// Looks the item up by exact name in the model list; an unknown name does nothing.
        /// </summary>
        public void RemoveInputItem(string name)
        {
            var refInputItem = _inputItems.FirstOrDefault(x => x.Name == name);
            if (refInputItem != null)
            {
                RemoveInputItem(refInputItem);
            }
        }

        /// <summary>
        /// Finds the child view model by name, not by reference. When no child matches, nothing is
        /// removed and no event fires. Otherwise the child is removed, cleaned and unsubscribed.
        /// The reference and the model item are dropped only if the item is in the shared list, and
        /// Removed is raised with the item as old value and null as new value.
        /// </summary>
        public void RemoveInputItem(RefInputItem refInputItem)
        {
            var inputViewModel = InputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (inputViewModel != null)
            {
                InputViewModels.Remove(inputViewModel);
                inputViewModel.Clean();
                inputViewModel.RefInputItemChanged -= OnRefInputItemChanged;
                if (_inputItems.Contains(refInputItem))
                {
                    Setting.RemoveReference(refInputItem.Item);
                    _inputItems.Remove(refInputItem);
                }
                RefInputItemChanged?.Invoke(this, RefChangeMode.Removed, new ExtendedValueChangedEventArgs<object>(refInputItem, refInputItem, null));
            }
        }

        /// <summary>
        /// Moves the item one step toward the start. An item at index 2 moves to 1, Moved is raised
        /// with 2 and 1, and the method returns (2, 1). An item already at index 0, or one that is
        /// not found, returns (-1, -1) with no event.
        /// </summary>
        public (int oldIndex, int newIndex) MoveForeword(RefInputItem refInputItem)
        {
            var inputViewModel = InputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (inputViewModel != null)
            {
                var index = InputViewModels.IndexOf(inputViewModel);
                if (index > 0)
                {
                    MoveInputItem(index, index - 1);
                    RefInputItemChanged?.Invoke(this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>(refInputItem, index, index - 1));
                    return (index, index - 1);
                }
            }
            return (-1, -1);
        }

        /// <summary>
        /// Mirror of MoveForeword toward the end; the last item, or one that is not found, returns
        /// (-1, -1).
        /// </summary>
        public (int oldIndex, int newIndex) MoveBackword(RefInputItem refInputItem)
        {
            var inputViewModel = InputViewModels.FirstOrDefault(x => x.RefInputItem.Name == refInputItem.Name);
            if (inputViewModel != null)
            {
                var index = InputViewModels.IndexOf(inputViewModel);
                if (index < (InputViewModels.Count - 1))
                {
                    MoveInputItem(index, index + 1);
                    RefInputItemChanged?.Invoke(this, RefChangeMode.Moved, new ExtendedValueChangedEventArgs<object>(refInputItem, index, index + 1));
                    return (index, index + 1);
                }
            }
            return (-1, -1);
        }

        /// <summary>
        /// Removes and re-inserts the item in both lists. For [A, B, C] with oldIndex 0 and
        /// newIndex 1, removing A gives [B, C] and inserting at 1 gives [B, A, C]. The indices come
        /// from InputViewModels and are reused for the model list, which the insert methods fill at
        /// matching positions.
        /// </summary>
        public void MoveInputItem(int oldIndex, int newIndex)
        {
            var item = InputViewModels[oldIndex];
            InputViewModels.Remove(item);
            InputViewModels.Insert(newIndex, item);
            _inputItems.Remove(item.RefInputItem);
            _inputItems.Insert(newIndex, item.RefInputItem);
        }

        /// <summary>
        /// Finds the child by oldName and returns its Rename result; when no child has that name it
        /// returns true without changing anything.
        /// </summary>
        public bool RenameInputItem(RefInputItem refInputItem, string oldName, string newName)
        {
            var inputViewModel = InputViewModels.FirstOrDefault(x => x.RefInputItem.Name == oldName);
            if (inputViewModel != null)
            {
                return inputViewModel.Rename(newName);
            }
            return true;
        }

        private void OnAddExecuted(object obj)
        {
            AddInputItem();
        }

        private void OnRemoveExecuted(object obj)
        {
            ServiceManager.Instance.GetService<IMessageBoxService>();
            // Only a child view model passed as the command parameter is removed; any other
            // argument is ignored.
            if (obj is RefInputItemControlViewModel viewModel)
            {
                RemoveInputItem(viewModel.RefInputItem);
            }
        }

        private void OnMoveForewardExecuted(object obj)
        {
            // The move removes and re-inserts the view model, which can clear a bound selection,
            // so the captured item is assigned back afterwards.
            var item = SelectedItem;
            if (SelectedItem is T viewModel)
            {
                MoveForeword(viewModel.RefInputItem);
                SelectedItem = item;
            }
        }

        private void OnMoveBackwardExecuted(object obj)
        {
            // Restores the selection in the same way as the forward move.
            T item = SelectedItem;
            if (SelectedItem is T viewModel)
            {
                MoveBackword(viewModel.RefInputItem);
                SelectedItem = item;
            }
        }

        /// <summary>
        /// Tries DefaultName plus 1, 2, 3 and so on against the model-list names and returns the
        /// first unused one. With Item1 and Item3 present and default name Item, it returns Item2,
        /// so gaps are reused.
        /// </summary>
        private string GenerateNewName()
        {
            var index = 1;
            while (_inputItems.Any(x => x.Name == DefaultName + index.ToString()))
            {
                index++;
            }
            return DefaultName + index.ToString();
        }

        /// <summary>
        /// Refreshes IsRuntime and enables RemoveCommand only in MANUAL status.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsRuntime));
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (RemoveCommand is ButtonCommand removeCommand)
            {
                removeCommand.IsEnabled = zalnovioService.Status == RunningStatus.MANUAL;
            }
        }

        /// <summary>
        /// Re-raises the event with the child as sender, so subscribers can see which child
        /// changed.
        /// </summary>
        private void OnRefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            RefInputItemChanged?.Invoke(sender, mode, e);

            // A type change replaces the child's inner reference control with a newly created one,
            // so the collection's filter has to be applied again. Subscribers called above run
            // before this is done.
            if (mode == RefChangeMode.Type && sender is RefInputItemControlViewModel refInputItemControlViewModel)
            {
                refInputItemControlViewModel.RefItemControlViewModel.DataSourceFilter = DataSourceFilter;
            }
        }

        /// <summary>
        /// Detaches from the service first, then removes this collection's handler from each child
        /// before cleaning it, so cleaning does not forward further events.
        /// </summary>
        protected override void OnClean()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            }

            base.OnClean();
            foreach (var inputViewModel in _inputViewModels)
            {
                inputViewModel.RefInputItemChanged -= OnRefInputItemChanged;
                inputViewModel.Clean();
            }
        }

        /// <summary>
        /// Translation keys get the CommonControl. prefix, so Add becomes CommonControl.Add.
        /// </summary>
        private string Translate(string key)
        {
            return TranslateHelper.Translate("CommonControl." + key, true, false);
        }
    }
}
