/*
 * Decodes barcodes in a referenced image with the BarCodeToolEx decoder and publishes the results
 * as outputs and record graphics. DoRun reads the image from the setting and converts it to a
 * decoder image. It then applies the setting's options to the decoder config and decodes inside
 * the ROI. Each decoded quadrilateral is mapped from pixel space into the image's current space
 * through GetDecoderResults. DecoderResults holds the last run's results, and CreateResultRecord
 * later draws them as rectangles, centres or content labels. The label placement relies on
 * FindTopSideWithin45Degrees and its geometry helpers. The decoder tool is created once per atom
 * and disposed in OnDeleted.
 */
using BelreTra.Common.Params;
using BelreTra.Recognition.BarCode;
using BelreTra.Recognition.BarCode.Params;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.BRADADEX;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using ErrorInfoEnum = BelreTra.Common.ErrorInfoEnum;

namespace DALMELIO.Algorithm.Models.BRADADEX
{
    public class AtomBRADADEXBarcode : AtomAlgoSpecBase
    {
        /// <summary>
        /// Native decoder handle created in the constructor, configured and used on every run, and
        /// disposed only when the atom is deleted.
        /// </summary>
        private BarCodeToolEx _barcodeTool;

        /// <summary>
        /// Typed view of Setting, assigned in CreateSetting, so DoRun reads decoder options without
        /// casting.
        /// </summary>
        private AtomBRADADEXBarcodeSetting _setting;

        /// <summary>
        /// Results of the last successful run in the image's current space, read by
        /// CreateResultRecord; it is cleared at the start of each run.
        /// </summary>
        public List<DecoderResult> DecoderResults { get; private set; } = new List<DecoderResult>();

        /// <summary>
        /// Four of the outputs (count, first-code X, Y and angle) registered as run-result items
        /// with a 0–999 range; content, centre and list are not among them.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput(Output_Count, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_FirstCodeX, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_FirstCodeY, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_AngleOfFirstCode, 0, 999, false, true),
        };

        public AtomBRADADEXBarcode()
        {
            _barcodeTool = new BarCodeToolEx(0, 0);
        }

        public BradadexBcProcessResultEx CodeResult { get; private set; }

        public override FeatureCodeType FeatureCode => FeatureCodeType.Atom_BRADADEX_BarCode;

        /// <summary>
        /// Output names, used both to register outputs in SetDefaultOutputItems and to set their
        /// values in DoRun, so each pair must match.
        /// </summary>
        private const string Output_Count = "Count";
        private const string Output_FirstCodeContent = "FirstCodeContent";
        private const string Output_FirstCodeX = "FirstCodeX";
        private const string Output_FirstCodeY = "FirstCodeY";
        private const string Output_AngleOfFirstCode = "FirstCodeAngle";
        private const string Output_FirstCodeCenter = "FirstCodeCenter";
        private const string Output_CodeList = "CodeList";
        private const string Output_FirstCodeQuality = "Quality";

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            AddOutputItem(Output_Count, true, typeof(int), Output_Count, false);
            AddOutputItem(Output_FirstCodeContent, true, typeof(string), Output_FirstCodeContent, false);
            AddOutputItem(Output_FirstCodeX, true, typeof(double), Output_FirstCodeX, false);
            AddOutputItem(Output_FirstCodeY, true, typeof(double), Output_FirstCodeY, false);
            AddOutputItem(Output_AngleOfFirstCode, true, typeof(double), Output_AngleOfFirstCode, false);
            AddOutputItem(Output_FirstCodeCenter, true, typeof(VPPoint), Output_FirstCodeCenter, false);
            AddOutputItem(Output_CodeList, true, typeof(List<DecoderResult>), Output_CodeList, false);

            // Runs after all outputs are added so the run-result configs above can refer to
            // registered outputs.
            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            // Clearing earlier results first means an error return leaves no stale codes for
            // CreateResultRecord to draw.
            CodeResult = default;
            DecoderResults?.Clear();

            var vimg = Setting.GetReferencedData<IVPImage>(_setting.InputImage);

            if (vimg == null)
            {
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Error;
            }

            //转换算法可用图片
            Bitmap bitmap = ServiceManager.Instance.GetService<IImageService>().VPImageToBitmap(vimg).Control as Bitmap;
            // Three-channel images become grey before decoding and the colour image is disposed;
            // other channel counts pass through unchanged.
            BradadexImage img = bitmap?.ToBradadexImage();
            // Three-channel images are converted to grey before decoding, and the colour image is
            // disposed; other channel counts are passed through unchanged.
            if (img.channel == 3)
            {
                var grayImg = img.BradadexBgrToGray();
                img.Dispose();
                img = grayImg;
            }

            var param = new BradadexBcConfigParam();
            // The current config is read first so that only the five fields below are overridden
            // and the decoder's other settings keep their values.
            ErrorInfoEnum getRes = _barcodeTool.bradadexBcGetConfig(ref param);
            if (getRes != ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                SetErrorInfo("0x00450019", string.Empty);
                return AtomStatus.Error;
            }

            param.codeType = _setting.CodeType;
            // The same Num limits both the total code count and the count of 1D codes.
            param.codeNum = _setting.Num;
            param.max1DCodeNum = _setting.Num;
            param.sortMode = _setting.SortType;
            param.signPolarity = _setting.PolarType;

            ErrorInfoEnum setRes = _barcodeTool.bradadexBcSetConfig(ref param);
            if (setRes != ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                SetErrorInfo("0x00450019", string.Empty);
                return AtomStatus.Error;
            }

            var procParam = new BradadexBcProcessParamEx();
            BradadexBcProcessResultEx procResult = new BradadexBcProcessResultEx();
            
            BradadexMaskRoiEx maskRoi = new BradadexMaskRoiEx();
            BradadexRoi roi = new BradadexRoi();
            // A single rectangle is passed as the search region.
            roi.num = 1;

            BradadexRect2D32s rect = new BradadexRect2D32s();

            // The whole image is searched in All mode; in Rect mode the ROI is converted to
            // pixels; in any other mode the rectangle keeps its zero defaults.
            if (_setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                rect.x = 0;
                rect.y = 0;
                rect.width = vimg.Width;
                rect.height = vimg.Height;
            }
            else
            {
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    var rectRef = _setting.ROISetting.ROI as RefRectAffine;
                    var rectGeo = rectRef.ToGeometry() as VPRectAffine;
                    var trans = vimg.GetTransform(rectGeo.SpaceName, "Pixel");
                    // The ROI is brought into pixel space because the decoder works on raw pixel
                    // coordinates.
                    rectGeo = rectGeo.Transform(trans);

                    // Only centre and size are used, so the decoder gets an axis-aligned box. For
                    // example, centre (100, 50), width 40 and height 20 give x = 80, y = 40,
                    // 40×20.
                    rect.x = (int)(rectGeo.CenterX - rectGeo.Width / 2);
                    rect.y = (int)(rectGeo.CenterY - rectGeo.Height / 2);
                    rect.width = (int)(rectGeo.Width);
                    rect.height = (int)(rectGeo.Height);
                }
            }

            roi.rect = new BradadexRect2D32s[] { rect };
            maskRoi.roi = roi;

            procParam.img = img;
            procParam.maskRoi = maskRoi;

            // Only the decode call is timed. The elapsed time is stored before the error check, so
            // failed decodes also report it.
            var timeNow = DateTime.Now;

            ErrorInfoEnum ret = _barcodeTool.bradadexBcProcess(ref procParam, ref procResult);

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeNow).TotalMilliseconds);
            if (ret != ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                SetErrorInfo("0x0045001B", string.Empty);
                return AtomStatus.Error;
            }
            // Finding no code counts as an error and not as an empty success, so the outputs below
            // always have a first result to read.
            if (procResult.nBarCode <= 0 )
            {
                SetErrorInfo("0x0045001C", string.Empty);
                return AtomStatus.Error;
            }

            CodeResult = procResult;

            OutputItems.SetValueByName(Output_Count, procResult.nBarCode);
            var results = GetDecoderResults(procResult, vimg);
            DecoderResults = results;
            // The first result follows the decoder's order, which the configured sortMode decides.
            DecoderResult firstResult = results[0];
            OutputItems.SetValueByName(Output_FirstCodeContent, firstResult.CodeContent);
            OutputItems.SetValueByName(Output_FirstCodeX, firstResult.CenterX);
            OutputItems.SetValueByName(Output_FirstCodeY, firstResult.CenterY);
            OutputItems.SetValueByName(Output_FirstCodeCenter, firstResult.CodeCenterPoint);
            OutputItems.SetValueByName(Output_AngleOfFirstCode, firstResult.CodeAngle);
            OutputItems.SetValueByName(Output_CodeList, results);

            // The base run is reached only on success; every error path returns before it.
            return base.DoRun();
        }

        public override IAtom Clone()
        {
            var clone = new AtomBRADADEXBarcode();
            // DoClone copies the atom's state into the new instance, and the new instance builds
            // its own decoder tool in its constructor.
            this.DoClone(clone);
            return clone;
        }


        #region Record

        public override VPRecord CreateCurrentRecord()
        {
            var setting = Setting as AtomBRADADEXBarcodeSetting;
            var image = Setting.GetReferencedData<IVPImage>(setting.InputImage);
            var record = new VPRecord();
            record.Name = CURRENT_RECORD_NAME;
            record.SetImage(image);
            // The ROI is attached even in All mode, where it does not limit the search.
            record.AddROI(new List<RefGeometryBase>() { setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            var setting = Setting as AtomBRADADEXBarcodeSetting;

            VPRecord record = new VPRecord();
            record.Name = RESULT_RECORD_NAME;
            var image = this.Setting.GetReferencedData<IVPImage>(setting.InputImage);
            // Without an image the record carries only its name, with no graphics.
            if (image == null)
                return record;
            record.SetImage(image);

            if (setting.ShowSearchRegion)
            {
                // The search region is drawn in gold only when it limits the search; in All mode
                // it would just cover the whole image.
                if (setting.ROISetting.MatchRegion != MatchRegion.All)
                {
                    var roiGeo = setting.ROISetting.ROI.ToGeometry();
                    roiGeo.Color = "#FFD700";//金黄
                    record.AddResultGraphic(new List<VPGeometry> { roiGeo });
                }
            }

            //codelist
            if (DecoderResults != null)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                foreach (var result in DecoderResults)
                {
                    if (setting.ShowCodeCenter)
                    {
                        geometries.Add(result.CodeCenterPoint);
                    }
                    if (setting.ShowCodeRect)
                    {
                        geometries.Add(result.CodeRect);
                    }
                    if (setting.ShowCodeContent)
                    {
                        // Label placement works in pixel space: the code rectangle is converted to
                        // pixels, its top edge is found, and a line anchored at that edge's left
                        // end with the edge's angle is converted back to the current space.
                        var trans = image.GetTransform(image.CurrentSpaceName, "Pixel");
                        VPRectAffine rect = trans.TransformGeometry(result.CodeRect) as VPRectAffine;
                        rect.SpaceName = "Pixel";
                        var edge = FindTopSideWithin45Degrees(rect);
                        var topLeft = edge.Item2;
                        var transToCurrent = image.GetTransform("Pixel", image.CurrentSpaceName);
                        VPLine line = new VPLine(topLeft.X, topLeft.Y, edge.Item1);
                        VPLine result2 = transToCurrent.TransformGeometry(line) as VPLine;
                        // Bottom-left alignment at the top edge's left end places the text just
                        // above the code, rotated with it.
                        geometries.Add(new VPLabel(result2.X, result2.Y, result2.Rotation, result.CodeContent)
                        {
                            SpaceName = result.CodeRect.SpaceName,
                            Alignment = LabelAlignment.BottomLeft
                        });
                    }
                }
                record.AddResultGraphic(geometries);
            }
            return record;
        }



        #endregion



        #region Create Tool

        protected override void CreateSetting()
        {
            Setting = _setting = new AtomBRADADEXBarcodeSetting(this);
        }


        protected override IALTool CreateTool()
        {
            return null;
        }

        #endregion

        public override void OnDeleted()
        {
            base.OnDeleted();
            _barcodeTool?.Dispose();
        }

        /// <summary>
        /// Builds one DecoderResult per decoded code from its four corner points. Edge
        /// pts[0]→pts[1] gives the width and the angle, edge pts[1]→pts[2] gives the height, and
        /// the mean of all four corners gives the centre. Each value is transformed from pixel
        /// space to the image's current space.
        /// </summary>
        private List<DecoderResult> GetDecoderResults(BradadexBcProcessResultEx result, IVPImage image)
        {
            // One pixel-to-current transform serves every code; each transformed geometry is then
            // retagged with the current space name.
            var trans = image.GetTransform("Pixel", image.CurrentSpaceName);
            List<DecoderResult> results = new List<DecoderResult>();
            for (int i = 0; i < result.pBarCode.Count; i++)
            {
                var code = result.pBarCode[i];
                var x1 = code.pts[0].x;
                var y1 = code.pts[0].y;
                var x2 = code.pts[1].x;
                var y2 = code.pts[1].y;
                var x3 = code.pts[2].x;
                var y3 = code.pts[2].y;
                var x4 = code.pts[3].x;
                var y4 = code.pts[3].y;

                var width = trans.TransformGeometry(new VPLineSegment(x1, y1, x2, y2)
                { SpaceName = "Pixel" }) as VPLineSegment;
                width.SpaceName = image.CurrentSpaceName;
                var height = trans.TransformGeometry(new VPLineSegment(x2, y2, x3, y3)
                { SpaceName = "Pixel" }) as VPLineSegment;
                height.SpaceName = image.CurrentSpaceName;

                // The angle comes from the pts[0]→pts[1] direction after transformation, so it is
                // measured in the current space.
                var tmpAngle = trans.TransformGeometry(new VPVector(x2 - x1, y2 - y1)
                { SpaceName = "Pixel" }) as VPVector;
                tmpAngle.SpaceName = image.CurrentSpaceName;
                var angle = tmpAngle.Rotation;

                var tmpCenter = trans.TransformGeometry(new VPPoint((x1 + x2 + x3 + x4) / 4, (y1 + y2 + y3 + y4) / 4)
                { SpaceName = "Pixel" }) as VPPoint;
                tmpCenter.SpaceName = image.CurrentSpaceName;
                var rect = new VPRectAffine(tmpCenter.X, tmpCenter.Y, width.GetLength(), height.GetLength(), angle, 0)
                { SpaceName = image.CurrentSpaceName };

                var tmpTopLeft = trans.TransformGeometry(new VPPoint(x1, y1)
                { SpaceName = "Pixel" }) as VPPoint;
                tmpTopLeft.SpaceName = image.CurrentSpaceName;

                DecoderResult result2 = new DecoderResult()
                {
                    CodeContent = code.code,
                    CodeRect = rect,
                    CodeCenterPoint = tmpCenter,
                    CodeAngle = angle,
                    Index = i,
                    LeftTopPoint = tmpTopLeft
                };
                results.Add(result2);
            }

            return results;
        }

        /// <summary>
        /// Returns the angle and left endpoint of the first rectangle edge whose direction lies
        /// within ±45° and whose midpoint has a smaller Y than the centre. If no edge qualifies it
        /// returns angle 0 at the origin. Example: centre (10, 10), width 4, height 2, rotation 0
        /// gives corners (8,9), (12,9), (12,11), (8,11). The first edge has angle 0 and midpoint Y
        /// 9 &lt; 10, so the result is (0, (8,9)).
        /// </summary>
        private (double, VPPoint) FindTopSideWithin45Degrees(VPRectAffine rect)
        {
            var vertices = GetVertices(rect);  
            var rectCenter = new VPPoint(rect.CenterX, rect.CenterY);
            var edges = new (double angle, VPPoint start, VPPoint end)[]
            {
                (CalculateAngle(vertices[0], vertices[1]), vertices[0], vertices[1]),
                (CalculateAngle(vertices[1], vertices[2]), vertices[1], vertices[2]),
                (CalculateAngle(vertices[2], vertices[3]), vertices[2], vertices[3]),
                (CalculateAngle(vertices[3], vertices[0]), vertices[3], vertices[0])
            };
            foreach (var (angle, start, end) in edges)
            {
                double normalizedAngle = angle;
                double normalizedAngleInDegrees = NormalizeAngle(normalizedAngle);
                if (IsWithin45Degrees(normalizedAngleInDegrees) && IsAboveCenter(start, end, rectCenter))
                {
                    var tmp = start;
                    // The endpoint with the smaller X is returned so the label always starts at
                    // the left end, whichever way the edge runs.
                    if (start.X > end.X) 
                    { 
                        tmp = end;
                    }
                    return (normalizedAngle, tmp);
                }
            }

            return (0,new VPPoint(0,0));
        }

        /// <summary>
        /// Corners of the unrotated box, in the order top-left, top-right, bottom-right,
        /// bottom-left by Y, each rotated about the centre by Rotation in degrees. Example: with
        /// rotation 90, the corner offset (+w/2, −h/2) becomes (+h/2, +w/2).
        /// </summary>
        private VPPoint[] GetVertices(VPRectAffine rect)
        {
            double halfHeight = rect.Height / 2;
            double halfWidth = rect.Width / 2;

            VPPoint[] localVertices = new VPPoint[]
            {
                new VPPoint(rect.CenterX - halfWidth, rect.CenterY - halfHeight),
                new VPPoint(rect.CenterX + halfWidth, rect.CenterY - halfHeight),
                new VPPoint(rect.CenterX + halfWidth, rect.CenterY + halfHeight),
                new VPPoint(rect.CenterX - halfWidth, rect.CenterY + halfHeight)
            };

            double rotationInRadians = rect.Rotation * Math.PI / 180.0;

            VPPoint[] rotatedVertices = new VPPoint[4];
            for (int i = 0; i < 4; i++)
            {
                double localX = localVertices[i].X;
                double localY = localVertices[i].Y;

                double rotatedX = rect.CenterX + (localX - rect.CenterX) * Math.Cos(rotationInRadians) -
                                  (localY - rect.CenterY) * Math.Sin(rotationInRadians);
                double rotatedY = rect.CenterY + (localX - rect.CenterX) * Math.Sin(rotationInRadians) +
                                  (localY - rect.CenterY) * Math.Cos(rotationInRadians);

                rotatedVertices[i] = new VPPoint(rotatedX, rotatedY);
            }

            return rotatedVertices;
        }

        /// <summary>
        /// Edge direction in degrees from p1 to p2; Atan2 returns a value in [−180, 180].
        /// </summary>
        private double CalculateAngle(VPPoint p1, VPPoint p2)
        {
            return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * 180 / Math.PI;
        }

        /// <summary>
        /// Wraps an angle into [−180, 180] by whole turns, so 190 becomes −170.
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

        private bool IsAboveCenter(VPPoint p1, VPPoint p2, VPPoint center)
        {
            // Compares the edge midpoint's Y with the centre's Y; with pixel Y increasing
            // downward, a smaller Y is higher in the image.
            return (p1.Y + p2.Y) / 2 < center.Y;
        }
    }
}
