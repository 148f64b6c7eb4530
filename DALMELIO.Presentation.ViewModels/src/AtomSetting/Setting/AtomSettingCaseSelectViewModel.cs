/*
 * Backs the settings editor for a case-select atom. It holds an input reference, a default output
 * reference and an ordered list of compare items, each with a constant and a compare-to reference.
 * Setting ReturnValueType retypes the atom's "Result" output. It also rebuilds the default output
 * reference and the compare references, sparing whichever one started the change, and then
 * rebuilds the child view models through InitViewModel. The two type-change handlers apply a new
 * type only while the current type is object. Add, delete and move commands edit the model list
 * and the view-model list in step, and add and delete are enabled only while the service status is
 * Stop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting
{
    public class AtomSettingCaseSelectViewModel : AtomSettingViewModelBase
    {

        /// <summary>
        /// Both are set with `as` casts in the constructor, so they are null if the atom or its
        /// setting is not the case-select kind.
        /// </summary>
        public AtomCaseSelect MyAtom { get; set; }
        public AtomSettingCaseSelect MySetting { get; set; }

        /// <summary>
        /// Holds one view model per entry of MySetting.CaseSelectCompareItems, in the same order;
        /// InitViewModel rebuilds it and the commands below keep both lists aligned.
        /// </summary>
        public ObservableCollection<CaseSelectCompareItemViewModel> CaseSelectCompareItemsViewModels { get; set; }=new ObservableCollection<CaseSelectCompareItemViewModel>();
        
        private RefItemControlViewModel _inputValueRefViewModel;

        public RefItemControlViewModel InputValueRefViewModel
        {
            get { return _inputValueRefViewModel; }
            set
            {
                _inputValueRefViewModel = value;
                RaisePropertyChanged();
            }
        }
        
        private RefItemControlViewModel _defaultOutputValueRefViewModel;

        public RefItemControlViewModel DefaultOutputValueRefViewModel
        {
            get { return _defaultOutputValueRefViewModel; }
            set
            {
                _defaultOutputValueRefViewModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The compare-item view model whose type change started the current ReturnValueType
        /// change; ChangReturnType sets it and InitViewModel re-adds it instead of recreating it,
        /// then clears it.
        /// </summary>
        private CaseSelectCompareItemViewModel changeTypeTiggerVm;

        /// <summary>
        /// True while a type change comes from the default output reference, so the setter keeps
        /// that reference instead of recreating it; the setter resets it to false.
        /// </summary>
        private bool isDefaultValueTrigger;

        public ButtonCommand AddCommand { get; set; }
        public ButtonCommand DeleteCommand { get; set; }
        public ButtonCommand UpCommand { get; set; }
        public ButtonCommand DownCommand { get; set; }

        private CaseSelectCompareItemViewModel _selectedCaseSelectCompareItem;

        public CaseSelectCompareItemViewModel SelectedCaseSelectCompareItem
        {
            get => _selectedCaseSelectCompareItem;
            set
            {
                _selectedCaseSelectCompareItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Follows the service status through AtomSettingCaseSelectViewModel_StatusChanged and is
        /// true only when the status is Stop.
        /// </summary>
        private bool returnTypeEnabled;
        public bool ReturnTypeEnabled
        {
            get => returnTypeEnabled;
            set { returnTypeEnabled = value; RaisePropertyChanged(); }
        }

        public Type ReturnValueType
        {
            get => MySetting.ReturnValueType;
            set
            {
                MySetting.ReturnValueType = value;
                RaisePropertyChanged();
                // Id and name are read before ChangeOutputItemType so the same "Result" item can
                // be addressed after its type changes.
                var oldId=MyAtom.OutputItems.GetItemByName("Result").Id;
                var oldName = MyAtom.OutputItems.GetItemByName("Result").Name;
                MyAtom.ChangeOutputItemType(oldId, value);
                // When the change came from the default output reference, that reference already
                // holds the user's new choice and is left alone.
                if (!isDefaultValueTrigger)
                {
                    RefItemBase old = MySetting.DefaultOutputValueRef;
                    // The old reference is removed from the setting before a replacement of the
                    // new type is created under the same Id.
                    MySetting.RemoveReference(old);
                    MySetting.DefaultOutputValueRef = MySetting.CreateRefItem(old.Id, value);
                }

                if (isDefaultValueTrigger)
                {
                    isDefaultValueTrigger = false;
                }

                // Clears the output value, since a value of the previous type no longer fits the
                // new output type.
                MyAtom.ChangeOutputValueByName(oldName, null);
                var nameIndex = 0;
                foreach (var caseSelectCompareItem in MySetting.CaseSelectCompareItems)
                {
                    // The triggering compare item keeps its reference, while all others get a new
                    // one. Ticks plus a running index make each new name distinct.
                    if (changeTypeTiggerVm==null || caseSelectCompareItem != changeTypeTiggerVm.CurrentItem)
                    {
                        MySetting.RemoveReference(caseSelectCompareItem.CompareToValueRef.Item);
                        caseSelectCompareItem.CompareToValueRef = MySetting.CreateRefInputItem(
                            $"Item{DateTime.Now.Ticks + nameIndex++}", value);
                    }
                }

                // Rebuilds every child view model, since the references they wrapped have just
                // been replaced.
                InitViewModel();
            }
        }

        /// <summary>
        /// Replaces the input and default-output editors and rebuilds the compare-item list from
        /// MySetting, cleaning old view models first so they drop their subscriptions.
        /// </summary>
        private void InitViewModel()
        {
            InputValueRefViewModel?.Clean();
            InputValueRefViewModel
                = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.InputValueRef)
                { Description = "Atom.CaseSelect.Current".Translate() };
            if (DefaultOutputValueRefViewModel != null)
            {
                // Unhooked before Clean so the discarded editor can no longer call back into this
                // view model.
                DefaultOutputValueRefViewModel.RefItemChanged -= DefaultOutputValueRefViewModel_RefItemChanged;
                DefaultOutputValueRefViewModel.Clean();
            }

            DefaultOutputValueRefViewModel
                = new AtomRefItemControlViewModel(MyAtom, MySetting, MySetting.DefaultOutputValueRef)
                { Description = "Atom.CaseSelect.Default".Translate() };
            DefaultOutputValueRefViewModel.RefItemChanged += DefaultOutputValueRefViewModel_RefItemChanged;
            foreach (var caseSelectCompareItemsViewModel in CaseSelectCompareItemsViewModels)
            {
                // The triggering view model is skipped here because it is added back below rather
                // than discarded.
                if (changeTypeTiggerVm==null || caseSelectCompareItemsViewModel != changeTypeTiggerVm)
                {
                    caseSelectCompareItemsViewModel.Clean();
                }
            }

            CaseSelectCompareItemsViewModels.Clear();
            foreach (var caseSelectCompareItem in MySetting.CaseSelectCompareItems)
            {
                if (changeTypeTiggerVm!=null && changeTypeTiggerVm.CurrentItem == caseSelectCompareItem)
                {
                    // The trigger keeps its position because it is added at its item's place in
                    // the model order; clearing the field makes later rebuilds create fresh view
                    // models.
                    CaseSelectCompareItemsViewModels.Add(changeTypeTiggerVm);
                    changeTypeTiggerVm = null;
                }
                else
                {
                    var caseSelectCompareItemViewModel
                        = new CaseSelectCompareItemViewModel(caseSelectCompareItem, MyAtom, ChangReturnType);
                    CaseSelectCompareItemsViewModels.Add(caseSelectCompareItemViewModel);
                }
            }
        }

        /// <summary>
        /// InitViewModel runs first to build the editors; the commands must exist before the status
        /// handler runs, because it sets their IsEnabled.
        /// </summary>
        public AtomSettingCaseSelectViewModel(IAtom atom) : base(atom)
        {
            MyAtom = atom as AtomCaseSelect;
            MySetting = atom.Setting as AtomSettingCaseSelect;
            InitViewModel();
            AddCommand= new ButtonCommand("Atom.ViewModel.Constant.Add", Add) {Icon = IconEnum.Add};
            DeleteCommand = new ButtonCommand("Atom.ViewModel.Constant.Delete", Delete) {Icon = IconEnum.Delete};
            UpCommand= new ButtonCommand("Atom.ViewModel.Constant.MoveUp", MoveUp) {Icon = IconEnum.Up};
            DownCommand= new ButtonCommand("Atom.ViewModel.Constant.MoveDown", MoveDown) {Icon = IconEnum.Down};
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged
                += AtomSettingCaseSelectViewModel_StatusChanged;
            // Called once directly, with null arguments, to set the initial enabled state from the
            // current status.
            AtomSettingCaseSelectViewModel_StatusChanged(null, null);
        }

        private void AtomSettingCaseSelectViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Editing is allowed only while the service is stopped; Up and Down commands are not
            // touched here.
            var isRun= ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop;
            AddCommand.IsEnabled=DeleteCommand.IsEnabled = isRun;
            ReturnTypeEnabled=isRun;
        }

        /// <summary>
        /// Reacts only to type changes of the default output reference. The new value is read as a
        /// source name, its type is looked up, and a null result leaves everything unchanged.
        /// </summary>
        private void DefaultOutputValueRefViewModel_RefItemChanged(object sender, RefChangeMode mode,
            ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Type)
            {
                if (ReturnValueType != typeof(object))
                {
                    return;
                }

                var type = ServiceManager.Instance.GetService<IReferencedDataService>()
                    .GetSourceType(e.NewValue as string);
                if (type==null)
                {
                    return;
                }

                // Must be set before assigning ReturnValueType, because the setter reads it to
                // keep the default output reference.
                isDefaultValueTrigger = true;
                ReturnValueType = type;
            }
        }

        /// <summary>
        /// Passed to every compare-item view model as its type-change callback; it records the
        /// trigger so the rebuild keeps that view model.
        /// </summary>
        public void ChangReturnType(Type type, CaseSelectCompareItemViewModel triggerVm)
        {
            if (ReturnValueType != typeof(object))
            {
                return;
            }
            changeTypeTiggerVm = triggerVm;
            ReturnValueType = type;
        }

        /// <summary>
        /// An index of 0 (first item) or -1 (not in the list) returns without change. For example,
        /// moving c in [a,b,c] finds index 2, removes it to give [a,b], and inserts at 1 to give
        /// [a,c,b].
        /// </summary>
        public void MoveUp<T>(IList<T> objects, T item)
        {
            var index = objects.IndexOf(item);
            if (index <= 0) return;
            objects.Remove(item);
            objects.Insert(--index, item);
        }

        /// <summary>
        /// A last item returns without change. For example, moving a in [a,b,c] finds index 0,
        /// removes it to give [b,c], and inserts at 1 to give [b,a,c].
        /// </summary>
        public void MoveDown<T>(IList<T> objects, T item)
        {
            var index = objects.IndexOf(item);
            if (index >= objects.Count-1) return;
            objects.Remove(item);
            objects.Insert(++index, item);
        }

        private void MoveDown(object obj)
        {
            if (SelectedCaseSelectCompareItem != null)
            {
                // The model list is moved first and the view-model list second, so both keep the
                // same order.
                MoveDown(MySetting.CaseSelectCompareItems, SelectedCaseSelectCompareItem.CurrentItem);
                var temp = SelectedCaseSelectCompareItem;
                MoveDown(CaseSelectCompareItemsViewModels, SelectedCaseSelectCompareItem);
                // Reassigning the saved view model keeps the moved row selected after its removal
                // and reinsertion.
                SelectedCaseSelectCompareItem = temp;
            }
        }

        private void MoveUp(object obj)
        {
            if (SelectedCaseSelectCompareItem != null)
            {
                MoveUp(MySetting.CaseSelectCompareItems, SelectedCaseSelectCompareItem.CurrentItem);
                var temp = SelectedCaseSelectCompareItem;
                MoveUp(CaseSelectCompareItemsViewModels, SelectedCaseSelectCompareItem);
                SelectedCaseSelectCompareItem = temp;
            }
        }

        private void Delete(object obj)
        {
            if (SelectedCaseSelectCompareItem!=null)
            {
                // The selection is captured first because it is removed from the bound collection
                // below.
                var deleteItem = SelectedCaseSelectCompareItem;
                // The item's compare reference is removed from the setting before the item itself
                // is removed.
                MySetting.RemoveReference(deleteItem.CurrentItem.CompareToValueRef.Item);
                MySetting.CaseSelectCompareItems.Remove(SelectedCaseSelectCompareItem.CurrentItem);
                CaseSelectCompareItemsViewModels.Remove(deleteItem);
                deleteItem.Clean();
            }
        }

        private void Add(object obj)
        {
            // A new item is appended to the model and then gets a matching view model wired to
            // ChangReturnType.
            var item = new CaseSelectCompareItem(MySetting);
            MySetting.CaseSelectCompareItems.Add(item);
            var newItem = new CaseSelectCompareItemViewModel(item, MyAtom, ChangReturnType);
            CaseSelectCompareItemsViewModels.Add(newItem);
        }

        protected override void OnClean()
        {
            // Unsubscribes from the service and the default-output editor, then cleans every child
            // editor.
            base.OnClean();
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged
                -= AtomSettingCaseSelectViewModel_StatusChanged;
            DefaultOutputValueRefViewModel.RefItemChanged -= DefaultOutputValueRefViewModel_RefItemChanged;
            InputValueRefViewModel.Clean();
            DefaultOutputValueRefViewModel.Clean();
            foreach (var caseSelectCompareItemsViewModel in CaseSelectCompareItemsViewModels)
            {
                caseSelectCompareItemsViewModel.Clean();
            }
        }
    }

    /// <summary>
    /// Wraps one compare item. ConstValue reads and writes the model directly, and a type change in
    /// its reference editor is forwarded to the owner's callback along with this view model.
    /// </summary>
    public class CaseSelectCompareItemViewModel : ViewModel
    {
        private AtomCaseSelect MyAtom { get; set; }
        public CaseSelectCompareItem CurrentItem { get; private set; }
        private Action<Type, CaseSelectCompareItemViewModel> _changeTypeAction;

        public string ConstValue
        {
            get => CurrentItem.ConstValue;
            set { CurrentItem.ConstValue=value; RaisePropertyChanged(); }
        }

        private RefInputItemControlViewModel _compareToValueRefViewModel;

        public RefInputItemControlViewModel CompareToValueRefViewModel
        {
            get
            {
                return _compareToValueRefViewModel;
            }
            set
            {
                _compareToValueRefViewModel = value;
                RaisePropertyChanged();
            }
        }

        public CaseSelectCompareItemViewModel(CaseSelectCompareItem item, IAtom atom, Action<Type, CaseSelectCompareItemViewModel> changeTypeAction)
        {
            CurrentItem = item;
            MyAtom = atom as AtomCaseSelect;
            CreateRefViewModel(atom);
            _changeTypeAction = changeTypeAction;
            // The subscription follows CreateRefViewModel, because the editor it attaches to is
            // created there.
            CompareToValueRefViewModel.RefInputItemChanged += CompareToValueRefViewModel_RefInputItemChanged;
        }

        private void CompareToValueRefViewModel_RefInputItemChanged(object sender, RefChangeMode mode,
            ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Type)
            {
                // The new value is passed through an `as Type` cast, so a non-Type value arrives
                // at the callback as null.
                _changeTypeAction.Invoke(e.NewValue as Type, this);
            }
        }

        /// <summary>
        /// Cleans any previous editor, then builds one over the item's compare reference with name
        /// editing, type selection and header turned off.
        /// </summary>
        public void CreateRefViewModel(IAtom atom)
        {
            CompareToValueRefViewModel?.Clean();
            CompareToValueRefViewModel =
                new AtomRefInputItemControlViewModel(atom, CurrentItem.CompareToValueRef)
                    {IsNameEditable = false, ShowSelectType = false, ShowHeader = false};
        }

        protected override void OnClean()
        {
            base.OnClean();
            CompareToValueRefViewModel.RefInputItemChanged -= CompareToValueRefViewModel_RefInputItemChanged;
            CompareToValueRefViewModel.Clean();
        }
    }
}
