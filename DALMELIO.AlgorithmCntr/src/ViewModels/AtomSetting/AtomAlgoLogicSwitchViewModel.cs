/*
 * Backs the settings editor of a logic switch atom. It keeps one CaseItemViewModel per case item
 * stored in the setting, plus a reference picker for the value the switch reads. When the input's
 * type changes, the first two cases are renamed to the True/False pair or to "default" plus that
 * type's default value, and InputValueIsBool is updated; that flag disables adding cases. The add
 * and remove commands change the atom and CaseList together. Output items edited in the selected
 * case are copied to every other case and to the atom's own outputs, and a flag stops those copied
 * edits from re-entering the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Core.Enums;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class AtomAlgoLogicSwitchViewModel : AtomSettingViewModelBase
    {
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.Large;
        /// <summary>
        /// Typed views of the constructor's atom and its setting, obtained with "as"; OnClean sets
        /// both to null, so no member that reads them may run after cleaning.
        /// </summary>
        public AtomAlgoLogicSwitchSetting _setting;
        public AtomAlgoLogicSwitch _atom;

        public ObservableCollection<CaseItemViewModel> CaseList { get; set; } = new ObservableCollection<CaseItemViewModel>();

        private CaseItemViewModel _selecCaseItemVM;
        public CaseItemViewModel SelectedCaseItemVM
        {
            get
            {
                return _selecCaseItemVM;
            }
            set
            {
                _selecCaseItemVM = value;
                RaisePropertyChanged(nameof(SelectedCaseItemVM));
            }
        }

        /// <summary>
        /// Stored in the setting rather than in this view model; setting it to true disables
        /// AddCaseCommand, so a boolean switch cannot gain cases beyond its True and False pair.
        /// </summary>
        public bool InputValueIsBool
        {
            get
            {
                return _setting.InputValueIsBool;
            }
            set
            {
                _setting.InputValueIsBool = value;

                AddCaseCommand.IsEnabled = !value;

                RaisePropertyChanged(nameof(InputValueIsBool));
            }
        }


        public AtomRefItemControlViewModel SwitchInputValueVM { get; set; }

        public AtomAlgoLogicSwitchViewModel(IAtom atom) : base(atom)
        {
            _setting = atom.Setting as AtomAlgoLogicSwitchSetting;
            _atom = atom as AtomAlgoLogicSwitch;

            // The picker offers sources of type string, bool, the signed and unsigned integral
            // types listed, or double.
            SwitchInputValueVM = new AtomRefItemControlViewModel(_atom, _setting, _setting.SwitchInputValue, null) { Description ="Atom.AlgoSwitch.InputValue",CompatibleTypes = new List<Type>() { typeof(string), typeof(bool), typeof(int), typeof(uint), typeof(short), typeof(ushort), typeof(long), typeof(ulong),typeof(double) }};
            // Detached again in OnClean.
            SwitchInputValueVM.RefItemChanged += SwitchInputValueVM_RefItemChanged;

            InitCollectionViewModels(atom);

            AddCaseCommand = new ButtonCommand("Atom.AlgoCntr.Button.Add", AddCase) { Icon = IconEnum.Add,IsShowText = false };
            RemoveCaseCommand = new ButtonCommand("Atom.AlgoCntr.Button.Remove", RemoveCase) { Icon = IconEnum.Delete ,IsShowText = false };

            // Resolves the referenced data item behind the input so its declared type can set
            // InputValueIsBool at load time.
            string inputSourceId = _setting.GetReference(_setting.SwitchInputValue);

            var switchRef = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.Procedure.IReferencedDataService>().Items.FirstOrDefault(x => x.Id == inputSourceId);

            if(switchRef != null)
            {
                // Must come after AddCaseCommand is created above, because this setter writes
                // AddCaseCommand.IsEnabled.
                InputValueIsBool = switchRef.Type == typeof(bool);
            }

            // Raised even when no referenced item was found, so the view still reads the value
            // already stored in the setting.
            RaisePropertyChanged(nameof(InputValueIsBool));
        }

        protected override void OnClean()
        {
            // Handlers come off before the case view models are cleaned, and _setting and _atom
            // are nulled last, after base cleanup.
            SwitchInputValueVM.RefItemChanged -= SwitchInputValueVM_RefItemChanged;
            CleanCaseList();
            base.OnClean();
            _setting = null;
            _atom = null;
        }

        private void CleanCaseList()
        {
            CaseList.Foreach(x =>
            {
                x.OutputItemCollectionVm.RefInputItemChanged -= OutputItemCollectionVm_RefInputItemChanged;
                x.Clean();
            });
            CaseList.Clear();
        }

        /// <summary>
        /// TypeChanged carries the new Type in NewValue; SourceId carries an id that is looked up
        /// in the referenced data service. A null id or an id with no matching item leaves the
        /// cases unchanged.
        /// </summary>
        private void SwitchInputValueVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            var refItem = e.Source as RefInputItem;

            if (mode == RefChangeMode.TypeChanged)
            {
                ReNameDefaultCase((Type)e.NewValue);
            }
            else if (mode == RefChangeMode.SourceId)
            {
                if(e.NewValue != null)
                {
                    var bindItem = ServiceManager.Instance.GetService<IReferencedDataService>().Items.FirstOrDefault(x => x.Id == e.NewValue.ToString());
                    if (bindItem != null)
                    {
                        ReNameDefaultCase(bindItem.Type);
                    }
                }

            }
        }

        /// <summary>
        /// Example: the input becomes bool while the cases are "default" and "0"; case 0 is renamed
        /// "True" and case 1 set to "False", and with only one case AddCase first appends a second.
        /// If case 0 is already "True", nothing is renamed. For other types, case 0 becomes
        /// "default" and case 1 the type's default value, e.g. "0" for int or "null" for string.
        /// The non-bool branch reads CaseList[0] and CaseList[1], so it needs at least two cases.
        /// </summary>
        private void ReNameDefaultCase(Type newType)
        {
            if (newType == typeof(bool))
            {
                if (CaseList.Count > 0 && CaseList[0].CaseValue != bool.TrueString)
                {
                    // ForceReNameCaseValue skips the IsDefault guard of the CaseValue setter; case
                    // 1 below goes through the setter.
                    CaseList[0].ForceReNameCaseValue(bool.TrueString);

                    if (CaseList.Count == 1)
                        AddCase(null);

                    CaseList[1].CaseValue = "False";
                }
               
            }
            else
            {

                if(CaseList[0].CaseValue != "default")
                {
                    object defValue = newType.IsValueType ? Activator.CreateInstance(newType) : null;

                    CaseList[0].ForceReNameCaseValue("default");
                    CaseList[1].CaseValue = defValue != null ? defValue.ToString() : "null";
                }

            }

            // Runs on every call, even when no rename happened, so AddCaseCommand's enabled state
            // follows the new type.
            InputValueIsBool = newType == typeof(bool);
        }

        #region AddCase


        public ButtonCommand AddCaseCommand { get; set; }

        /// <summary>
        /// The new case's value is the default of the runtime type of the referenced data: a value
        /// type gives e.g. "0", and a reference type or missing data gives "null". No more cases
        /// are added once there are 9999. The new case copies case 0's output names and types, is
        /// subscribed for mirroring, and becomes selected.
        /// </summary>
        private void AddCase(object obj)
        {
            var sourceItem = _setting.GetReferencedData(_setting.SwitchInputValue);

            var t = sourceItem != null ? sourceItem.GetType() : typeof(object);
            var initValue = t.IsValueType ? Activator.CreateInstance(t) : null;

            if(CaseList.Count >= 9999)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "Atom.AlgoSwitch.RemoveCase.Info.CanNotAddMore", MessageBoxButtonEnum.OK, true, null);
                return;
            }

            var caseItem = _atom.AddCase(initValue == null ? "null" : initValue.ToString());
            var newCasesAtom = _atom.Childs.FirstOrDefault(x => x.Id == caseItem.CaseAtomId);

            CaseItemViewModel caseItemVM = new CaseItemViewModel(caseItem);

            // These additions happen before the handler is attached below, so they are not
            // mirrored back into the other cases or the atom.
            if (CaseList.Count > 0)
            {
                foreach (RefInputItem item in CaseList[0].OutputItemCollectionVm.InputItems)
                {
                    caseItemVM.OutputItemCollectionVm.AddInputItem(item.Name, item.Type);
                }
            }

          
            caseItemVM.OutputItemCollectionVm.RefInputItemChanged += OutputItemCollectionVm_RefInputItemChanged;

            CaseList.Add(caseItemVM);

            SelectedCaseItemVM = caseItemVM;
        }

        #endregion

        #region RemoveCase

        public ButtonCommand RemoveCaseCommand { get; set; }

        /// <summary>
        /// Refuses when nothing is selected, when the selection is the setting's default case item,
        /// or when the input is bool and the case is "True" or "False". Otherwise it asks for
        /// confirmation, removes the case from the atom, cleans and drops its view model, and
        /// selects the last remaining case, or null if none remain.
        /// </summary>
        private void RemoveCase(object obj)
        {
            if (SelectedCaseItemVM == null)
                return;

            if(SelectedCaseItemVM.CurrentCaseItem == _setting.DefaultCaseItem)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "Atom.AlgoSwitch.RemoveCase.Info.CanNotRemoveDefault", MessageBoxButtonEnum.OK, true, null);
                return;
            }

            if (InputValueIsBool)
            {
                if(SelectedCaseItemVM.CurrentCaseItem.CaseValue == bool.TrueString ||
                    SelectedCaseItemVM.CurrentCaseItem.CaseValue == bool.FalseString)
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", "Atom.AlgoSwitch.RemoveCase.Info.CanNotRemoveBoolCase", MessageBoxButtonEnum.OK, true, null);
                    return;
                }
            }

            // The translated confirmation text is a format string that receives the case value.
            var result = ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", string.Format(TranslateHelper.Translate("Atom.AlgoSwitch.RemoveCase.Info.RemoveConfirm", true, false), SelectedCaseItemVM.CurrentCaseItem.CaseValue), MessageBoxButtonEnum.OK, true, null);

            if (result != MessageBoxResultExtend.OK)
                return;

            if (SelectedCaseItemVM != null)
            {
                // The atom is updated before Clean, because Clean sets CurrentCaseItem to null.
                _atom.RemoveCase(SelectedCaseItemVM.CurrentCaseItem);

                SelectedCaseItemVM.Clean();
                CaseList.Remove(SelectedCaseItemVM);

                SelectedCaseItemVM = CaseList.LastOrDefault();
            }
        }
        #endregion

        /// <summary>
        /// Builds one view model per case item, in the setting's order. It then selects the case
        /// whose atom id matches the atom's SelectedCaseAtom, falling back to the first case; with
        /// no cases the selection stays null.
        /// </summary>
        public void InitCollectionViewModels(IAtom atom)
        {
            var target = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(atom);

            foreach (var caseItem in _setting.SwitchSelectedOutputItems)
            {
                var caseAtom = _atom.Childs.FirstOrDefault(x => x.Id == caseItem.CaseAtomId);

                CaseItemViewModel caseItemVm = new CaseItemViewModel(caseItem);

                caseItemVm.OutputItemCollectionVm.RefInputItemChanged += OutputItemCollectionVm_RefInputItemChanged;

                CaseList.Add(caseItemVm);
            }

            if(CaseList.Count > 0)
            {
                if (_atom.SelectedCaseAtom != null)
                {
                    var selecteCaseVM = CaseList.FirstOrDefault(x => x.CaseAtomId == _atom.SelectedCaseAtom.Id);

                    if (selecteCaseVM != null)
                    {
                        SelectedCaseItemVM = selecteCaseVM;
                    }
                    else
                    {
                        SelectedCaseItemVM = CaseList[0];
                    }
                }
                else
                {
                    SelectedCaseItemVM = CaseList[0];
                }
            }
        }

        /// <summary>
        /// Re-entry guard: mirroring a change into the other cases makes their collections raise
        /// this same event, and the flag makes those nested calls return at once. It is reset in
        /// finally, so an exception cannot leave mirroring switched off.
        /// </summary>
        private bool isAutoAddRefInputItem = false;

        private void OutputItemCollectionVm_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if(isAutoAddRefInputItem) return;
            isAutoAddRefInputItem = true;

            try
            {
                var refItem = e.Source as RefInputItem;
                // The selected case's collection is treated as the origin of the change and
                // skipped in every loop below; the sender argument is not consulted.
                var sourceCaseOutputItemVm = SelectedCaseItemVM.OutputItemCollectionVm;

                if (refItem != null)
                {
                    switch (mode)
                    {
                        case RefChangeMode.Added:
                            foreach (var outputItemVm in CaseList)
                            {
                                if (outputItemVm.OutputItemCollectionVm != sourceCaseOutputItemVm)
                                {
                                    outputItemVm.OutputItemCollectionVm.AddInputItem(refItem.Name, refItem.Type);
                                }
                            }

                            // Only adds to the atom when no output of that name exists yet, so a
                            // name already present is not duplicated.
                            if (_atom.OutputItems.GetItemByName(refItem.Name) == null)
                                _atom.AddOutputItem(refItem.Name, false, refItem.Type);

                            break;
                        case RefChangeMode.Removed:

                            foreach (var outputItemVm in CaseList)
                            {
                                if (outputItemVm.OutputItemCollectionVm != sourceCaseOutputItemVm)
                                {
                                    outputItemVm.OutputItemCollectionVm.RemoveInputItem(refItem.Name);
                                }
                            }

                            // Removal and renaming on the atom look up the output by name and then
                            // act on its Id.
                            var itemId = _atom.OutputItems.GetItemByName(refItem.Name).Id;
                            _atom.RemoveOutputItem(itemId);

                            break;
                        case RefChangeMode.Renamed:

                            foreach (var outputItemVm in CaseList)
                            {
                                if (outputItemVm.OutputItemCollectionVm != sourceCaseOutputItemVm)
                                {
                                    // OldValue and NewValue hold the previous and new names.
                                    outputItemVm.OutputItemCollectionVm.RenameInputItem(refItem, e.OldValue.ToString(), e.NewValue.ToString());
                                }
                            }

                            var oldId = _atom.OutputItems.GetItemByName(e.OldValue.ToString()).Id;
                            _atom.RenameOutputItem(oldId, e.NewValue.ToString());
                            break;
                        case RefChangeMode.TypeChanged:
                            foreach (var outputItemVm in CaseList)
                            {
                                if (outputItemVm.OutputItemCollectionVm != sourceCaseOutputItemVm)
                                {
                                    var switchSourceRefItem = outputItemVm.OutputItemCollectionVm.InputViewModels.FirstOrDefault(x => x.Name == refItem.Name);

                                    // Only items whose type differs are changed, which avoids
                                    // raising further type changes for items that already match.
                                    if (switchSourceRefItem != null && switchSourceRefItem.Type != (Type)e.NewValue)
                                    {
                                        switchSourceRefItem.ChangeType((Type)e.NewValue);
                                    }

                                    // Each other case's collection view model is rebuilt. The
                                    // callbacks detach this handler from the old instance before
                                    // it is cleaned and attach it to the new one, so mirroring
                                    // keeps working after the rebuild.
                                    outputItemVm.UpdataOutputItemCollectionVm((collectionVm) =>
                                    {
                                        //un_resgister
                                        collectionVm.RefInputItemChanged -= OutputItemCollectionVm_RefInputItemChanged;
                                    },
                                    (collectionVm) =>
                                    {
                                        //resgister
                                        collectionVm.RefInputItemChanged += OutputItemCollectionVm_RefInputItemChanged;
                                    });

                                }
                            }

                            _atom.ChangeOutputItemTypeByName(refItem.Name,(Type)e.NewValue);

                            break;
                    }
                }
            }catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                isAutoAddRefInputItem = false;
            }

        }
    }
}
