using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// One case of a switch: it runs its children when the switch selects it. Its case value and
    /// the outputs it hands to the switch are kept in the switch's setting (CaseItem).
    /// </summary>
    public class AtomAlgoLogicCase : ContainerAtomBase
    {
        public override IAtom Clone()
        {
            (Setting as ContainerAtomSettingBase).isOnClone = true;

            var atom = new AtomAlgoLogicCase();
            DoClone(atom);

            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;

            this.ExternCopyAtoms(atom, flowObject);

            (Setting as ContainerAtomSettingBase).isOnClone = false;

            return atom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomAlgoLogicCaseSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            return RunChildAtoms();
        }

        /// <summary>
        /// The atoms of this case, at every depth: the sources its outputs may reference.
        /// </summary>
        public IList<IAtom> GetCurrentCaseAtom()
        {
            return this.ExternGetAllChilds();
        }
    }

    public class AtomAlgoLogicCaseSetting : ContainerAtomSettingBase
    {
        public AtomAlgoLogicCaseSetting(ContainerAtomBase cntrAtomBase) : base(cntrAtomBase)
        {
        }
    }
}
