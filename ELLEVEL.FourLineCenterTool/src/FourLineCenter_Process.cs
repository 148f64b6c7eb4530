/*
 * Computes the center and the four corners of a quadrilateral bounded by four caller-supplied
 * lines, along with corner and line angles and drawable segments, and packs them into a
 * serializable, cloneable result object. FourLineCenter_Process.Execute first checks a license
 * feature and validates its inputs. It then maps each line into the input image's selected space,
 * intersects adjacent lines clockwise from top-left, and averages the four corners to get the
 * center. Finally it builds six segments from the corners and applies an optional inclusive angle
 * range test. Each call creates a new result and reports non-exception failures through Message
 * instead of throwing.
 */
using System;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    /// <summary>
    /// Result record filled by FourLineCenter_Process.Execute, with every coordinate in the input
    /// image's selected space. The numeric properties are plain fields, while the six segment
    /// setters store copies.
    /// </summary>
    [Serializable]
    public class FourLineCenter_Results : CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// During Execute this field first holds a running sum of the corner X values found so far;
        /// it is divided by four only after all four intersections succeed.
        /// </summary>
        private double _centerX;

        private double _centerY;

        /// <summary>
        /// Absolute value of the rotation reported by intersecting the left and top lines. The
        /// other three corner angle fields are filled the same way from their own line pairs.
        /// </summary>
        private double _angle_topLeftCorner;

        private double _angle_topRightCorner;

        private double _angle_bottomRightCorner;

        private double _angle_bottomLeftCorner;

        /// <summary>
        /// Rotation of the mapped top line, taken as reported and not passed through Math.Abs,
        /// unlike the corner angles.
        /// </summary>
        private double _angle_topLine;

        private double _angle_bottomLine;

        private double _angle_leftLine;

        private double _angle_rightLine;

        /// <summary>
        /// True when the angle check was skipped or when every corner angle fell inside the
        /// inclusive threshold range. Any early return from Execute leaves it at the bool default,
        /// false.
        /// </summary>
        private bool _allConersAreRightAngle;

        /// <summary>
        /// Each corner comes from intersecting adjacent mapped lines: top-left from left and top,
        /// top-right from top and right, bottom-right from right and bottom, bottom-left from
        /// bottom and left.
        /// </summary>
        private double _topLeftCornerX;

        private double _topLeftCornerY;

        private double _topRightCornerX;

        private double _topRightCornerY;

        private double _bottomRightCornerX;

        private double _bottomRightCornerY;

        private double _bottomLeftCornerX;

        private double _bottomLeftCornerY;

        /// <summary>
        /// Joins the midpoint of the left side to the midpoint of the right side. For corners
        /// (0,0),(10,0),(10,6),(0,6) it runs from (0,3) to (10,3).
        /// </summary>
        private CogLineSegment _horzCenterLineSegment;

        /// <summary>
        /// Joins the midpoint of the top side to the midpoint of the bottom side. For the rectangle
        /// above it runs from (5,0) to (5,6).
        /// </summary>
        private CogLineSegment _vertCenterLineSegment;

        /// <summary>
        /// All six segments stay null until Execute gets past all four intersections.
        /// </summary>
        private CogLineSegment _topLineSegment;

        private CogLineSegment _bottomLineSegment;

        private CogLineSegment _leftLineSegment;

        private CogLineSegment _rightLineSegment;

        /// <summary>
        /// Overwritten with an error text when Execute returns early for a null image, a null line
        /// or a failed intersection. Callers should check it before trusting the numbers.
        /// </summary>
        private string _msg;

        public double CenterX
        {
            get
            {
                return _centerX;
            }
            set
            {
                _centerX = value;
            }
        }

        public double CenterY
        {
            get
            {
                return _centerY;
            }
            set
            {
                _centerY = value;
            }
        }

        public double Angle_TopLeftCorner
        {
            get
            {
                return _angle_topLeftCorner;
            }
            set
            {
                _angle_topLeftCorner = value;
            }
        }

        public double Angle_TopRightCorner
        {
            get
            {
                return _angle_topRightCorner;
            }
            set
            {
                _angle_topRightCorner = value;
            }
        }

        public double Angle_BottomRightCorner
        {
            get
            {
                return _angle_bottomRightCorner;
            }
            set
            {
                _angle_bottomRightCorner = value;
            }
        }

        public double Angle_BottomLeftCorner
        {
            get
            {
                return _angle_bottomLeftCorner;
            }
            set
            {
                _angle_bottomLeftCorner = value;
            }
        }

        public double Angle_TopLine
        {
            get
            {
                return _angle_topLine;
            }
            set
            {
                _angle_topLine = value;
            }
        }

        public double Angle_BottomLine
        {
            get
            {
                return _angle_bottomLine;
            }
            set
            {
                _angle_bottomLine = value;
            }
        }

        public double Angle_LeftLine
        {
            get
            {
                return _angle_leftLine;
            }
            set
            {
                _angle_leftLine = value;
            }
        }

        public double Angle_RightLine
        {
            get
            {
                return _angle_rightLine;
            }
            set
            {
                _angle_rightLine = value;
            }
        }

        public bool AllCornerSAreRightAngle
        {
            get
            {
                return _allConersAreRightAngle;
            }
            set
            {
                _allConersAreRightAngle = value;
            }
        }

        public double TopLeftCornerX
        {
            get
            {
                return _topLeftCornerX;
            }
            set
            {
                _topLeftCornerX = value;
            }
        }

        public double TopLeftCornerY
        {
            get
            {
                return _topLeftCornerY;
            }
            set
            {
                _topLeftCornerY = value;
            }
        }

        public double TopRightCornerX
        {
            get
            {
                return _topRightCornerX;
            }
            set
            {
                _topRightCornerX = value;
            }
        }

        public double TopRightCornerY
        {
            get
            {
                return _topRightCornerY;
            }
            set
            {
                _topRightCornerY = value;
            }
        }

        public double BottomRightCornerX
        {
            get
            {
                return _bottomRightCornerX;
            }
            set
            {
                _bottomRightCornerX = value;
            }
        }

        public double BottomRightCornerY
        {
            get
            {
                return _bottomRightCornerY;
            }
            set
            {
                _bottomRightCornerY = value;
            }
        }

        public double BottomLeftCornerX
        {
            get
            {
                return _bottomLeftCornerX;
            }
            set
            {
                _bottomLeftCornerX = value;
            }
        }

        public double BottomLeftCornerY
        {
            get
            {
                return _bottomLeftCornerY;
            }
            set
            {
                _bottomLeftCornerY = value;
            }
        }

        public CogLineSegment HorzCenterLineSegment
        {
            get
            {
                return _horzCenterLineSegment;
            }
            // A new value is stored as a copy made with CogCopyShapeConstants.All, so later edits
            // to the caller's segment do not reach the stored one. When the stored segment already
            // equals the value, the existing instance is kept.
            set
            {
                if (_horzCenterLineSegment == null || !_horzCenterLineSegment.Equals(value))
                {
                    _horzCenterLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment VertCenterLineSegment
        {
            get
            {
                return _vertCenterLineSegment;
            }
            // Same copy-unless-equal rule as HorzCenterLineSegment.
            set
            {
                if (_vertCenterLineSegment == null || !_vertCenterLineSegment.Equals(value))
                {
                    _vertCenterLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment TopLineSegment
        {
            get
            {
                return _topLineSegment;
            }
            // Same copy-unless-equal rule, so the segment built in Execute is not the stored
            // instance.
            set
            {
                if (_topLineSegment == null || !_topLineSegment.Equals(value))
                {
                    _topLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment BottomLineSegment
        {
            get
            {
                return _bottomLineSegment;
            }
            set
            {
                if (_bottomLineSegment == null || !_bottomLineSegment.Equals(value))
                {
                    _bottomLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment LeftLineSegment
        {
            get
            {
                return _leftLineSegment;
            }
            set
            {
                if (_leftLineSegment == null || !_leftLineSegment.Equals(value))
                {
                    _leftLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment RightLineSegment
        {
            get
            {
                return _rightLineSegment;
            }
            set
            {
                if (_rightLineSegment == null || !_rightLineSegment.Equals(value))
                {
                    _rightLineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public string Message
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// Leaves every number at zero, the flag false and all segments and the message null until
        /// Execute fills them.
        /// </summary>
        public FourLineCenter_Results()
        {
        }

        /// <summary>
        /// Copy constructor used by Clone. Value fields are copied directly, and each non-null
        /// segment is copied with CogCopyShapeConstants.All, so the clone shares no segment
        /// instances with the source.
        /// </summary>
        public FourLineCenter_Results(FourLineCenter_Results other)
        {
            _centerX = other._centerX;
            _centerY = other._centerY;
            _angle_topLeftCorner = other._angle_topLeftCorner;
            _angle_topRightCorner = other._angle_topRightCorner;
            _angle_bottomLeftCorner = other._angle_bottomLeftCorner;
            _angle_bottomRightCorner = other._angle_bottomRightCorner;
            _angle_topLine = other._angle_topLine;
            _angle_bottomLine = other._angle_bottomLine;
            _angle_leftLine = other._angle_leftLine;
            _angle_rightLine = other._angle_rightLine;
            _allConersAreRightAngle = other._allConersAreRightAngle;
            _topLeftCornerX = other._topLeftCornerX;
            _topLeftCornerY = other._topLeftCornerY;
            _topRightCornerX = other._topRightCornerX;
            _topRightCornerY = other._topRightCornerY;
            _bottomRightCornerX = other._bottomRightCornerX;
            _bottomRightCornerY = other._bottomRightCornerY;
            _bottomLeftCornerX = other._bottomLeftCornerX;
            _bottomLeftCornerY = other._bottomLeftCornerY;
            // The null checks are needed because segments remain null in a result produced by an
            // early return of Execute.
            if (other._horzCenterLineSegment != null)
            {
                _horzCenterLineSegment = other._horzCenterLineSegment.Copy(CogCopyShapeConstants.All);
            }
            if (other._vertCenterLineSegment != null)
            {
                _vertCenterLineSegment = other._vertCenterLineSegment.Copy(CogCopyShapeConstants.All);
            }
            if (other._topLineSegment != null)
            {
                _topLineSegment = other._topLineSegment.Copy(CogCopyShapeConstants.All);
            }
            if (other._bottomLineSegment != null)
            {
                _bottomLineSegment = other._bottomLineSegment.Copy(CogCopyShapeConstants.All);
            }
            if (other._leftLineSegment != null)
            {
                _leftLineSegment = other._leftLineSegment.Copy(CogCopyShapeConstants.All);
            }
            if (other._rightLineSegment != null)
            {
                _rightLineSegment = other._rightLineSegment.Copy(CogCopyShapeConstants.All);
            }
            _msg = other._msg;
        }

        /// <summary>
        /// Deserialization constructor; it forwards to the base class and sets no fields itself.
        /// </summary>
        private FourLineCenter_Results(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns a new instance built by the copy constructor, so segments are duplicated rather
        /// than shared.
        /// </summary>
        public object Clone()
        {
            return new FourLineCenter_Results(this);
        }
    }
    /// <summary>
    /// Calculator holding no per-run state. Each Execute call builds a fresh result, so one
    /// instance can be reused across runs.
    /// </summary>
    public class FourLineCenter_Process : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2L;

        /// <summary>
        /// Feature identifier passed to the license service; Execute proceeds only when the service
        /// returns 1 for it.
        /// </summary>
        private int _featureCode = 581;

        /// <summary>
        /// Taken from LicenseService.Instance when the object is constructed.
        /// </summary>
        private LicenseService _licenseManager = LicenseService.Instance;

        public FourLineCenter_Process()
        {
        }

        /// <summary>
        /// Copies nothing from other. The new object gets its feature code and license service from
        /// the field initializers, as every constructor does.
        /// </summary>
        public FourLineCenter_Process(FourLineCenter_Process other)
        {
        }

        /// <summary>
        /// Field initializers still run here, so a deserialized object has the same feature code
        /// and license service as one built directly.
        /// </summary>
        private FourLineCenter_Process(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Clones through the copy constructor; there are no settings to carry over.
        /// </summary>
        public object Clone()
        {
            return new FourLineCenter_Process(this);
        }

        /// <summary>
        /// Returns a result object on every non-exception path. The thresholds must be in the same
        /// units as the rotation reported by CogMath.IntersectLineLine, and each line may carry any
        /// space name that the image's transform tree can resolve.
        /// </summary>
        public FourLineCenter_Results Execute(ICogImage InputImage, CogLine topLine, CogLine bottomLine, CogLine leftLine, CogLine rightLine, bool checkAngleRange, double angleMinThresh, double angleMaxThresh)
        {
            // A fresh result per call means results already handed to callers are never changed by
            // later runs.
            FourLineCenter_Results fourLineCenter_Results = new FourLineCenter_Results();
            fourLineCenter_Results.Message = "";
            // The license gate runs before the try block, so a failed check returns the default
            // result without throwing and without reading any input.
            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                string message = "";
                fourLineCenter_Results.Message = message;
                return fourLineCenter_Results;
            }
            try
            {
                if (InputImage == null)
                {
                    fourLineCenter_Results.Message = "Input Image == null";
                    return fourLineCenter_Results;
                }
                // All four lines are required; a single null line fails the whole call.
                if (topLine == null || bottomLine == null || leftLine == null || rightLine == null)
                {
                    fourLineCenter_Results.Message = "line == null";
                    return fourLineCenter_Results;
                }
                // The transform is requested between the image's selected space and the line's
                // selected space. Map produces a new line, which is then labelled with the image's
                // space name, so all four lines and the intersections below share one coordinate
                // space.
                ICogTransform2D transform = InputImage.GetTransform(InputImage.SelectedSpaceName, topLine.SelectedSpaceName);
                CogLine mappedTop = topLine.Map(transform, CogCopyShapeConstants.All) as CogLine;
                mappedTop.SelectedSpaceName = InputImage.SelectedSpaceName;
                transform = InputImage.GetTransform(InputImage.SelectedSpaceName, bottomLine.SelectedSpaceName);
                CogLine mappedBottom = bottomLine.Map(transform, CogCopyShapeConstants.All) as CogLine;
                mappedBottom.SelectedSpaceName = InputImage.SelectedSpaceName;
                transform = InputImage.GetTransform(InputImage.SelectedSpaceName, leftLine.SelectedSpaceName);
                CogLine mappedLeft = leftLine.Map(transform, CogCopyShapeConstants.All) as CogLine;
                mappedLeft.SelectedSpaceName = InputImage.SelectedSpaceName;
                transform = InputImage.GetTransform(InputImage.SelectedSpaceName, rightLine.SelectedSpaceName);
                CogLine mappedRight = rightLine.Map(transform, CogCopyShapeConstants.All) as CogLine;
                mappedRight.SelectedSpaceName = InputImage.SelectedSpaceName;
                // The out variables are reused for all four intersections. Each value is copied
                // into the result before the next call overwrites it.
                string intersectError = "Intersect Error";
                int intersectionCount = 0;
                double x = 0.0;
                double y = 0.0;
                double rotation = 0.0;
                // An intersectionCount below 1, as with parallel lines, ends the call. Corners
                // already stored stay in the result, and CenterX and CenterY hold an undivided
                // partial sum.
                CogMath.IntersectLineLine(mappedLeft, mappedTop, InputImage, out intersectionCount, out x, out y, out rotation);
                if (intersectionCount < 1)
                {
                    fourLineCenter_Results.Message = intersectError;
                    return fourLineCenter_Results;
                }
                fourLineCenter_Results.TopLeftCornerX = x;
                fourLineCenter_Results.TopLeftCornerY = y;
                // Math.Abs drops the sign of the rotation, so the range test below compares
                // magnitudes only.
                fourLineCenter_Results.Angle_TopLeftCorner = Math.Abs(rotation);
                // The first corner starts the center sum by assignment; later corners add to it.
                fourLineCenter_Results.CenterX = x;
                fourLineCenter_Results.CenterY = y;
                CogMath.IntersectLineLine(mappedTop, mappedRight, InputImage, out intersectionCount, out x, out y, out rotation);
                if (intersectionCount < 1)
                {
                    fourLineCenter_Results.Message = intersectError;
                    return fourLineCenter_Results;
                }
                fourLineCenter_Results.TopRightCornerX = x;
                fourLineCenter_Results.TopRightCornerY = y;
                fourLineCenter_Results.Angle_TopRightCorner = Math.Abs(rotation);
                // The running sum now holds two corners.
                fourLineCenter_Results.CenterX += x;
                fourLineCenter_Results.CenterY += y;
                CogMath.IntersectLineLine(mappedRight, mappedBottom, InputImage, out intersectionCount, out x, out y, out rotation);
                if (intersectionCount < 1)
                {
                    fourLineCenter_Results.Message = intersectError;
                    return fourLineCenter_Results;
                }
                fourLineCenter_Results.BottomRightCornerX = x;
                fourLineCenter_Results.BottomRightCornerY = y;
                fourLineCenter_Results.Angle_BottomRightCorner = Math.Abs(rotation);
                fourLineCenter_Results.CenterX += x;
                fourLineCenter_Results.CenterY += y;
                // Closing the loop with bottom and left gives the fourth, bottom-left corner.
                CogMath.IntersectLineLine(mappedBottom, mappedLeft, InputImage, out intersectionCount, out x, out y, out rotation);
                if (intersectionCount < 1)
                {
                    fourLineCenter_Results.Message = intersectError;
                    return fourLineCenter_Results;
                }
                fourLineCenter_Results.BottomLeftCornerX = x;
                fourLineCenter_Results.BottomLeftCornerY = y;
                fourLineCenter_Results.Angle_BottomLeftCorner = Math.Abs(rotation);
                fourLineCenter_Results.CenterX += x;
                fourLineCenter_Results.CenterY += y;
                // Divides the sum by four to get the mean of the corners. Corners
                // (0,0),(10,0),(10,6),(0,6) sum to (20,12) and give center (5,3). This corner
                // average equals the diagonal intersection only for parallelograms.
                fourLineCenter_Results.CenterX /= 4.0;
                fourLineCenter_Results.CenterY /= 4.0;
                // The line angles come straight from the mapped lines' Rotation, not from the
                // corner points.
                fourLineCenter_Results.Angle_TopLine = mappedTop.Rotation;
                fourLineCenter_Results.Angle_BottomLine = mappedBottom.Rotation;
                fourLineCenter_Results.Angle_LeftLine = mappedLeft.Rotation;
                fourLineCenter_Results.Angle_RightLine = mappedRight.Rotation;
                // Each segment is built in the image's selected space and assigned through a
                // setter that stores a copy, so the local object is not referenced afterwards.
                CogLineSegment horzCenterSegment = new CogLineSegment();
                horzCenterSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                horzCenterSegment.StartX = (fourLineCenter_Results.TopLeftCornerX + fourLineCenter_Results.BottomLeftCornerX) * 0.5;
                horzCenterSegment.StartY = (fourLineCenter_Results.TopLeftCornerY + fourLineCenter_Results.BottomLeftCornerY) * 0.5;
                horzCenterSegment.EndX = (fourLineCenter_Results.TopRightCornerX + fourLineCenter_Results.BottomRightCornerX) * 0.5;
                horzCenterSegment.EndY = (fourLineCenter_Results.TopRightCornerY + fourLineCenter_Results.BottomRightCornerY) * 0.5;
                fourLineCenter_Results.HorzCenterLineSegment = horzCenterSegment;
                CogLineSegment vertCenterSegment = new CogLineSegment();
                vertCenterSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                vertCenterSegment.StartX = (fourLineCenter_Results.TopLeftCornerX + fourLineCenter_Results.TopRightCornerX) * 0.5;
                vertCenterSegment.StartY = (fourLineCenter_Results.TopLeftCornerY + fourLineCenter_Results.TopRightCornerY) * 0.5;
                vertCenterSegment.EndX = (fourLineCenter_Results.BottomLeftCornerX + fourLineCenter_Results.BottomRightCornerX) * 0.5;
                vertCenterSegment.EndY = (fourLineCenter_Results.BottomLeftCornerY + fourLineCenter_Results.BottomRightCornerY) * 0.5;
                fourLineCenter_Results.VertCenterLineSegment = vertCenterSegment;
                // Top runs left to right and the right edge top to bottom, while bottom runs right
                // to left and left runs bottom to top. Together the four edges trace TL, TR, BR,
                // BL and back to TL in one direction.
                CogLineSegment topSegment = new CogLineSegment();
                topSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                topSegment.StartX = fourLineCenter_Results.TopLeftCornerX;
                topSegment.StartY = fourLineCenter_Results.TopLeftCornerY;
                topSegment.EndX = fourLineCenter_Results.TopRightCornerX;
                topSegment.EndY = fourLineCenter_Results.TopRightCornerY;
                fourLineCenter_Results.TopLineSegment = topSegment;
                CogLineSegment bottomSegment = new CogLineSegment();
                bottomSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                bottomSegment.StartX = fourLineCenter_Results.BottomRightCornerX;
                bottomSegment.StartY = fourLineCenter_Results.BottomRightCornerY;
                bottomSegment.EndX = fourLineCenter_Results.BottomLeftCornerX;
                bottomSegment.EndY = fourLineCenter_Results.BottomLeftCornerY;
                fourLineCenter_Results.BottomLineSegment = bottomSegment;
                CogLineSegment leftSegment = new CogLineSegment();
                leftSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                // End is set before Start here, but the outcome is the same bottom-left to
                // top-left segment.
                leftSegment.EndX = fourLineCenter_Results.TopLeftCornerX;
                leftSegment.EndY = fourLineCenter_Results.TopLeftCornerY;
                leftSegment.StartX = fourLineCenter_Results.BottomLeftCornerX;
                leftSegment.StartY = fourLineCenter_Results.BottomLeftCornerY;
                fourLineCenter_Results.LeftLineSegment = leftSegment;
                CogLineSegment rightSegment = new CogLineSegment();
                rightSegment.SelectedSpaceName = InputImage.SelectedSpaceName;
                rightSegment.StartX = fourLineCenter_Results.TopRightCornerX;
                rightSegment.StartY = fourLineCenter_Results.TopRightCornerY;
                rightSegment.EndX = fourLineCenter_Results.BottomRightCornerX;
                rightSegment.EndY = fourLineCenter_Results.BottomRightCornerY;
                fourLineCenter_Results.RightLineSegment = rightSegment;
                // With the check turned off, the flag is forced true and says nothing about the
                // actual corner angles.
                if (!checkAngleRange)
                {
                    fourLineCenter_Results.AllCornerSAreRightAngle = true;
                }
                else if (fourLineCenter_Results.Angle_TopLeftCorner >= angleMinThresh && fourLineCenter_Results.Angle_TopLeftCorner <= angleMaxThresh && fourLineCenter_Results.Angle_TopRightCorner >= angleMinThresh && fourLineCenter_Results.Angle_TopRightCorner <= angleMaxThresh && fourLineCenter_Results.Angle_BottomRightCorner >= angleMinThresh && fourLineCenter_Results.Angle_BottomRightCorner <= angleMaxThresh && fourLineCenter_Results.Angle_BottomLeftCorner >= angleMinThresh && fourLineCenter_Results.Angle_BottomLeftCorner <= angleMaxThresh)
                {
                    // Every corner must lie in the inclusive range from angleMinThresh to
                    // angleMaxThresh. For example, thresholds 1.55 and 1.59 accept corners of
                    // magnitude 1.5708, while one corner at 1.60 makes the flag false.
                    fourLineCenter_Results.AllCornerSAreRightAngle = true;
                }
                else
                {
                    // This branch is also reached for every input when angleMinThresh is greater
                    // than angleMaxThresh, because no value can satisfy both bounds.
                    fourLineCenter_Results.AllCornerSAreRightAngle = false;
                }
            }
            catch (CogException ex)
            {
                // Vision library exceptions reach the caller as CogException.
                throw ex;
            }
            catch (Exception ex2)
            {
                // Any other exception is wrapped in FourLineCenterToolException carrying only the
                // original message text.
                throw new FourLineCenterToolException(ex2.Message);
            }
            // Reached only after all four intersections succeed and every field of the result has
            // been filled.
            return fourLineCenter_Results;
        }
    }
}
