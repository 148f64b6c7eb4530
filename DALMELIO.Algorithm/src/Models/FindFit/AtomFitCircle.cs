/*
 * Fits a circle to a set of 2D points and exposes the centre, the radius and the circle as
 * operator outputs. DoRun resolves the input image and gathers points either from the manually
 * entered list or from referenced point outputs, which it transforms into the image's current
 * coordinate space. It stores those points in the setting's Parameter and passes that to
 * FitCircleTool. A successful run fills _result and the output items, which CreateResultRecord
 * then draws over LastInputImage. CreateCurrentRecord draws only the image and the manual points
 * for the setup view, and Validate checks the point source before a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models.FindFit;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// 拟合圆算子。
    /// </summary>
    public class AtomFitCircle : AtomAlgoSpecBase
    {
        /// <summary>
        /// Typed view of the base Setting; CreateSetting assigns both to the same object, so they
        /// never diverge.
        /// </summary>
        private AtomFitCircleSetting _setting;
        /// <summary>
        /// Last successful fit, assigned only in DoRun after FitCircle returns true and read by
        /// CreateResultRecord to draw graphics.
        /// </summary>
        private FitCircleResult _result;

        /// <summary>
        /// These keys name the output items registered in SetDefaultOutputItems and are the same
        /// keys DoRun writes through SetValueByName, so a renamed key must change in both places.
        /// </summary>
        private const string SegCenterX = "CenterX";
        private const string SegCenterY = "CenterY";
        private const string SegRadius = "Radius";
        private const string SegCenter = "Center";
        private const string SegCircle = "Circle";
        private const string SegCenterXDisplayName = "Center X";
        private const string SegCenterYDisplayName = "Center Y";
        private const string SegRadiusDisplayName = "Radius";
        private const string SegCenterDisplayName = "Center";
        private const string SegCircleDisplayName = "Circle";

        /// <summary>
        /// Hides the base ALTool with a cast that yields null for any other tool type; CreateTool
        /// returns a FitCircleTool for this operator.
        /// </summary>
        protected FitCircleTool ALTool => base.ALTool as FitCircleTool;
        /// <summary>
        /// The setter uses 'as', so assigning a result of any other type stores null.
        /// </summary>
        public override VPToolResultBase Result { get => _result; protected set => _result = value as FitCircleResult; }

        protected override void SetDefaultOutputItems()
        {
            // Registers five outputs: three numbers plus the point and circle geometry, all filled
            // from the same fit in DoRun.
            base.AddOutputItem(SegCenterX, true, typeof(double), SegCenterXDisplayName, false);
            base.AddOutputItem(SegCenterY, true, typeof(double), SegCenterYDisplayName, false);
            base.AddOutputItem(SegRadius, true, typeof(double), SegRadiusDisplayName, false);
            base.AddOutputItem(SegCenter, true, typeof(VPPoint), SegCenterDisplayName, false);
            base.AddOutputItem(SegCircle, true, typeof(VPCircle), SegCircleDisplayName, false);

            InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            // The image is resolved first because every point is mapped into its CurrentSpaceName.
            // LastInputImage is set even when the image is null, so a run without an image also
            // clears the image that CreateResultRecord uses.
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = image;
            if (image == null)
            {
                base.SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.RunError;
            }

            List<VPPoint> targetPoints = new List<VPPoint>();
            if (_setting.InputPointMode == InputPointMode.Manual)
            {
                targetPoints.AddRange(
                    _setting.ManuPoints.Select(p => p.GetPoint(image.CurrentSpaceName))
                );
            }
            else
            {
                // Each reference may resolve to a list of points or to a single point. Anything
                // else, including null, is skipped without an error, so the point count can be
                // lower than the reference count.
                foreach (var item in _setting.RefPoints)
                {
                    if (_setting.GetReferencedData(item) is List<VPPoint> points)
                    {
                        foreach (var point in points)
                        {
                            // GetTransform maps from the point's own space to the image's current
                            // space. The space name is then overwritten, so every fitted point
                            // carries the image space.
                            var transformedPoint = point.Transform(image.GetTransform(point.SpaceName, image.CurrentSpaceName));
                            transformedPoint.SpaceName = image.CurrentSpaceName;
                            targetPoints.Add(transformedPoint);
                        }
                    }
                    else if (_setting.GetReferencedData(item) is VPPoint singlePoint)
                    {
                        var transformedPoint = singlePoint.Transform(image.GetTransform(singlePoint.SpaceName, image.CurrentSpaceName));
                        transformedPoint.SpaceName = image.CurrentSpaceName;
                        targetPoints.Add(transformedPoint);
                    }
                }
            }

            // The gathered points replace any earlier list on the setting's Parameter object,
            // which is the object FitCircleTool receives.
            _setting.Parameter.Points = targetPoints;

            // Elapsed milliseconds are recorded on both the failure and the success path, and they
            // cover only the FitCircle call, not point gathering.
            DateTime startTime = DateTime.Now;
            if (!ALTool.FitCircle(_setting.Parameter, out FitCircleResult result, out string errorCode))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
                // The tool's own error code is reported here, unlike the fixed code used for a
                // missing image.
                base.SetErrorInfo(errorCode, null);
                return AtomStatus.RunError;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
            _result = result;
            OutputItems.SetValueByName(SegCenterX, result.Circle.CenterX);
            OutputItems.SetValueByName(SegCenterY, result.Circle.CenterY);
            // Center is built as a new point from the circle's centre and given the image space
            // name, rather than reusing the result's CenterPoint.
            OutputItems.SetValueByName(SegCenter, new VPPoint(result.Circle.CenterX, result.Circle.CenterY) { SpaceName = image.CurrentSpaceName });
            OutputItems.SetValueByName(SegRadius, result.Circle.Radius);
            OutputItems.SetValueByName(SegCircle, result.Circle);
            return AtomStatus.Success;
        }

        public override IAtom Clone()
        {
            Serialize();
            AtomFitCircle atom = new AtomFitCircle();
            DoClone(atom);
            return atom;
        }

        public override VPRecord CreateCurrentRecord()
        {
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord
            {
                Name = CURRENT_RECORD_NAME
            };
            record.SetImage(image);
            if (image != null)
            {
                // Only manual points are previewed; in reference mode the record shows the image
                // alone. Coordinates come from each RefItem's CustomValue directly, not through
                // GetReferencedData as in ManuPoint.GetPoint.
                if (_setting.InputPointMode == InputPointMode.Manual)
                {
                    List<VPGeometry> pointsList = new List<VPGeometry>();
                    foreach (var item in _setting.ManuPoints)
                    {
                        pointsList.Add(new VPPoint(item.X.CustomValue, item.Y.CustomValue) { SpaceName = image.CurrentSpaceName });
                    }
                    record.AddResultGraphic(pointsList);
                }
            }
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Uses the image captured by the last DoRun instead of resolving the input again, so
            // the graphics are drawn over the image the fit was made on.
            IVPImage imageClone = LastInputImage;
            var record = new VPRecord { Name = RESULT_RECORD_NAME };
            record.SetImage(imageClone);
            if (_result != null && imageClone != null)
            {
                List<VPGeometry> geoList = new List<VPGeometry>();
                geoList.Add(_result.Circle);
                // The circle is always drawn. The centre point is added only when ShowCenterPoint
                // is set, and each fitted point only when its Quality is InLine with
                // ShowInLinePoints set, or OutLine with ShowOutLinePoints set.
                if (_setting.ShowCenterPoint)
                {
                    geoList.Add(_result.CenterPoint);
                }

                foreach (var point in _result.Points)
                {
                    if (_setting.ShowInLinePoints && point.Quality == ResultPointQuality.InLine)
                    {
                        geoList.Add(point);
                    }

                    if (_setting.ShowOutLinePoints && point.Quality == ResultPointQuality.OutLine)
                    {
                        geoList.Add(point);
                    }
                }

                if (geoList.Count > 0)
                {
                    record.AddResultGraphic(geoList);
                }
            }
            return record;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomFitCircleSetting(this);
            Setting = _setting;
        }

        protected override IALTool CreateTool()
        {
            return new FitCircleTool();
        }

        public override bool Validate()
        {
            // Base checks run first. The fit-specific checks below can only turn a true result
            // into false, and each failure appends a build message.
            var result = base.Validate();
            if (_setting.InputPointMode == InputPointMode.Manual)
            {
                // Three manual points are the minimum that defines a circle. Reference mode needs
                // only one reference, because a single reference can supply a whole list of
                // points.
                if (_setting.ManuPoints.Count < 3)
                {
                    result = false;
                    base.AppendBuildMessage("0x0045002C", string.Empty, InfoType.Question);
                }
            }
            else
            {
                if (_setting.RefPoints.Count < 1)
                {
                    result = false;
                    base.AppendBuildMessage("0x0045002C", string.Empty, InfoType.Question);
                }
                else if (_setting.RefPoints.Any(p => !_setting.ValidateRefItem(p.Item)))
                {
                    result = false;
                    base.AppendBuildMessage("0x0045002D", TranslateHelper.Translate("Atom.Fit.BuildError.ReferenceInvalid"), InfoType.Question);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists only the three numeric outputs; the Center point and the Circle geometry have no
        /// entry here.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput("CenterX",0,999),
            new OperatorRunResultItemInput("CenterY",0,999),
            new OperatorRunResultItemInput("Radius",0,999)
        };
    }
}
