/*
 * Plain grouping container: running it runs its children and returns their combined status.
 * Cloning copies the child atoms into the current paste target flow, with the setting's isOnClone
 * flag held true during the copy.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    public class AtomAlgoLogicGroup : ContainerAtomBase
    {
        public override IAtom Clone()
        {

            (Setting as ContainerAtomSettingBase).isOnClone = true;

            var atom = new AtomAlgoLogicGroup();
            DoClone(atom);

            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;

            // Child atoms are copied after DoClone so the new group's setting already exists to
            // receive them.
            this.ExternCopyAtoms(atom, flowObject);

            (Setting as ContainerAtomSettingBase).isOnClone = false;

            return atom;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomAlgoLogicGroupSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            var info = Setting as AtomAlgoLogicGroupSetting;
            return RunChildAtoms();
        }
    }


    public class AtomAlgoLogicGroupSetting : ContainerAtomSettingBase
    {

        public AtomAlgoLogicGroupSetting(ContainerAtomBase cntrAtomBase) : base(cntrAtomBase)
        {

        }
    }
}
