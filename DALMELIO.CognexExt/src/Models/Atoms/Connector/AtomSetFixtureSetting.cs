/*
 * Sets up the set-fixture result step and builds its display record. Initialize creates the
 * run-mode calibration inner atom, subscribes to the step manager's status changes and builds a
 * result step holding one SetFixtureResult inner atom. It adds that step to the package's step
 * manager and registers CreateRecord as the handler for the get-record command. It then gives the
 * same step and atom to the package and to the base class. Initialize must run before
 * CreateRecord, because CreateRecord reads the result atom that Initialize stores.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    public class AtomSetFixtureSetting : AtomFeatureSettingBase
    {

        #region 私有字段
        private InnerAtom_FeatureGrabbingResult _resultAtom;
        #endregion

        #region 构造函数
        public AtomSetFixtureSetting(AtomSetFixture atom) : base(atom) { }
        #endregion

        #region AtomFeatureSettingBase 成员
        /// <summary>
        /// The name is the display name up to its first underscore, plus an extension: "Fixture_2"
        /// gives "Fixture.setfixture", and a name with no underscore is used whole.
        /// </summary>
        public override string LocalFileName => Atom.DisplayName.Split('_')[0] + ".setfixture";
        /// <summary>
        /// Builds a step with the translated "Result" title that offers only the "SetFixtureResult"
        /// inner atom, chains it after preStep, adds one such atom and hands it back through the
        /// ref parameter.
        /// </summary>
        protected override InnerAtomStep CreateResultStep(InnerAtomStep preStep, ref InnerAtom_FeatureGrabbingResult resultAtom)
        {
            var resultStep = new InnerAtomStep(Atom, Translate("Result"), FeatureGrabbingPackge.StepManager, new[] { "SetFixtureResult" })
            {
                PreStep = preStep
            };
            resultAtom = resultStep.AddInnerAtom("SetFixtureResult") as InnerAtom_SetFixtureResult;
            return resultStep;        
        }
       
        #endregion

        #region AtomFeatureSettingBase 成员
        /// <summary>
        /// 从XML元素反序列化。
        /// </summary>
        /// <param name="ele">XML元素。</param>
        protected override void DeserializeFromXml(XElement ele)
        {
         
        }

        /// <summary>
        /// 序列化为XML元素。
        /// </summary>
        protected override void SerializeToXml(XElement ele)
        {
        }

        public override void Initialize()
        {
            CalibForRunModeInnerAtom = ((InnerAtom_CalibForRunMode)InnerAtomRegister.CreateInnerAtom("CalibForRunMode"));
            FeatureGrabbingPackge.StepManager.ManagerSettingStatusChanged += StepManager_ManagerSettingStatusChanged;
            // A null pre-step makes this step the head of the chain, and the ref argument fills
            // _resultAtom for later use by CreateRecord.
            var resultStep = CreateResultStep(null, ref _resultAtom);
            FeatureGrabbingPackge.StepManager.AddStep(resultStep);
            // Registers CreateRecord as the callback the package invokes when a record is
            // requested.
            FeatureGrabbingPackge.RegisterFunc(PackgeCmdFunckInvoke.CmdGetRecord, CreateRecord);

            // The package and the base class both receive the same atom and step, so they all
            // refer to one result.
            FeatureGrabbingPackge.ResultInnerAtom = _resultAtom;
            FeatureGrabbingPackge.ResultStep = resultStep;
            ResultStep = resultStep;
          }
        /// <summary>
        /// Wraps the step manager's current image in a record and adds one sub-record that flattens
        /// every graphic of every result item into a single interactive collection.
        /// </summary>
        protected override ICogRecord CreateRecord()
        {
            var cogRecord = new CogRecord("FeatureRecord", typeof(ICogImage), CogRecordUsageConstants.DisplayMask, true,
                   FeatureGrabbingPackge.StepManager.CogImage, string.Empty);

            var graphicCollection = new CogGraphicInteractiveCollection();
            var resultObject = _resultAtom.GetResultGraphics();
            foreach (var item in resultObject)
            {
                foreach (ICogGraphicInteractive graphic in item.Graphics)
                {
                    graphicCollection.Add(graphic);
                }
            }

            cogRecord.SubRecords.Add(new CogRecord(string.Empty, graphicCollection.GetType(), CogRecordUsageConstants.DisplayMask, true, graphicCollection, string.Empty));

            return cogRecord;
        }
        /// <summary>
        /// Keys are scoped under this atom, so "Result" is looked up as "Atom.SetFixture.Result".
        /// </summary>
        protected override string Translate(string key)
        {
            return TranslateHelper.Translate($"Atom.SetFixture.{key}");
        }
        #endregion
    }
}
