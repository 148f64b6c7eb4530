/*
 * Fits a line to a set of points taken from one input image and publishes the fitted line, its
 * segment and derived values as output items. DoRun gathers points from manual entries or from
 * referenced points moved into the image's current space, writes them into the setting's parameter
 * and passes that parameter to FitLineTool. A successful fit is cached in _result, which
 * CreateResultRecord draws over LastInputImage according to the setting's display flags.
 * CreateSetting must run before any member that reads _setting, and Validate checks the point
 * source before a run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// Fits a line through manual or referenced points and publishes the line, its segment,
    /// endpoints, midpoint, angle and the points used.
    /// </summary>
    public class AtomFitLine : AtomAlgoSpecBase
    {
        /// <summary>
        /// Typed alias of Setting, assigned in CreateSetting; DoRun, the record builders and
        /// Validate all read it without a null check.
        /// </summary>
        private AtomFitLineSetting _setting;

        /// <summary>
        /// Holds the last successful fit. It stays null until a fit succeeds, and
        /// CreateResultRecord draws nothing while it is null.
        /// </summary>
        private FitLineResult _result;

        /// <summary>
        /// Each of these items is registered with the bounds 0 and 999.
        /// </summary>
        public override System.Collections.Generic.List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>() {
            new OperatorRunResultItemInput(SegPointX, 0, 999),
            new OperatorRunResultItemInput(SegPointY, 0, 999),
            new OperatorRunResultItemInput(SegAngle, 0, 999),
            new OperatorRunResultItemInput(SegSegmentLength, 0, 999),
            new OperatorRunResultItemInput(SegSegmentStartX, 0, 999),
            new OperatorRunResultItemInput(SegSegmentStartY, 0, 999),
            new OperatorRunResultItemInput(SegSegmentEndX, 0, 999),
            new OperatorRunResultItemInput(SegSegmentEndY, 0, 999),
            new OperatorRunResultItemInput(SegSegmentMidpointX, 0, 999),
            new OperatorRunResultItemInput(SegSegmentMidpointY, 0, 999)
        };

        #region 属性

        /// <summary>
        /// 算子运行的结果
        /// </summary>
        public override Wrapper.Tool.VPToolResultBase Result
        {
            get
            {
                // Returns null before the first successful run.
                return _result;
            }

            protected set
            {
                // Setting a result that is not a FitLineResult stores null.
                this._result = value as FitLineResult;
            }
        }

        /// <summary>
        /// The as cast yields null if the base tool is not a FitLineTool; CreateTool supplies a
        /// FitLineTool, so DoRun can call it directly.
        /// </summary>
        protected new FitLineTool ALTool => base.ALTool as FitLineTool;

        #endregion

        #region 输出项标签和名称+

        /// <summary>
        /// Output item keys. The same key must be used in SetDefaultOutputItems, in DoRun and in
        /// OperatorRunResuItConfigs, which registers the ten double-valued outputs but none of the
        /// geometry outputs.
        /// </summary>
        private const string SegPointX = "PointX";
        private const string SegPointY = "PointY";
        private const string SegPoint = "Point";
        private const string SegAngle = "Angle";
        private const string SegSegmentLength = "SegmentLength";
        private const string SegSegmentStartX = "SegmentStartX";
        private const string SegSegmentStartY = "SegmentStartY";
        private const string SegSegmentEndX = "SegmentEndX";
        private const string SegSegmentEndY = "SegmentEndY";
        private const string SegSegmentMidpointX = "SegmentMidpointX";
        private const string SegSegmentMidpointY = "SegmentMidpointY";
        private const string SegLine = "Line";
        private const string SegSegment = "Segment";
        private const string SegSegmentStartPoint = "SegmentStartPoint";
        private const string SegSegmentEndPoint = "SegmentEndPoint";
        private const string SegSegmentMidpoint = "SegmentMidpoint";
        private const string SegFitPoints = "FitPoints";

        /// <summary>
        /// Display names only label the outputs; lookups in DoRun use the keys above, so a display
        /// name can change without breaking them.
        /// </summary>
        private const string SegPointXDisplayName = "Point X";
        private const string SegPointYDisplayName = "Point Y";
        private const string SegPointDisplayName = "Point";
        private const string SegAngleDisplayName = "Angle";
        private const string SegSegmentLengthDisplayName = "Segment Length";
        private const string SegSegmentStartXDisplayName = "Segment Start X";
        private const string SegSegmentStartYDisplayName = "Segment Start Y";
        private const string SegSegmentEndXDisplayName = "Segment End X";
        private const string SegSegmentEndYDisplayName = "Segment End Y";
        private const string SegSegmentMidpointXDisplayName = "Segment Midpoint X";
        private const string SegSegmentMidpointYDisplayName = "Segment Midpoint Y";
        private const string SegLineDisplayName = "Line";
        private const string SegSegmentDisplayName = "Segment";
        private const string SegSegmentStartPointDisplayName = "Segment Start Point";
        private const string SegSegmentEndPointDisplayName = "Segment End Point";
        private const string SegSegmentMidpointDisplayName = "Segment Midpoint";
        private const string SegFitPointsDisplayName = "Fit Points";

        #endregion

        #region 受保护方法

        /// <summary>
        /// 设置默认输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The declared type of each item must match the value DoRun writes under the same key,
            // for example double for PointX and VPLine for Line.
            AddOutputItem(SegPointX, true, typeof(double), SegPointXDisplayName);
            AddOutputItem(SegPointY, true, typeof(double), SegPointYDisplayName);
            AddOutputItem(SegPoint, true, typeof(VPPoint), SegPointDisplayName);
            AddOutputItem(SegAngle, true, typeof(double), SegAngleDisplayName);
            AddOutputItem(SegSegmentLength, true, typeof(double), SegSegmentLengthDisplayName);
            AddOutputItem(SegSegmentStartX, true, typeof(double), SegSegmentStartXDisplayName);
            AddOutputItem(SegSegmentStartY, true, typeof(double), SegSegmentStartYDisplayName);
            AddOutputItem(SegSegmentEndX, true, typeof(double), SegSegmentEndXDisplayName);
            AddOutputItem(SegSegmentEndY, true, typeof(double), SegSegmentEndYDisplayName);
            AddOutputItem(SegSegmentMidpointX, true, typeof(double), SegSegmentMidpointXDisplayName);
            AddOutputItem(SegSegmentMidpointY, true, typeof(double), SegSegmentMidpointYDisplayName);
            AddOutputItem(SegLine, true, typeof(VPLine), SegLineDisplayName);
            AddOutputItem(SegSegment, true, typeof(VPLineSegment), SegSegmentDisplayName);
            AddOutputItem(SegSegmentStartPoint, true, typeof(VPPoint), SegSegmentStartPointDisplayName);
            AddOutputItem(SegSegmentEndPoint, true, typeof(VPPoint), SegSegmentEndPointDisplayName);
            AddOutputItem(SegSegmentMidpoint, true, typeof(VPPoint), SegSegmentMidpointDisplayName);
            AddOutputItem(SegFitPoints, true, typeof(List<VPPoint>), SegFitPointsDisplayName);
            // Must run after the output items above are added, since the run-result configs refer
            // to them by name.
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// 算子主要运行逻辑
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // The image is resolved again from the setting's reference on every run, so a changed
            // reference takes effect on the next run.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Saved before the null check, so the result record reflects this run's input even
            // when the run fails.
            LastInputImage = image;
            if (image == null)
            {
                // 记录产品图片未创建，计算退出
                SetErrorInfo("0x0045000C", string.Empty);
                // Returns before the fit, so _result and the output items keep the values of the
                // previous successful run.
                return AtomStatus.Error;
            }


            // 准备测量点
            var measurePoints = new List<VPPoint>();
            // Manual points are used as entered; only the referenced branch applies a space
            // transform per point.
            if (_setting.InputPointMode == InputPointMode.Manual)
            {
                // Manual points are read in the image's current space.
                measurePoints.AddRange(_setting.ManuPoints.Select(p => p.GetPoint(image.CurrentSpaceName)));
            }
            else
            {
                //自动输入有匹配
                foreach (var refInput in _setting.RefPoints)
                {
                    // A reference may yield either a point list or a single point; anything else
                    // is silently skipped.
                    var geos = _setting.GetReferencedData(refInput) as List<VPPoint>;
                    // A reference is resolved once as a list and, if that fails, a second time as
                    // a single point.
                    if (geos != null)
                    {
                        foreach (var geo in geos)
                        {
                            // Each point is converted from its own space into the image's current
                            // space, so the fit mixes no coordinate frames.
                            var newGeo = geo.Transform(image.GetTransform(geo.SpaceName, image.CurrentSpaceName));
                            // The transformed point's SpaceName is set explicitly, so the fit tool
                            // sees every point tagged with the image's current space.
                            newGeo.SpaceName = image.CurrentSpaceName;
                            measurePoints.Add(newGeo);
                        }
                    }
                    else
                    {
                        // The pattern match skips a reference that resolves to null or to any
                        // other type, without an error.
                        if (_setting.GetReferencedData(refInput) is VPPoint geo1)
                        {
                            var newGeo = geo1.Transform(image.GetTransform(geo1.SpaceName, image.CurrentSpaceName));
                            newGeo.SpaceName = image.CurrentSpaceName;
                            measurePoints.Add(newGeo);
                        }
                    }
                }
            }

            // Fit points are written into the shared parameter object, so they persist on the
            // setting after the run.
            _setting.Parameter.Points = measurePoints;

            // Timing covers only the fit call, and it is recorded on both the success path and the
            // failure path.
            var start = DateTime.Now;
            // 测量计算
            if (!ALTool.FitLine(_setting.Parameter, out var retLine, out var retErrorCode))
            {
                // Elapsed time is stored in milliseconds; a fit that takes 0.0125 s records 12.5.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - start).TotalMilliseconds);
                // Uses the error code returned by the fit tool, so the reported error comes from
                // the tool and not from this class.
                SetErrorInfo(retErrorCode);
                return AtomStatus.Error;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - start).TotalMilliseconds);
            // Cached for CreateResultRecord. On failure the previous run's result stays in place.
            _result = retLine;

            // Point X and Y are the line's own X and Y, and Angle is its Rotation, not values
            // derived from the segment.
            OutputItems.SetValueByName(SegPointX, retLine.Line.X);
            OutputItems.SetValueByName(SegPointY, retLine.Line.Y);
            OutputItems.SetValueByName(SegPoint, new VPPoint(retLine.Line.X, retLine.Line.Y) { SpaceName = retLine.Line.SpaceName });
            OutputItems.SetValueByName(SegAngle, retLine.Line.Rotation);

            // The length comes from the segment, so it depends on the segment's extent and not on
            // the unbounded line.
            OutputItems.SetValueByName(SegSegmentLength, retLine.Segment.GetLength());
            OutputItems.SetValueByName(SegSegmentStartX, retLine.Segment.StartX);
            OutputItems.SetValueByName(SegSegmentStartY, retLine.Segment.StartY);
            OutputItems.SetValueByName(SegSegmentEndX, retLine.Segment.EndX);
            OutputItems.SetValueByName(SegSegmentEndY, retLine.Segment.EndY);
            OutputItems.SetValueByName(SegSegmentMidpointX, retLine.Segment.MidX);
            OutputItems.SetValueByName(SegSegmentMidpointY, retLine.Segment.MidY);

            // The line and segment are cloned, so consumers cannot change the geometry that the
            // result record draws.
            OutputItems.SetValueByName(SegLine, retLine.Line.Clone());
            OutputItems.SetValueByName(SegSegment, retLine.Segment.Clone());

            // Endpoint and midpoint points are built from the segment's coordinates and tagged
            // with the segment's space name.
            OutputItems.SetValueByName(SegSegmentStartPoint, new VPPoint(retLine.Segment.StartX, retLine.Segment.StartY) { SpaceName = retLine.Segment.SpaceName });
            OutputItems.SetValueByName(SegSegmentEndPoint, new VPPoint(retLine.Segment.EndX, retLine.Segment.EndY) { SpaceName = retLine.Segment.SpaceName });
            OutputItems.SetValueByName(SegSegmentMidpoint, new VPPoint(retLine.Segment.MidX, retLine.Segment.MidY) { SpaceName = retLine.Segment.SpaceName });
            // Fit points are passed as they are, without the cloning applied to the line and
            // segment.
            OutputItems.SetValueByName(SegFitPoints, retLine.FitPoints);

            return AtomStatus.Normal;
        }
        #endregion

        #region 公开方法

        public override IAtom Clone()
        {
            // Serialize runs before DoClone so the copy gets the current settings.
            Serialize();
            var atom = new AtomFitLine();
            DoClone(atom);
            return atom;
        }

        public override VPRecord CreateCurrentRecord()
        {
            // Shows the image before any run, plus manual points in manual mode; referenced points
            // are not drawn here.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);

            if (image != null && _setting.InputPointMode == InputPointMode.Manual)
            {
                var geoList = new List<VPGeometry>();
                foreach (var item in _setting.ManuPoints)
                {
                    // Draws the points from the X and Y CustomValue fields tagged with the image's
                    // current space, not through GetPoint as DoRun does.
                    geoList.Add(new VPPoint(item.X.CustomValue, item.Y.CustomValue) { SpaceName = image.CurrentSpaceName });
                }
                record.AddResultGraphic(geoList);
            }

            return record;
        }
        public override VPRecord CreateResultRecord()
        {
            // Uses the image saved by the last run rather than resolving the reference again, so
            // the graphics match the image that was fitted.
            var image = LastInputImage;
            var record = new VPRecord
            {
                Name = RESULT_RECORD_NAME
            };
            record.SetImage(image);
            // No graphics are added before the first successful fit or when the last run had no
            // image.
            if (_result != null && image != null)
            {
                var resultLines = new List<VPGeometry>();
                if (_setting.ShowLine)
                {
                    resultLines.Add(_result.Line);
                }
                if (_setting.ShowSegment)
                {
                    resultLines.Add(_result.Segment);
                }
                if (_setting.ShowSegmentMidpoint)
                {
                    resultLines.Add(_result.Midpoint);
                }
                // The arrow marks the segment end and points along the line angle; it appears only
                // when the segment is also shown.
                if (_setting.ShowSegment && _setting.ShowSegmentDirection)
                {
                    // The arrow is placed at the segment end and turned by the line rotation, so
                    // it points along the fitted line.
                    resultLines.Add(new VPArrow(_result.Segment.EndX, _result.Segment.EndY, _result.Line.Rotation) { SpaceName = _result.Segment.SpaceName });
                }
                // Points that are neither accepted nor rejected are never drawn.
                foreach (var point in _result.Points)
                {
                    // The two quality checks are independent; a point is added at most once
                    // because it has a single quality.
                    if (_setting.ShowInLinePoints && point.Quality == Wrapper.Tool.FindFit.ResultPointQuality.InLine)
                    {
                        resultLines.Add(point);
                    }

                    if (_setting.ShowOutLinePoints && point.Quality == Wrapper.Tool.FindFit.ResultPointQuality.OutLine)
                    {
                        resultLines.Add(point);
                    }
                }

                // An empty list is not added, so a record with every flag off carries only the
                // image.
                if (resultLines.Count > 0)
                {
                    record.AddResultGraphic(resultLines);
                }
            }
            return record;
        }
        #endregion

        #region 受保护方法

        /// <summary>
        /// _setting is assigned before Setting so both refer to the same object.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomFitLineSetting(this);
            Setting = _setting;
        }


        protected override IALTool CreateTool()
        {
            // Each atom gets its own tool instance.
            return new FitLineTool();
        }

        public override bool Validate()
        {
            // The base result is kept and the checks below only turn it false, so every failing
            // check appends its message.
            var ret = base.Validate();

            if (_setting.InputPointMode == InputPointMode.Manual)
            {
                // At least two manual points are needed, since a line is undefined with fewer. The
                // fit tool may still reject degenerate input at runtime.
                if (_setting.ManuPoints.Count < 2)
                {
                    ret = false;
                    // Manual mode with fewer than two points and reference mode with no references
                    // report the same code.
                    AppendBuildMessage("0x0045002E", string.Empty, type: InfoType.Error);
                }
            }
            else
            {
                // One reference is enough here, because a single reference can supply a whole
                // point list.
                if (_setting.RefPoints.Count < 1)
                {
                    ret = false;
                    AppendBuildMessage("0x0045002E", string.Empty, type: InfoType.Error);
                }
                else if (_setting.RefPoints.Any(p => !_setting.ValidateRefItem(p.Item)))
                {
                    ret = false;
                    AppendBuildMessage("0x0045002F", string.Empty, type: InfoType.Error);
                }
            }
            return ret;
        }

        #endregion
    }
}
