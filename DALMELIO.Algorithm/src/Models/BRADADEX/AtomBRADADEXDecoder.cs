/*
 * Decodes codes from a referenced image and publishes the results as outputs and result graphics.
 * DoRun converts the image to a single-channel Bradadex image, copies the setting values into
 * _dcTool's configuration, crops to the search region and runs the decoder. GetDecoderResults then
 * turns each decoded code's four corner points into geometry in the image's current space. The
 * DecoderResults list that DoRun fills is what CreateResultRecord later draws, so a record shows
 * the latest run, and a run that returns Fail leaves that list empty. FindTopSideWithin45Degrees
 * and its helpers exist only to place content labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Recognition.DataCode;
using BelreTra.Recognition.DataCode.Params;
using BelreTra.Region.Params;

namespace DALMELIO.Algorithm.Models.BRADADEX
{
    public class AtomBRADADEXDecoder : AtomAlgoSpecBase
    {
        /// <summary>
        /// Created once per instance in the constructor and reused for every run; its configuration
        /// is read, changed and written back on each DoRun, so setting changes take effect on the
        /// next run.
        /// </summary>
        private DataCodeToolEx _dcTool;

        #region 变量名称

        /// <summary>
        /// Each output name is used twice: to register the output in SetDefaultOutputItems and to
        /// set its value in DoRun, so both places must keep the same string.
        /// </summary>
        public const string Output_Count = "Count";

        public const string Output_FirstCodeContent = "FirstCodeContent";

        public const string Output_FirstCodeX = "FirstCodeX";

        public const string Output_FirstCodeY = "FirstCodeY";

        public const string Output_AngleOfFirstCode = "FirstCodeAngle";
        public const string Output_FirstCodeCenter = "FirstCodeCenter";

        public const string Output_CodeList = "CodeList";
        public const string Output_FirstCodeQuality = "Quality";

        #endregion

        /// <summary>
        /// Reset to an empty result at the start of every DoRun and replaced only when the decoder
        /// reports at least one code.
        /// </summary>
        public BradadexDcProcessResultEx CodeResult { get; private set; }

        public override FeatureCodeType FeatureCode => FeatureCodeType.AtomBRADADEXDecoder;

        /// <summary>
        /// One entry per decoded code, in the decoder's order, in the image's current space;
        /// CreateResultRecord draws from this list.
        /// </summary>
        public List<DecoderResult> DecoderResults { get; private set; } = new List<DecoderResult>();

        /// <summary>
        /// Run-result configurations for four of the outputs, each with the bounds 0 and 999;
        /// SetDefaultOutputItems initializes them after registering the outputs.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
        {
            new OperatorRunResultItemInput(Output_Count, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_FirstCodeX, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_FirstCodeY, 0, 999, false, true),
            new OperatorRunResultItemInput(Output_AngleOfFirstCode, 0, 999, false, true),
        };

        /// <summary>
        /// Each instance owns its own decoder tool, so a clone made through this constructor never
        /// shares a tool with the original.
        /// </summary>
        public AtomBRADADEXDecoder()
        {
            _dcTool = new DataCodeToolEx(0, 0);
        }

        /// <summary>
        /// Deleting the atom releases the decoder tool in addition to whatever the base class
        /// releases.
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();
            _dcTool?.Dispose();
        }

        /// <summary>
        /// The decoder tool is released whether or not disposing is true, after the base disposal
        /// has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _dcTool?.Dispose();
        }
        /// <summary>
        /// The copy receives a fresh decoder tool from the constructor, and DoClone transfers the
        /// base-class state.
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new AtomBRADADEXDecoder();

            DoClone(atom);

            return atom;
        }

        /// <summary>
        /// Returns Fail with an error code at each failing step: no image, reading or writing the
        /// configuration, the decode call, no codes found, or any exception. Otherwise it returns
        /// the status from base.DoRun.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // Clearing first means that a run which fails early leaves DecoderResults empty and
            // CodeResult holding no codes.
            DecoderResults?.Clear();
            CodeResult = new BradadexDcProcessResultEx();
            var setting = Setting as AtomBRADADEXDecoderSetting;
            // The base run happens before any decoding; its status is what a fully successful run
            // returns.
            var status = base.DoRun();

            var image = Setting.GetReferencedData<IVPImage>(setting.InputImage);
            if (image == null)
            {
                SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Fail;
            }
            // Both images are declared outside try so that finally can dispose them on every exit
            // path, including the early returns inside try.
            BradadexImage curImage = null;
            BradadexImage inputImage = null;
            try
            {
                // The image is converted to a Bitmap and then to an BradadexImage; if either step
                // yields null, the channel check throws and the catch below reports 0x0045001D.
                curImage = (ServiceManager.Instance.GetService<IImageService>().VPImageToBitmap(image).Control as Bitmap)
                                                                                 ?.ToBradadexImage();
                // Three-channel images are converted to grayscale before decoding; the original is
                // disposed and the converted image replaces curImage, which is disposed in finally.
                if (curImage.channel == 3)
                {
                    var grayImage = curImage.BradadexBgrToGray();
                    curImage.Dispose();
                    curImage = grayImage;
                }
                // The current configuration is read first and only selected fields are
                // overwritten, so fields not assigned below keep the tool's own values.
                BradadexDcConfigParam param = new BradadexDcConfigParam();
                var ret = _dcTool.bradadexDcGetConfig(ref param);
                if (ret != ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    SetErrorInfo("0x00450019", string.Empty);
                    return AtomStatus.Fail;
                }

                param.codeMaxWidth = setting.CodeMaxWidth;
                param.codeMinWidth = setting.CodeMinWidth;
                param.quality = 3;
                // Enum settings are passed as their integer values, so the enum members' numeric
                // values are what the decoder receives.
                param.decoderCapacity = (int)setting.Capacity;
                param.signPolarity = (int)setting.Polarity;
                param.presentationMode = (int)setting.Mode;
                param.codeType = setting.CodeType;
                param.decodeNum = setting.Num;
                param.timeOut = setting.Timeout;
                param.versionMaxQR = setting.QRVersionMax;
                param.versionMinQR = setting.QRVersionMin;
                param.versionMaxDM = setting.DMVersionMax;
                param.versionMinDM = setting.DMVersionMin;

                ret = _dcTool.bradadexDcSetConfig(ref param);

                if (ret != ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    SetErrorInfo("0x0045001A", string.Empty);
                    return AtomStatus.Fail;
                }

                // If MatchRegion has none of the three handled values, searchRegion stays null and
                // no image is assigned to the process parameter.
                var bradadexDcProcessParam = new BradadexDcProcessParamEx();
                BradadexDcProcessResultEx dcResult = new BradadexDcProcessResultEx();
                BradadexRegions searchRegion = null;
                if (setting.ROISetting.MatchRegion == MatchRegion.All)
                {
                    searchRegion = new BradadexRegions(0, 0, image.Height, image.Width);
                }
                else if (setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    // The ROI is converted from its own space to pixel space first, because the
                    // region is built in pixels. The rectangle region takes center Y before center
                    // X, then the rotation and the half width and half height; for example, a 100
                    // by 40 ROI is passed as 50 and 20.
                    var roi = (setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                    roi = roi.Transform(image.GetTransform(roi.SpaceName, "Pixel"));
                    searchRegion = new BradadexRegions(roi.CenterY, roi.CenterX, roi.Rotation, roi.Width / 2, roi.Height / 2);
                }
                else if (setting.ROISetting.MatchRegion == MatchRegion.Circle)
                {
                    var roi = (setting.ROISetting.ROI as RefCircle).ToGeometry() as VPCircle;
                    roi = roi.Transform(image.GetTransform(roi.SpaceName, "Pixel"));
                    // The circle region likewise takes center Y, then center X, then the radius in
                    // pixels.
                    searchRegion = new BradadexRegions(roi.CenterY, roi.CenterX, roi.Radius);
                }
                if (searchRegion != null)
                {
                    // Decoding runs on this reduced image, a separate object that finally disposes
                    // alongside curImage.
                    inputImage = curImage.BradadexReduceDomain(searchRegion);
                    bradadexDcProcessParam.image = inputImage;
                }

                // The measured time covers only the decode call and is written to SegInnerTimeUsed
                // on both the failure and the success path.
                DateTime t0 = DateTime.Now;
                var decoderRet = _dcTool.bradadexDcProcess(ref bradadexDcProcessParam, ref dcResult);
                if (decoderRet != ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t0).TotalMilliseconds);
                    SetErrorInfo("0x0045001B", string.Empty);
                    return AtomStatus.Fail;
                }
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t0).TotalMilliseconds);
                // A decode call that succeeds but finds zero codes still counts as a failure.
                if (dcResult.nDataCode <= 0)
                {
                    SetErrorInfo("0x0045001C", string.Empty);
                    return AtomStatus.Fail;
                }
                else
                {
                    CodeResult = dcResult;
                    OutputItems.SetValueByName(Output_Count, dcResult.nDataCode);

                    // GetDecoderResults builds one entry per element of pDataCode. The first entry
                    // supplies every FirstCode output, while Quality is read from the raw first
                    // data code.
                    var resultList = GetDecoderResults(dcResult, image);
                    DecoderResults = resultList;
                    var firstCode = resultList[0];

                    OutputItems.SetValueByName(Output_FirstCodeContent, firstCode.CodeContent);
                    OutputItems.SetValueByName(Output_FirstCodeX, firstCode.CenterX);
                    OutputItems.SetValueByName(Output_FirstCodeY, firstCode.CenterY);
                    OutputItems.SetValueByName(Output_FirstCodeCenter, firstCode.CodeCenterPoint);
                    OutputItems.SetValueByName(Output_AngleOfFirstCode, firstCode.CodeAngle);
                    OutputItems.SetValueByName(Output_FirstCodeQuality, dcResult.pDataCode[0].quality);
                    OutputItems.SetValueByName(Output_CodeList, resultList);
                }
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x0045001D", ex.Message);
                return AtomStatus.Fail;
            }
            finally
            {
                inputImage?.Dispose();
                curImage?.Dispose();
            }

            // Reached only after at least one code was found; returns the base status rather than
            // a fixed success.
            return status;
        }

        /// <summary>
        /// Each code's four pixel corners become a rectangle in the current space. The length of
        /// the side from corner 2 to corner 3 is passed before the length of the side from corner 1
        /// to corner 2. The center is the mean of the corners: (0,0), (10,0), (10,20), (0,20) give
        /// a center of (5,10), with side lengths 20 and 10 before transformation.
        /// </summary>
        private List<DecoderResult> GetDecoderResults(BradadexDcProcessResultEx result, IVPImage image)
        {
            // A single transform from pixel space to the image's current space is reused for every
            // line, vector and point below.
            var imageTransform = image.GetTransform("Pixel", image.CurrentSpaceName);
            var results = new List<DecoderResult>();
            for (int i = 0; i < result.pDataCode.Count; i++)
            {
                var dataCode = result.pDataCode[i];
                var p1x = dataCode.pPointPos[0].x;
                var p1y = dataCode.pPointPos[0].y;
                var p2x = dataCode.pPointPos[1].x;
                var p2y = dataCode.pPointPos[1].y;
                var p3x = dataCode.pPointPos[2].x;
                var p3y = dataCode.pPointPos[2].y;
                var p4x = dataCode.pPointPos[3].x;
                var p4y = dataCode.pPointPos[3].y;
                var firstLine = new VPLineSegment(p1x, p1y, p2x, p2y) { SpaceName = "Pixel" };
                var firstLinePixel = firstLine.Transform(imageTransform);
                var secondLine = new VPLineSegment(p2x, p2y, p3x, p3y) { SpaceName = "Pixel" };
                var secondLinePixel = secondLine.Transform(imageTransform);
                // The SpaceName of each transformed line is set to the current space name, so
                // drawing code interprets the coordinates in that space.
                firstLinePixel.SpaceName = image.CurrentSpaceName;
                secondLinePixel.SpaceName = image.CurrentSpaceName;
                // The decoder angle is made into a pixel-space vector and transformed; its
                // Rotation becomes the code angle in the current space.
                var rotation = new VPVector(dataCode.angle) { SpaceName = "Pixel" };
                var rotationPixel = rotation.Transform(imageTransform).Rotation;
                var centerPoint = new VPPoint((p1x + p2x + p3x + p4x) / 4, (p1y + p2y + p3y + p4y) / 4) { SpaceName = "Pixel" };
                var centerPointPixel = centerPoint.Transform(imageTransform);
                centerPointPixel.SpaceName = image.CurrentSpaceName;
                var codeRect = new VPRectAffine(centerPointPixel.X, centerPointPixel.Y, secondLinePixel.GetLength(), firstLinePixel.GetLength(), rotationPixel, 0)
                { SpaceName = image.CurrentSpaceName };
                // LeftTopPoint is the decoder's first corner, transformed in the same way as the
                // other points.
                var originPoint = new VPPoint(p1x, p1y) { SpaceName = "Pixel" };
                var originPointPixel = originPoint.Transform(imageTransform);
                originPointPixel.SpaceName = image.CurrentSpaceName;
                var codeResult = new DecoderResult()
                {
                    CodeContent = dataCode.pData,
                    CodeRect = codeRect,
                    CodeCenterPoint = centerPointPixel,
                    CodeAngle = rotationPixel,
                    Index = i,
                    LeftTopPoint = originPointPixel
                };
                results.Add(codeResult);
            }
            return results;
        }
        /// <summary>
        /// Registers the eight outputs with their value types, then initializes the run-result
        /// configurations after them.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            AddOutputItem(Output_Count, true, typeof(int), Output_Count);
            AddOutputItem(Output_FirstCodeContent, true, typeof(string), Output_FirstCodeContent);
            AddOutputItem(Output_FirstCodeX, true, typeof(double), Output_FirstCodeX);
            AddOutputItem(Output_FirstCodeY, true, typeof(double), Output_FirstCodeY);
            AddOutputItem(Output_AngleOfFirstCode, true, typeof(double), Output_AngleOfFirstCode);
            AddOutputItem(Output_FirstCodeCenter, true, typeof(VPPoint), Output_FirstCodeCenter);
            AddOutputItem(Output_FirstCodeQuality, true, typeof(string), Output_FirstCodeQuality);
            AddOutputItem(Output_CodeList, true, typeof(List<DecoderResult>), Output_CodeList);

            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// The current record shows the input image together with the configured ROI.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var setting = Setting as AtomBRADADEXDecoderSetting;
            var searchImage = Setting.GetReferencedData<IVPImage>(setting.InputImage);
            var record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(searchImage);
            record.AddROI(new List<RefGeometryBase> { setting.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// The search region is drawn only when it is enabled and is not the whole image. Then, for
        /// each decoded code, the center, rectangle and content label are added as the Show flags
        /// select, and the label is anchored on the rectangle's upper side.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var setting = Setting as AtomBRADADEXDecoderSetting;
            var record = new VPRecord() { Name = RESULT_RECORD_NAME };
            var image = Setting.GetReferencedData<IVPImage>(setting.InputImage);
            record.SetImage(image);
            if (setting.ShowSearchRegion && setting.ROISetting.MatchRegion != MatchRegion.All)
            {
                var roi = setting.ROISetting.ROI.ToGeometry();
                roi.Color = "#FFD700";
                record.AddResultGraphic(new List<VPGeometry> { roi });
            }
            
            if(DecoderResults != null)
            {
                var list = new List<VPGeometry>();
                // The flags are checked per code, so each code adds between zero and three
                // graphics to the list.
                foreach (var result in DecoderResults)
                {
                    if (setting.ShowCodeCenter)
                    {
                        list.Add(result.CodeCenterPoint);
                    }
                    if (setting.ShowCodeRect)
                    {
                        list.Add(result.CodeRect);
                    }
                    if (setting.ShowCodeContent)
                    {
                        var (cos, point) = FindTopSideWithin45Degrees(result.CodeRect);
                        list.Add(new VPLabel(point.X, point.Y, cos, result.CodeContent)
                        {
                            SpaceName = result.CodeRect.SpaceName,
                            Alignment = LabelAlignment.RightBottom,

                        });
                    }
                }
                record.AddResultGraphic(list);
            } 

            return record;
        }

        /// <summary>
        /// Each atom gets its own setting bound to it; DoRun and the record methods cast Setting
        /// back to AtomBRADADEXDecoderSetting.
        /// </summary>
        protected override void CreateSetting()
        {
            Setting = new AtomBRADADEXDecoderSetting(this);
        }

        /// <summary>
        /// No IALTool is created; decoding goes through _dcTool instead.
        /// </summary>
        protected override IALTool CreateTool()
        {
        return null;
        }

    #region 
        /// <summary>
        /// Returns the angle in degrees of the side running left to right within 45 degrees of the
        /// X axis whose midpoint has a smaller Y than the center, plus that side's smaller-X
        /// endpoint. For center (50,50), width 20, height 10 and rotation 0, the corners are
        /// (40,45), (60,45), (60,55), (40,55); side 0 has angle 0 and midpoint Y 45, so (0,
        /// (40,45)) is returned. A zero-height rectangle matches no side and gives (0, (0,0)).
        /// </summary>
        private (double, VPPoint) FindTopSideWithin45Degrees(VPRectAffine rect)
        {
            var vertices = GetVertices(rect);
            var centerPoint = new VPPoint(rect.CenterX, rect.CenterY);
            // 计算各条边的角度
            var sides = new[]
            {
            (angle: CalculateAngle(vertices[0], vertices[1]), start: vertices[0], end: vertices[1]),
            (angle: CalculateAngle(vertices[1], vertices[2]), start: vertices[1], end: vertices[2]),
            (angle: CalculateAngle(vertices[2], vertices[3]), start: vertices[2], end: vertices[3]),
            (angle: CalculateAngle(vertices[3], vertices[0]), start: vertices[3], end: vertices[0])
        };
            // 找出与正上方成45度以内，且位于中心点上方的边缘
            foreach (var side in sides)
            {
                var angle = side.angle;
                var normalizedAngle = NormalizeAngle(angle);
                if (IsWithin45Degrees(normalizedAngle) && IsAboveCenter(side.start, side.end, centerPoint))
                {
                    var point = side.start;
                    // Taking the endpoint with the smaller X anchors the label at the left end of
                    // the chosen side.
                    if (side.end.X < side.start.X) {
                        point = side.end;
                    }
                    return (angle, point);
                }
            }

            // 如果没有找到合适的边缘，返回默认值
            return (0d, new VPPoint(0,0));
        }

        /// <summary>
        /// Corners are built unrotated around the center in the order (-w/2,-h/2), (+w/2,-h/2),
        /// (+w/2,+h/2), (-w/2,+h/2). They are then rotated about the center by Rotation, read as
        /// degrees, so side 0 runs from the first corner to the second.
        /// </summary>
        private VPPoint[] GetVertices(VPRectAffine rect)
        {
            // 计算未旋转时的四个顶点
            var halfHeight = rect.Height / 2;
            var halfWidth = rect.Width / 2;

            var vertices = new[]
            {
            new VPPoint(rect.CenterX - halfWidth, rect.CenterY - halfHeight),
            new VPPoint(rect.CenterX + halfWidth, rect.CenterY - halfHeight),
            new VPPoint(rect.CenterX + halfWidth, rect.CenterY + halfHeight),
            new VPPoint(rect.CenterX - halfWidth, rect.CenterY + halfHeight)
        };

            // 根据Rotation角度旋转顶点
            var angle = rect.Rotation * (Math.PI / 180);
            VPPoint[] rotatedVertices = new VPPoint[4];
            for (int i = 0; i < 4; i++)
            {
                var x = vertices[i].X;
                var y = vertices[i].Y;

                // Standard 2D rotation about the center; for example, rotating (60,50) by 90
                // degrees about (50,50) gives (50,60).
                var rotatedX = rect.CenterX + (x - rect.CenterX) * Math.Cos(angle) - (y - rect.CenterY) * Math.Sin(angle);
                var rotatedY = rect.CenterY + (x - rect.CenterX) * Math.Sin(angle) + (y - rect.CenterY) * Math.Cos(angle);

                rotatedVertices[i] = new VPPoint(rotatedX, rotatedY);
            }

            return rotatedVertices;
        }

        private double CalculateAngle(VPPoint p1, VPPoint p2)
        {
            // Direction from p1 to p2 in degrees, within [-180,180]; for example, (0,0) to (0,10)
            // gives 90.
            return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * (180.0 / Math.PI);
        }

        /// <summary>
        /// Wraps the angle into [-180,180] by whole turns; for example, 270 becomes -90.
        /// </summary>
        private double NormalizeAngle(double angle)
        {
            while (angle < -180) angle += 360;
            while (angle > 180) angle -= 360;
            return angle;
        }

        private bool IsWithin45Degrees(double angle)
        {
            // The bounds are inclusive, so a side at exactly plus or minus 45 degrees qualifies.
            return (angle >= -45 && angle <= 45);
        }

        /// <summary>
        /// Only the midpoint is compared, and a midpoint whose Y equals the center's Y does not
        /// qualify.
        /// </summary>
        private bool IsAboveCenter(VPPoint p1, VPPoint p2, VPPoint center)
        {
            // 判断线段的中点是否在中心点的上方
            return ((p1.Y + p2.Y) / 2) < center.Y;
        }
        #endregion
    }
}
