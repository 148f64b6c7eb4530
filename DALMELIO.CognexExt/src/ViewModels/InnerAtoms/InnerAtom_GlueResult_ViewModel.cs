/*
 * Adds two things to a glue result atom's feature-grabbing result view: a view model for its
 * result logic manager and a NeedRecord check box. The check box reads and writes the setting
 * through lambdas.
 */
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_GlueResult_ViewModel : InnerAtom_FeatureGrabbingResult_ViewModel
    {
        public InnerAtom_GlueResult_ViewModel(InnerAtom_GlueResultBase atom) : base(atom)
        {
            ManagerVM = new ResultLogicManager_ViewModel((atom.Setting as InnerAtomSetting_GlueResultBase).LogicManager);
            // The lambdas resolve Setting on each call, so the check box always reads and writes
            // the atom's current setting object.
            NeedRecordVM = new CheckBoxHeaderViewModel("Atom.Glue.NeedRecord", x => { Setting.NeedRecord = x; }, () => { return Setting.NeedRecord; });
        }

        public InnerAtomSetting_GlueResultBase Setting => Atom.Setting as InnerAtomSetting_GlueResultBase;
        public ResultLogicManager_ViewModel ManagerVM { get; private set; }
        public CheckBoxHeaderViewModel NeedRecordVM { get; private set; }

        /// <summary>
        /// Base cleanup runs first. The null-conditional calls and the nulling let a second call
        /// pass without error.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            ManagerVM?.Clean();
            ManagerVM = null;
            NeedRecordVM?.Clean();
            NeedRecordVM = null;
        }
    }
}
