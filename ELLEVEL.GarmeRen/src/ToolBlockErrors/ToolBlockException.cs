/*
 * Carries a VisionPro exception whose text lives in the public Detail field, which Message returns
 * in place of any base message.
 */
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ToolBlockErrors
{
    public class ToolBlockException : CogException
    {
        public ToolBlockException()
        {
        }

        public ToolBlockException(string message)
        {
            this.Detail = message;
        }

        private ToolBlockException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Returns null when the parameterless constructor was used and Detail was never set.
        /// </summary>
        public override string Message
        {
            get
            {
                return this.Detail;
            }
        }

        public string Detail;
    }
}
