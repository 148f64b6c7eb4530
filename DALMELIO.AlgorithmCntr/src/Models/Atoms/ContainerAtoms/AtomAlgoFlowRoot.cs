/*
 * Top-level container atom of an algorithm flow: running it runs its child atoms in order, and it
 * also exposes a boolean ConditionResult output. Its setting adds nothing of its own and passes
 * serialization straight to the container base, so child atoms are saved and loaded there.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    #region Atom

    /// <summary>
    /// 算法块Root Atom
    /// </summary>
    public class AtomAlgoFlowRoot : ContainerAtomBase
    {



        #region ConditionPass

        /// <summary>
        /// Condition result
        /// </summary>
        public bool ConditionPass { get; set; }

        /// <summary>
        /// Name of the boolean output registered in SetDefaultOutputItems; the display name there
        /// is "Condition Result".
        /// </summary>
        private const string segCondition = "ConditionResult";

        #endregion ConditionPass


        #region Override Method

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // The base outputs are added first, then this output with a default of false.
            AddOutputItem(segCondition, false, typeof(bool), "Condition Result");
        }

        public override IAtom Clone()
        {

            var atom = new AtomAlgoFlowRoot();
            DoClone(atom);

            return atom;
        }

        public override bool Validate()
        {
            CleanValidateResult();
            // Earlier build messages are cleared before the base checks run, so only this
            // validation pass is reported.
            return base.Validate();
        }

        protected override void CreateSetting()
        {
            Setting = new AtomAlgoFlowRootSetting(this);
        }

        protected override AtomStatus DoRun()
        {
            // The root has no condition of its own, so its status is simply the combined status of
            // its children.
            return RunChildAtoms();
        }
        #endregion Override Method
    }



    #endregion Atom

    #region Setting



    /// <summary>
    /// Root atom setting.
    /// </summary>
    public class AtomAlgoFlowRootSetting : ContainerAtomSettingBase
    {
        /// <summary>
        /// Holds no extra fields; serialization and the child list are handled by the base setting.
        /// </summary>
        public AtomAlgoFlowRootSetting(ContainerAtomBase cntrAtomBase):base(cntrAtomBase)
        {

        }

        #region Override Method

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();      
            return element;
        }

        #endregion
    }

    #endregion Setting


}
