/*
 * A serializable, cloneable runner derived from CogSerializableChangedEventBase. Execute takes a
 * 16-bit range image and returns a new GarmeRenResults. A CogException is rethrown as the same
 * object, while any other exception is wrapped in a ToolBlockException that keeps only its
 * message.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using ToolBlockErrors;


namespace ELLEVEL
{
    [Serializable()]
    public class ToolBlockRunner : CogSerializableChangedEventBase, ICloneable
    {
        protected const long SfNextSf = 2;

        public ToolBlockRunner()
        { 
        }

        public ToolBlockRunner(ToolBlockRunner other)
        {
        }

        /// <summary>
        /// Deserialization constructor that hands restoration to the base class.
        /// </summary>
        private ToolBlockRunner(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns a new runner built through the copy constructor.
        /// </summary>
        public object Clone()
        {
            return new ToolBlockRunner(this);
        }

        #region public methods

        public GarmeRenResults Execute(CogImage16Range InputImage)
        {
            GarmeRenResults Results = new GarmeRenResults();

            try
            {                 
                return Results;
            }


            catch (CogException exc)
            {
                throw exc;
            }
            catch (Exception ex)
            {
                // Only the message carries over; the original exception's type and inner exception
                // are not kept.
                throw new ToolBlockException(ex.Message);
            }
        }
        #endregion
    } // class ToolBlockRunner
} // namespace ELLEVEL
