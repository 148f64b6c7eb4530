/*
 * Wraps one CaseItem for the switch editor, reading and writing through to the item and its case
 * atom. It owns a collection view model that edits the case's output items and can rebuild that
 * view model on request. Changing the case value also sets the case atom's CustomizedName.
 */
using System;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Core;

namespace DALMELIO.AlgorithmCntr.ViewModels.AtomSetting
{
    public class CaseItemViewModel : ViewModel
    {
        public CaseItem CurrentCaseItem;
       
        public IAtom MyAtom
        {
            get
            {
                return CurrentCaseItem.MyCaseAtom;
            }
            set
            {
                CurrentCaseItem.MyCaseAtom = value;
            }
        }

        public string CaseAtomId
        {
            get
            {
                return CurrentCaseItem.CaseAtomId;
            }
        }

        /// <summary>
        /// Example: a display name of "Switch-3" yields "3"; a name with no dash is returned whole.
        /// </summary>
        public string CaseAtomName
        {
            get
            {
                return MyAtom.DisplayName.Split('-').LastOrDefault();
            }
        }

        public bool IsCaseAtomEnabled
        {
            get
            {
                return CurrentCaseItem.IsCaseAtomEnabled;
            }
            set
            {
                CurrentCaseItem.IsCaseAtomEnabled = value;
                // Notifies the flow service with the case atom after each change so it can react
                // to the enabled state.
                ServiceManager.Instance.GetService<IAlgoCntrFlowService>().RaiseLogicSwitchCaseEnabledChanged(this.MyAtom);

            }
        }

        public string CaseValue
        {
            get
            {
                return CurrentCaseItem.CaseValue;
            }
            set
            {
                // A default case item ignores edits here; ForceReNameCaseValue is the only way to
                // rename it.
                if (CurrentCaseItem.IsDefault)
                    return;

                CurrentCaseItem.CaseValue = value;
                MyAtom.CustomizedName = value;
                RaisePropertyChanged(nameof(CaseValue));
                // Raised because CaseAtomName derives from the atom's display name, which may
                // follow the CustomizedName set above.
                RaisePropertyChanged(nameof(CaseAtomName));
            }
        }

        public AtomRefInputItemCollectionControlViewModel OutputItemCollectionVm { get; set; }

        public CaseItemViewModel(CaseItem caseItem)
        {
            this.CurrentCaseItem = caseItem;

            // The output collection defaults new items to type object and the name "Output";
            // UpdataOutputItemCollectionVm repeats the same setup.
            OutputItemCollectionVm = new AtomRefInputItemCollectionControlViewModel(MyAtom, CurrentCaseItem.OutputItems);
            OutputItemCollectionVm.DefaultType = typeof(object);
            OutputItemCollectionVm.DefaultName = "Output";

        }

        protected override void OnClean()
        {
            base.OnClean();
            // After cleaning, MyAtom, CaseAtomId, CaseValue and the other pass-through properties
            // cannot be read, since they go through CurrentCaseItem.
            this.CurrentCaseItem = null;

            OutputItemCollectionVm.Clean();
        }

        /// <summary>
        /// Both callbacks may be null. The unregister callback sees the old instance before it is
        /// cleaned, and the register callback sees the new one after the view has been notified.
        /// Raising a change while the property is null lets bindings let go of the old instance
        /// first.
        /// </summary>
        public void UpdataOutputItemCollectionVm(Action<AtomRefInputItemCollectionControlViewModel> un_resgisterRefitemChangeCallBack , Action<AtomRefInputItemCollectionControlViewModel> resgisterRefitemChangeCallBack)
        {
           
            if (un_resgisterRefitemChangeCallBack != null)
                un_resgisterRefitemChangeCallBack(this.OutputItemCollectionVm);

            OutputItemCollectionVm.Clean();
            OutputItemCollectionVm = null;
            RaisePropertyChanged(nameof(OutputItemCollectionVm));

            OutputItemCollectionVm = new AtomRefInputItemCollectionControlViewModel(MyAtom, CurrentCaseItem.OutputItems);
            OutputItemCollectionVm.DefaultType = typeof(object);
            OutputItemCollectionVm.DefaultName = "Output";

            RaisePropertyChanged(nameof(OutputItemCollectionVm));

            if (resgisterRefitemChangeCallBack != null)
                resgisterRefitemChangeCallBack(OutputItemCollectionVm);
           
        }

        /// <summary>
        /// Unlike the CaseValue setter, this has no IsDefault check and does not raise
        /// CaseAtomName.
        /// </summary>
        public void ForceReNameCaseValue(string value)
        {
            this.CurrentCaseItem.CaseValue = value;
            MyAtom.CustomizedName = value;
            RaisePropertyChanged(nameof(CaseValue));
        }
    }
}
