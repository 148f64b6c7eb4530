/*
 * Shows a circle-fit tool's result graphics selected by the base class's TotalFlag, and mirrors
 * the tool's record settings into three IncludedItems entries. The entries are keyed by the
 * result-graphic enum, not the last-run-record enum. GetGraphics passes TotalFlag to
 * CreateResultGraphics as that result-graphic enum.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class FitCircleGraphic : CogToolResultGraphic<CogFitCircleResultGraphicConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogFitCircleTool fitCircle = tool as CogFitCircleTool;

            List<ICogGraphic> graphics = new List<ICogGraphic>();

            if (fitCircle == null || fitCircle.InputImage == null)
                return graphics;

            CogFitCircleResult result = fitCircle.Result;
            int total = TotalFlag;

            // A zero TotalFlag or a missing result leaves the list empty. Otherwise TotalFlag is
            // cast directly to CogFitCircleResultGraphicConstants, and every graphic that
            // CreateResultGraphics returns is copied into the list.
            if (total != 0 && result != null)
            {
                foreach (ICogGraphic g in result.CreateResultGraphics((CogFitCircleResultGraphicConstants)total))
                    graphics.Add(g);
            }

            return graphics;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogFitCircleTool fitCircle = tool as CogFitCircleTool;

            // Each result-graphic entry is enabled from the same-named bit of
            // CogFitCircleLastRunRecordConstants in the tool's LastRunRecordEnable mask.
            IncludedItems[CogFitCircleResultGraphicConstants.FittedCircle].Enabled = ((int)CogFitCircleLastRunRecordConstants.FittedCircle & (int)fitCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFitCircleResultGraphicConstants.RestrictedCircle].Enabled = ((int)CogFitCircleLastRunRecordConstants.RestrictedCircle & (int)fitCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFitCircleResultGraphicConstants.UnrestrictedCircle].Enabled = ((int)CogFitCircleLastRunRecordConstants.UnrestrictedCircle & (int)fitCircle.LastRunRecordEnable) > 0;
        }

        /// <summary>
        /// All three entries start disabled until UpdateFromTool runs.
        /// </summary>
        public override Dictionary<CogFitCircleResultGraphicConstants, EnumItem<CogFitCircleResultGraphicConstants>> IncludedItems { get; set; }
            = new Dictionary<CogFitCircleResultGraphicConstants, EnumItem<CogFitCircleResultGraphicConstants>>
            {
                { CogFitCircleResultGraphicConstants.FittedCircle,new EnumItem<CogFitCircleResultGraphicConstants>(CogFitCircleResultGraphicConstants.FittedCircle,false) },
                { CogFitCircleResultGraphicConstants.RestrictedCircle,new EnumItem<CogFitCircleResultGraphicConstants>(CogFitCircleResultGraphicConstants.RestrictedCircle,false) },
                { CogFitCircleResultGraphicConstants.UnrestrictedCircle,new EnumItem<CogFitCircleResultGraphicConstants>(CogFitCircleResultGraphicConstants.UnrestrictedCircle,false) },
            };
    }
}
