/*
 * Wraps one variable group of the current flow tree as a bindable list of item view models, kept
 * in _totalItems and shown through a name filter. Add, remove, clear and copy go to the model
 * group. The group's DataItemChanged event then drives Group_VariableChanged, which brings the
 * list, the selection and each item's 1-based Index back in line. Handlers on the HMI and Zalnovio
 * services re-raise IsProductionUI and IsRuntime when their status changes, and OnClean detaches
 * these handlers and the group handler. Selections, renames and copies are written to the
 * operation log.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Variable;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class AlgoFlowVariableGroupViewModel : ViewModel
    {
        /// <summary>
        /// Prefix for generated names: AddVariable builds "AlgoVar_3" when the flow tree hands back
        /// index 3.
        /// </summary>
        private const string VariableDefaultName = "AlgoVar";

        /// <summary>
        /// Add, remove and clear calls go to this group, and _totalItems only follows when the
        /// group raises DataItemChanged.
        /// </summary>
        private IVariableGroup _group;
        /// <summary>
        /// Unfiltered item view models in group order; Items returns this same instance whenever no
        /// filter is set.
        /// </summary>
        private ObservableCollection<VariableItemViewModel> _totalItems;
        private VariableItemViewModel _selectedItem;
        private bool _isSelected;

        public AlgoFlowTreeViewModel AlgoFlowVM { get; private set; } 

        /// <summary>
        /// Whitespace-only or empty means no filtering; otherwise Items matches names by lowercase
        /// substring.
        /// </summary>
        private string _filter = string.Empty;

        private bool _isLastGroup = true;

        public AlgoFlowVariableGroupViewModel(IVariableGroup group, AlgoFlowTreeViewModel algoFlowVM) 
        {
            var addCommand = new ButtonCommand("AddVariable", OnAddVariableCommandExecuted) { Icon = IconEnum.Add, IsShowText = true };
            addCommand.Description = Translate("Add");
            AddVariableCommand = addCommand;
            var clearCommand = new ButtonCommand("ClearVariable", OnClearVariableCommandExecuted) { Icon = IconEnum.CleanAll, IsShowText = true };
            clearCommand.Description = Translate("Clear");
            ClearVariableCommand = clearCommand;
            var copyCommand = new ButtonCommand("CopyVariable", OnCopyVariableCommandExecuted) { IsShowText = false, Icon = IconEnum.CopyImportData };
            copyCommand.Description = Translate("Copy");
            CopyVariableCommand = copyCommand;
            var removeCommand = new ButtonCommand("RemoveVariable", OnRemoveVariableCommandExecuted) { IsShowText = false, Icon = IconEnum.Delete };
            removeCommand.Description = Translate("Remove");
            RemoveVariableCommand = removeCommand;
            var searchCommand = new ButtonCommand("SearchReferenceCommand", OnSearchReferenceCommandExecuted, null, null, null) {IsShowText = false, Icon = IconEnum.Search };
            searchCommand.Description = Translate("SearchReference");
            SearchReferenceCommand = searchCommand;
            AlgoFlowVM = algoFlowVM;
            _group = group;
            // Every existing group item is wrapped with the group as Parent, so the list starts in
            // group order before UpdateIndex numbers it.
            _totalItems = new ObservableCollection<VariableItemViewModel>(_group.Items.Select(item => new VariableItemViewModel(item) { Parent = _group }));
            UpdateIndex();
            // Null when the group starts empty.
            _selectedItem = _totalItems.FirstOrDefault();
            _group.DataItemChanged += Group_VariableChanged;

            var hmiService = ServiceManager.Instance.GetService<IHMIService>();

            // Removing before adding keeps this instance's handler from being attached twice.
            hmiService.RuntimeStatusChanged -= HmiService_RuntimeStatusChanged;
            hmiService.RuntimeStatusChanged += HmiService_RuntimeStatusChanged;

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Without this service no handler is attached and IsRuntime reports false.
            if (zalnovioService != null)
            {
                zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
                zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
            }
        }

        public ICommand AddVariableCommand { get; }
        public ICommand ClearVariableCommand { get; }
        public ICommand CopyVariableCommand { get; }
        public ICommand RemoveVariableCommand { get; }
        public ICommand SearchReferenceCommand { get; }

        private static string VariableModule => TranslateHelper.Translate("Variable", true, false);
        private static string SelectVariableMode => TranslateHelper.Translate("Variable.SelectVariable", true, false);
        private static string RenameVariableMode => TranslateHelper.Translate("Variable.RenameVariable", true, false);
        private static string CloneVariableMode => TranslateHelper.Translate("Variable.CloneVariable", true, false);

        public string Name
        {
            get => _group.Name;
            set
            {
                if (_group.Name == value)
                {
                    return;
                }
                // The model is renamed first; the items shown through Items are then told via
                // NotifyParent, and only then is Name raised.
                _group.Rename(value);
                //rename all items in the group to change parent
                foreach (var item in Items)
                {
                    item.NotifyParent();
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// With a filter, every read builds a new collection, so changes to that copy never reach
        /// _totalItems. Example: filter "VAR" matches "AlgoVar_1" because both sides are
        /// lowercased.
        /// </summary>
        public ObservableCollection<VariableItemViewModel> Items => (!string.IsNullOrWhiteSpace(_filter))
            ? new ObservableCollection<VariableItemViewModel>(_totalItems.Where(x => x.Name.ToLower().Contains(_filter.ToLower())))
            : _totalItems;

        public string Filter
        {
            get => _filter;
            set
            {
                if (_filter == value) { return; }
                _filter = value;
                RaisePropertyChanged();
                // Items depends on the filter, so the view must re-read it as well.
                RaisePropertyChanged(nameof(Items));
            }
        }

        public VariableItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem == value)
                {
                    return;
                }
                // The old name is captured before the overwrite so the log entry can hold both old
                // and new names.
                var ov = _selectedItem?.Name;
                _selectedItem = value;
                RaisePropertyChanged();

                // A logging failure is swallowed so it cannot break the selection change that has
                // already been raised.
                try
                {
                    WriteUserOperationLog(VariableModule, SelectVariableMode, _selectedItem?.Name, ov, _selectedItem?.Name);
                }
                catch { }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                RaisePropertyChanged();
            }
        }

        public IVariableGroup Group => _group;

        public bool IsLastGroup
        {
            get => _isLastGroup;
            set
            {
                if (_isLastGroup == value)
                {
                    return;
                }
                _isLastGroup = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only when the Zalnovio service exists and its status is anything other than Stoped;
        /// ZalnovioService_StatusChanged raises the change.
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                var hmiSrv = ServiceManager.Instance.GetService<IZalnovioService>();
                if (hmiSrv == null)
                    return false;

                return hmiSrv.Status != RunningStatus.Stoped;
            }
        }

        /// <summary>
        /// Read live from the HMI service each time; HmiService_RuntimeStatusChanged raises the
        /// change.
        /// </summary>
        public bool IsProductionUI
        {
            get
            {
                var hmiSrv = ServiceManager.Instance.GetService<IHMIService>();
                return hmiSrv.IsRuntime;
            }
        }

        public void AddVariable()
        {
            // Only the index is used for the name; the id becomes the variable's Id.
            var newId = AlgoFlowVM.CurrentFlowTree.GenerateVariableID(out var index);

            var newName = $"{VariableDefaultName}_{index}";
            // Adds a string variable with an empty value; the Added event later creates its view
            // model and selects it.
            _group.Add(newId, newName, false, typeof(string), string.Empty);
        }

        public void RemoveVariable(IVariableItem variable)
        {
            // The view model list changes only when the group raises its Removed event.
            _group.Remove(variable);
        }

        public void ClearVariable()
        {
            // The items are released only as far as the group raises DataItemChanged for them.
            _group.Clear();
        }
        
        public bool SetValue(IVariableItem variable, object value)
        {
            // Looks up by Id across all items, ignoring the filter, and returns the item view
            // model's own result.
            return _totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id).SetValue(value);
        }

        public bool SetDefaultValue(IVariableItem variable, object value)
        {
            // Same Id lookup as SetValue; the success flag comes from the item view model.
            var model = _totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id);
            var oldValue = model.DefaultValue;
            var isSuccessful = model.SetDefaultValue(value);
            return isSuccessful;
        }

        public bool RenameVariable(IVariableItem variable, string newName)
        {
            // Duplicate check runs against all items in the group, including those hidden by the
            // filter.
            if (_totalItems.Any(y => y.Name == newName) || string.IsNullOrWhiteSpace(newName))
            {
                // Also rejects an empty or whitespace name, before anything is changed or logged.
                return false;
            }

            var value = _totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id);
            // A variable not found in this group is neither renamed nor logged, yet the method
            // still returns true.
            if (value != null)
            {
                var oldValue = value.Name;
                value.Rename(newName);
                WriteUserOperationLog(VariableModule, RenameVariableMode, value.Name, oldValue, value.Name);
            }

            return true;
        }

        #region base

        protected override void OnClean()
        {
            // Service handlers are removed first, then base cleanup runs, then the group handler
            // is detached and each item view model is cleaned.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;
            ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged -= HmiService_RuntimeStatusChanged;

            base.OnClean();

            _group.DataItemChanged -= Group_VariableChanged;
            foreach (var item in _totalItems)
            {
                item.Clean();
            }
        }

        #endregion base

        #region Mothod

        private void OnAddVariableCommandExecuted(object obj)
        {
            AddVariable();
        }

        private void OnClearVariableCommandExecuted(object obj)
        {
            var messageBoxSrv = ServiceManager.Instance.GetService<IMessageBoxService>();
            // The group is cleared only when the user answers Yes.
            if (MessageBoxResultExtend.Yes == messageBoxSrv.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToClearThisGroup?"), MessageBoxButtonEnum.YesNo, true))
            {
                ClearVariable();
            }
        }

        private void OnCopyVariableCommandExecuted(object obj)
        {
            var selected = SelectedItem;
            if (selected != null)
            {
                // The copy gets a fresh Id and a free "(n)" name; adding it to the group raises
                // Added, which selects the new row.
                var newVariable = CloneVariable(selected.Variable);
                _group.Add(newVariable);
                WriteUserOperationLog(VariableModule, CloneVariableMode, newVariable.Name);
            }
        }

        private void OnRemoveVariableCommandExecuted(object obj)
        {
            var selected = SelectedItem;
            if (selected != null)
            {
                var messageBoxSrv = ServiceManager.Instance.GetService<IMessageBoxService>();
                // The prompt ends with the variable's name so the user sees which variable will be
                // removed.
                if (MessageBoxResultExtend.Yes == messageBoxSrv.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveThisVariable?") + " " + selected.Variable.Name, MessageBoxButtonEnum.YesNo, true))
                {
                    RemoveVariable(selected.Variable);
                }
            }
        }

        private void OnSearchReferenceCommandExecuted(object obj)
        {
            var vm = ServiceManager.Instance.GetService<IRealTimeInteropService>().FindResultsViewModel as FindResultsViewModel;
            // Passes null when nothing is selected.
            vm.SearchByVariable(SelectedItem?.Variable);
        }

        #endregion Mothod

        #region Helper

        private string Translate(string key)
        {
            // Keys are scoped, so Translate("Add") looks up "Variable.Add".
            return TranslateHelper.Translate($"Variable.{key}");
        }

        private IVariableItem CloneVariable(IVariableItem variableItem)
        {
            var newVariable = variableItem.Clone();
            // Each copy takes a new Id from the flow tree; the out index is not used in the name
            // here.
            var id = AlgoFlowVM.CurrentFlowTree.GenerateVariableID(out var index);
            var name = GetClonedName(newVariable.Name);

            newVariable.SetId(id);
            newVariable.Rename(name);

            return newVariable;
        }

        private string GetClonedName(string name)
        {
            // Finds the lowest n from 1 whose "name(n)" is not taken in the group. Example:
            // cloning "Speed" while "Speed(1)" exists yields "Speed(2)"; cloning "Speed(1)" yields
            // "Speed(1)(1)".
            int index = 1;
            var vs = ServiceManager.Instance.GetService<IVariableService>();
            while (_group.Items.Any(y => y.Name == $"{name}({index})"))
            {
                index++;
            }

            return $"{name}({index})";
        }

        private void Group_VariableChanged(object sender, DataItemEventArgs e)
        {

            var opMode = e.ChangeMode;
            switch (opMode)
            {
                case DataItemChangeMode.Added:
                    // An item already in the list is skipped, so a repeated Added event cannot
                    // create a duplicate row.
                    if (_totalItems.Any(x => x.Variable.Id == e.Source.Id))
                    {
                        return;
                    }
                    // The view model wraps the group's stored item, looked up by Id, rather than
                    // the event source.
                    var newItem = new VariableItemViewModel(_group.GetItemById(e.Source.Id)) { Parent = _group };
                    _totalItems.Add(newItem);
                    SelectedItem = newItem;
                    UpdateIndex();
                    RaisePropertyChanged(nameof(Items)); //Use notify rather than use ObservableCollection, to avoid the default cloumn auto creaete twice!
                    break;

                case DataItemChangeMode.Removed:
                    if (!_totalItems.Any(x => x.Variable.Id == e.Source.Id))
                    {
                        return;
                    }
                    var oldItem = _totalItems.FirstOrDefault(x => x.Variable.Id == e.Source.Id);
                    if (oldItem != null)
                    {
                        // The position is taken before removal so the selection can stay in place.
                        var index = _totalItems.IndexOf(oldItem);
                        _totalItems.Remove(oldItem);
                        // The removed view model is cleaned so it releases its own resources.
                        oldItem.Clean();

                        // The selection moves to the item now at the removed position, or to the
                        // new last one. Example: with 3 items, removing index 2 leaves 2, so index
                        // is clamped to 1.
                        if (_totalItems.Count > 0)
                        {
                            if (index >= _totalItems.Count)
                            {
                                index = _totalItems.Count - 1;
                            }
                            SelectedItem = _totalItems[index];
                        }

                        UpdateIndex();
                        RaisePropertyChanged(nameof(Items));
                    }
                    break;

                case DataItemChangeMode.Moved:
                    var item = _totalItems.FirstOrDefault(x => x.Variable.Id == e.Source.Id);
                    // NewValue is used as a zero-based insert position. Example: moving item 0 to
                    // 2 in a list of 4 removes it, leaving 3, then inserts it as the third entry.
                    int newIndex = (int)e.NewValue;

                    var attachedIndex = _totalItems.IndexOf(item);
                    if (attachedIndex != newIndex)
                    {
                        _totalItems.Remove(item);
                        _totalItems.Insert(newIndex, item);
                        SelectedItem = item;
                        UpdateIndex();
                        RaisePropertyChanged(nameof(Items));
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes through the logger service's OperationLog; old and new values are optional.
        /// </summary>
        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue = null, object newValue = null)
        {
            Core.ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }

        #endregion Helper

        private void UpdateIndex()
        {
            // Numbers run from 1 in list order and are rebuilt after every add, remove or move.
            for (int i = 0; i < _totalItems.Count; i++)
            {
                var item = _totalItems[i];
                item.Index = i + 1;
            }
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsRuntime));
        }

        private void HmiService_RuntimeStatusChanged(object sender, bool e)
        {
            RaisePropertyChanged(nameof(IsProductionUI));
        }


    }
}
