/*
 * Holds one run's angle in radians and degrees plus a status message; an empty Message means
 * success to AnglePlanePlaneTool.InternalRun. The two values are set independently, so nothing
 * here keeps Degree in step with Radian. AnglePlanePlaneProcess.Execute derives Degree from Radian
 * when it fills them.
 */
namespace ELLEVEL
{
    using Cognex.VisionPro.Implementation;
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class AnglePlanePlaneResults : CogSerializableObjectBase, ICloneable
    {
        private double _radian;
        private double _degree;
        private string _msg;

        /// <summary>
        /// Leaves Message null, not empty, so an empty-string check never reads a never-run result
        /// as success.
        /// </summary>
        public AnglePlanePlaneResults()
        {
        }

        public AnglePlanePlaneResults(AnglePlanePlaneResults other)
        {
            this._radian = other._radian;
            this._degree = other._degree;
            this._msg = other._msg;
        }

        public AnglePlanePlaneResults(double radian, double degree, string message)
        {
            this._radian = radian;
            this._degree = degree;
            this._msg = message;
        }

        private AnglePlanePlaneResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public double Radian
        {
            get
            {
                return this._radian;
            }
            set
            {
                this._radian = value;
            }
        }

        public double Degree
        {
            get
            {
                return this._degree;
            }
            set
            {
                this._degree = value;
            }
        }

        public string Message
        {
            get
            {
                return this._msg;
            }
            set
            {
                this._msg = value;
            }
        }

        public object Clone()
        {
            // Goes through the copy constructor, which copies all three fields, so later setter
            // calls on the source do not affect the clone.
            return new AnglePlanePlaneResults(this);
        }
    }
}
