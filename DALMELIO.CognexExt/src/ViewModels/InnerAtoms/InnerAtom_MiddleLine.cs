/*
 * Computes a middle line between two reference lines or line segments and outputs it as a CogLine
 * named Line, with its rotation in degrees as Angle. DoRunCogTool reads both references through
 * GetSegmentData, which turns a segment into a line. Nearly parallel inputs give a line through
 * the midpoint of the two lines' points. Other inputs give a line through their intersection,
 * turned from the first line by half the angle between them. The segment and result graphics reuse
 * the referenced objects, and reference choices are limited to lines and segments available at
 * this atom's position.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.PMAlign;

using OpenCvSharp;

using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    internal class InnerAtom_MiddleLine: InnerAtomBase
    {
        public const string CreatorName = "MiddleLine";
        private const string OUTPUT_LINE = "Line";
        private const string OUTPUT_ANGLE = "Angle";
        public InnerAtomSetting_MiddleLine Setting => base.Setting as InnerAtomSetting_MiddleLine;
        /// <summary>
        /// DoClone fills the new instance from this one.
        /// </summary>
        public override IAtom Clone()
        {
            var clone = new InnerAtom_MiddleLine();
            DoClone(clone);
            return clone;
        }
        /// <summary>
        /// The int returned by RunCogTool is cast straight to the status.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            return (AtomStatus)RunCogTool();
        }
        protected override int DoRunCogTool()
        {
            // Both outputs are cleared first, so a failed run leaves Line and Angle null; the
            // result code stays 3 unless a step sets 4.
            Setting.ErrorText = "";
            ChangeOutputValueByName(OUTPUT_LINE, null);
            ChangeOutputValueByName(OUTPUT_ANGLE, null);
            int retuen_value = 3;
            try
            {
              
                if (!GetSegmentData(Setting.Segment1, out var segment1, out var errMsg1))
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment1.IsNull");
                    retuen_value = 4;
                }
                // Both references are always looked up; when both are missing, the Segment2
                // message overwrites the Segment1 one.
                if (!GetSegmentData(Setting.Segment2, out var segment2, out var errMsg2))
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Segment2.IsNull");
                    retuen_value = 4;
                }
                if (retuen_value == 3)
                {
                    // Adding 2π before the remainder maps rotations from -2π upward into [0, 2π),
                    // since C#'s % keeps the sign of the dividend; for example, -π/2 becomes 3π/2.
                    var segment1Radian = (double)((segment1.Rotation + 2 * Math.PI) % (2 * Math.PI));
                    var segment2Radian = (double)((segment2.Rotation + 2 * Math.PI) % (2 * Math.PI));

                    // The lines count as parallel when their rotations differ by less than
                    // _maxRadian, either directly or after turning the first by π, so opposite
                    // directions also match. For example, rotations 0.1 and 0.1 + π pass the
                    // second test.
                    if (Math.Abs(segment1Radian - segment2Radian) < _maxRadian
                        || Math.Abs((segment1Radian + Math.PI) % (2 * Math.PI) - segment2Radian) < _maxRadian)
                    {
                        // Parallel lines have no intersection, so the middle line runs through the
                        // midpoint of their X/Y points with the first line's rotation. For
                        // example, lines at (0, 0) and (0, 10), both at rotation 0, give a line
                        // through (0, 5) at rotation 0.
                        var x = (segment1.X + segment2.X) / 2;
                        var y = (segment1.Y + segment2.Y) / 2;
                        FillOutputData(segment1.Rotation, x, y);
                    }
                    else
                    {
                        // Both Cognex tools get the same two lines: the intersection tool gives
                        // the point and the angle tool gives the turn between the lines.
                        IntersetLineLineTool.InputImage = GetToolImage();
                        IntersetLineLineTool.LineA = segment1;
                        IntersetLineLineTool.LineB = segment2;
                        IntersetLineLineTool.Run();
                        if (IntersetLineLineTool.RunStatus.Result == CogToolResultConstants.Accept)
                        {
                            var x = IntersetLineLineTool.X;
                            var y = IntersetLineLineTool.Y;
                            AngleLineLineTool.InputImage = GetToolImage();
                            AngleLineLineTool.LineA = segment1;
                            AngleLineLineTool.LineB = segment2;
                            AngleLineLineTool.Run();
                            if (AngleLineLineTool.RunStatus.Result == CogToolResultConstants.Accept)
                            {
                                // The angle is converted to degrees and folded into [-90, 90]. For
                                // example, 120 becomes -60, and -150 becomes 30.
                                var angle = AngleLineLineTool.Angle / Math.PI * 180;
                                if ((angle > 90) || (angle < -90))
                                {
                                    // Folding shifts by 180 degrees, so a result below -90 comes
                                    // out positive.
                                    angle = angle > 90 ? angle - 180 : angle + 180;
                                }
                                // Half the folded angle is added to the first line's rotation. For
                                // example, a first line at rotation 0 and an angle of 60 degrees
                                // give π/6, or 30 degrees.
                                var radian = (angle * Math.PI / 180 / 2) + segment1.Rotation;
                                FillOutputData(radian, x, y);
                            }
                            else
                            {
                                Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                                retuen_value = 4;
                            }
                        }
                        else
                        {
                            Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                            retuen_value = 4;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //-- 記錄錯誤訊息
                Setting.ErrorText = ex.ToString();
                retuen_value = 4;
            }
            return retuen_value;
        }
        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            return GraphicStatus.DoNothing;
        }
        /// <summary>
        /// Returns null when the Line output is unset, as after a failed run; otherwise the result
        /// line is added to the segment graphics and the set is shown in green.
        /// </summary>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            var graphics = new List<GraphicInfo>();
            var segementGraphics = GetSegment();

            var resultValue = OutputItems.GetValueByName(OUTPUT_LINE);
            if (resultValue == null)
            {
                return null;
            }
            if (resultValue != null)
            {
                // The output line is shown with a crossbar and with no degrees of freedom enabled.
                var cogLine = resultValue as CogLine;
                cogLine.SelectedSpaceName = ".";
                cogLine.Interactive = true;
                cogLine.Adornment = CogLineAdornmentConstants.Crossbar;
                cogLine.GraphicDOFEnable = CogLineDOFConstants.None;
                segementGraphics.Add(cogLine);
            }
            var info = new GraphicInfo();
            info.InnerAtomID = Id;
            info.Output = OUTPUT_LINE;
            info.IsInteractive = false;
            info.Graphics = segementGraphics;
            info.NeedNotify = true;
            info.Color = info.SelectedColor = CogColorConstants.Green;
            graphics.Add(info);
            return graphics;
        }
        /// <summary>
        /// Cyan marks the referenced segments, or magenta while SegmentChecheck is false.
        /// </summary>
        public List<GraphicInfo> GetSegemtnsGraphics()
        {
            var graphicInfos = new List<GraphicInfo>();
            var graphics = GetSegment();
            var info = new GraphicInfo();
            info.InnerAtomID = Id;
            info.Output = OUTPUT_LINE;
            info.IsInteractive = false;
            info.Graphics = graphics;
            info.NeedNotify = true;
            info.Color = info.SelectedColor = CogColorConstants.Cyan;
            if (!Setting.SegmentChecheck)
            {
                info.Color = info.SelectedColor = CogColorConstants.Magenta;
            }
            graphicInfos.Add(info);
            return graphicInfos;
        }

        /// <summary>
        /// The referenced objects themselves are added, so their line width is set to 3 on those
        /// objects; a first reference that is a segment is also turned orange.
        /// </summary>
        public CogGraphicInteractiveCollection GetSegment()
        {
            var graphics = new CogGraphicInteractiveCollection();
            if (Setting.Segment1 != null)
            {
                var data = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment1)?.DataItem?.Value;
                if (data != null)
                {
                    if (data is CogLine line)
                    {
                        line.LineWidthInScreenPixels = 3;
                        graphics.Add(line);
                    }
                    else if (data is CogLineSegment lineegment)
                    {
                        lineegment.Color = CogColorConstants.Orange;
                        lineegment.LineWidthInScreenPixels = 3;
                        graphics.Add(lineegment);
                    }
                }
            }
            if (Setting.Segment2 != null)
            {
                var data1 = ManagerBlongTo.GetInnerRefAtomData(Setting.Segment2)?.DataItem?.Value;
                if (data1 != null)
                {
                    if (data1 is CogLine line)
                    {
                        line.LineWidthInScreenPixels = 3;
                        graphics.Add(line);
                    }
                    else if (data1 is CogLineSegment lineegment)
                    {
                        lineegment.LineWidthInScreenPixels = 3;
                        graphics.Add(lineegment);
                    }
                }
            }
            return graphics;
        }
        /// <summary>
        /// Selecting Line highlights Line; every other name goes to the base rule.
        /// </summary>
        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            if (selectedOutputName == OUTPUT_LINE)
            {
                return OUTPUT_LINE;
            }
            return base.GetHighLightOutputName(selectedOutputName);
        }
        /// <summary>
        /// Returns false for a missing value or any type other than CogLine or CogLineSegment, and
        /// errMsg is always empty. A segment becomes a line through its start point, pointing
        /// toward its end: start (1, 1) and end (1, 5) give dx 0, dy 4 and rotation π/2.
        /// </summary>
        private bool GetSegmentData(string segmentDataID, out CogLine line, out string errMsg)
        {
           
            bool isValid = true;
            var ObjectData = ManagerBlongTo.GetInnerRefAtomData(segmentDataID)?.DataItem?.Value;
            line = null;
            errMsg = string.Empty;
            if (ObjectData == null)
            {
                isValid = false;
            }
            else if (ObjectData is CogLineSegment segment)
            {
                line = new CogLine();
                line.X = segment.StartX;
                line.Y = segment.StartY;
                var x = segment.EndX - segment.StartX;
                var y = segment.EndY - segment.StartY;
                line.Rotation = Math.Atan2(y, x);
            }
            else if (ObjectData is CogLine)
            {
                line = ObjectData as CogLine;
            }
            else
            {
                isValid = false;
            }
         
            return isValid;
        }
        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_MiddleLine(this);
        }
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine));
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double));
        }
        /// <summary>
        /// Angle is taken from the rotation as given, without folding; a rotation of π/6 gives 30
        /// degrees.
        /// </summary>
        private void FillOutputData(double rotation, double x, double y)
        {
            var line = new CogLine();
            line.Rotation = rotation;
            line.X = x; 
            line.Y = y;
            line.LineStyle = CogGraphicLineStyleConstants.Solid;

            ChangeOutputValueByName(OUTPUT_LINE, line);
            ChangeOutputValueByName(OUTPUT_ANGLE, line.Rotation / Math.PI * 180);
        }

        /// <summary>
        /// The setting is valid only when both IDs are set, SegmentChecheck is true and both IDs
        /// are among the references currently available to this atom.
        /// </summary>
        public override bool GetSettingValidState()
        {
            var refs = GetAvalibRefrenceCollection();
            var ids = refs.Select(x => x.ID).ToList();
            if (Setting.Segment1 == null || Setting.Segment2 == null || Setting.SegmentChecheck == false)
                return false;
            else
            {
                if (!ids.Contains(Setting.Segment1))
                    return false;
                else if (!ids.Contains(Setting.Segment2))
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Lines come first, then segments, and the combined list is sorted by name.
        /// </summary>
        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            var segments = new List<InnerRefAtomData>();
            var lines = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLine));
            var lineSegments = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLineSegment));
            segments.AddRange(lines);
            segments.AddRange(lineSegments);
            return segments.OrderBy(x => x.Name).ToList();
        }
        public CogFitLineTool CogTool { get; } = new CogFitLineTool();
        public CogIntersectLineLineTool IntersetLineLineTool { get; } = new CogIntersectLineLineTool();
        public CogAngleLineLineTool AngleLineLineTool { get; } = new CogAngleLineLineTool();
        /// <summary>
        /// Tolerance in radians for treating the two input lines as parallel.
        /// </summary>
        private double _maxRadian = 0.0001;

    }
}
