/*
 * Draws the last result of a corner-finding tool, which holds two line results (LineResultsA and
 * LineResultsB) and a corner point. Bits of the base class's TotalFlag select the two line
 * segments, the two lines, a cross marker at the corner, and per-caliper graphics for both lines,
 * appended in that order. UpdateFromTool copies the tool's LastRunRecordEnable bits into the
 * Enabled flags of the seven IncludedItems entries. GetGraphics returns an empty list when there
 * is no tool, input image or result.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    public class FindCornerGraphic : CogToolResultGraphic<CogFindCornerLastRunRecordConstants>
    {
        public override List<ICogGraphic> GetGraphics(CogToolBase tool)
        {
            CogFindCornerTool findCorner = tool as CogFindCornerTool;

            List<ICogGraphic> graphics = new List<ICogGraphic>();

            if (findCorner == null || findCorner.InputImage == null)
                return graphics;

            // One CogFindCornerResult holds both line results and the corner coordinates. Either
            // line result may be null, hence the null-conditional calls below.
            CogFindCornerResult results = findCorner.Result;
            if (results == null)
                return graphics;

            int total = TotalFlag;

            // ToolXYType draws each line result as a segment. The same variable is reused for line
            // B after line A has been added.
            if ((total & (int)CogFindCornerLastRunRecordConstants.ToolXYType) > 0)
            {
                CogLineSegment segment = results.LineResultsA?.GetLineSegment();
                if (segment != null)
                {
                    segment.Color = CogColorConstants.Green;
                    graphics.Add(segment);
                }

                segment = results.LineResultsB?.GetLineSegment();
                if (segment != null)
                {
                    segment.Color = CogColorConstants.Green;
                    graphics.Add(segment);
                }
            }

            // ToolRTheta draws CogLine objects from GetLine instead of segments, one per available
            // line result.
            if ((total & (int)CogFindCornerLastRunRecordConstants.ToolRTheta) > 0)
            {
                CogLine line = results.LineResultsA?.GetLine();
                if (line != null)
                {
                    line.Color = CogColorConstants.Green;
                    graphics.Add(line);
                }

                line = results.LineResultsB?.GetLine();
                if (line != null)
                {
                    line.Color = CogColorConstants.Green;
                    graphics.Add(line);
                }
            }

            // The marker is drawn only when CornerFound is true, so CornerX and CornerY are never
            // shown for a failed corner search.
            if ((total & (int)CogFindCornerLastRunRecordConstants.CornerPoint) > 0 && results.CornerFound)
            {
                // The cross-line marker has a fixed size of 20 screen pixels and is placed in the
                // input image's selected space.
                CogPointMarker point = new CogPointMarker
                {
                    X = results.CornerX,
                    Y = results.CornerY,
                    Color = CogColorConstants.Green,
                    GraphicType = CogPointMarkerGraphicTypeConstants.CrossLine,
                    SelectedSpaceName = findCorner.InputImage?.SelectedSpaceName,
                    SizeInScreenPixels = 20,
                };

                graphics.Add(point);
            }

            // For each caliper of line A, Edge is requested when the used/unused bit matches the
            // caliper's Used state and the caliper Found an edge. Region and Result depend only on
            // their own bits.
            if (results.LineResultsA != null)
                foreach (CogFindLineResult result in results.LineResultsA)
                {
                    CogFindLineResultGraphicConstants flag = (CogFindLineResultGraphicConstants)0;
                    // && binds before ||. So with only AllCaliperUnusedTools set, an unused found
                    // caliper gets Edge and a used one does not.
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperUsedTools) > 0 && result.Used ||
                        (total & (int)CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools) > 0 && !result.Used)
                        if (result.Found)
                            flag |= CogFindLineResultGraphicConstants.Edge;
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperChildRegions) > 0)
                        flag |= CogFindLineResultGraphicConstants.Region;
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperChildResults) > 0)
                        flag |= CogFindLineResultGraphicConstants.Result;
                    // Zero flags are skipped, so no empty graphic is added.
                    if ((int)flag > 0)
                        graphics.Add(result.CreateResultGraphics(flag));
                }

            // Line B repeats the same steps, so its calipers follow line A's in the list. A change
            // to one loop has to be repeated in the other.
            if (results.LineResultsB != null)
                foreach (CogFindLineResult result in results.LineResultsB)
                {
                    CogFindLineResultGraphicConstants flag = (CogFindLineResultGraphicConstants)0;
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperUsedTools) > 0 && result.Used ||
                        (total & (int)CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools) > 0 && !result.Used)
                        if (result.Found)
                            flag |= CogFindLineResultGraphicConstants.Edge;
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperChildRegions) > 0)
                        flag |= CogFindLineResultGraphicConstants.Region;
                    if ((total & (int)CogFindCornerLastRunRecordConstants.AllCaliperChildResults) > 0)
                        flag |= CogFindLineResultGraphicConstants.Result;
                    if ((int)flag > 0)
                        graphics.Add(result.CreateResultGraphics(flag));
                }

            return graphics;
        }
        public override void UpdateFromTool(CogToolBase tool)
        {
            CogFindCornerTool findCorner = tool as CogFindCornerTool;

            // Each of the seven entries is enabled when its bit is set in the tool's
            // LastRunRecordEnable mask.
            IncludedItems[CogFindCornerLastRunRecordConstants.ToolXYType].Enabled = ((int)CogFindCornerLastRunRecordConstants.ToolXYType & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.ToolRTheta].Enabled = ((int)CogFindCornerLastRunRecordConstants.ToolRTheta & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.AllCaliperUsedTools].Enabled = ((int)CogFindCornerLastRunRecordConstants.AllCaliperUsedTools & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools].Enabled = ((int)CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.AllCaliperChildRegions].Enabled = ((int)CogFindCornerLastRunRecordConstants.AllCaliperChildRegions & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.AllCaliperChildResults].Enabled = ((int)CogFindCornerLastRunRecordConstants.AllCaliperChildResults & (int)findCorner.LastRunRecordEnable) > 0;
            IncludedItems[CogFindCornerLastRunRecordConstants.CornerPoint].Enabled = ((int)CogFindCornerLastRunRecordConstants.CornerPoint & (int)findCorner.LastRunRecordEnable) > 0;
        }

        /// <summary>
        /// All seven entries start disabled until UpdateFromTool reads the tool's mask.
        /// </summary>
        public override Dictionary<CogFindCornerLastRunRecordConstants, EnumItem<CogFindCornerLastRunRecordConstants>> IncludedItems { get; set; }
            = new Dictionary<CogFindCornerLastRunRecordConstants, EnumItem<CogFindCornerLastRunRecordConstants>>
            {
                { CogFindCornerLastRunRecordConstants.ToolRTheta,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.ToolRTheta,false) },
                { CogFindCornerLastRunRecordConstants.ToolXYType,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.ToolXYType,false) },
                { CogFindCornerLastRunRecordConstants.AllCaliperUsedTools,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.AllCaliperUsedTools,false) },
                { CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.AllCaliperUnusedTools,false) },
                { CogFindCornerLastRunRecordConstants.AllCaliperChildRegions,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.AllCaliperChildRegions,false) },
                { CogFindCornerLastRunRecordConstants.AllCaliperChildResults,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.AllCaliperChildResults,false) },
                { CogFindCornerLastRunRecordConstants.CornerPoint,new EnumItem<CogFindCornerLastRunRecordConstants>(CogFindCornerLastRunRecordConstants.CornerPoint,false) },
            };
    }
}
