/*
 * Edits the list of variable writes kept by an AtomWriteVariableSetting, where each row pairs a
 * target variable reference with a source reference, and keeps the rows, the setting model and the
 * variable service in step. InitializeSettingItems builds one row per stored item and wires each
 * variable picker's RefItemChanged to VarViewModel_OnRefItemChanged, which retypes the source when
 * the chosen variable's type calls for it. Service-level events attach a type-change handler to
 * each added variable and reset rows whose variable is removed; those per-variable handlers retype
 * sources when a variable's type changes. The Add and Remove commands change the setting and the
 * rows together, and OnClean detaches every handler that was attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    /// <summary>
    /// Rows in Items are meant to match _setting.Items one to one: OnAdd and OnRemove change both,
    /// and the handlers find a row by the picker that raised the event.
    /// </summary>
    public class AtomSettingWriteVariableViewModel : AtomSettingViewModelBase
    {
        private AtomWriteVariableSetting _setting;
        private IVariableService _variableService;
        /// <summary>
        /// Replaced wholesale in InitializeSettingItems; until then the field initializer keeps
        /// Items non-null.
        /// </summary>
        private ObservableCollection<VarSettingViewModel> _items = new ObservableCollection<VarSettingViewModel>();

        public AtomSettingWriteVariableViewModel(Models.Base.Specific.Procedure.IAtom atom)
            : base(atom)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new Command("Remove", OnRemove);

            // Removing before adding leaves exactly one subscription even if the handler is
            // already attached, for instance by InitializeSettingItems, so a variable change is
            // not handled twice.
            _variableService.VariableChanged -= VariableService_OnVariableChanged;
            _variableService.VariableChanged += VariableService_OnVariableChanged;
            // Each variable present now gets the type-change handler; variables added later are
            // hooked in VariableService_OnVariableChanged.
            foreach (var item in _variableService.Items)
            {
                item.DataItemChanged -= VarItem_OnVariableChanged;
                item.DataItemChanged += VarItem_OnVariableChanged;
            }
        }

        public ObservableCollection<VarSettingViewModel> Items
        {
            get { return _items; }
            set
            {
                if (!ReferenceEquals(_items, value))
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }

        public ICommand AddCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// Resolves the variable service and the setting, then builds one row per stored VarItem;
        /// if InputSetting is not an AtomWriteVariableSetting, _setting is null and no rows are
        /// built.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _variableService = Core.ServiceManager.Instance.GetService<IVariableService>();
            _variableService.VariableChanged += VariableService_OnVariableChanged;
            _setting = InputSetting as AtomWriteVariableSetting;

            if (_setting != null)
            {
                _items = new ObservableCollection<VarSettingViewModel>();
                foreach (var varItem in _setting.Items)
                {
                    var varSettingVm = new VarSettingViewModel(varItem);
                    varSettingVm.VarViewModel = new AtomRefItemControlViewModel(Atom, _setting, varItem.Var)
                    {
                        DataSourceFilter = DataSource.Variable,
                    };

                    // A source whose referenced type cannot be assigned to the variable's type is
                    // coerced to it: for an int variable and a source referencing a string,
                    // typeof(int).IsAssignableFrom(typeof(string)) is false, so ChangeSource
                    // retypes the source to int. A source with no referenced type (null) also
                    // fails IsAssignableFrom. When the variable has no type the source is left
                    // alone. This runs before the source picker is built, so that picker wraps the
                    // retyped source.
                    var varType = _setting.GetReferencedType(varItem.Var);
                    if (varType != null && !varType.IsAssignableFrom(_setting.GetReferencedType(varItem.Source)))
                    {
                        _setting.ChangeSource(varItem, varType);
                    }

                    // The source picker is only usable once the variable has a reference.
                    varSettingVm.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, varItem.Source)
                    {
                        IsEnabled = _setting.ContainsReference(varItem.Var),
                    };

                    // The row itself is enabled by a non-empty variable reference string, a
                    // separate check from the ContainsReference test used for the source picker.
                    varSettingVm.IsEnabled = !string.IsNullOrEmpty(_setting.GetReference(varItem.Var));
                    _items.Add(varSettingVm);
                    // Only the variable picker is watched; edits to the source need no handling
                    // here.
                    varSettingVm.VarViewModel.RefItemChanged += VarViewModel_OnRefItemChanged;
                }
            }
        }

        /// <summary>
        /// Reacts only to RefChangeMode.Source notifications from a row's variable picker, with
        /// sender identifying the row. A blank new id means the variable was cleared: any reference
        /// held by the source is dropped and the source leaves reference mode, since there is no
        /// variable type left to match.
        /// </summary>
        private void VarViewModel_OnRefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Source)
            {
                var oldId = e.OldValue as string;
                var newId = e.NewValue as string;

                // refId is set to null
                if (string.IsNullOrWhiteSpace(newId))
                {
                    _ = sender;
                    var vm = Items.FirstOrDefault(i => i.VarViewModel == sender);

                    if (_setting.ContainsReference(vm.SourceViewModel.RefItem))
                    {
                        _setting.RemoveReference(vm.SourceViewModel.RefItem);
                        vm.SourceViewModel.IsReferenceMode = false;
                    }

                    vm.SourceViewModel.IsEnabled = _setting.ContainsReference(vm.VarItem.Var);
                    return;
                }

                // Old and new ids are looked up in the variable service; an id that is not found
                // gives null.
                var oldVariableItem = _variableService.Items.FirstOrDefault(x => x.Id == oldId);
                var newVariableItem = _variableService.Items.FirstOrDefault(x => x.Id == newId);

                // newType stays null unless a retype is needed. With both variables found it is
                // set only when their types differ; with no old variable it is the new variable's
                // type, or null. Example: switching from an int variable to a double one gives
                // double, while switching between two int variables gives null.
                Type newType = null;
                if (oldVariableItem != null)
                {
                    if (newVariableItem != null && newVariableItem.Type != oldVariableItem.Type)
                    {
                        newType = newVariableItem.Type;
                    }
                }
                else
                {
                    newType = newVariableItem?.Type;
                }

                _ = sender;
                var item = Items.FirstOrDefault(i => i.VarViewModel == sender);
                // An object-typed variable accepts any source, and a source already of newType
                // needs no rebuild, so both cases are skipped.
                if (newType != null && newType != typeof(object) && item != null &&
                    _setting.GetReferencedType(item.SourceViewModel.RefItem) != newType)
                {
                    UpdateSource(item, newType);
                }

                // Source availability follows whether the variable is now referenced.
                item.SourceViewModel.IsEnabled = _setting.ContainsReference(item.VarItem.Var);
            }
        }

        /// <summary>
        /// Attached to each variable item. On a type change, every row whose variable reference
        /// equals that item's id gets its source rebuilt for the new type; other change modes are
        /// ignored.
        /// </summary>
        private void VarItem_OnVariableChanged(object sender, DataItemEventArgs e)
        {
            if (e.ChangeMode == DataItemChangeMode.TypeChanged)
            {
                var changeItem = e.Source as IVariableItem;
                foreach (var item in Items)
                {
                    if (_setting.GetReference(item.VarItem.Var) == changeItem.Id)
                    {
                        UpdateSource(item, changeItem.Type);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the model first, then releases the old source picker and replaces it with one
        /// over the new VarItem.Source; assigning SourceViewModel raises PropertyChanged so the
        /// view rebinds to the new picker.
        /// </summary>
        private void UpdateSource(VarSettingViewModel item, Type newType)
        {
            _setting.ChangeSource(item.VarItem, newType);
            item.SourceViewModel.Clean();
            item.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, item.VarItem.Source);
        }

        /// <summary>
        /// On removal, the removed variable loses the type-change handler, and every row that
        /// referenced it has its variable reset and gets a fresh variable picker. RefItemChanged is
        /// moved from the old picker to the new one, so the cleaned picker no longer calls back. On
        /// addition, the new variable gets the type-change handler, matching what the constructor
        /// did for existing variables.
        /// </summary>
        private void VariableService_OnVariableChanged(object sender, Models.Base.Specific.DataItemEventArgs e)
        {
            if (e.ChangeMode == DataItemChangeMode.Removed)
            {
                var oldItem = e.OldValue as IVariableItem;
                oldItem.DataItemChanged -= VarItem_OnVariableChanged;

                foreach (var vm in Items)
                {
                    if (_setting.GetReference(vm.VarItem.Var) == oldItem.Id)
                    {
                        vm.VarItem.ResetVar();
                        vm.VarViewModel.RefItemChanged -= VarViewModel_OnRefItemChanged;
                        vm.VarViewModel.Clean();
                        vm.VarViewModel = new AtomRefItemControlViewModel(Atom, _setting, vm.VarItem.Var)
                        {
                            DataSourceFilter = DataSource.Variable,
                        };
                        vm.VarViewModel.RefItemChanged += VarViewModel_OnRefItemChanged;
                    }
                }
            }
            else if (e.ChangeMode == DataItemChangeMode.Added)
            {
                var newItem = e.NewValue as IVariableItem;
                newItem.DataItemChanged += VarItem_OnVariableChanged;
            }
        }

        /// <summary>
        /// The model item is created through the setting first, so the row wraps the same VarItem
        /// the setting stores; the source picker's enabled state follows whether the new item's
        /// variable is referenced.
        /// </summary>
        private void OnAdd(object obj)
        {
            var newVarItem = _setting.Add();
            var varSettingVm = new VarSettingViewModel(newVarItem);
            varSettingVm.SourceViewModel = new AtomRefItemControlViewModel(Atom, _setting, newVarItem.Source)
            {
                IsEnabled = _setting.ContainsReference(newVarItem.Var),
            };

            var varViewModel = new AtomRefItemControlViewModel(Atom, _setting, newVarItem.Var)
            {
                DataSourceFilter = DataSource.Variable,
            };
            varViewModel.RefItemChanged += VarViewModel_OnRefItemChanged;
            varSettingVm.VarViewModel = varViewModel;
            this.Items.Add(varSettingVm);
        }

        /// <summary>
        /// The command parameter must be a VarSettingViewModel; anything else is ignored. The item
        /// leaves the model before the row is cleaned and dropped from Items.
        /// </summary>
        private void OnRemove(object obj)
        {
            if (obj is VarSettingViewModel item)
            {
                _setting.Remove(item.VarItem);
                item.Clean();
                item.VarViewModel.RefItemChanged -= VarViewModel_OnRefItemChanged;
                this.Items.Remove(item);
            }
        }

        /// <summary>
        /// Undoes the subscriptions made by the constructor, InitializeSettingItems, OnAdd and the
        /// service handlers before the base cleanup.
        /// </summary>
        protected override void OnClean()
        {
            _variableService.VariableChanged -= VariableService_OnVariableChanged;
            foreach (var item in _variableService.Items)
            {
                item.DataItemChanged -= VarItem_OnVariableChanged;
            }

            foreach (var item in _items)
            {
                item.VarViewModel.RefItemChanged -= VarViewModel_OnRefItemChanged;
                item.Clean();
            }

            base.OnClean();
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;
    }

    /// <summary>
    /// One row of the editor: the VarItem from the setting plus the pickers for its variable and
    /// its source. OnClean calls Clean on both pickers, so both must be set before the row is
    /// cleaned.
    /// </summary>
    public class VarSettingViewModel : Infrastructure.ViewModels.ViewModel
    {
        private RefItemControlViewModel _varViewModel;
        private RefItemControlViewModel _sourceViewModel;
        private VarItem _varItem;

        public VarSettingViewModel(VarItem varItem)
        {
            _varItem = varItem;
        }

        public VarItem VarItem
        {
            get => _varItem;
            set => _varItem = value;
        }

        public RefItemControlViewModel VarViewModel
        {
            get { return _varViewModel; }
            set
            {
                if (!ReferenceEquals(_varViewModel, value))
                {
                    _varViewModel = value;
                    RaisePropertyChanged(nameof(VarViewModel));
                }
            }
        }

        public RefItemControlViewModel SourceViewModel
        {
            get { return _sourceViewModel; }
            set
            {
                if (!ReferenceEquals(_sourceViewModel, value))
                {
                    _sourceViewModel = value;
                    RaisePropertyChanged(nameof(SourceViewModel));
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            VarViewModel.Clean();
            SourceViewModel.Clean();
        }
    }
}
