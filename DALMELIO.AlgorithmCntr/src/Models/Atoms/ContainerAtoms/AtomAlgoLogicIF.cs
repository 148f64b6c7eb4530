/*
 * Conditional container. Validate resets ConditionPass to false and checks the condition
 * reference. DoRun reads the referenced boolean and applies the optional inversion. It then
 * publishes the result as the ConditionResult output and runs the children only when the result is
 * true. ConditionPass is left on the atom so a following Else or Else-If can read it through
 * CheckRunAllowable.
 */
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    /// <summary>
    /// "If" atom.
    /// </summary>
   public class AtomAlgoLogicIF : ContainerAtomBase
    {
        #region ConditionPass

        /// <summary>
        /// Condition result
        /// </summary>
        public bool ConditionPass { get; set; }

        private const string segCondition = "ConditionResult";

        #endregion ConditionPass

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(segCondition, false, typeof(bool), "Condition Result");
        }

        public override IAtom Clone()
        {

            (Setting as ContainerAtomSettingBase).isOnClone = true;

            var atom = new AtomAlgoLogicIF();
            DoClone(atom);

            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;

            this.ExternCopyAtoms(atom, flowObject);

            (Setting as ContainerAtomSettingBase).isOnClone = false;

            return atom;
        }


        public override bool Validate()
        {

            CleanValidateResult();

            // This reset means a branch that fails before evaluating its condition is seen as "not
            // passed" by later Else atoms.
            ConditionPass = false;

            if (!Setting.ValidateRefItem((Setting as AtomAlgoLogicIFSetting).ConditionRefItem))
            {
                AppendBuildMessage("0x004301A3", "", InfoType.Error);
                return false;
            }

            return base.Validate();
        }

        protected override void CreateSetting()
        {
            Setting = new AtomAlgoLogicIFSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            var info = Setting as AtomAlgoLogicIFSetting;
            var condition = (info).GetReferencedData(info.ConditionRefItem);
            // A null reference value is a runtime error. A non-null value is unboxed as bool,
            // which throws if the referenced data is of another type.
            if (condition is object)
            {
                ConditionPass = (bool)condition;

            }
            else
            {
                SetErrorInfo("0x004301AB", "");
                return AtomStatus.Failed;
            }

            // Inversion is applied after reading, so with InvertCondition set a referenced true
            // gives ConditionPass false.
            if (info.InvertCondition)
            {
                ConditionPass = !ConditionPass;
            }

            // The output is written before branching, so it is set whether or not the children
            // run.
            ChangeOutputValueByName(segCondition, ConditionPass);

            if (ConditionPass)
            {
                // Skip is returned when the condition fails, so a false condition is not reported
                // as an error.
                return RunChildAtoms();
            }
            else if (!ConditionPass)
            {
                return AtomStatus.Skip;
            }
            else
            {
                return AtomStatus.Failed;
            }
        }


    }


   
}
