/*
 * Shows a line-fit tool's result graphics chosen by the base class's TotalFlag, and copies the
 * tool's record settings into three IncludedItems entries. The entries are keyed by
 * CogFitLineResultGraphicConstants. GetGraphics hands TotalFlag to CreateResultGraphics as that
 * enum without translation.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class FitLineGraphic : CogToolResultGraphic<CogFitLineResultGraphicConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogFitLineTool graphicsTool = tool as CogFitLineTool;

            List<ICogGraphic> graphics = new List<ICogGraphic>();

            if (graphicsTool == null || graphicsTool.InputImage == null)
                return graphics;

            CogFitLineResult result = graphicsTool.Result;
            int total = TotalFlag;

            // A zero TotalFlag or a missing result returns an empty list. Otherwise every graphic
            // that CreateResultGraphics returns for the cast flags is copied into the list.
            if (total != 0 && result != null)
            {
                foreach (ICogGraphic g in result.CreateResultGraphics((CogFitLineResultGraphicConstants)total))
                    graphics.Add(g);
            }

            return graphics;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogFitLineTool fitLine = tool as CogFitLineTool;

            // Each result-graphic entry is enabled from the same-named bit of
            // CogFitLineLastRunRecordConstants in the tool's LastRunRecordEnable mask.
            IncludedItems[CogFitLineResultGraphicConstants.FittedLine].Enabled = ((int)CogFitLineLastRunRecordConstants.FittedLine & (int)fitLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFitLineResultGraphicConstants.RestrictedLine].Enabled = ((int)CogFitLineLastRunRecordConstants.RestrictedLine & (int)fitLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFitLineResultGraphicConstants.UnrestrictedLine].Enabled = ((int)CogFitLineLastRunRecordConstants.UnrestrictedLine & (int)fitLine.LastRunRecordEnable) > 0;
        }

        /// <summary>
        /// All three entries start disabled until UpdateFromTool runs.
        /// </summary>
        public override Dictionary<CogFitLineResultGraphicConstants, EnumItem<CogFitLineResultGraphicConstants>> IncludedItems { get; set; }
            = new Dictionary<CogFitLineResultGraphicConstants, EnumItem<CogFitLineResultGraphicConstants>>
            {
                { CogFitLineResultGraphicConstants.FittedLine,new EnumItem<CogFitLineResultGraphicConstants>(CogFitLineResultGraphicConstants.FittedLine,false) },
                { CogFitLineResultGraphicConstants.RestrictedLine,new EnumItem<CogFitLineResultGraphicConstants>(CogFitLineResultGraphicConstants.RestrictedLine,false) },
                { CogFitLineResultGraphicConstants.UnrestrictedLine,new EnumItem<CogFitLineResultGraphicConstants>(CogFitLineResultGraphicConstants.UnrestrictedLine,false) },
            };
    }
}
