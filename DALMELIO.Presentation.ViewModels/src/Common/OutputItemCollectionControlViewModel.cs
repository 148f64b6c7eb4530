/*
 * Keeps an observable list of row view models in step with an atom's output list. Commands and
 * public methods change both the list and the atom, then raise OutputChanged with a mode (Added,
 * Removed or Moved) and the affected item. Each row's own OutputChanged is re-raised through the
 * same event, so a listener subscribes once for the whole list. Display flags set here are pushed
 * down to the rows. A status service is subscribed in the constructor and released in OnClean, and
 * its status drives RemoveCommand's enabled state and IsRuntime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// Edits the user outputs of one atom. The collection only holds outputs that are neither fixed
    /// nor "other", so its index i matches the atom's index i plus FixedItemCount.
    /// </summary>
    public class OutputItemCollectionControlViewModel : ViewModel
    {
        /// <summary>
        /// The atom being edited; every insert, remove and move is applied to it as well as to
        /// OutputViewModels.
        /// </summary>
        private IAtom _atom;
        private ObservableCollection<OutputItemControlViewModel> _outputViewModels;
        /// <summary>
        /// Read when the first rows are built and when GenerateNewName checks for used names; the
        /// index shifts read Atom.OutputItems instead.
        /// </summary>
        private IOutputItems _outputItems;
        /// <summary>
        /// 默认名字
        /// </summary>
        public string DefaultName { get; set; } = "Output";
        /// <summary>
        /// 默认类型
        /// </summary>
        private Type _defaultType = typeof(string);
        /// <summary>
        /// These two flags are copied into each row when it is created and again whenever the
        /// matching property changes.
        /// </summary>
        private bool _showHeader = true;
        private bool _isEditable;
        /// <summary>
        /// The row that MoveForewardCommand and MoveBackwardCommand act on; InsertOutputItem sets
        /// it to each new row.
        /// </summary>
        private OutputItemControlViewModel _selectedItem;
        private bool _movable;
        private string _title = TranslateHelper.Translate("CommonControl.Output");
        private bool _canRemoveOutput = true;
        private bool _canAddOutput = true;
        private bool _canSortOutput = true;
        private bool _canSelectType = true;

        public event OutputChangedEventHandler OutputChanged;

        public OutputItemCollectionControlViewModel(IAtom atom, IOutputItems outputItems)
        {
            // When the service is absent, no status handler is attached and RemoveCommand starts
            // disabled, because comparing the null-conditional status with Run yields false.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                // Removing before adding keeps one subscription even if the handler were already
                // attached.
                zalnovioService.StatusChanged -= this.ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += this.ZalnovioService_StatusChanged;
            }
            _atom = atom;
            _outputItems = outputItems;
            // Fixed and other outputs are skipped here, which keeps the index rule of the class;
            // each row takes the header and edit flags as they are at this point.
            _outputViewModels = new ObservableCollection<OutputItemControlViewModel>(
                outputItems.Items.Where(x => x.IsFixed == false && x.IsOtherItem == false)
                .Select(x => new OutputItemControlViewModel(atom, x, this)
                {
                    ShowHeader = this._showHeader,
                    IsEditable = this._isEditable
                }));
            // Row changes are forwarded through OnOutputChanged; RemoveOutputItem and OnClean
            // detach these handlers again.
            foreach (var item in _outputViewModels)
            {
                item.OutputChanged += this.OnOutputChanged;
            }
            this.AddCommand = new ButtonCommand("Add", OnAddExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.PlusSign,
                Description = Translate("Add")
            };

            // RemoveCommand is enabled only while the status is Run, and
            // ZalnovioService_StatusChanged keeps it in step afterwards; the other commands get no
            // enabled rule here.
            this.RemoveCommand = new ButtonCommand("Remove", OnRemoveExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Delete,
                Description = Translate("Remove"),
                IsEnabled = zalnovioService?.Status == RunningStatus.Run
            };

            this.MoveForewardCommand = new ButtonCommand("MoveForeward", OnMoveForewardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Up,
                Description = Translate("Foreward")
            };

            this.MoveBackwardCommand = new ButtonCommand("MoveBackward", OnMoveBackwardExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.Down,
                Description = Translate("Backward")
            };
        }

        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand MoveForewardCommand { get; }
        public ICommand MoveBackwardCommand { get; }

        public IAtom Atom
        {
            get => _atom;
        }

        public ObservableCollection<OutputItemControlViewModel> OutputViewModels
        {
            get => _outputViewModels;
            // The setter only stores and notifies; handler wiring and flag copying happen in the
            // constructor and in InsertOutputItem.
            set
            {
                _outputViewModels = value;
                RaisePropertyChanged(nameof(OutputViewModels));
            }
        }

        /// <summary>
        /// Type given to outputs made by the parameterless AddOutputItem, which the Add command
        /// calls; string until changed.
        /// </summary>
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
                // Applies the new value to each current row; rows added later get it from
                // InsertOutputItem.
                foreach (var item in _outputViewModels)
                {
                    item.ShowHeader = this.ShowHeader;
                }
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (_isEditable == value)
                {
                    return;
                }

                _isEditable = value;
                RaisePropertyChanged("IsEditable");
                foreach (var item in _outputViewModels)
                {
                    item.IsEditable = this.IsEditable;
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

        public OutputItemControlViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        public bool IsRuntime
        {
            // True whenever the status is anything other than Run.
            get => ServiceManager.Instance.GetService<IZalnovioService>().Status != RunningStatus.Run;
        }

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
                // Same push-down as ShowHeader, so every current row follows the new CanSelectType
                // value.
                foreach (var item in _outputViewModels)
                {
                    item.CanSelectType = this.CanSelectType;
                }
            }
        }

        public bool CanRemoveOutput
        {
            get => _canRemoveOutput;
            set
            {
                if (_canRemoveOutput == value)
                {
                    return;
                }

                // Like CanAddOutput and CanSortOutput, this value is stored and notified for
                // binding but not copied into the rows.
                _canRemoveOutput = value;
                RaisePropertyChanged(nameof(CanRemoveOutput));
            }
        }

        public bool CanAddOutput
        {
            get => _canAddOutput;
            set
            {
                if (_canAddOutput == value)
                {
                    return;
                }

                _canAddOutput = value;
                RaisePropertyChanged(nameof(CanAddOutput));
            }
        }

        public bool CanSortOutput
        {
            get => _canSortOutput;
            set
            {
                if (_canSortOutput == value)
                {
                    return;
                }

                _canSortOutput = value;
                RaisePropertyChanged(nameof(CanSortOutput));
            }
        }

        public IOutputItem AddOutputItem()
        {
            // Appends at the end of the user outputs, with a name like "Output1", "Output2" that
            // is not used yet.
            IOutputItem newItem = InsertOutputItem(OutputViewModels.Count, GenerateNewName(), this._defaultType);

            return newItem;
        }

        /// <summary>
        /// Appends at the end with the caller's name and type; the name is not checked here,
        /// although later removes and moves find rows by name.
        /// </summary>
        public IOutputItem AddOutputItem(string name, Type type)
        {
            IOutputItem newItem = InsertOutputItem(OutputViewModels.Count, name, type);
            return newItem;
        }

        public IOutputItem InsertOutputItem(int index, string name, Type type)
        {
            // Shifts by the fixed count; for example with 2 fixed outputs, view index 0 becomes
            // atom index 2.
            IOutputItem newItem = _atom.InsertOutputItem(index + this.Atom.OutputItems.FixedItemCount, name, false, type);
            // The new row takes the current header, edit and type-selection flags.
            var vm = new OutputItemControlViewModel(_atom, newItem, this)
            {
                ShowHeader = this._showHeader,
                IsEditable = this._isEditable,
                CanSelectType = this.CanSelectType
            };
            OutputViewModels.Insert(index, vm);
            // Selecting the new row makes it the target of the move commands right away.
            SelectedItem = vm;
            vm.OutputChanged += OnOutputChanged;
            // The Added event passes the new item as the source and as the new value, with null as
            // the old value.
            OutputChanged?.Invoke(this, OutputChangeMode.Added, new ExtendedValueChangedEventArgs<object>(newItem, null, newItem));
            return newItem;
        }

        public void RemoveOutputItem(IOutputItem outputItem)
        {
            // Looks outputs up by name, so output names must be unique among the user outputs.
            OutputItemControlViewModel vm = OutputViewModels.FirstOrDefault(x => x.OutputItem.Name == outputItem.Name);
            // When no row has the item's name, nothing changes and no event is raised.
            if (vm != null)
            {
                OutputViewModels.Remove(vm);
                vm.Clean();
                // The view model is cleaned before the atom output is removed; the handler is
                // detached last, and the Removed event carries the old item and null as the new
                // value.
                _atom.RemoveOutputItem(outputItem.Id);
                vm.OutputChanged -= this.OnOutputChanged;
                OutputChanged?.Invoke(this, OutputChangeMode.Removed, new ExtendedValueChangedEventArgs<object>(outputItem, outputItem, null));
            }
        }

        public (int, int) MoveForeword(IOutputItem outputItem)
        {
            var vm = OutputViewModels.FirstOrDefault(x => x.OutputItem.Name == outputItem.Name);
            if (vm != null)
            {
                var index = OutputViewModels.IndexOf(vm);
                // The first row cannot move forward; with rows A, B, C, moving B turns 1 into 0
                // and returns (1, 0).
                if (index > 0)
                {
                    // MoveOutputItem removes and reinserts the item, which can clear the bound
                    // selection, so the selection is saved and set back.
                    OutputItemControlViewModel selected = SelectedItem;
                    this.MoveOutputItem(index, index - 1);
                    SelectedItem = selected;
                    var newIndex = OutputViewModels.IndexOf(vm);
                    // Returns (old, new) view indices, or (-1, -1) when the item is not found or
                    // is already at the edge.
                    return (index, newIndex);
                }
            }
            return (-1, -1);
        }

        public (int, int) MoveBackword(IOutputItem outputItem)
        {
            var vm = OutputViewModels.FirstOrDefault(x => x.OutputItem.Name == outputItem.Name);
            if (vm != null)
            {
                var index = OutputViewModels.IndexOf(vm);
                // The last row cannot move back; with rows A, B, C, moving A returns (0, 1) and
                // moving C returns (-1, -1).
                if (index < OutputViewModels.Count - 1)
                {
                    OutputItemControlViewModel selected = SelectedItem;
                    this.MoveOutputItem(index, index + 1);
                    SelectedItem = selected;
                    var newIndex = OutputViewModels.IndexOf(vm);
                    return (index, newIndex);
                }
            }
            return (-1, -1);
        }

        public void MoveOutputItem(int oldIndex, int newIndex)
        {
            (int index, int position) = (oldIndex + Atom.OutputItems.FixedItemCount, newIndex + Atom.OutputItems.FixedItemCount);
            // oldIndex must be a valid view index, or this indexer throws before the collection or
            // the atom is changed.
            var vm = OutputViewModels[oldIndex];
            // Remove then Insert works in both directions; with rows A, B, C, moving 0 to 1 gives
            // B, C after the remove and B, A, C after the insert.
            OutputViewModels.Remove(vm);
            OutputViewModels.Insert(newIndex, vm);
            _atom.MoveOutputItem(index, position);
            // The Moved event reports view indices, not atom indices.
            OutputChanged?.Invoke(this, OutputChangeMode.Moved, new ExtendedValueChangedEventArgs<object>(vm.OutputItem, oldIndex, newIndex));
        }

        public bool RenameOutputItem(IOutputItem outputItem, string oldName, string newName)
        {
            // The row is found by oldName, and its own Rename decides the result.
            var vm = OutputViewModels.FirstOrDefault(x => x.OutputItem.Name == oldName);
            // Returns true when no output has the old name, so renaming an unknown item counts as
            // success.
            return vm == null || vm.Rename(newName);
        }

        private string GenerateNewName()
        {
            // Tries 1, 2, 3 in turn; with Output1 and Output2 present it returns Output3, and with
            // only Output2 present it returns Output1.
            var index = 1;
            // Checks all of the atom's outputs, fixed ones included, so a new name never matches
            // any existing output.
            while (this._outputItems.Items.Any(x => x.Name == (DefaultName + index.ToString())))
            {
                index++;
            }
            return DefaultName + index.ToString();
        }

        protected override void OnClean()
        {
            // The status handler is removed first, then each row is detached and cleaned, so
            // status and row events stop being forwarded by this object.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= this.ZalnovioService_StatusChanged;
            }
            base.OnClean();
            foreach (var item in _outputViewModels)
            {
                item.OutputChanged -= this.OnOutputChanged;
                item.Clean();
            }
        }

        private void OnOutputChanged(object sender, OutputChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Re-raises a row's event with this collection as sender; the mode and arguments pass
            // through unchanged.
            OutputChanged?.Invoke(this,mode,e);
        }

        private void OnAddExecuted(object obj)
        {
            this.AddOutputItem();
        }

        private void OnRemoveExecuted(object obj)
        {
            var service = ServiceManager.Instance.GetService<IMessageBoxService>();

            // Removal runs only after a Yes in the confirmation box, and only when the command
            // parameter is a row view model.
            if (service.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveThisOutput?"), MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
            {
                if (obj is OutputItemControlViewModel vm)
                {
                    RemoveOutputItem(vm.OutputItem);
                }
            }
        }

        private void OnMoveForewardExecuted(object obj)
        {
            // Acts on SelectedItem, not on the command parameter, and does nothing when no row is
            // selected.
            var item = SelectedItem;
            if (item != null)
            {
                MoveForeword(item.OutputItem);
            }
        }

        private void OnMoveBackwardExecuted(object obj)
        {
            var item = SelectedItem;
            if (item != null)
            {
                MoveBackword(item.OutputItem);
            }

        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            // The service is fetched again on each change, so IsRuntime bindings refresh and the
            // Remove button follows the status after construction.
            var service = ServiceManager.Instance.GetService<IZalnovioService>();
            this.RaisePropertyChanged(nameof(IsRuntime));
            if (this.RemoveCommand is ButtonCommand vm)
            {
                vm.IsEnabled = service.Status == RunningStatus.Run;
            }
        }

        private string Translate(string key)
        {
            // Prefixes each key, so Translate("Add") looks up CommonControl.Add, the same prefix
            // as the default Title.
            return TranslateHelper.Translate("CommonControl." + key);
        }
    }
}
