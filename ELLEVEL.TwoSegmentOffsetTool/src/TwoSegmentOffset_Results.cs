/*
 * Holds one run's outcome: the intersection point, the two shifted segments, and a message that is
 * empty on success. The tool reads it for its output terminals and last-run graphics, and cloning
 * gives independent copies of both segments.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class TwoSegmentOffset_Results : CogSerializableObjectBase, ICloneable
    {
        private double _intersectionX;
        private double _intersectionY;

        private CogLineSegment _offsetSegmentA;
        private CogLineSegment _offsetSegmentB;

        private string _msg;

        public TwoSegmentOffset_Results()
        {

        }

        /// <summary>
        /// Deep-copies the segments; a null segment in other stays null in the copy.
        /// </summary>
        public TwoSegmentOffset_Results(TwoSegmentOffset_Results other)
        {
            _intersectionX = other._intersectionX;
            _intersectionY = other._intersectionY;

            _offsetSegmentA = other._offsetSegmentA?.Copy(CogCopyShapeConstants.All);
            _offsetSegmentB = other._offsetSegmentB?.Copy(CogCopyShapeConstants.All);

            _msg = other._msg;
        }

        /// <summary>
        /// Both segment arguments must be non-null, because each one is copied with Copy.
        /// </summary>
        public TwoSegmentOffset_Results(double interX, double interY, CogLineSegment topLine, CogLineSegment rightLine, string message)
        {
            _intersectionX = interX;
            _intersectionY = interY;

            _offsetSegmentA = topLine.Copy(CogCopyShapeConstants.All);
            _offsetSegmentB = rightLine.Copy(CogCopyShapeConstants.All);

            _msg = message;
        }

        /// <summary>
        /// Deserialization constructor; its body assigns no fields.
        /// </summary>
        private TwoSegmentOffset_Results(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public double IntersectionX
        {
            get
            {
                return _intersectionX;
            }
            set
            {
                _intersectionX = value;
            }
        }

        public double IntersectionY
        {
            get
            {
                return _intersectionY;
            }
            set
            {
                _intersectionY = value;
            }
        }

        public CogLineSegment OffsetSegmentA
        {
            get
            {
                return _offsetSegmentA;
            }
            // A null value is ignored and the previous segment is kept. Otherwise a copy is
            // stored, so later changes to the caller's segment do not reach the result. The
            // getter, however, returns the stored object itself.
            set
            {
                if (value != null)
                {
                    _offsetSegmentA = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        public CogLineSegment OffsetSegmentB
        {
            get
            {
                return _offsetSegmentB;
            }
            set
            {
                if (value != null)
                {
                    _offsetSegmentB = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }


        /// <summary>
        /// Execute sets this to an empty string on success. The tool treats any other text,
        /// including the license text, as an error.
        /// </summary>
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


        #region ICloneable Members
        public object Clone()
        {
            return new TwoSegmentOffset_Results(this);
        }
        #endregion
    }
}
