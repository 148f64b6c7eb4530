/*
 * Turns a find-circle tool's last results into display graphics, choosing what to draw from the
 * bits of the base class's TotalFlag. It can draw the found arc, the found circle with a marker at
 * its centre, and per-caliper graphics. UpdateFromTool copies the tool's LastRunRecordEnable bits
 * into the Enabled flags of the six IncludedItems entries. GetGraphics builds a new list on every
 * call and returns it empty when there is no tool, input image or results.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class FindCircleGraphic : CogToolResultGraphic<CogFindCircleLastRunRecordConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogFindCircleTool findCircle = tool as CogFindCircleTool;

            List<ICogGraphic> lines = new List<ICogGraphic>();

            if (findCircle == null || findCircle.InputImage == null)
                return lines;

            CogFindCircleResults results = findCircle.Results;
            if (results == null)
                return lines;

            int total = TotalFlag;

            if ((total & (int)CogFindCircleLastRunRecordConstants.Arc) > 0)
            {
                // A null arc is skipped rather than added, which keeps null entries out of the
                // list.
                CogCircularArc arc = results.GetCircularArc();
                if (arc != null)
                {
                    arc.Color = CogColorConstants.Green;
                    lines.Add(arc);
                }
            }

            if ((total & (int)CogFindCircleLastRunRecordConstants.Circle) > 0)
            {
                CogCircle circle = results.GetCircle();
                if (circle != null)
                {
                    circle.Color = CogColorConstants.Green;
                    lines.Add(circle);

                    // The centre marker shares the circle's selected space, so both land at the
                    // same place in whatever space the circle is expressed.
                    CogPointMarker point = new CogPointMarker();
                    point.X = circle.CenterX;
                    point.Y = circle.CenterY;
                    point.SelectedSpaceName = circle.SelectedSpaceName;
                    point.Color = CogColorConstants.Green;
                    lines.Add(point);
                }
            }

            // Each caliper result contributes at most one composite graphic, built from its own
            // flag set.
            foreach (CogFindCircleResult result in results)
            {
                CogFindCircleResultGraphicConstants flag = (CogFindCircleResultGraphicConstants)0;
                // Because && binds tighter than ||, this reads as (used bit set and result used)
                // or (unused bit set and result unused), and Arc is then added only if the caliper
                // Found something. Example: with only AllCaliperUsedTools set, a used, found
                // caliper gets Arc, while an unused caliper gets none.
                if ((total & (int)CogFindCircleLastRunRecordConstants.AllCaliperUsedTools) > 0 && result.Used ||
                    (total & (int)CogFindCircleLastRunRecordConstants.AllCaliperUnusedTools) > 0 && !result.Used)
                    if (result.Found)
                        flag |= CogFindCircleResultGraphicConstants.Arc;
                // Region and Result ignore the used/unused split and are requested for every
                // caliper whenever their bits are set.
                if ((total & (int)CogFindCircleLastRunRecordConstants.AllCaliperChildRegions) > 0)
                    flag |= CogFindCircleResultGraphicConstants.Region;
                if ((total & (int)CogFindCircleLastRunRecordConstants.AllCaliperChildResults) > 0)
                    flag |= CogFindCircleResultGraphicConstants.Result;
                // A zero flag means nothing was requested for this caliper, so no empty graphic is
                // created.
                if ((int)flag > 0)
                    lines.Add(result.CreateResultGraphics(flag));
            }

            return lines;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogFindCircleTool findCircle = tool as CogFindCircleTool;

            // Each of the six entries mirrors one bit of the tool's LastRunRecordEnable mask.
            IncludedItems[CogFindCircleLastRunRecordConstants.Arc].Enabled = ((int)CogFindCircleLastRunRecordConstants.Arc & (int)findCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCircleLastRunRecordConstants.Circle].Enabled = ((int)CogFindCircleLastRunRecordConstants.Circle & (int)findCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCircleLastRunRecordConstants.AllCaliperUsedTools].Enabled = ((int)CogFindCircleLastRunRecordConstants.AllCaliperUsedTools & (int)findCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCircleLastRunRecordConstants.AllCaliperUnusedTools].Enabled = ((int)CogFindCircleLastRunRecordConstants.AllCaliperUnusedTools & (int)findCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCircleLastRunRecordConstants.AllCaliperChildRegions].Enabled = ((int)CogFindCircleLastRunRecordConstants.AllCaliperChildRegions & (int)findCircle.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCircleLastRunRecordConstants.AllCaliperChildResults].Enabled = ((int)CogFindCircleLastRunRecordConstants.AllCaliperChildResults & (int)findCircle.LastRunRecordEnable) > 0;
        }

        /// <summary>
        /// All six entries start disabled until UpdateFromTool runs.
        /// </summary>
        public override Dictionary<CogFindCircleLastRunRecordConstants, EnumItem<CogFindCircleLastRunRecordConstants>> IncludedItems { get; set; }
            = new Dictionary<CogFindCircleLastRunRecordConstants, EnumItem<CogFindCircleLastRunRecordConstants>>
            {
                { CogFindCircleLastRunRecordConstants.Arc,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.Arc,false) },
                { CogFindCircleLastRunRecordConstants.Circle,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.Circle,false) },
                { CogFindCircleLastRunRecordConstants.AllCaliperUsedTools,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.AllCaliperUsedTools,false) },
                { CogFindCircleLastRunRecordConstants.AllCaliperUnusedTools,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.AllCaliperUnusedTools,false) },
                { CogFindCircleLastRunRecordConstants.AllCaliperChildRegions,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.AllCaliperChildRegions,false) },
                { CogFindCircleLastRunRecordConstants.AllCaliperChildResults,new EnumItem<CogFindCircleLastRunRecordConstants>(CogFindCircleLastRunRecordConstants.AllCaliperChildResults,false) },
            };
    }
}
