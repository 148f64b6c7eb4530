/*
 * Computes the bisector of two lines and its perpendicular through their intersection, returning
 * them in an AngleBisectorToolResults. Execute first checks a license feature, then maps both
 * lines into the image's selected space, derives the bisector direction from the two rotations,
 * locates the intersection with a CogIntersectLineLineTool and places both result lines there.
 * RotationControl, the only settable state, chooses how the reported angles are shifted by a full
 * turn. Failures other than exceptions come back as a Message on the result rather than as a
 * throw.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Algorithm.License;
using Cognex.VisionPro.Dimensioning;

namespace ELLEVEL
{
    [Serializable]
    public class SegmentAvgLines : CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// Feature number checked against the license service on every Execute.
        /// </summary>
        int FeatureCode = 581;
        LicenseService LicenseManager = LicenseService.Instance;
        /// <summary>
        /// Distinct bits for OnChanged; SfNextSf leaves the next bit for subclasses.
        /// </summary>
        public const long SfRotationControl = 0x10;
        protected const long SfNextSf = 0x20;
        /// <summary>
        /// 0 keeps the computed angle, 1 shifts negative angles up by 2π, 2 shifts positive angles
        /// down by 2π; any other value leaves both result lines at their default pose with angles 0
        /// while still reporting success.
        /// </summary>
        private int _rotationControl;
        public SegmentAvgLines()
        {
            _rotationControl=  0;
        }
        /// <summary>
        /// Copies only RotationControl; the license fields come from their initializers in every
        /// constructor.
        /// </summary>
        public SegmentAvgLines(SegmentAvgLines other)
        {
            _rotationControl=other._rotationControl;
        }

        private SegmentAvgLines(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public int RotationControl
        {
            get { return _rotationControl; }
            set
            {
                if (value == _rotationControl)
                    return;
                _rotationControl = value;
                base.OnChanged(SfRotationControl);
            }
        }

        public object Clone()
        {
            return new SegmentAvgLines(this);
        }

        /// <summary>
        /// 运行
        /// </summary>
        public AngleBisectorToolResults Execute(ICogImage InputImage, CogLine LineA, CogLine LineB)
        {
            AngleBisectorToolResults results = new AngleBisectorToolResults();
            // Any value other than 1 returns at once with only a message set, so the lines stay
            // null and the tool reports Error.
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                string msg = "没有相关功能Key授权";
                results.Message = (msg);
                return results;
            }
        
            try
            {
                // Checked before mapping, which would otherwise dereference a null line.
                if (LineA == null || LineB == null)
                {
                    results.Message = ("请绘制直线");
                    return results;
                }
                //预处理结果--对直线A和直线B的两坐标系下拉处理
                CogLine cogLineA = LineA.Map(InputImage.GetTransform(InputImage.SelectedSpaceName, LineA.SelectedSpaceName), CogCopyShapeConstants.All) as CogLine;
                CogLine cogLineB = LineB.Map(InputImage.GetTransform(InputImage.SelectedSpaceName, LineB.SelectedSpaceName), CogCopyShapeConstants.All) as CogLine;

                double line1X, line1Y, line1R;

                cogLineA.GetXYRotation(out line1X, out line1Y, out line1R);

                double line2X, line2Y, line2R;

                cogLineB.GetXYRotation(out line2X, out line2Y, out line2R);

                // Unit direction vectors of the two lines.
                double X1 = Math.Cos(line1R);
                double Y1 = Math.Sin(line1R);

                double X2 = Math.Cos(line2R);
                double Y2 = Math.Sin(line2R);

                double dotProduct = X1 * X2 + Y1 * Y2;
                // Rounding can push the dot product of unit vectors just past ±1, where Acos
                // returns NaN; clamping keeps the angle between 0 and π.
                dotProduct = Math.Min(1, Math.Max(-1, dotProduct));
                double angleBetweenLines = Math.Acos(dotProduct);

                // Turning line A by half the angle either way gives two candidate directions; only
                // one of them points between A and B.
                double angle1 = line1R + angleBetweenLines / 2.0;
                double angle2 = line1R - angleBetweenLines / 2.0;

                double rot1X = Math.Cos(angle1);
                double rot1Y = Math.Sin(angle1);

                double rot2X = Math.Cos(angle2);
                double rot2Y = Math.Sin(angle2);

                double anglecos1 = (rot1X) * X2 + (rot1Y) * Y2;
                double anglecos2 = (rot2X) * X2 + (rot2Y) * Y2;

                double rot = angle1;

                // Keeps the candidate whose direction is closer to B. Example: A at 0 and B at π/2
                // give an angle of π/2, candidates π/4 and −π/4 with cosines to B of about 0.707
                // and −0.707, so rot is π/4; with B at −π/2 the same steps choose −π/4.
                if (anglecos1 < anglecos2)
                    rot = angle2;
                CogIntersectLineLineTool intersect = new CogIntersectLineLineTool();
                intersect.InputImage = InputImage;
                // The intersection tool gets the original lines and the image, not the mapped
                // copies used for the angle.
                intersect.LineA = LineA;
                intersect.LineB = LineB;
                intersect.Run();
                // Lines that do not intersect, such as parallel ones, go to the else branch with a
                // message instead of an exception.
                if (intersect.Intersects && intersect.NumPoints != -1)
                {
                    CogLine Bisector = new CogLine();
                    Bisector.Color = CogColorConstants.Green;
                    Bisector.SelectedSpaceName = InputImage.SelectedSpaceName;

                    CogLine VerticalBisector = new CogLine();
                    VerticalBisector.Color = CogColorConstants.Green;
                    VerticalBisector.SelectedSpaceName = InputImage.SelectedSpaceName;

                    // In each case the line and its reported angle get the same value; the
                    // perpendicular always starts as rot plus π/2 before any shift.
                    switch (RotationControl)
                    {
                        case 0:
                            Bisector.SetXYRotation(intersect.X, intersect.Y, rot);
                            VerticalBisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI / 2);
                            results.BisectorLineAngle = rot;
                            results.VerticalBisectorLineAngle = rot + Math.PI / 2;
                            break;
                        case 1:
                            // Example: rot = −π/4 (−45°) becomes 7π/4, while its perpendicular π/4
                            // is not negative and stays.
                            if (CogMisc.RadToDeg(rot) < 0.0) 
                            {
                                results.BisectorLineAngle = rot + Math.PI *2;
                                Bisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI * 2);
                            }
                            else
                            {
                                results.BisectorLineAngle = rot;
                                Bisector.SetXYRotation(intersect.X, intersect.Y, rot);
                            }
                            // Only perpendicular angles from −180° up to but not including 0° are
                            // shifted up; for example rot = −3π/4 gives −π/4, reported as 7π/4.
                            if (CogMisc.RadToDeg(rot+Math.PI/2) >= -180.0 && CogMisc.RadToDeg(rot + Math.PI / 2) < 0.0)
                            {
                                results.VerticalBisectorLineAngle = rot + Math.PI / 2 + Math.PI * 2;
                                VerticalBisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI/2 + Math.PI * 2);
                            }
                            else
                            {
                                results.VerticalBisectorLineAngle = rot + Math.PI / 2;
                                VerticalBisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI / 2);
                            }
                            break;
                        case 2:
                            // Example: rot = π/4 becomes −7π/4 and its perpendicular 3π/4 becomes
                            // −5π/4; an angle of exactly zero is left unchanged by both tests.
                            if (CogMisc.RadToDeg(rot) > 0.0)
                            { 
                                results.BisectorLineAngle = rot -Math.PI*2;
                                Bisector.SetXYRotation(intersect.X, intersect.Y, rot - Math.PI * 2);
                            }
                            else
                                {
                                results.BisectorLineAngle = rot;
                                Bisector.SetXYRotation(intersect.X, intersect.Y, rot);
                            }

                            if (CogMisc.RadToDeg(rot + Math.PI / 2) > 0.0)
                            {
                                results.VerticalBisectorLineAngle = rot + Math.PI / 2 - Math.PI*2;
                               
                                VerticalBisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI / 2 - Math.PI * 2);
                            }
                            else
                            {
                                results.VerticalBisectorLineAngle = rot + Math.PI / 2;
                               
                                VerticalBisector.SetXYRotation(intersect.X, intersect.Y, rot + Math.PI / 2);
                            }
                            break;
                    }
                    // Marker at the intersection, turned by π/4 and drawn in the image's space; it
                    // is only set on this branch.
                    CogPointMarker CogPointMarker = new CogPointMarker();
                    CogPointMarker.X = intersect.X;
                    CogPointMarker.Y = intersect.Y;
                    CogPointMarker.Rotation = 0.25 * Math.PI;
                    CogPointMarker.LineWidthInScreenPixels = 1;
                    CogPointMarker.SelectedSpaceName = InputImage.SelectedSpaceName;
                    CogPointMarker.Color = CogColorConstants.Yellow;
                    results.IntersectPoint = CogPointMarker;
                    results.AngleBisectorLine = Bisector;
                    results.VerticalAngleBisectorLine = VerticalBisector;
                    // An empty message marks success for InternalRun.
                    results.Message = ("");
                }
                else
                {
                    // Results are cleared explicitly so the display code finds null lines and
                    // skips them.
                    results.IntersectPoint = null;
                    results.AngleBisectorLine = null;
                    results.BisectorLineAngle =0;
                    results.VerticalAngleBisectorLine = null;
                    results.VerticalBisectorLineAngle = 0;
                    results.Message = ("直线A、B平行，无法创建角平分线!");
                }
                return results;
            }

            catch (CogException ex)
            {
                // VisionPro exceptions pass out as they are; any other exception is wrapped in
                // AngleBisectorToolException that carries only its message text.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new AngleBisectorToolException(ex.Message);
            }
        }
    }
}
