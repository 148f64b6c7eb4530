/*
 * A serializable, cloneable GarmeRen result type derived from CogSerializableObjectBase; Clone
 * builds a new instance through the copy constructor.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    [Serializable()]
    public class GarmeRenResults : CogSerializableObjectBase, ICloneable
    {
        public GarmeRenResults()
        { 
        }

        public GarmeRenResults(GarmeRenResults other)
        {
        }

        public GarmeRenResults(double radian, double degree,string message)
        {
        }

        /// <summary>
        /// Deserialization constructor that hands restoration to the base class.
        /// </summary>
        private GarmeRenResults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public object Clone()
        {
            return new GarmeRenResults(this);
        }

       
    } // class GarmeRenResults
} // namespace ELLEVEL
