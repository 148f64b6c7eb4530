/*
 * Defines the VisionPro-serializable result object that ToolBlockExecutor.Execute returns. Clone
 * copies through the copy constructor, and the serializer rebuilds saved instances through the
 * private SerializationInfo constructor.
 */
using System;
using Cognex.VisionPro.Implementation;
#pragma warning disable SYSLIB0011

namespace ELLEVEL
{	  
    [Serializable()]			 
    public class GarmeRenResults: CogSerializableObjectBase, ICloneable
    {  
        public GarmeRenResults()
        {}
        
        public GarmeRenResults(GarmeRenResults other)
        {}
        
        public GarmeRenResults(double radian, double degree, string message)
        {}
            
        public object Clone()
        {
            return new GarmeRenResults(this);
        }
        #region Private Member Functions
		/// <summary>
		/// CogSerializer calls this when it loads a saved instance; base(info, context) restores
		/// the state kept by CogSerializableObjectBase.
		/// </summary>
		private GarmeRenResults(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
            // standard de-serialization

		}
        #endregion
    }
}
