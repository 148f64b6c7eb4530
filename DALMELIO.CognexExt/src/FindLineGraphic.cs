/*
 * Builds display graphics from a find-line tool's last results. Bits of the base class's TotalFlag
 * choose among the fitted line as a segment, the fitted line as a CogLine, and per-caliper
 * graphics, appended in that order. UpdateFromTool copies the tool's LastRunRecordEnable bits into
 * the Enabled flags of the six IncludedItems entries. GetGraphics builds a new list each call and
 * returns it empty when the tool, its input image or its results are missing.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.CodeDom;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class FindLineGraphic : CogToolResultGraphic<CogFindLineLastRunRecordConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogFindLineTool findLine = tool as CogFindLineTool;

            List<ICogGraphic> lines = new List<ICogGraphic>();

            if (findLine == null || findLine.InputImage == null)
                return lines;

            CogFindLineResults results = findLine.Results;
            if (results == null)
                return lines;

            int total = TotalFlag;

            // ToolXYType and ToolRTheta are independent bits. With both set, the same fit appears
            // twice: once as a segment and once as a line.
            if ((total & (int)CogFindLineLastRunRecordConstants.ToolXYType) > 0)
            {
                // A null segment is skipped, so the list holds no null entries.
                CogLineSegment segment = results.GetLineSegment();
                if (segment != null)
                {
                    segment.Color = CogColorConstants.Green;
                    lines.Add(segment);
                }
            }

            if ((total & (int)CogFindLineLastRunRecordConstants.ToolRTheta) > 0)
            {
                CogLine line = results.GetLine();
                if (line != null)
                {
                    line.Color = CogColorConstants.Green;
                    lines.Add(line);
                }
            }

            // Each caliper result yields at most one composite graphic, built from its own flag
            // set.
            foreach (CogFindLineResult result in results)
            {
                CogFindLineResultGraphicConstants flag = (CogFindLineResultGraphicConstants)0;
                // With && binding tighter than ||, Edge is requested when (used bit set and
                // caliper used) or (unused bit set and caliper unused), and then only if the
                // caliper Found an edge. For instance, with both bits set every found caliper gets
                // Edge.
                if ((total & (int)CogFindLineLastRunRecordConstants.AllCaliperUsedTools) > 0 && result.Used ||
                    (total & (int)CogFindLineLastRunRecordConstants.AllCaliperUnusedTools) > 0 && !result.Used)
                    if (result.Found)
                        flag |= CogFindLineResultGraphicConstants.Edge;
                // Region and Result are requested for every caliper when their bits are set,
                // regardless of Used or Found.
                if ((total & (int)CogFindLineLastRunRecordConstants.AllCaliperChildRegions) > 0)
                    flag |= CogFindLineResultGraphicConstants.Region;
                if ((total & (int)CogFindLineLastRunRecordConstants.AllCaliperChildResults) > 0)
                    flag |= CogFindLineResultGraphicConstants.Result;
                // A zero flag skips the caliper instead of adding an empty graphic.
                if ((int)flag > 0)
                    lines.Add(result.CreateResultGraphics(flag));
            }

            return lines;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogFindLineTool findLine = tool as CogFindLineTool;

            // Each entry mirrors its own bit of the tool's LastRunRecordEnable mask.
            IncludedItems[CogFindLineLastRunRecordConstants.ToolXYType].Enabled = ((int)CogFindLineLastRunRecordConstants.ToolXYType & (int)findLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFindLineLastRunRecordConstants.ToolRTheta].Enabled = ((int)CogFindLineLastRunRecordConstants.ToolRTheta & (int)findLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFindLineLastRunRecordConstants.AllCaliperUsedTools].Enabled = ((int)CogFindLineLastRunRecordConstants.AllCaliperUsedTools & (int)findLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFindLineLastRunRecordConstants.AllCaliperUnusedTools].Enabled = ((int)CogFindLineLastRunRecordConstants.AllCaliperUnusedTools & (int)findLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFindLineLastRunRecordConstants.AllCaliperChildRegions].Enabled = ((int)CogFindLineLastRunRecordConstants.AllCaliperChildRegions & (int)findLine.LastRunRecordEnable) > 0;
            IncludedItems[CogFindLineLastRunRecordConstants.AllCaliperChildResults].Enabled = ((int)CogFindLineLastRunRecordConstants.AllCaliperChildResults & (int)findLine.LastRunRecordEnable) > 0;
        }

        /// <summary>
        /// All six entries start disabled until UpdateFromTool runs.
        /// </summary>
        public override Dictionary<CogFindLineLastRunRecordConstants, EnumItem<CogFindLineLastRunRecordConstants>> IncludedItems { get; set; }
            = new Dictionary<CogFindLineLastRunRecordConstants, EnumItem<CogFindLineLastRunRecordConstants>>
            {
                { CogFindLineLastRunRecordConstants.ToolXYType,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.ToolXYType,false) },
                { CogFindLineLastRunRecordConstants.ToolRTheta,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.ToolRTheta,false) },
                { CogFindLineLastRunRecordConstants.AllCaliperUsedTools,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.AllCaliperUsedTools,false) },
                { CogFindLineLastRunRecordConstants.AllCaliperUnusedTools,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.AllCaliperUnusedTools,false) },
                { CogFindLineLastRunRecordConstants.AllCaliperChildRegions,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.AllCaliperChildRegions,false) },
                { CogFindLineLastRunRecordConstants.AllCaliperChildResults,new EnumItem<CogFindLineLastRunRecordConstants>(CogFindLineLastRunRecordConstants.AllCaliperChildResults,false) },
            };
    }
}
