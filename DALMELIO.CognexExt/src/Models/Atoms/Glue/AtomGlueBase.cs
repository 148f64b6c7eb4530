using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.CognexExt.Models.Atoms.Glue
{
    /// <summary>
    /// A glue atom: runs its package of inner steps on the referenced image (after the current
    /// calibration when one is used) and outputs the result step's OK/NG verdict and the record.
    /// </summary>
    public abstract class AtomGlueBase : AtomFeatureBase
    {
        protected const string SegOKNG = InnerAtom_GlueResultBase.SegOKNG;
        protected const string SegOKNGString = InnerAtom_GlueResultBase.SegOKNGString;

        public override string RelativeFolder => @"Config\FlowAndTool\ModuleTool\GlueTool";
        public override string OldRelativeFolder => @"Config\Glue";

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOKNG, true, typeof(bool));
            AddOutputItem(SegOKNGString, true, typeof(string));
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            var setting = Setting as AtomGlueSettingBase;
            ICogImage cogImage = setting.GetReferencedData(setting.Image);
            if (cogImage == null)
            {
                // Error_0x0046000B	The image is null
                SetErrorInfo("0x0046000B");
                return AtomStatus.Failed;
            }

            cogImage = CogImageHelper.CloneImage(cogImage);
            if (RunCalibration(cogImage) == null)
            {
                SetErrorInfo("0x00410600");
                return AtomStatus.Failed;
            }

            if (!setting.FeatureGrabbingPackge.RunPackge())
            {
                SetErrorInfo("0x00410600");
                return AtomStatus.Failed;
            }

            var result = setting.ResultInnerAtom;
            ChangeOutputValueByName(SegOKNG, result.OutputItems.GetValueByName(SegOKNG));
            ChangeOutputValueByName(SegOKNGString, result.OutputItems.GetValueByName(SegOKNGString));
            ChangeOutputValueByName(SegRecord, setting.FeatureGrabbingPackge.InvokeFunc(InnerAtoms.Base.PackgeCmdFunckInvoke.CmdGetRecord));
            OutputResults(result);
            return AtomStatus.Successful;
        }

        /// <summary>Outputs what the result step gives beyond the verdict.</summary>
        protected virtual void OutputResults(InnerAtom_GlueResultBase result)
        {
        }

        public override bool Validate()
        {
            bool result = base.Validate();
            var setting = Setting as AtomGlueSettingBase;
            if (!setting.ContainsReference(setting.Image))
            {
                AppendBuildMessage("0x00460009");
                result = false;
            }
            return result;
        }
    }
}
