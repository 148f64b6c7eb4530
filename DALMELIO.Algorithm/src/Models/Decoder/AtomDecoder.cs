/*
 * Decodes codes in an 8-bit gray image, optionally limited to a rectangular ROI, and publishes the
 * count, the full list and the first code's content, position, angle and center as outputs. DoRun
 * stores DecoderResults and LastInputImage. CreateResultRecord later reads both to draw the search
 * region, code centers, rectangles and labels, and rebuilds CodeResulGoemetrys with one entry per
 * code. Label placement uses GetVertices to rotate the rectangle corners and
 * FindTopSideWithin45Degrees to pick the near-horizontal side above the center. CreateTool returns
 * null because decoding goes through the private DecoderTool field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Windows.Media;
using System.Xml.Linq;
using OpenCvSharp;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.Decoder
{
    public class AtomDecoder : AtomAlgoSpecBase
    {
        /// <summary>
        /// Each atom owns its own decoder instance; Clone builds a new atom, so clones get a fresh
        /// one.
        /// </summary>
        private DecoderTool _DecoderTool = new DecoderTool();
        public const string CONST_OUTPUT_RESULT_Count = "Count";
        public const string CONST_OUTPUT_RESULT_FirstCodeContent = "FirstCodeContent";
        public const string CONST_OUTPUT_RESULT_FirstCodeX = "FirstCodeX";
        public const string CONST_OUTPUT_RESULT_FirstCodeY = "FirstCodeY";
        public const string CONST_OUTPUT_RESULT_AngleOfFirstCode = "AngleOfFirstCode";
        public const string CONST_OUTPUT_RESULT_FirstCodeCenter = "FirstCodeCenter";
        public const string CONST_OUTPUT_RESULT_CodeList = "CodeList";
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput(CONST_OUTPUT_RESULT_Count, 0.0, 999, false, true),
            new OperatorRunResultItemInput(CONST_OUTPUT_RESULT_FirstCodeX, 0.0, 999, false, true),
            new OperatorRunResultItemInput(CONST_OUTPUT_RESULT_FirstCodeY, 0.0, 999, false, true),
            new OperatorRunResultItemInput(CONST_OUTPUT_RESULT_AngleOfFirstCode, 0.0, 999, false, true),
        };

        public List<DecoderResult> DecoderResults { get; set; }
        /// <summary>
        /// Cleared and refilled on every CreateResultRecord call, so it only describes the graphics
        /// of the latest record.
        /// </summary>
        public List<DecoderResultGeometryBounding> CodeResulGoemetrys { get; set; } = new List<DecoderResultGeometryBounding>();
        private AtomSettingDecoder _setting;
        /// <summary>
        /// The location model file is expected directly under the service root path.
        /// </summary>
        private string ModelFilePath => Path.Combine(ServiceManager.RootPath, "DMCode-Locate.bin");
        public override IAtom Clone()
        {
            var result = new AtomDecoder();
            DoClone(result);
            return result;
        }

        public override bool Validate()
        {
            return base.Validate();
        }

        protected override void CreateSetting()
        {
           
            // CreateROI runs after the setting exists and puts a new decoder in MatchRegion.All,
            // the whole-image mode.
            _setting = new AtomSettingDecoder(this);
            Setting = _setting;
            _setting.CreateROI();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            this.AddOutputItem(CONST_OUTPUT_RESULT_Count, true, typeof(int), CONST_OUTPUT_RESULT_Count, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_FirstCodeContent, true, typeof(string), CONST_OUTPUT_RESULT_FirstCodeContent, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_FirstCodeX, true, typeof(double), CONST_OUTPUT_RESULT_FirstCodeX, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_FirstCodeY, true, typeof(double), CONST_OUTPUT_RESULT_FirstCodeY, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_AngleOfFirstCode, true, typeof(double), CONST_OUTPUT_RESULT_AngleOfFirstCode, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_FirstCodeCenter, true, typeof(VPPoint), CONST_OUTPUT_RESULT_FirstCodeCenter, false);
            this.AddOutputItem(CONST_OUTPUT_RESULT_CodeList, true, typeof(List<DecoderResult>), CONST_OUTPUT_RESULT_CodeList, false);
            this.InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // Results are cleared before the image check, so an error exit leaves the result
            // record without code graphics.
            DecoderResults = null;
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.ERROR;
            }

            // Only VPImage8Gray is decoded; any other image type falls through to error
            // 0x00450010.
            var img = image as VPImage8Gray;
            if(img!=null)
            {
                // The rectangle stays null unless the ROI mode is Rect, and the ROI is then cast
                // directly to RefRectAffine.
                VPRectAffine rect = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    rect = ((RefRectAffine)_setting.ROISetting.ROI).ToGeometry() as VPRectAffine;
                }
                var begin = DateTime.Now;
                List<DecoderResult> decoderResults;
                string exceptionId;
                // The mirror and polarity enums are passed to the tool as their integer values.
                var ret = this._DecoderTool.DoDecod(img, rect, this._setting.DecoderIDType, _setting.MaxTime, _setting.MaxCount, (int)_setting.IsMirror, (int)_setting.Polarity, _setting.EnableDLLocation, _setting.EnableDLEnhancement, this.ModelFilePath, ServiceManager.RootPath,out decoderResults, out exceptionId);
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - begin).TotalMilliseconds);
                // The results, count and list are published before ret is checked, so a failed
                // decode still exposes whatever list the tool returned.
                this.DecoderResults = decoderResults;
                OutputItems.SetValueByName(CONST_OUTPUT_RESULT_Count, decoderResults.Count);
                OutputItems.SetValueByName(CONST_OUTPUT_RESULT_CodeList, decoderResults);
                // With zero codes the first-code outputs are not set in this run.
                if (decoderResults.Count>0)
                {
                    var first = decoderResults[0];
                    OutputItems.SetValueByName(CONST_OUTPUT_RESULT_FirstCodeContent, first.CodeContent);
                    OutputItems.SetValueByName(CONST_OUTPUT_RESULT_FirstCodeX, first.CenterX);
                    OutputItems.SetValueByName(CONST_OUTPUT_RESULT_FirstCodeY, first.CenterY);
                    OutputItems.SetValueByName(CONST_OUTPUT_RESULT_AngleOfFirstCode, first.CodeAngle);
                    OutputItems.SetValueByName(CONST_OUTPUT_RESULT_FirstCodeCenter, first.CodeCenterPoint);
                }

                if (ret)
                {
                    return AtomStatus.OK;
                }
                SetErrorInfo(exceptionId);
                return AtomStatus.ERROR;
            }

            SetErrorInfo("0x00450010", String.Empty);
            return AtomStatus.ERROR;
        }

        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            
            var record = new VPRecord()
            {
               Name = CURRENT_RECORD_NAME
            };
            record.SetImage(image);
            record.AddROI(new List<RefGeometryBase> { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Clearing first keeps the geometry list in step with the record built below.
            CodeResulGoemetrys?.Clear();
            var record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME
            };
            // Draws on the image kept by the last DoRun; if that was not an 8-bit gray image, the
            // record is returned with only its name.
            var image = LastInputImage as VPImage8Gray;
            if(image!=null)
            {
                record.SetImage(image);
                if (_setting.ShowSearchRegion)
                {
                    VPRectAffine rect = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        rect = ((RefRectAffine)_setting.ROISetting.ROI).ToGeometry() as VPRectAffine;
                        // The search rectangle is drawn in a fixed gold color and only in Rect
                        // mode.
                        rect.Color = "#FFD700";
                        record.AddResultGraphic(new List<VPGeometry>(1) {rect});
                    }
                }

                if (DecoderResults != null)
                {
                    var gs = new List<VPGeometry>();
                    foreach (var item in DecoderResults)
                    {
                        // The ID is built from the code's center coordinates, so two codes at the
                        // same center share an ID.
                        DecoderResultGeometryBounding itemBouning = new DecoderResultGeometryBounding($"{item.CodeCenterPoint.X}_{item.CodeCenterPoint.Y}");
                        if (_setting.ShowCodeCenter)
                        {
                            itemBouning.CodeCenterPoint = item.CodeCenterPoint;
                            gs.Add(item.CodeCenterPoint);
                        }
                        if (_setting.ShowCodeRect)
                        {
                            itemBouning.CodeRect = item.CodeRect; 
                            gs.Add(item.CodeRect);
                        }

                        if (_setting.ShowCodeContent)
                        {
                            // The label sits at the left end of the rectangle's upper
                            // near-horizontal side and is rotated to that side's angle, which
                            // keeps the text roughly upright whatever the code's rotation.
                            var (rotation, bottomLeft) = FindTopSideWithin45Degrees(item.CodeRect);
                            var t = new VPLabel(bottomLeft.X, bottomLeft.Y, rotation, item.CodeContent);
                            t.SpaceName = image.CurrentSpaceName;
                            t.Alignment = LabelAlignment.BottomLeft;
                            itemBouning.CodeLabel = t;
                            gs.Add(t);
                        }

                        CodeResulGoemetrys.Add(itemBouning);
                    }

                    

                    record.AddResultGraphic(gs);
                }
            }
            return record;
        }

        /// <summary>
        /// Example: center (0,0), width 4, height 2, rotation 180 gives vertices (2,1), (-2,1),
        /// (-2,-1), (2,-1). The top side has angle 180 and the right side -90, so both are
        /// rejected. The bottom side runs from (-2,-1) to (2,-1) at angle 0 with average Y -1,
        /// above the center, so the result is (0, (-2,-1)).
        /// </summary>
        public (double Rotation, VPPoint BottomLeft) FindTopSideWithin45Degrees(VPRectAffine rect)
        {
            VPPoint[] vertices = GetVertices(rect);
            VPPoint center = new VPPoint(rect.CenterX, rect.CenterY);
            var sides = new[]
            {
                (CalculateAngle(vertices[0], vertices[1]), vertices[0], vertices[1]),  // Top side
                (CalculateAngle(vertices[1], vertices[2]), vertices[1], vertices[2]),  // Right side
                (CalculateAngle(vertices[2], vertices[3]), vertices[2], vertices[3]),  // Bottom side
                (CalculateAngle(vertices[3], vertices[0]), vertices[3], vertices[0])   // Left side
            };

            // Sides are tested in corner order and the first match wins; at exactly 45 degrees two
            // adjacent sides can qualify and the earlier one is used.
            foreach (var (angle, p1, p2) in sides)
            {
                double normalizedAngle = NormalizeAngle(angle);
                if (IsWithin45Degrees(normalizedAngle) && IsAboveCenter(p1, p2, center))
                {
                    VPPoint vpPoint = p1;
                    // Of the two endpoints, the one with the smaller X is returned as the label
                    // anchor.
                    if(p1.X > p2.X)
                    {
                        vpPoint = p2;
                    }
                    return (angle, vpPoint);
                }
            }

            // This is reached, for example, with a zero-size rectangle: every corner equals the
            // center, so no side lies above it.
            return (0, new VPPoint(0,0)); // Shouldn't happen if rect is normal
        }

        private double CalculateAngle(VPPoint p1, VPPoint p2)
        {
            double angle = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * 180 / Math.PI;
            return angle;
        }

        /// <summary>
        /// Atan2 already yields -180 to 180, so for CalculateAngle's output these loops do not
        /// change the value.
        /// </summary>
        private double NormalizeAngle(double angle)
        {
            while (angle < -180) angle += 360;
            while (angle > 180) angle -= 360;
            return angle;
        }

        private bool IsWithin45Degrees(double angle)
        {
            return angle >= -45 && angle <= 45;
        }

        /// <summary>
        /// Smaller Y counts as higher, which matches image coordinates where Y grows downward.
        /// </summary>
        private bool IsAboveCenter(VPPoint p1, VPPoint p2, VPPoint center)
        {
            double avgY = (p1.Y + p2.Y) / 2;
            return avgY < center.Y;
        }

        protected override IALTool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// Before rotation the corners are top-left, top-right, bottom-right and bottom-left with Y
        /// growing downward. They are then rotated about the center by rect.Rotation, given in
        /// degrees.
        /// </summary>
        public VPPoint[] GetVertices(VPRectAffine rect)
        {
            double h = rect.Height / 2;
            double w = rect.Width / 2;

            VPPoint[] points = new VPPoint[]{
                new VPPoint(rect.CenterX-w, rect.CenterY-h),
                new VPPoint(rect.CenterX+w, rect.CenterY-h),
                new VPPoint(rect.CenterX+w, rect.CenterY+h),
                new VPPoint(rect.CenterX-w, rect.CenterY+h)
            };
            var rotationAngleRadians = rect.Rotation * Math.PI / 180;
            VPPoint[] rotatedVertices = new VPPoint[4];
            for (int i = 0; i < 4; i++)
            {
                double x = points[i].X;
                double y = points[i].Y;
                // This is the standard 2D rotation of the corner's offset from the center, added
                // back onto the center.
                double newX = rect.CenterX + (x - rect.CenterX) * Math.Cos(rotationAngleRadians) - (y - rect.CenterY) * Math.Sin(rotationAngleRadians);
                double newY = rect.CenterY + (x - rect.CenterX) * Math.Sin(rotationAngleRadians) + (y - rect.CenterY) * Math.Cos(rotationAngleRadians);
                rotatedVertices[i] = new VPPoint(newX, newY);
            }
            return rotatedVertices;
        }

    }
}
