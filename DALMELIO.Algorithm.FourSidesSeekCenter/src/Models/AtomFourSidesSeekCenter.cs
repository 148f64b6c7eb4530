/*
 * Finds the centre of a quadrilateral bounded by four referenced lines on an input image. DoRun
 * first resolves the image and the up, down, left and right lines, failing with ValueIsNull at the
 * first missing one. It then moves each line into the image's space and intersects adjacent pairs
 * to get the four corners. The centre is the mean of those corners. The corner angles can
 * optionally be checked against limits to set an "all vertical" flag. The centre and the line
 * geometry are stored on the setting object, which the record builders read afterwards to draw
 * lines and the centre.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using WelmeFen;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.Models
{
    /// <summary>
    /// Vision atom that turns four side lines into a centre point, with an optional
    /// perpendicularity check on each corner; results are kept both in OutputItems and in the
    /// setting object.
    /// </summary>
    public class AtomFourSidesSeekCenter : AtomAlgoSpecBase
    {
        /// <summary>
        /// Typed view of Setting, assigned in CreateSetting; every method here reads inputs and
        /// writes run results through it.
        /// </summary>
        private AtomFourSidesSeekCenterSetting _setting;

        /// <summary>
        /// Intersection tool built once in the constructor and reused for each of the four corner
        /// intersections in DoRun.
        /// </summary>
        protected GeometryIntersectionTool _mTool;

        /// <summary>
        /// Signed angle between the up and left lines from the last run; it starts at 90 until a
        /// run overwrites it, and the other three corner angles follow the same pattern.
        /// </summary>
        private double _leftUpAngle = 90;

        private double _rightUpAngle = 90;

        private double _rightDownAngle = 90;

        private double _leftDownAngle = 90;

        /// <summary>
        /// Output item names; the X and Y names must match the strings used in
        /// OperatorRunResuItConfigs for those entries to line up with the outputs.
        /// </summary>
        const string SegOutputCenter = "OutputCenter";

        const string SegOutputCenterX = "OutputCenterX";

        const string SegOutputCenterY = "OutputCenterY";

        const string SegOutputAllVertical = "AllVertical";

        /// <summary>
        /// Corner points from the last successful intersections, each replaced in DoRun by the
        /// first non-null point the tool returns.
        /// </summary>
        private VPPoint _leftUpPoint = new VPPoint();
        private VPPoint _rightUpPoint = new VPPoint();
        private VPPoint _rightDownPoint = new VPPoint();
        private VPPoint _leftDownPoint = new VPPoint();

        /// <summary>
        /// Declares the two scalar centre outputs as run-result items, using the same names as
        /// SegOutputCenterX and SegOutputCenterY.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } =
            new List<OperatorRunResultItemInput>
            {
                new OperatorRunResultItemInput("OutputCenterX", 0, 999, false, true),
                new OperatorRunResultItemInput("OutputCenterY", 0, 999, false, true)
            };

        public AtomFourSidesSeekCenter()
        {
            // The cast holds because CreateTool below returns a GeometryIntersectionTool; a
            // subclass overriding CreateTool with another tool type would make this cast throw.
            _mTool = (GeometryIntersectionTool)this.CreateTool();
        }

        /// <inheritdoc />
        public override IAtom Clone()
        {
            // Serialize runs before DoClone; the copy is a fresh instance through the public
            // constructor, so it gets its own intersection tool instead of sharing _mTool.
            Serialize();
            AtomFourSidesSeekCenter destAtom = new AtomFourSidesSeekCenter();
            DoClone(destAtom);
            return destAtom;
        }

        protected override void CreateSetting()
        {
            // Keeps both the typed _setting field and the base Setting property pointing at the
            // same object, because DoRun reads references through Setting and state through
            // _setting.
            _setting = new AtomFourSidesSeekCenterSetting(this);
            this.Setting = _setting;
        }

        /// <summary>
        /// Checks every required input instead of stopping at the first missing one, so a single
        /// build reports all missing references; each one uses message code "0007" with a
        /// key-specific translated text.
        /// </summary>
        public override bool Validate()
        {
            // Step 1: check settings
            bool valid = base.Validate();
            if (_setting.InputImage == null)
            {
                string message = this.Translate("InputImageIsNull");
                this.AppendBuildMessage("0007", message, InfoType.ValueIsNull);
                valid = false;
            }

            if (_setting.RefLineUp == null)
            {
                string message = this.Translate("LineUpIsNull");
                this.AppendBuildMessage("0007", message, InfoType.ValueIsNull);
                valid = false;
            }

            if (_setting.RefLineDown == null)
            {
                string message = this.Translate("LineDownIsNull");
                this.AppendBuildMessage("0007", message, InfoType.ValueIsNull);
                valid = false;
            }

            if (_setting.RefLineLeft == null)
            {
                string message = this.Translate("LineLeftIsNull");
                this.AppendBuildMessage("0007", message, InfoType.ValueIsNull);
                valid = false;
            }

            if (_setting.RefLineRight == null)
            {
                string message = this.Translate("LineRightIsNull");
                this.AppendBuildMessage("0007", message, InfoType.ValueIsNull);
                valid = false;
            }

            // Stores the validation result in runSuccess, which DoRun resets to false before doing
            // any work.
            _setting.runSuccess = valid;
            return valid;
        }

        protected override void SetDefaultOutputItems()
        {
            // Registers the centre point, its X and Y, and the vertical flag; the flag is only
            // written in DoRun when the RefVertical mode is selected.
            this.AddOutputItem(SegOutputCenter, true, typeof(VPPoint), displayName: SegOutputCenter);
            this.AddOutputItem(SegOutputCenterX, true, typeof(double), displayName: SegOutputCenterX);
            this.AddOutputItem(SegOutputCenterY, true, typeof(double), displayName: SegOutputCenterY);
            this.AddOutputItem(SegOutputAllVertical, true, typeof(bool), displayName: SegOutputAllVertical);
            
            // Builds the run-result configuration after the outputs it refers to have been added.
            this.InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            // Cleared first so that any early return leaves the setting marked as failed; it is
            // only set back to true at the very end.
            _setting.runSuccess = false;
            // Each reference is resolved and null-checked in order (image, then up, down, left,
            // right). The first missing one writes ErrorMessage and ErrorCode 1 and returns
            // ValueIsNull, with log codes "0001" to "0005".
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            if (inputImage == null)
            {
                this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("InputImageIsNull"));
                this.CommonResultItems.SetValueByName("ErrorCode", 1);
                RunningLog.WriteError(VPModule.Algorithm, "0001", nameof(AtomFourSidesSeekCenter),
                    $"run failed with {this.Translate("InputImageIsNull")}.");
                return AtomStatus.ValueIsNull;
            }

            var refLineUp = Setting.GetReferencedData<VPLine>(_setting.RefLineUp);
            if (refLineUp == null)
            {
                this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LineUpIsNull"));
                this.CommonResultItems.SetValueByName("ErrorCode", 1);
                RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0002",
                    $"run failed with {this.Translate("LineUpIsNull")}.");
                return AtomStatus.ValueIsNull;
            }

            var refLineDown = Setting.GetReferencedData<VPLine>(_setting.RefLineDown);
            if (refLineDown == null)
            {
                this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LineDownIsNull"));
                this.CommonResultItems.SetValueByName("ErrorCode", 1);
                RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0003",
                    $"run failed with {this.Translate("LineDownIsNull")}.");
                return AtomStatus.ValueIsNull;
            }

            var refLineLeft = Setting.GetReferencedData<VPLine>(_setting.RefLineLeft);
            if (refLineLeft == null)
            {
                this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LineLeftIsNull"));
                this.CommonResultItems.SetValueByName("ErrorCode", 1);
                RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0004",
                    $"run failed with {this.Translate("LineLeftIsNull")}.");
                return AtomStatus.ValueIsNull;
            }

            var refLineRight = Setting.GetReferencedData<VPLine>(_setting.RefLineRight);
            if (refLineRight == null)
            {
                this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LineRightIsNull"));
                this.CommonResultItems.SetValueByName("ErrorCode", 1);
                RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0005",
                    $"run failed with {this.Translate("LineRightIsNull")}.");
                return AtomStatus.ValueIsNull;
            }

            try
            {
                // Defaults to true each run; only the RefVertical check below can clear it.
                _setting.isAllVertical = true;

                VPImage image = inputImage as VPImage;
                // Converts each line into the image's coordinate space before intersecting, so all
                // four corners come out in one consistent space.
                refLineUp = GeometryHelper.TransGeometrySpaceName(refLineUp, image) as VPLine;
                refLineDown = GeometryHelper.TransGeometrySpaceName(refLineDown, image) as VPLine;
                refLineLeft = GeometryHelper.TransGeometrySpaceName(refLineLeft, image) as VPLine;
                refLineRight = GeometryHelper.TransGeometrySpaceName(refLineRight, image) as VPLine;

                // The corners are formed from adjacent sides going clockwise: left with up, up
                // with right, right with down, and down with left. The first non-null point of
                // each result is used. A pair with no intersection, for example two parallel
                // sides, fails the run with that corner's message.
                _mTool.Intersection(inputImage, DalreNo_Enum_FeatureIntersection_Type.LineLine,
                    refLineLeft, refLineUp, out string message, out VPPoint[] points);
                _leftUpPoint = points.FirstOrDefault(x => x != null);
                if (_leftUpPoint == null)
                {
                    this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LeftUpPointNotFound"));
                    this.CommonResultItems.SetValueByName("ErrorCode", 1);
                    _setting.runSuccess = false;
                    RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0006",
                        $"run failed with {this.Translate("LeftUpPointNotFound")}.");
                    return AtomStatus.ValueIsNull;
                }

                // Tags the corner with the image's current space so that it and the centre carry
                // the same space name.
                _leftUpPoint.SpaceName = inputImage.CurrentSpaceName;

                _mTool.Intersection(inputImage, DalreNo_Enum_FeatureIntersection_Type.LineLine,
                    refLineUp, refLineRight, out string messageRU, out VPPoint[] pointsRightUp);
                _rightUpPoint = pointsRightUp.FirstOrDefault(x => x != null);
                if (_rightUpPoint == null)
                {
                    this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("RightUpPointNotFound"));
                    this.CommonResultItems.SetValueByName("ErrorCode", 1);
                    _setting.runSuccess = false;
                    RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0006",
                        $"run failed with {this.Translate("RightUpPointNotFound")}.");
                    return AtomStatus.ValueIsNull;
                }

                _rightUpPoint.SpaceName = inputImage.CurrentSpaceName;

                _mTool.Intersection(inputImage, DalreNo_Enum_FeatureIntersection_Type.LineLine,
                    refLineRight, refLineDown, out string messageRD, out VPPoint[] pointsRightDown);
                _rightDownPoint = pointsRightDown.FirstOrDefault(x => x != null);
                if (_rightDownPoint == null)
                {
                    this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("RightDownPointNotFound"));
                    this.CommonResultItems.SetValueByName("ErrorCode", 1);
                    _setting.runSuccess = false;
                    RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0006",
                        $"run failed with {this.Translate("RightDownPointNotFound")}.");
                    return AtomStatus.ValueIsNull;
                }

                _rightDownPoint.SpaceName = inputImage.CurrentSpaceName;

                _mTool.Intersection(inputImage, DalreNo_Enum_FeatureIntersection_Type.LineLine,
                    refLineDown, refLineLeft, out string messageLD, out VPPoint[] pointsLeftDown);
                _leftDownPoint = pointsLeftDown.FirstOrDefault(x => x != null);
                if (_leftDownPoint == null)
                {
                    this.CommonResultItems.SetValueByName("ErrorMessage", this.Translate("LeftDownPointNotFound"));
                    this.CommonResultItems.SetValueByName("ErrorCode", 1);
                    _setting.runSuccess = false;
                    RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0006",
                        $"run failed with {this.Translate("LeftDownPointNotFound")}.");
                    return AtomStatus.ValueIsNull;
                }

                _leftDownPoint.SpaceName = inputImage.CurrentSpaceName;

                // By this point all four corners are non-null, because each null case returned
                // above.
                if (_leftUpPoint != null && _rightUpPoint != null && _rightDownPoint != null && _leftDownPoint != null)
                {
                    // Each corner angle is the rotation difference of its two sides, folded when
                    // it lies outside ±180. For example, up at 270 and left at 0 give 270, which
                    // folds to 360 − 270 = 90. A difference of −270 folds to −360 + 270 = −90.
                    _leftUpAngle = refLineUp.Rotation - refLineLeft.Rotation;
                    if (_leftUpAngle > 180) _leftUpAngle = 360 - _leftUpAngle;
                    if (_leftUpAngle < -180) _leftUpAngle = -360 - _leftUpAngle;

                    _rightUpAngle = refLineRight.Rotation - refLineUp.Rotation;
                    if (_rightUpAngle > 180) _rightUpAngle = 360 - _rightUpAngle;
                    if (_rightUpAngle < -180) _rightUpAngle = -360 - _rightUpAngle;

                    _rightDownAngle = refLineDown.Rotation - refLineRight.Rotation;
                    if (_rightDownAngle > 180) _rightDownAngle = 360 - _rightDownAngle;
                    if (_rightDownAngle < -180) _rightDownAngle = -360 - _rightDownAngle;

                    _leftDownAngle = refLineLeft.Rotation - refLineDown.Rotation;
                    if (_leftDownAngle > 180) _leftDownAngle = 360 - _leftDownAngle;
                    if (_leftDownAngle < -180) _leftDownAngle = -360 - _leftDownAngle;

                    // Copies the four angles onto the setting so they are available after the run
                    // alongside the centre.
                    _setting.angleLU = _leftUpAngle;
                    _setting.angleRU = _rightUpAngle;
                    _setting.angleRD = _rightDownAngle;
                    _setting.angleLD = _leftDownAngle;

                    // In RefVertical mode, the absolute value of each corner angle must lie within
                    // [LowLimitOfAngle, UpperLimitOfAngle]. A single corner outside the range
                    // clears isAllVertical. For example, with limits 89 and 91, corners 90, 90.5,
                    // 92 and 89.5 fail on the 92.
                    if (_setting.Vertical == VerticalControlType.RefVertical)
                    {
                        double LUAngle = Math.Abs(_leftUpAngle);
                        double RUAngle = Math.Abs(_rightUpAngle);
                        double RDAngle = Math.Abs(_rightDownAngle);
                        double LDAngle = Math.Abs(_leftDownAngle);
                        if (LUAngle < _setting.LowLimitOfAngle || LUAngle > _setting.UpperLimitOfAngle ||
                            RUAngle < _setting.LowLimitOfAngle || RUAngle > _setting.UpperLimitOfAngle ||
                            RDAngle < _setting.LowLimitOfAngle || RDAngle > _setting.UpperLimitOfAngle ||
                            LDAngle < _setting.LowLimitOfAngle || LDAngle > _setting.UpperLimitOfAngle)
                        {
                            _setting.isAllVertical = false;
                        }
                    }

                    // The centre is the plain average of the four corners. For example, (0,0),
                    // (10,0), (10,6) and (0,6) give (5,3). It is written into the existing
                    // centerPoint object rather than a new one.
                    _setting.centerPoint.X = ((_leftUpPoint.X + _rightUpPoint.X + _rightDownPoint.X + _leftDownPoint.X) / 4);
                    _setting.centerPoint.Y = ((_leftUpPoint.Y + _rightUpPoint.Y + _rightDownPoint.Y + _leftDownPoint.Y) / 4);
                    _setting.centerPoint.SpaceName = image.CurrentSpaceName;
                }

                // Set output parameters
                this.OutputItems.SetValueByName(SegOutputCenter, _setting.centerPoint);
                // The X and Y outputs are copied from the same centerPoint written just above. On
                // any failure return, DoRun does not write these outputs.
                this.OutputItems.SetValueByName(SegOutputCenterX, _setting.centerPoint.X);
                this.OutputItems.SetValueByName(SegOutputCenterY, _setting.centerPoint.Y);

                // Outside RefVertical mode the AllVertical output is not written by this run.
                if(_setting.Vertical == VerticalControlType.RefVertical)
                {
                    this.OutputItems.SetValueByName(SegOutputAllVertical, _setting.isAllVertical);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the space conversion, intersection or output writes is logged
                // and reported as ValueIsNull. In that case centerPoint may keep values from an
                // earlier run.
                RunningLog.WriteError(VPModule.Algorithm, nameof(AtomFourSidesSeekCenter), "0006",
                    $"run failed with {ex.Message}.");
                _setting.runSuccess = false;
                return AtomStatus.ValueIsNull;
            }

            _setting.runSuccess = true;
            return AtomStatus.Succeed;
        }

        public override VPRecord CreateCurrentRecord()
        {
            // Builds the "Current" display record from the image plus, when ShowLine is on, the
            // four input lines; it does not depend on DoRun having run.
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);

            VPRecord record = new VPRecord { Name = "Current" };
            record.SetImage(inputImage);

            if (inputImage != null)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                // The lines are drawn after applying the image's transform between its "Current"
                // and "Pixel" spaces.
                VPTransform VPTransform = inputImage.GetTransform("Current", "Pixel");
                if (_setting.ShowLine)
                {
                    // The null-conditional operator means an unresolved reference gives null
                    // instead of throwing; the checks below then skip it.
                    var refLineUp = this.Setting.GetReferencedData<VPLine>(_setting.RefLineUp)?.Transform(VPTransform);
                    var refLineDown = this.Setting.GetReferencedData<VPLine>(_setting.RefLineDown)?.Transform(VPTransform);
                    var refLineLeft = this.Setting.GetReferencedData<VPLine>(_setting.RefLineLeft)?.Transform(VPTransform);
                    var refLineRight = this.Setting.GetReferencedData<VPLine>(_setting.RefLineRight)?.Transform(VPTransform);

                    if (_setting.RefLineUp != null && refLineUp != null)
                    {
                        geometries.Add(refLineUp);
                    }

                    if (_setting.RefLineDown != null && refLineDown != null)
                    {
                        geometries.Add(refLineDown);
                    }

                    if (_setting.RefLineLeft != null && refLineLeft != null)
                    {
                        geometries.Add(refLineLeft);
                    }

                    if (_setting.RefLineRight != null && refLineRight != null)
                    {
                        geometries.Add(refLineRight);
                    }

                    // Graphics are only attached when at least one line was resolved, so a record
                    // with no lines carries just the image.
                    if (geometries.Count > 0)
                    {
                        record.AddResultGraphic(geometries);
                    }
                }
            }

            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            // Builds the "Result" record the same way as CreateCurrentRecord, and also adds the
            // centre point.
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);

            VPRecord record = new VPRecord { Name = "Result" };
            record.SetImage(inputImage);

            if (inputImage != null)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                VPTransform VPTransform = inputImage.GetTransform("Current", "Pixel");

                if (_setting.ShowLine)
                {
                    var refLineUp = this.Setting.GetReferencedData<VPLine>(_setting.RefLineUp)?.Transform(VPTransform);
                    var refLineDown = this.Setting.GetReferencedData<VPLine>(_setting.RefLineDown)?.Transform(VPTransform);
                    var refLineLeft = this.Setting.GetReferencedData<VPLine>(_setting.RefLineLeft)?.Transform(VPTransform);
                    var refLineRight = this.Setting.GetReferencedData<VPLine>(_setting.RefLineRight)?.Transform(VPTransform);

                    if (_setting.RefLineUp != null && refLineUp != null)
                    {
                        geometries.Add(refLineUp);
                    }

                    if (_setting.RefLineDown != null && refLineDown != null)
                    {
                        geometries.Add(refLineDown);
                    }

                    if (_setting.RefLineLeft != null && refLineLeft != null)
                    {
                        geometries.Add(refLineLeft);
                    }

                    if (_setting.RefLineRight != null && refLineRight != null)
                    {
                        geometries.Add(refLineRight);
                    }
                }

                // The centre is the object on the setting that DoRun last wrote. It is added
                // as-is, without the transform applied to the lines, and it reflects the most
                // recent run even if that run failed partway.
                if (_setting.ShowCenter)
                {
                    if (_setting.centerPoint != null)
                    {
                        geometries.Add(_setting.centerPoint);
                    }
                }

                // Lines and centre are attached together as one graphic list, and only when at
                // least one was added.
                if (geometries.Count > 0)
                {
                    record.AddResultGraphic(geometries);
                }
            }

            return record;
        }

        protected override string Translate(string content)
        {
            // Every key is namespaced under this atom. For example, "InputImageIsNull" is looked
            // up as "Atom.FourSidesSeekCenter.InputImageIsNull".
            return TranslateHelper.Translate("Atom.FourSidesSeekCenter." + content, true, false);
        }

        protected override IALTool CreateTool()
        {
            // The constructor casts this result to GeometryIntersectionTool, so this must keep
            // returning that type.
            return new GeometryIntersectionTool();
        }
    }
}
