/*
 * Builds the line perpendicular to a referenced line or segment that passes through a referenced
 * point, and draws the inputs and the result. A run looks up both references through
 * ManagerBlongTo. A segment becomes a line anchored at its start point, a quarter turn is added to
 * its rotation, and the new line and its angle in degrees are published as the Line and Angle
 * outputs. GetSegment turns the referenced inputs into graphics; GetResultGraphics adds the result
 * line to them and GetSegemtnsGraphics shows them alone. The reference choices come from the
 * lines, segments and points available at this atom's position in its step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using Cognex.VisionPro.Caliper;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    class InnerAtom_VerticalPointLine : InnerAtomBase
    {
        /// <summary>
        /// The name to creator location atom
        /// </summary>
        public new const string CreatorName = "VerticalPointLine";
        private const string OUTPUT_LINE = "Line";
        private const string OUTPUT_ANGLE = "Angle";

        /// <summary>
        /// Gets the atom setting
        /// </summary>
        /// <value>
        /// The setting.
        /// </value>
        public new InnerAtomSetting_VerticalPointLine Setting
        {
            // The cast returns null if base.Setting holds some other setting type; CreateSetting
            // always stores this type.
            get { return base.Setting as InnerAtomSetting_VerticalPointLine; }
        }

        public CogFitLineTool CogTool { get; } = new CogFitLineTool();

        #region base

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            InnerAtom_VerticalPointLine newAtom = new InnerAtom_VerticalPointLine();
            // The new atom is built with the parameterless constructor, and DoClone then copies
            // the base state into it.
            base.DoClone(newAtom);
            return newAtom;
        }

        #endregion


        protected override AtomStatus DoRun()
        {
            base.DoRun();

            // The int status from RunCogTool is cast straight back to AtomStatus, so the int codes
            // used in DoRunCogTool must match the enum values.
            return (AtomStatus)RunCogTool();
        }

        protected override int DoRunCogTool()
        {
            Setting.ErrorText = "";
            // Both outputs are cleared first, so a failed run never leaves a previous run's line
            // or angle visible.
            ChangeOutputValueByName(OUTPUT_LINE, null);
            ChangeOutputValueByName(OUTPUT_ANGLE, null);
            int ret = (int)AtomStatus.Success;
            System.Windows.Point pt = default(System.Windows.Point);
            try
            {
                string errMsg;
                // A failure here only marks the result. The point is still checked, so when both
                // references fail, ErrorText ends up holding the point message.
                if (!GetLineData(Setting.Segment, out CogLine line, out errMsg))
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment1.IsNull");
                    ret = (int)AtomStatus.Failure;
                }
                var point = ManagerBlongTo.GetInnerRefAtomData(Setting.Point)?.DataItem?.Value;
                if (point==null)
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Point1.IsNull");
                    ret = (int)AtomStatus.Failure;
                }
                else
                {
                    // This is an unboxing cast. A reference that resolves to anything other than
                    // System.Windows.Point throws here, and the catch below reports the exception
                    // text.
                    pt = (System.Windows.Point)point;
                }
                if (ret == (int)AtomStatus.Success)
                {

                    // The result line is rotated a quarter turn from the source line. Example: a
                    // segment from (0,0) to (10,10) gives rotation atan2(10,10) = π/4, so the
                    // result rotation is 3π/4 and the Angle output is 135.
                    double divRad = line.Rotation + Math.PI / 2;  //垂直角度
                    CogLine cog_lineResult = new CogLine();
                    cog_lineResult.Rotation = divRad;
                    cog_lineResult.X = pt.X;
                    cog_lineResult.Y = pt.Y;
                    cog_lineResult.LineStyle = CogGraphicLineStyleConstants.Dash;
                    ChangeOutputValueByName(OUTPUT_LINE, cog_lineResult);
                    // Angle is given in degrees and is not normalized, so it can exceed 180 when
                    // the source rotation is above π/2.
                    ChangeOutputValueByName(OUTPUT_ANGLE, cog_lineResult.Rotation * 180 / Math.PI);
                }

            }
            catch (Exception ex)
            {
                Setting.ErrorText = ex.ToString();
                ret = (int)AtomStatus.Failure;
            }

            if (ret == (int)AtomStatus.Success)
            {
                Setting.ErrorText = "";
            }

            return ret;
        }

        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)   //管理运算出来的图形是否需要被修改
        {
            return GraphicStatus.DoNothing;
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)     //运算结果GraphBase
        {
            List<GraphicInfo> lstGraph = new List<GraphicInfo>();
            var CogGraphics = GetSegment();

            var result_line = OutputItems.GetValueByName(OUTPUT_LINE);

            // Before a successful run the Line output is null, so no graphics are returned at all,
            // not even the inputs.
            if (result_line == null)
                return null;
            GraphicInfo graph = null;
            if (result_line != null)
            {
                var guide_line = result_line as CogLine;
                // The result line is set interactive but with no degrees of freedom enabled, so it
                // can be selected but not moved.
                guide_line.SelectedSpaceName = ".";
                guide_line.Interactive = true;  //交互图形设置成false 影响样式
                guide_line.Adornment = CogLineAdornmentConstants.Both;
                guide_line.GraphicDOFEnable = CogLineDOFConstants.None;  //不可移动
                CogGraphics.Add(guide_line);
            }

            graph = new GraphicInfo();
            graph.InnerAtomID = Id;
            graph.Output = OUTPUT_LINE;
            graph.IsInteractive = false;
            graph.Graphics = CogGraphics;
            graph.NeedNotify = true;
            graph.Color = graph.SelectedColor = CogColorConstants.Green;

            lstGraph.Add(graph);

            return lstGraph;
        }

        /// <summary>
        /// Shows only the referenced inputs, in cyan. It gives no result line and, unlike
        /// GetResultGraphics, never returns null.
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            List<GraphicInfo> lstGraph = new List<GraphicInfo>();
            var CogGraphics = GetSegment();
            var graph = new GraphicInfo();
            graph.InnerAtomID = Id;
            graph.Output = OUTPUT_LINE;
            graph.IsInteractive = false;
            graph.Graphics = CogGraphics;
            graph.NeedNotify = true;
            graph.Color = graph.SelectedColor = CogColorConstants.Cyan;

            lstGraph.Add(graph);
            return lstGraph;
        }

        /// <summary>
        /// Builds graphics for whichever references resolve: the line or segment, drawn 3 pixels
        /// wide, and the point as a rectangle-center marker. Any reference that is missing or of an
        /// unexpected type is skipped without an error.
        /// </summary>
        public CogGraphicInteractiveCollection GetSegment()
        {
            var CogGraphics = new CogGraphicInteractiveCollection();
            if (Setting.Segment != null)
            {
                var LineSegmentResult = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment)?.DataItem?.Value;
                if (LineSegmentResult != null)
                {
                    var lineSegment = LineSegmentResult as CogLine;
                    if (lineSegment != null)
                    {
                        // The width, and the orange color for segments, are set on the object
                        // obtained from the referenced data item, not on a new graphic.
                        lineSegment.LineWidthInScreenPixels = 3;
                        CogGraphics.Add(lineSegment);
                    }
                    else
                    {
                        var line = LineSegmentResult as CogLineSegment;
                        if (line != null)
                        {
                            line.Color = CogColorConstants.Orange;
                            line.LineWidthInScreenPixels = 3;
                            CogGraphics.Add(line);
                        }
                    }
                }
            }
            if (Setting.Point != null)
            {

                var PointResult = ManagerBlongTo.GetInnerRefAtomData(Setting.Point)?.DataItem?.Value;
                if (PointResult != null && PointResult is System.Windows.Point)
                {
                    var point = (System.Windows.Point)PointResult;
                    var pointMarker = new CogPointMarker()
                    {
                        X = point.X,
                        Y = point.Y,
                        GraphicType = CogPointMarkerGraphicTypeConstants.RectCenter
                    };
                    CogGraphics.Add(pointMarker);
                }
            }
            return CogGraphics;
        }

        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            // Selecting Line highlights the Line output itself; every other name goes to the base
            // handling.
            if (selectedOutputName == OUTPUT_LINE)
            {
                return OUTPUT_LINE;
            }

            return base.GetHighLightOutputName(selectedOutputName);
        }
        /// <summary>
        /// Turns the referenced value into a CogLine. A CogLine is returned as is. A segment
        /// becomes a line through its start point, with rotation atan2(EndY−StartY, EndX−StartX).
        /// Any other type, or null, returns false. errMsg is always left empty.
        /// </summary>
        private bool GetLineData(string segmentDataID, out CogLine line, out string errMsg)
        {
            var ret = true;
            // The null-conditional chain used elsewhere is absent here, so the reference lookup
            // must return an entry with a data item.
            var cogLineResult = ManagerBlongTo.GetInnerRefAtomData(segmentDataID).DataItem.Value;
            line = null;
            errMsg = string.Empty;

            if (cogLineResult == null)
            {
                ret = false;
            }
            else if (cogLineResult is CogLineSegment)
            {
                var _lineSeg = cogLineResult as CogLineSegment;
                line = new CogLine();
                line.X = _lineSeg.StartX;
                line.Y = _lineSeg.StartY;
                double disX = _lineSeg.EndX - _lineSeg.StartX;
                double disY = _lineSeg.EndY - _lineSeg.StartY;
                line.Rotation = Math.Atan2(disY, disX);
            }
            else if (cogLineResult is CogLine)
            {
                line = cogLineResult as CogLine;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_VerticalPointLine(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Line carries the CogLine result and Angle carries its rotation in degrees, both
            // filled in by DoRunCogTool.
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine), null, false);
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double), null, false);
        }

        public override bool GetSettingValidState()
        {
            // The setting is valid only when both IDs are set and each appears among the
            // references currently offered to this atom.
            var result = GetAvalibRefrenceCollection().Select(x => x.ID).ToList();
            if (Setting.Point == null || Setting.Segment == null)
                return false;
            if (!result.Contains(Setting.Point))
                return false;
            if (!result.Contains(Setting.Segment))
                return false;
            return true;
        }

        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
       
        {
            var lst = new List<InnerRefAtomData>();

            // Each query uses this atom's global index in its step, so only data available at that
            // position is offered.
            var pointLines = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLine));
            var Segment = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLineSegment));
            var Points = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(System.Windows.Point));
            lst.AddRange(pointLines);
            lst.AddRange(Segment);
            lst.AddRange(Points);
            // Lines, segments and points are merged into one list sorted by name.
            return lst.OrderBy(x => x.Name).ToList();
        }
    }

    
}
