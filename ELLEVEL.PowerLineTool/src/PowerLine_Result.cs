/*
 * Holds the output of a line fit: a VisionPro line, a line segment, a list of point markers and a
 * message string. The line and segment are stored as full copies, both in the constructors and in
 * their setters. The point list is kept by reference. Clone goes through the copy constructor, so
 * a clone has its own shapes but shares the point list.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;

namespace ELLEVEL
{
    [Serializable()]
    public class PowerLine_Result : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable
    {
        CogLine _line = null;
        CogLineSegment _lineSegment = null;
        List<CogPointMarker> _linePoints = null;
        string _msg = null;
        public PowerLine_Result()
        {

        }
        /// <summary>
        /// Null shapes in other stay null here, and the message is copied as is.
        /// </summary>
        public PowerLine_Result(PowerLine_Result other)
        {
             if (other._line != null)
                {
                    _line = other._line.Copy(CogCopyShapeConstants.All);
                }
             if (other._lineSegment != null)
                {
                    _lineSegment = other._lineSegment.Copy(CogCopyShapeConstants.All);
                }
             if (other._linePoints != null)
            {
                // The list itself is shared, so adding to or removing from it in either object
                // shows in the other.
                _linePoints = other._linePoints;
            } 
             _msg = other._msg;
        }
        public PowerLine_Result(CogLine line, CogLineSegment segment, List<CogPointMarker> ps, string message)
        {
            if (line != null)
            {
                _line = line.Copy(CogCopyShapeConstants.All);
            }
            if (segment != null)
            {
                _lineSegment = segment.Copy(CogCopyShapeConstants.All);
            }
            if (ps != null)
            {
                _linePoints = ps;
            }
            _msg = message;
        }

        private PowerLine_Result(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The setter stores a copy and ignores null, so a line once set can't be cleared through
        /// it.
        /// </summary>
        public CogLine Line
        {
            get
            {
                return _line;
            }
            set
            {
                if (value != null)
                {
                    _line = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }

        /// <summary>
        /// Same rules as Line: a copy is stored and null is ignored.
        /// </summary>
        public CogLineSegment Segment
        {
            get
            {
                return _lineSegment;
            }
            set
            {
                if (value != null)
                {
                    _lineSegment = value.Copy(CogCopyShapeConstants.All);
                }
            }
        }
        /// <summary>
        /// Unlike the shapes, the list is stored as given, and null is accepted.
        /// </summary>
        public List<CogPointMarker> LinePoints
        {
            get
            {
                return _linePoints;
            }
            set
            {
                _linePoints = value;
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

        public object Clone()
        {
            return new PowerLine_Result(this);
        }
    }


}
