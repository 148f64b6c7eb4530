/*
 * Holds the outcome of one circle fit: the fitted CogCircle, its center and radius kept as
 * separate doubles, and a text message. FitMutiCircles.Execute fills an instance through the
 * property setters. On success it leaves the message empty; when it stops early or the fit gives
 * no result, it sets only the message. Clone and the copy constructor copy every field, but the
 * circle is shared by reference rather than duplicated.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System.Runtime;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class FitCircleToolResults : CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// Holds the same object the fit tool returned; Execute sets its SelectedSpaceName to the
        /// input image's space.
        /// </summary>
        private CogCircle _fitCircle;
        /// <summary>
        /// These doubles are copies of the circle's values, so they keep their numbers even if the
        /// circle object is changed later.
        /// </summary>
        private double _centerX;
        private double _centerY;
        private double _radius;
        /// <summary>
        /// Execute leaves this empty after a successful fit and sets it to a status text otherwise.
        /// </summary>
        private string _msg;

        #region Construction
        public FitCircleToolResults()
        {
            
        }

        public FitCircleToolResults(FitCircleToolResults other)
        {
            // This copies the reference, so the copy and the source hold the same CogCircle, and a
            // change made through one is visible through the other.
            this._fitCircle = other._fitCircle;
            this._centerX = other._centerX;
            this._centerY = other._centerY;
            this._radius =other._radius;
            this._msg = other._msg;
        }
        /// <summary>
        /// Only the fitted circle, center, radius and message are stored; the four input circles
        /// are not kept.
        /// </summary>
        public FitCircleToolResults(CogCircle circleA,CogCircle circleB,CogCircle circleC, CogCircle circleD ,CogCircle fitcircle, double centerX, double centerY, double radius, string message) 
        {
            this._fitCircle = fitcircle;
            this._centerX = centerX;
            this._centerY = centerY;
            this._radius = radius;
            this._msg = message;
        }

        // This constructor is required for deserialization
        private FitCircleToolResults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Properties
       
        public CogCircle FitCircle
        {
            get
            {
                return this._fitCircle;
            }
            set
            {
               this._fitCircle = value;
            }
        }

        public double CenterX
        {
            get
            {
                return this._centerX;
            }
            set
            {
                this._centerX = value;
            }
        }

        public double CenterY
        {
            get
            {
                return this._centerY;
            }
            set
            {
                this._centerY = value;
            }
        }

        public double Radius
        {
            get
            {
                return this._radius;
            }
            set
            {
                this._radius = value;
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
        #endregion

        #region Public methods
        /// <summary>
        /// Delegates to the copy constructor, so the returned object shares the same CogCircle with
        /// this one.
        /// </summary>
        public object Clone()
        {
            return new FitCircleToolResults(this);
        }
        #endregion
    }
}
