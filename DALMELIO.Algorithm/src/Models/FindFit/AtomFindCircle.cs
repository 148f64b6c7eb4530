/*
 * Runs a circle-location step on an 8-bit grayscale image inside a caliper-arc ROI and publishes
 * the fitted circle as named outputs and display graphics. DoRun fetches the referenced image from
 * the setting and checks it. It then hands the image, the ROI geometry and the setting's
 * parameters to the CircleLocationTool built by CreateTool, and keeps the returned result in
 * _result. CreateResultRecord later combines _result, LastInputImage and the setting's Show flags
 * into overlay graphics, while CreateCurrentRecord shows the input image with the configured ROI.
 * DoRun and both record methods read _setting, which CreateSetting assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.FindFit
{
    public class AtomFindCircle : AtomAlgoSpecBase
    {
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegRadius = "Radius";
        public const string SegCenter = "Center";
        public const string SegPoints = "Points";
        public const string SegCircle = "Circle";
        public const string SegPointUsed = "PointUsed";
        public const string SegCenterXDisplayName = "Center X";
        public const string SegCenterYDisplayName = "Center Y";
        public const string SegRadiusDisplayName = "Radius";
        public const string SegCenterDisplayName = "Center";
        public const string SegPointsDisplayName = "Points";
        public const string SegCircleDisplayName = "Circle";
        public const string SegPointUsedDisplayName = "Point Used";

        private AtomFindCircleSetting _setting;
        private Algorithm.Wrapper.Tool.FindFit.CircleLocation.CircleLocationResult _result;

        /// <summary>
        /// The cast matches the tool type returned by CreateTool, so for this atom it yields the
        /// same CircleLocationTool instance that DoRun calls.
        /// </summary>
        public Algorithm.Wrapper.Tool.FindFit.CircleLocation.CircleLocationTool FindCircleTool => ALTool as Algorithm.Wrapper.Tool.FindFit.CircleLocation.CircleLocationTool;

        public override Algorithm.Wrapper.Tool.VPToolResultBase Result
        {
            get => _result;
            // Any value that is not a CircleLocationResult leaves _result null, because of the
            // 'as' cast.
            protected set => _result = value as Algorithm.Wrapper.Tool.FindFit.CircleLocation.CircleLocationResult;
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegCenterX, true, typeof(double), SegCenterXDisplayName, false);
            AddOutputItem(SegCenterY, true, typeof(double), SegCenterYDisplayName, false);
            AddOutputItem(SegRadius, true, typeof(double), SegRadiusDisplayName, false);
            AddOutputItem(SegCenter, true, typeof(VPPoint), SegCenterDisplayName, false);
            AddOutputItem(SegPoints, true, typeof(List<VPPoint>), SegPointsDisplayName, false);
            AddOutputItem(SegCircle, true, typeof(VPCircle), SegCircleDisplayName, false);
            AddOutputItem(SegPointUsed, true, typeof(List<VPPoint>), SegPointUsedDisplayName, false);

            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            Core.IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // The image is stored before the null and type checks, so after a failed run
            // CreateResultRecord still sees this image, or null, and skips the graphics when it is
            // null.
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x0046000B", null, null);
                return AtomStatus.FAILED;
            }
            if (!(inputImage is DALMELIO.Core.Image.VPImage8Gray))
            {
                SetErrorInfo("0x00460008", null, null);
                return AtomStatus.FAILED;
            }
            // CreateROI sets the match region to a caliper arc, which is why the ROI geometry is
            // read here as a VPCaliperCircularArc.
            VPCaliperCircularArc circularArc = _setting.ROISetting.ROI.ToGeometry() as VPCaliperCircularArc;
            DateTime dStart = DateTime.Now;
            if (!FindCircleTool.DetectCircle(inputImage, circularArc, _setting.Parameter, out var result, out var errorInfo))
            {
                // Elapsed time is recorded on the failure path too, so the inner time reflects the
                // tool call whether or not detection succeeded.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dStart).TotalMilliseconds);
                SetErrorInfo(errorInfo, null, null);
                return AtomStatus.FAILED;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dStart).TotalMilliseconds);

            _result = result;

            // A successful tool call can still yield a NaN centre or radius; that is reported as a
            // failure before any output is written.
            if (double.IsNaN(_result.Circle.CenterX) || double.IsNaN(_result.Circle.CenterY) || double.IsNaN(_result.Circle.Radius))
            {
                SetErrorInfo("0x004110C0", null, null);
                return AtomStatus.FAILED;
            }

            OutputItems.SetValueByName(SegCenterX, _result.Circle.CenterX);
            OutputItems.SetValueByName(SegCenterY, _result.Circle.CenterY);
            OutputItems.SetValueByName(SegRadius, _result.Circle.Radius);
            OutputItems.SetValueByName(SegCenter, _result.Center);
            // Each point is passed through Clone(), while Center and Circle below are handed over
            // as the result's own objects.
            OutputItems.SetValueByName(SegPoints, _result.Points.Select(x => x.Clone() as VPPoint).ToList());
            OutputItems.SetValueByName(SegCircle, _result.Circle);
            // Only points whose quality is InLine go to PointUsed; Points above holds every point
            // whatever its quality.
            OutputItems.SetValueByName(SegPointUsed, _result.Points.Where(x => x.Quality == Algorithm.Wrapper.Tool.FindFit.ResultPointQuality.InLine).Select(x => x.Clone() as VPPoint).ToList());

            return AtomStatus.SUCCESSFUL;
        }

        public override IAtom Clone()
        {
            Serialize();
            AtomFindCircle cloneObj = new AtomFindCircle();
            DoClone(cloneObj);
            return cloneObj;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomFindCircleSetting(this);
            Setting = _setting;
            _setting.CreateROI();
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateCurrentRecord()
        {
            Core.IVPImage refImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new Algorithm.Wrapper.Record.VPRecord()
            {
                Name = CURRENT_RECORD_NAME
            };
            record.SetImage(refImage);
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        public override Algorithm.Wrapper.Record.VPRecord CreateResultRecord()
        {
            Core.IVPImage refImage = LastInputImage;
            var record = new Algorithm.Wrapper.Record.VPRecord()
            {
                Name = RESULT_RECORD_NAME
            };
            record.SetImage(refImage);
            // Graphics need both a result and an image; a run that failed before the tool call
            // keeps the previous _result, but a null image still suppresses them.
            if (_result != null && refImage != null)
            {
                var graphs = new List<VPGeometry>();
                if (_setting.ShowCircle)
                {
                    graphs.Add(_result.Circle);
                }
                if (_setting.ShowArc)
                {
                    graphs.Add(_result.Arc);
                }
                if (_setting.ShowCenter)
                {
                    graphs.Add(_result.Center);
                }
                foreach (var point in _result.Points)
                {
                    // InLine and OutLine are different values of the same property, so a point is
                    // added at most once; points with any other quality are never drawn.
                    if (_setting.ShowInLinePoint && point.Quality == Algorithm.Wrapper.Tool.FindFit.ResultPointQuality.InLine)
                    {
                        graphs.Add(point);
                    }
                    if (_setting.ShowOutLinePoint && point.Quality == Algorithm.Wrapper.Tool.FindFit.ResultPointQuality.OutLine)
                    {
                        graphs.Add(point);
                    }
                }
                if (_setting.ShowROI)
                {
                    var roi = _setting.ROISetting.ROI.ToGeometry();
                    // The ROI overlay gets this fixed color so it is drawn apart from the result
                    // geometry.
                    roi.Color = "#ff4dfef2";
                    graphs.Add(roi);
                }
                // An empty list is not attached, so a record with every Show flag off carries only
                // the image.
                if (graphs.Count > 0)
                {
                    record.AddResultGraphic(graphs);
                }
            }
            return record;
        }

        protected override Core.IALTool CreateTool()
        {
            return new Algorithm.Wrapper.Tool.FindFit.CircleLocation.CircleLocationTool();
        }

        public override bool Validate()
        {
            // The base result is kept, so an invalid ROI can only turn a valid atom invalid, never
            // the reverse.
            bool isValid = base.Validate();
            if (!_setting.ROISetting.IsValid())
            {
                TranslateHelper.Translate("ROINotConfig", true, false);
                AppendBuildMessage("0x00460010", null, InfoType.Failed);
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Only the centre coordinates and radius get run-result config entries; the point lists,
        /// centre point and circle do not.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput(SegCenterX, 0, 999, false, true),
            new OperatorRunResultItemInput(SegCenterY, 0, 999, false, true),
            new OperatorRunResultItemInput(SegRadius, 0, 999, false, true)
        };
    }
}
