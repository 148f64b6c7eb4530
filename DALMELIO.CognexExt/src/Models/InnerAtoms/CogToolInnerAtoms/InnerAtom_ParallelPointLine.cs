/*
 * Builds a line through a chosen point, parallel to a chosen line or segment. Setting.Point and
 * Setting.Segment are keys looked up through ManagerBlongTo. A run takes the direction of the
 * referenced line or segment, places a new CogLine at the point with that rotation, and publishes
 * it as output Line, with its rotation in degrees as output Angle. GetAvalibRefrenceCollection
 * gathers the lines, segments and points available at this atom's index, and GetSettingValidState
 * requires both keys to be among them. The graphic methods draw the source segment, a crosshair at
 * the point and the result line.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    class InnerAtom_ParallelPointLine : InnerAtomBase
    {
        public const string CreatorName = "ParallelPointLine";
        private const string OUTPUT_LINE = "Line";
        private const string OUTPUT_ANGLE = "Angle";
        public Cognex.VisionPro.Caliper.CogFitLineTool CogTool { get; } = new Cognex.VisionPro.Caliper.CogFitLineTool();

        /// <summary>
        /// A typed view over the base Setting; it is null if the base holds another setting type.
        /// </summary>
        public InnerAtomSetting_ParallelPointLine Setting
        {
            get => base.Setting as InnerAtomSetting_ParallelPointLine;
        }

        public override IAtom Clone()
        {
            var innerAtom = new InnerAtom_ParallelPointLine();
            DoClone(innerAtom);
            return innerAtom;
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            return (AtomStatus)RunCogTool();
        }

        protected override int DoRunCogTool()
        {
            Setting.ErrorText = "";
            //  先清除一次输出
            ChangeOutputValueByName(OUTPUT_LINE, null);
            ChangeOutputValueByName(OUTPUT_ANGLE, null);
            int result = (int)AtomStatus.OK;

            CogLine Segment1;
            System.Windows.Point Point = default(System.Windows.Point);
            try
            {
                // 获取Segment1
                string error;
                // Both inputs are checked even after a failure, so when both are missing ErrorText
                // ends up with the point message.
                if (!GetLineData(Setting.Segment, out Segment1, out error))
                {
                    Setting.ErrorText = Infrastructure.Utilities.TranslateHelper.Translate("InnerAtom.Errors.Segment1.IsNull");
                    result = (int)AtomStatus.NG;
                }

                // 获取Pnt
                object objPoint = ManagerBlongTo.GetInnerRefAtomData(Setting.Point)?.DataItem?.Value; //右键取数带了工具号
                if (objPoint == null)
                {
                    Setting.ErrorText = Infrastructure.Utilities.TranslateHelper.Translate("InnerAtom.Errors.Point1.IsNull");
                    result = (int)AtomStatus.NG;
                }
                else
                {
                    // Unboxing throws if the value is not a System.Windows.Point; the catch turns
                    // that into NG.
                    Point = (System.Windows.Point)objPoint;
                }

                //  结果有效性校验
                if (result == (int)AtomStatus.OK)
                {
                    CogLine line = new CogLine();
                    // Only the rotation comes from the segment and the position comes from the
                    // point. For example, segment (0,0)-(10,10) gives π/4, so point (5,0) yields a
                    // 45° line through (5,0) and Angle 45.
                    line.Rotation = Segment1.Rotation;
                    line.X = Point.X;
                    line.Y = Point.Y;
                    line.LineStyle = CogGraphicLineStyleConstants.Solid;

                    ChangeOutputValueByName(OUTPUT_LINE, line);
                    ChangeOutputValueByName(OUTPUT_ANGLE, line.Rotation * (180.0 / Math.PI));
                }
            }
            catch (Exception ex)
            {
                // ErrorText receives the full exception text, not a translated message.
                Setting.ErrorText = ex.ToString();
                result = (int)AtomStatus.NG;
            }

            return result;
        }

        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            // Selection changes in other atoms never redraw this one.
            return GraphicStatus.DoNothing;
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            List<GraphicInfo> graphics = new List<GraphicInfo>();
            CogGraphicInteractiveCollection tempGraphics = GetSegment();
            // Returns null, not an empty list, when there is no Line output, for example after a
            // failed run.
            object value = OutputItems.GetValueByName(OUTPUT_LINE);
            if (value == null)
            {
                return null;
            }
            // line
            {
                if (value != null)
                {
                    var cogLine = value as CogLine;
                    // The output line object itself is changed for display: it is made interactive
                    // but given no draggable degrees of freedom.
                    cogLine.SelectedSpaceName = ".";
                    cogLine.Interactive = true;
                    cogLine.Adornment = CogLineAdornmentConstants.TailStartEnds;
                    cogLine.GraphicDOFEnable = CogLineDOFConstants.None;
                    tempGraphics.Add(cogLine);
                }
                GraphicInfo info = new GraphicInfo();
                info.InnerAtomID = Id;
                info.Output = OUTPUT_LINE;
                info.IsInteractive = false;
                info.Graphics = tempGraphics;
                info.NeedNotify = true;
                // The result set is green, while GetSegemtnsGraphics draws the inputs alone in
                // cyan.
                info.Color = info.SelectedColor = CogColorConstants.Green;
                graphics.Add(info);
            }

            return graphics;
        }

        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            List<GraphicInfo> graphics = new List<GraphicInfo>();
            CogGraphicInteractiveCollection tempGraphics = GetSegment();
            GraphicInfo info = new GraphicInfo();
            info.InnerAtomID = Id;
            info.Output = OUTPUT_LINE;
            info.IsInteractive = false;
            info.Graphics = tempGraphics;
            info.NeedNotify = true;
            info.Color = info.SelectedColor = CogColorConstants.Cyan;
            graphics.Add(info);

            return graphics;
        }

        public CogGraphicInteractiveCollection GetSegment()
        {
            CogGraphicInteractiveCollection segments = new CogGraphicInteractiveCollection();

            if (Setting.Segment != null)
            {
                object data1 = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment)?.DataItem?.Value;
                if (data1 != null)
                {
                    CogLine cogLine = data1 as CogLine;
                    if (cogLine != null)
                    {
                        // The referenced object itself is widened, and a segment is recoloured
                        // orange, so these changes persist on the source data.
                        cogLine.LineWidthInScreenPixels = 3;
                        segments.Add(cogLine);
                    }
                    else
                    {
                        CogLineSegment cogLineSegment = data1 as CogLineSegment;
                        if (cogLineSegment != null)
                        {
                            cogLineSegment.Color = CogColorConstants.Orange;
                            cogLineSegment.LineWidthInScreenPixels = 3;
                            segments.Add(cogLineSegment);
                        }
                    }
                }
            }

            if (Setting.Point != null)
            {
                object data2 = ManagerBlongTo.GetInnerRefAtomData(Setting.Point)?.DataItem?.Value;
                // The crosshair is drawn only when the value really is a Point.
                if (data2 != null && data2 is System.Windows.Point)
                {
                    System.Windows.Point cogLineSegment = (System.Windows.Point)data2;
                    CogPointMarker point = new CogPointMarker();
                    point.X = cogLineSegment.X;
                    point.Y = cogLineSegment.Y;
                    point.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                    segments.Add(point);
                }
            }

            return segments;
        }

        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            // Selecting Line highlights Line; every other name is left to the base class.
            if (selectedOutputName == OUTPUT_LINE)
            {
                return OUTPUT_LINE;
            }
            return base.GetHighLightOutputName(selectedOutputName);
        }

        private bool GetLineData(string segmentDataID, out CogLine line, out string errMsg)
        {
            bool result = true;
            // There is no null-conditional here; if GetInnerRefAtomData returns null, the
            // dereference throws and DoRunCogTool's catch reports NG.
            var segmentData = ManagerBlongTo.GetInnerRefAtomData(segmentDataID);
            object lineSegment = segmentData.DataItem.Value;
            line = null;
            errMsg = string.Empty;
            if (lineSegment == null)
            {
                result = false;
            }
            else if (lineSegment is CogLineSegment)
            {
                CogLineSegment segment = lineSegment as CogLineSegment;
                line = new CogLine();
                line.X = segment.StartX;
                line.Y = segment.StartY;
                double Xlen = segment.EndX - segment.StartX;
                double Ylen = segment.EndY - segment.StartY;
                // A segment becomes a line through its start point with angle Atan2(dy, dx); for
                // example (2,3)-(2,8) gives dx 0, dy 5 and π/2.
                line.Rotation = Math.Atan2(Ylen, Xlen);
            }
            else if (lineSegment is CogLine)
            {
                // A CogLine passes through unchanged; errMsg is left empty on every path.
                line = lineSegment as CogLine;
            }
            else
            {
                result = false;
            }
            return result;
        }

        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_ParallelPointLine(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // The declared types, CogLine and double, match the values DoRunCogTool writes.
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine));
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double));
        }

        private void FillOutputData(double rotation, double x, double y)
        {
            CogLine line = new CogLine();
            line.Rotation = rotation;
            line.X = x;
            line.Y = y;
            line.LineStyle = CogGraphicLineStyleConstants.Solid;
            ChangeOutputValueByName(OUTPUT_LINE, line);
            ChangeOutputValueByName(OUTPUT_ANGLE, line.Rotation * (180.0 / Math.PI));
        }

        public override bool GetSettingValidState()
        {
            var refrenceCollection = GetAvalibRefrenceCollection();
            var refrenceNames = refrenceCollection.Select(x => x.ID).ToList();
            // Both keys must be set and must still appear among the available references; a key
            // that has gone out of that list makes the setting invalid.
            if (Setting.Point == null || Setting.Segment == null)
            {
                return false;
            }
            if (!refrenceNames.Contains(Setting.Point))
            {
                return false;
            }
            if (!refrenceNames.Contains(Setting.Segment))
            {
                return false;
            }

            return true;
        }

        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            List<InnerRefAtomData> innerRefAtoms = new List<InnerRefAtomData>();
            // All three queries use this atom's global index, each filtered by one data type.
            var lines = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLine));
            var Segments = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLineSegment));
            var Point = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(System.Windows.Point));
            innerRefAtoms.AddRange(lines);
            innerRefAtoms.AddRange(Segments);
            innerRefAtoms.AddRange(Point);
            // The merged list is sorted by Name, so lines, segments and points appear interleaved.
            return innerRefAtoms.OrderBy(x => x.Name).ToList();
        }
    }
}
