/*
 * An exception derived from CogException whose Message returns a text stored at construction.
 */
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    class FitLineToolException : CogException
    {
        public string msg;
        public FitLineToolException()
            : base()
        {

        }
        public FitLineToolException(string srcMsg)
        {
            msg = srcMsg;
        }
        private FitLineToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        /// <summary>
        /// Returns msg, which stays null after the parameterless or deserialization constructor.
        /// </summary>
        public override string Message
        {
            get
            {
                return msg;
            }
        }
    }

}
