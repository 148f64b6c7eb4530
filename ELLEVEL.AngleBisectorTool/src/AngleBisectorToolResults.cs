/*
 * Holds one run's output: the bisector line, its perpendicular, the intersection marker, both
 * angles in radians and a status message that is empty on success. SegmentAvgLines fills it and
 * AngleBisectorTool reads it for its output terminal and last-run graphics.
 */
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    [Serializable]
    public class AngleBisectorToolResults:CogSerializableObjectBase,ICloneable
    {
        private CogLine _midLine;
        private CogLine _midVerticalLine;
        private CogPointMarker _cogPointMarker;
        private double _midLineAngle;
        private double _midVerticalAngle;
        private string _msg;
        public AngleBisectorToolResults()
        { }
        /// <summary>
        /// Copies references only, so a copy or Clone shares the same CogLine and CogPointMarker
        /// objects with the source; moving a line through one is seen through the other.
        /// </summary>
        public AngleBisectorToolResults       (AngleBisectorToolResults other)
        {
            _midLine=other._midLine;
            _midLineAngle=other._midLineAngle;
            _cogPointMarker=other._cogPointMarker;
            _midVerticalLine=other._midVerticalLine;
            _midVerticalAngle=other._midVerticalAngle;
            _msg=other._msg;      
        }
        /// <summary>
        /// The parameter order differs from the field order: marker second, each angle right after
        /// its line.
        /// </summary>
        public AngleBisectorToolResults(CogLine midline, CogPointMarker cogPointMarker,  double midLineAngle, CogLine midVerticalLine, double midVerticalAngle, string message)
        {
            _midLine=midline;
            _midLineAngle=midLineAngle;
            _cogPointMarker=cogPointMarker;
            _midVerticalLine=midVerticalLine;
            _midVerticalAngle=midVerticalAngle;
            _msg=message;
        }
        private AngleBisectorToolResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        /// <summary>
        /// Null before any successful run and after a run whose lines did not intersect.
        /// </summary>
        public CogLine AngleBisectorLine
        {
            get
            {
                return     _midLine;
            }
            set
            {
                _midLine=value;
            }
        }
        public CogPointMarker IntersectPoint
        {
            get
            {
                return     _cogPointMarker;
            }
            set
            {
                _cogPointMarker=value;
            }
        }
        /// <summary>
        /// For RotationControl 0, 1 or 2 this equals the rotation given to AngleBisectorLine,
        /// including any 2π shift.
        /// </summary>
        public double BisectorLineAngle
        {
            get{return     _midLineAngle;}
            set{_midLineAngle=value;}
        }
        public CogLine VerticalAngleBisectorLine
        {
            get
            {
                return     _midVerticalLine;
            }
            set
            {
                _midVerticalLine=value;
            }
        }
        public double VerticalBisectorLineAngle
        {
            get{return     _midVerticalAngle;}
            set{_midVerticalAngle=value;}
        }
        /// <summary>
        /// Empty on success; InternalRun turns any non-empty text into an Error result.
        /// </summary>
        public string Message
        {
            get{return     _msg;}
            set{_msg=value;}
        }

        public object Clone()
        {
            return new AngleBisectorToolResults(this);
        }
    }
}
