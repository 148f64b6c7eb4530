using System;
using Cognex.VisionPro;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;


namespace ELLEVEL
{
    /*  
     *  r1    [Serializable()]: For Serialize operation
     *  r4    ICloneable: will be obsolete, but you also implement Clone() method by yourself for safe and backward compatible.
    */
    [Serializable()]
    public class TwoLineOffset_Results: CogSerializableObjectBase ,System.ICloneable
    {
        #region Private Data members
        //----------------------------------Private Data members---------------------------
        private double _intersectionX = 0;			//intersection X
        private double _intersectionY = 0;			// intersection Y
       
        private CogLine _offsetLineA;
        private CogLine _offsetLineB;

        private string _msg;						//Result string
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TwoLineOffset_Results()
        {
        }


        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public TwoLineOffset_Results(TwoLineOffset_Results other)
        {
            _intersectionX = other._intersectionX;
            _intersectionY = other._intersectionY;
            // The lines are deep-copied so the copy never shares a CogLine instance with the
            // source result; a null line stays null.
            _offsetLineA = other._offsetLineA == null ? null : (CogLine)other._offsetLineA.Copy(CogCopyShapeConstants.All);
            _offsetLineB = other._offsetLineB == null ? null : (CogLine)other._offsetLineB.Copy(CogCopyShapeConstants.All);
            
            _msg = other._msg;
        }


        /// <summary>
        /// User define Constructor
        /// </summary>
        /// <param name="interX"></param>
        /// <param name="interY"></param>
        /// <param name="topLine"></param>
        /// <param name="rightLine"></param>
        /// <param name="message"></param>
        public TwoLineOffset_Results(double interX, double interY, CogLine topLine, CogLine rightLine, string message)
        {
            _intersectionX = interX;
            _intersectionY = interY;
            // Both lines are copied here, so a null topLine or rightLine throws before the message
            // is stored.
            _offsetLineA = (CogLine)topLine.Copy(CogCopyShapeConstants.All);
            _offsetLineB = (CogLine)rightLine.Copy(CogCopyShapeConstants.All);
            
            _msg = message;
        }


        /// <summary> Required implementation for Serialize </summary>
        private TwoLineOffset_Results(SerializationInfo info, StreamingContext context) : base(info, context) { }


        #region Public properties
        //-----------------------Public properties---------------------//
        /// <summary> Intersection point X coordinate which fetched </summary>
        public double IntersctionX
        {
            get { return _intersectionX; }
            set { _intersectionX = value; }
        }


        /// <summary> Intersection point Y coordinate which fetched </summary>
        public double IntersectionY
        {
            get { return _intersectionY; }
            set {  _intersectionY = value;  }
        }


        public CogLine OffsetLineA
        {
            get { return _offsetLineA; }
            set 
            {
                // A null value is ignored and the previous line is kept, so OffsetLineA can be
                // cleared only through the constructors.
                if(value != null)
                _offsetLineA = (CogLine)value.Copy(CogCopyShapeConstants.All);
            }
        }



        public CogLine OffsetLineB
        {
            get { return _offsetLineB; }
            set
            {
                // As with OffsetLineA, null leaves the stored line unchanged and a non-null value
                // is stored as a copy.
                if (value != null)
                    _offsetLineB = (CogLine)value.Copy(CogCopyShapeConstants.All);
                    
            }
        }
    

 

        /// <summary> Result string </summary>
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }


  


        #endregion

        #region Interface ICloneable
        //--------------------Interface ICloneable------------------------//
        /// <summary> Primary meaning for Clone is Serializationable</summary>
        public object Clone()
        {
            // Clone goes through the copy constructor, so the cloned result owns its own line
            // copies.
            return new TwoLineOffset_Results(this);
        }
        #endregion
    }
}
