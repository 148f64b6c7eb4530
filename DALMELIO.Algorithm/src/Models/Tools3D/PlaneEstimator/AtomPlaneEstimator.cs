/*
 * Fits a 3D plane to a VPImage16Range input and publishes the plane, offset, tilt, rotation, RMS
 * and used pixel count as named outputs. DoRun reads the input image through the setting and
 * builds a fitting region: the configured rectangle or circle, or else the whole image. When the
 * data source is points, it also gathers point regions through GetVpPointRegions, GetItemVpPoints
 * and CreatePointRegionByVpPoint. All of it goes to the PlaneEstimatorTool field, and the result
 * is kept in FitPlaneResult before being copied to the outputs. The record builders read the same
 * setting to draw the image with its ROI or its points.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using PellaZa;
using System.Windows.Forms;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator
{
    public class AtomPlaneEstimator : AtomAlgoTool3DWithSpecBase
    {
        /// <summary>
        /// Typed view of the base Setting, assigned in CreateSetting; the methods below dereference
        /// it without a null check, so they depend on CreateSetting having run.
        /// </summary>
        private AtomSettingPlaneEstimator? _setting;
        /// <summary>
        /// Last successful fit; it is overwritten only when the tool reports no error, so a failed
        /// run leaves the previous result in place.
        /// </summary>
        public Ellevel3D_Structure_FitPlane_Result FitPlaneResult { get; set; }
        /// <summary>
        /// The fitting engine actually used by DoRun; it is built once in the constructor, not
        /// through CreateTool.
        /// </summary>
        private PlaneEstimatorTool tool;
        /// <summary>
        /// Run-result configuration for the five numeric outputs only; the Plane output has no
        /// entry here.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new()
        {
           new OperatorRunResultItemInput(SegOutputOffset,0 , 999, false, true),
           new OperatorRunResultItemInput(SegOutputTilt,0 , 999, false, true),
           new OperatorRunResultItemInput(SegOutputRotation,0 , 999, false, true),
           new OperatorRunResultItemInput(SegOutputRMS,0 , 999, false, true),
           new OperatorRunResultItemInput(SegOutputPixelCount,0 , 999, false, true),
        };
        #region 输出信息定义
        /// <summary>
        /// Each name serves both as the output key in SetDefaultOutputItems and as the key in
        /// ChangeOutputValueByName, so renaming one breaks the other.
        /// </summary>
        private const string SegOutputPlane = "Plane";
        private const string SegOutputOffset = "Offset";
        private const string SegOutputTilt = "Tilt";
        private const string SegOutputRotation = "Rotation";
        private const string SegOutputRMS = "RMS";
        private const string SegOutputPixelCount = "PixelCount";
        #endregion 输出信息定义

        public AtomPlaneEstimator()
        {
            tool = new PlaneEstimatorTool();
        }
        public override IAtom Clone()
        {
            var atom = new AtomPlaneEstimator();
            atom.DoClone(this);
            return atom;
        }

        /// <summary>
        /// Adds a check to the base validation: a valid ROI is required only when the data source
        /// is FromROI, so point-based setups pass without one.
        /// </summary>
        public override bool Validate()
        {
            var r = base.Validate();
            if (_setting.DataSource == EstimatorDataSource.FromROI && !_setting.ROISetting.IsValid())
            {
                string msg = TranslateHelper.Translate("ROINotConfig") ?? "";
                // The base result is kept and only forced to false, so messages from base.Validate
                // stay alongside this one.
                AppendBuildMessage("0x00430083", msg, InfoType.Error);
                r = false;
            }
            return r;
        }

        protected override void CreateSetting()
        {
            // The same object is stored both as the typed _setting and as the base Setting, so the
            // base class and this class read one shared configuration.
            _setting = new(this);
            Setting = _setting;
            _setting.CreateROI();

        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(AtomPlaneEstimator.SegOutputPlane, true, typeof(VPPlane3D), SegOutputPlane, false);
            AddOutputItem(AtomPlaneEstimator.SegOutputOffset, true, typeof(double), SegOutputOffset, false);
            AddOutputItem(AtomPlaneEstimator.SegOutputTilt, true, typeof(double), SegOutputTilt, false);
            AddOutputItem(AtomPlaneEstimator.SegOutputRotation, true, typeof(double), SegOutputRotation, false);
            AddOutputItem(AtomPlaneEstimator.SegOutputRMS, true, typeof(double), SegOutputRMS, false);
            AddOutputItem(AtomPlaneEstimator.SegOutputPixelCount, true, typeof(int), SegOutputPixelCount, false);
            // Runs after every output item has been added, so the run-result configuration can
            // find the items named in OperatorRunResuItConfigs.
            InitOperatorRunResultConfigItems();
        }
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // LastInputImage is assigned before the null check, so a missing image also clears the
            // image shown for the last run.
            var inputImage = _setting!.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = inputImage;
            if (inputImage is null)
            {
                SetErrorInfo("0x00430080", "", null);
                return AtomStatus.Failed;
            }
            // Only VPImage16Range is accepted; any other image type skips this block and fails
            // with the same code used for a missing image.
            VPImage16Range img = inputImage as VPImage16Range;
            if (img is not null)
            {
                // The region is built for every data source and always passed to the tool, even
                // when the fit uses points.
                VPGeometry roiRegion = null;
                if(_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    roiRegion = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                else if(_setting.ROISetting.MatchRegion == MatchRegion.Circle)
                    roiRegion = (_setting.ROISetting.ROI as RefCircle).ToGeometry() as VPCircle;
                else
                {
                    // Falls back to the whole image. For example, a 640 x 480 image gives a
                    // rectangle centred at (320, 240), 640 wide and 480 high, in Pixel space.
                    roiRegion = new VPRectAffine() { CenterX = inputImage.Width / 2, CenterY = inputImage.Height / 2, Width = inputImage.Width, Height = inputImage.Height };
                    roiRegion.SpaceName = "Pixel";
                }
                // Stays empty unless the data source is FromPoints.
                List<VPPointRegion> pointRegions = new();
                
                if (_setting.DataSource == EstimatorDataSource.FromPoints)
                {
                    pointRegions = GetVpPointRegions(out string errMsg);
                    // The error text is checked before Count because GetVpPointRegions returns
                    // null together with a message when a reference point cannot be resolved.
                    if (errMsg != string.Empty)
                    {
                        SetErrorInfo("0x00430101", errMsg, null);
                        return AtomStatus.Failed;
                    }
                    // At least three points are required before the tool is called.
                    if (pointRegions.Count < 3)
                    {
                        SetErrorInfo("0x00430101", TranslateHelper.Translate("Atom.PlaneEstimator.NeedMorePoints"), null);
                        return AtomStatus.Failed;
                    }
                }
                // Timing covers only the tool call and is stored before the error check, so failed
                // fits still report their duration in milliseconds.
                var stopWatch = DateTime.Now;
                Ellevel3D_Structure_FitPlane_Result resultPlane = default;
                string errInfo = default;
                tool.FitPlaneImage_Compute(img,roiRegion,_setting.DataSource, pointRegions, (float)_setting.PixelRadius , (float)_setting.RmsThreshold, (float)_setting.OutlierRatio, _setting.FromPointParam , _setting.AlgorithmMethoud, out resultPlane, out errInfo);
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - stopWatch).TotalMilliseconds);
                // 错误码
                if(errInfo != string.Empty)
                {
                    SetErrorInfo("0x00430101", errInfo, null);
                    return AtomStatus.Failed;
                }
                FitPlaneResult = resultPlane;
                // The fitted point and normal are copied into a VPPlane3D tagged with the input
                // image's current coordinate space.
                var foundPlane = new VPPlane3D(new VPPoint3D(FitPlaneResult.plane.Point.X
                    , FitPlaneResult.plane.Point.Y
                    , FitPlaneResult.plane.Point.Z), new VPVector3D(FitPlaneResult.plane.Normal.X, FitPlaneResult.plane.Normal.Y, FitPlaneResult.plane.Normal.Z)) { SpaceName = inputImage.CurrentSpaceName };
                ChangeOutputValueByName(SegOutputPlane, foundPlane);
                ChangeOutputValueByName(SegOutputOffset, FitPlaneResult.offset);
                // The result field named tail feeds the Tilt output.
                ChangeOutputValueByName(SegOutputTilt, FitPlaneResult.tail);
                ChangeOutputValueByName(SegOutputRotation, FitPlaneResult.rotation);
                ChangeOutputValueByName(SegOutputRMS, FitPlaneResult.rms);
                ChangeOutputValueByName(SegOutputPixelCount, FitPlaneResult.usedPxlCount);
                return AtomStatus.Done;
                
            }
            SetErrorInfo("0x00430080", "", null);
            return AtomStatus.Failed;
        }

        public override VPRecord CreateCurrentRecord()
        {
            // The image and ROI are taken straight from the setting, whatever the data source, so
            // the current view shows the ROI even in point mode.
            var inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImage);
            record.AddROI(new List<RefGeometryBase> { _setting.ROISetting.ROI });
            return record;

        }

        public override VPRecord CreateResultRecord()
        {
            var record = new VPRecord() { Name = RESULT_RECORD_NAME };
            // Unlike DoRun, the image is fetched again here instead of using LastInputImage, and
            // any VPImage is accepted; if the cast fails, the record has no image and no graphics.
            var inputImage = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var img = inputImage as VPImage;
            if (img is not null)
            {
                record.SetImage(img);
                // Graphics are added only when DispInputROIParam is set.
                if (_setting.DispInputROIParam ) 
                {
                    if(_setting.DataSource == EstimatorDataSource.FromROI)
                    {
                        VPGeometry roi = null;
                        // Same region selection as DoRun, so the drawn region matches the one that
                        // was fitted.
                        if(_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                            roi = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                        else if(_setting.ROISetting.MatchRegion == MatchRegion.Circle)
                            roi = (_setting.ROISetting.ROI as RefCircle).ToGeometry() as VPCircle;
                        else
                        {
                            roi = new VPRectAffine() { CenterX = inputImage.Width / 2, CenterY = inputImage.Height / 2, Width = inputImage.Width, Height = inputImage.Height };
                            roi.SpaceName = "Pixel";
                        }
                        record.AddResultGraphic(new List<VPGeometry> { roi });
                    }
                    else
                    {
                        List<VPGeometry> points = new();
                        // The error text is ignored here; if resolution fails, the null list is
                        // skipped and an empty graphic list is added.
                        var vppointregion = GetVpPointRegions(out string errMsg);
                        if (vppointregion != null)
                        {
                            points.AddRange(vppointregion);
                        }
                        record.AddResultGraphic(points);

                    }
                }
            }
            return record;
        }

        /// <summary>
        /// Returns the point regions for the current input mode. InputXY converts the manually
        /// entered points. Any other mode resolves each reference item, stopping at the first error
        /// with a null list and the message in errMsg.
        /// </summary>
        public List<VPPointRegion> GetVpPointRegions(out string errMsg)
        {
            errMsg = string.Empty;
            List<VPPointRegion> pointRegions = new();
            if (_setting.InputMode == PointsInputMode.InputXY)
            {
                foreach (RefPointRegion point in _setting.InputPoints)
                {
                    pointRegions.Add(point.ToGeometry() as VPPointRegion);
                }
            }
            else
            {
                foreach (RefItemBase item in _setting.ReferencePoints)
                {
                    // IndexOf returns the first matching position, so a repeated item reports the
                    // index of its first occurrence in any error text.
                    var points = GetItemVpPoints(item, _setting.ReferencePoints.IndexOf(item), out string errPoint);
                    if (errPoint != string.Empty)
                    {
                        errMsg = errPoint;
                        return null;
                    }
                    pointRegions.AddRange(points);
                }
            }
            return pointRegions;
        }

        /// <summary>
        /// Resolves one reference item to zero or more point regions. A single VPPoint gives one
        /// region, a sequence of VPPoint gives one region per element, and null or any other type
        /// sets err. The item's index and, for a wrong type, its runtime type are appended to the
        /// error text.
        /// </summary>
        public List<VPPointRegion> GetItemVpPoints(RefItemBase item,int index, out string err)
        {
            err = string.Empty;
            var image = _setting.GetReferencedData<IVPImage>(_setting.InputImage);
            List<VPPointRegion> pointRegions = new();
            object refObj = _setting.GetReferencedDataOrCustomValue(item);

            if (refObj is VPPoint vpPoint)
            {
                pointRegions.Add(CreatePointRegionByVpPoint(image, vpPoint));
            }
            else if (refObj is IEnumerable<VPPoint> enumerablePoints)
            {
                pointRegions.AddRange(enumerablePoints.Select(x => CreatePointRegionByVpPoint(image, x)));
            }
            else if (refObj is null)
            {
                err = TranslateHelper.Translate("Atom.PlaneEstimator.ReferencePointMode.RefPointObjectIsNull") + string.Format(", Index :{0}", index);
            }
            else
            {
                err = TranslateHelper.Translate("Atom.PlaneEstimator.ReferencePointMode.RefPointTypeError") + string.Format(", Index :{0}, Type : {1}", index, refObj.GetType());
            }
            // The list is returned even when err is set; callers must check err first.
            return pointRegions;
        }

        /// <summary>
        /// Converts a point into a region in the image's current space, using the image's transform
        /// from the point's own space. Width and height are both PixelRadius, so a radius of 5
        /// gives a 5 x 5 region.
        /// </summary>
        public VPPointRegion CreatePointRegionByVpPoint(IVPImage image, VPPoint point)
        {
            string pointsSpace = point.SpaceName;
            string imageSpace = image.CurrentSpaceName;

            var temp1 = new VPPointRegion(point.X, point.Y) { SpaceName = pointsSpace };
            VPTransform t = image.GetTransform(pointsSpace, imageSpace);
            var temp = temp1.Transform(t);
            VPPointRegion pointRegion = temp;
            pointRegion.SpaceName = imageSpace;
            pointRegion.Width = _setting.PixelRadius;
            pointRegion.Height = _setting.PixelRadius;
            // Maps the from-point option to a region mode; any other value leaves the mode as the
            // transformed region already had it.
            switch (_setting.FromPointParam)
            {
                case EstimatorFromPointParam.Ignore:
                    pointRegion.Mode = PointRegionMode.PointRectangle2;
                    break;
                case EstimatorFromPointParam.Include:
                    pointRegion.Mode = PointRegionMode.PointOrigin;
                    break;
                case EstimatorFromPointParam.Mark:
                    pointRegion.Mode = PointRegionMode.RectRotated;
                    break;
                default:
                    break;
            }
            return pointRegion;
        }
        protected override IALTool CreateTool()
        {
            // No base tool is created; fitting goes through the PlaneEstimatorTool field instead.
            return null;
        }
    }
}
