/*
 * Carries the outcome of one plane estimation: the fitted Cog3DPlane, its RMS, the number of
 * samples used and a message. Tilt and Roation are worked out from the plane on each read and
 * return -999999 when there is no plane, as after too few samples, a caught error or a failed
 * license check. Clone copies the fields through the copy constructor.
 */
using System;
using Cognex.VisionPro3D;
using  Cognex.VisionPro.Implementation;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class PlaneEstimatorResults : CogSerializableObjectBase, ICloneable
    {

        /// <summary>
        /// Null when the fit failed or was never run.
        /// </summary>
        private Cog3DPlane _plane;

        private double _rms;

        private int _pointsnum;

         private string _msg;

       
        public PlaneEstimatorResults()
        {
           
        }


        /// <summary>
        /// Copies the plane reference, so a clone and its source share one Cog3DPlane object.
        /// </summary>
        public PlaneEstimatorResults(PlaneEstimatorResults other)
        {
            _plane = other._plane;
            _rms = other._rms;
            _pointsnum = other._pointsnum;
            _msg = other._msg;
        }

        public PlaneEstimatorResults(Cog3DPlane plane,double rms,int pointsnum,string message)
        {
            _plane = plane;
            _rms = rms;
            _pointsnum = pointsnum;
            _msg = message;
        }


        private PlaneEstimatorResults(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// Plane
        /// </summary>
        public Cog3DPlane Plane
        {
            set
            {
                _plane = value;
            }

            get
            {
                return _plane;
            }
        }

        /// <summary>
        /// tilt
        /// </summary>
        public double Tilt
        {

            get
            {
                if (_plane != null)
                    return _plane.GetTilt();
                else
                    return -999999;
            }
        }

        /// <summary>
        /// Roation
        /// </summary>
        public double Roation
        {
            get
            {
                if (_plane != null)
                    return _plane.GetRotation();
                else
                    return -999999;
            }
        }

        /// <summary>
        /// RMS
        /// </summary>
        public double RMS
        {

            set
            {
                // Holds -1 when Estimator found fewer than three samples or caught an error, and 0
                // after a failed license check.
                _rms = value;
            }

            get
            {
                return _rms;
            }
        }

        /// <summary>
        /// PointsNum
        /// </summary>
        public int PointsNum
        {
            set
            {
               
                // Counts samples after any trimming, not picked points.
                _pointsnum = value;
            }

            get
            {
                return _pointsnum;
            }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            set
            {

                _msg = value;
            }

            get
            {
                return _msg;
            }
        }

        public Object Clone()
        {

            return new PlaneEstimatorResults(this);

        }
    }
}
