using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>
    /// Setting of a glue atom: after the package's locate and feature steps come an inspection
    /// step (the glue measurements), the result step that judges them, and the display step whose
    /// labels show the inspection and the result.
    /// </summary>
    public abstract class AtomGlueSettingBase : AtomFeatureSettingBase
    {
        private static readonly string[] InspectInnerAtoms = { "BeadInspect", "DistancePointLine", "DistancePointPoint" };

        private InnerAtom_FeatureGrabbingResult _resultAtom;

        protected AtomGlueSettingBase(AtomGlueBase atom) : base(atom) { }

        /// <summary>Creator name of the result step's inner atom.</summary>
        protected abstract string ResultInnerAtomName { get; }

        /// <summary>Creator name of the display step's inner atom.</summary>
        protected abstract string DisplayInnerAtomName { get; }

        /// <summary>Translation key prefix of the atom.</summary>
        protected abstract string TranslatePrefix { get; }

        public InnerAtomStep InspectStep { get; private set; }

        public InnerAtomStep DisplayStep { get; private set; }

        public InnerAtom_GlueResultBase ResultInnerAtom => _resultAtom as InnerAtom_GlueResultBase;

        public override void Initialize()
        {
            CalibForRunModeInnerAtom = (InnerAtom_CalibForRunMode)InnerAtomRegister.CreateInnerAtom("CalibForRunMode");
            FeatureGrabbingPackge.StepManager.ManagerSettingStatusChanged += StepManager_ManagerSettingStatusChanged;

            InspectStep = new InnerAtomStep(Atom, Translate("Inspect"), FeatureGrabbingPackge.StepManager, InspectInnerAtoms)
            {
                PreStep = FeatureGrabbingPackge.StepManager.InnerAtomStepsList.LastOrDefault()
            };
            FeatureGrabbingPackge.StepManager.AddStep(InspectStep);

            var resultStep = CreateResultStep(InspectStep, ref _resultAtom);
            FeatureGrabbingPackge.StepManager.AddStep(resultStep);

            DisplayStep = new InnerAtomStep(Atom, Translate("Display"), FeatureGrabbingPackge.StepManager, DisplayInnerAtomName)
            {
                PreStep = resultStep
            };
            FeatureGrabbingPackge.StepManager.AddStep(DisplayStep);
            (DisplayStep.AddInnerAtom(DisplayInnerAtomName) as InnerAtom_GlueDisplayBase).Initialize(Atom);

            FeatureGrabbingPackge.RegisterFunc(PackgeCmdFunckInvoke.CmdGetRecord, CreateRecord);
            FeatureGrabbingPackge.ResultInnerAtom = _resultAtom;
            FeatureGrabbingPackge.ResultStep = resultStep;
            ResultStep = resultStep;
        }

        protected override InnerAtomStep CreateResultStep(InnerAtomStep preStep, ref InnerAtom_FeatureGrabbingResult resultAtom)
        {
            var resultStep = new InnerAtomStep(Atom, Translate("Result"), FeatureGrabbingPackge.StepManager, ResultInnerAtomName)
            {
                PreStep = preStep
            };
            resultAtom = resultStep.AddInnerAtom(ResultInnerAtomName) as InnerAtom_FeatureGrabbingResult;
            return resultStep;
        }

        /// <summary>The package's image with the result and display steps' graphics.</summary>
        protected override ICogRecord CreateRecord()
        {
            var cogRecord = new CogRecord("FeatureRecord", typeof(ICogImage), CogRecordUsageConstants.Result, true,
                FeatureGrabbingPackge.StepManager.CogImage, string.Empty);
            var graphicCollection = new CogGraphicInteractiveCollection();
            foreach (var atom in ResultStep.InnerAtomsList.Concat(DisplayStep.InnerAtomsList).OfType<InnerAtomBase>())
            {
                foreach (var info in atom.GetResultGraphics(null))
                {
                    foreach (ICogGraphicInteractive graphic in info.Graphics)
                    {
                        graphicCollection.Add(graphic);
                    }
                }
            }
            cogRecord.SubRecords.Add(new CogRecord(string.Empty, graphicCollection.GetType(), CogRecordUsageConstants.Result, true, graphicCollection, string.Empty));
            return cogRecord;
        }

        protected override string Translate(string key)
        {
            return TranslateHelper.Translate($"{TranslatePrefix}.{key}");
        }
    }
}
