/*
 * Defines a VisionPro-serializable executor with change events, whose Execute method takes a
 * CogImage16Range and returns a new GarmeRenResults. A CogException raised during execution is
 * rethrown as it is. Any other exception is turned into a ToolBlockException. Clone copies through
 * the copy constructor, and CogSerializer restores saved instances through the private
 * SerializationInfo constructor.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Exceptions;
using ToolBlockErrors;
#pragma warning disable SYSLIB0011

namespace ELLEVEL
{
    // 类实现一个 CogSerializable 类，用于使视觉工具的值可以
    // 持久化(prersist)
    [Serializable]
    public class ToolBlockExecutor : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2;

        public ToolBlockExecutor()
        {}

        public ToolBlockExecutor(ToolBlockExecutor other)
        {}

        /// <summary>
        /// Returns a new instance built by the copy constructor, so any copying of state has to be
        /// done there.
        /// </summary>
        public object Clone()
        {
            return new ToolBlockExecutor(this);
        }

        #region Private Member Functions
        //----------------------------------------------------------------------
        // 添加一个构造函数以反序列化对象。
        //----------------------------------------------------------------------
        //CogSerializable 需要此构造函数。如果在这个类中添加了新类，
        private ToolBlockExecutor(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
        {
		}

        #endregion
		#region Main processing part
        /// <summary>
        /// Results - NOT USED
        /// </summary>
        public GarmeRenResults Execute(CogImage16Range InputImage)
        {
            GarmeRenResults results = new GarmeRenResults();
            try
            {
                return results;
            }
            catch (CogException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception's type and stack trace
                // are not attached to the new exception.
                throw new ToolBlockException(ex.Message);
            }
        }

        #endregion	
    }
}
