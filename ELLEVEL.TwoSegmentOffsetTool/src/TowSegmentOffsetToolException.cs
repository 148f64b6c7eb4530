/*
 * Exception that carries a caller-supplied text and reports it through Message; Execute wraps any
 * failure that is not a CogException in this type, using that failure's message.
 */
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Exceptions.Internal;
using System.Runtime.Serialization;//interface ISerializable;

namespace ELLEVEL
{
    class TowSegmentOffsetToolException : CogException
    {
        public string msg;
        public TowSegmentOffsetToolException()
        { }

        public TowSegmentOffsetToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private TowSegmentOffsetToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Returns msg, so an instance built with the parameterless constructor reports a null
        /// message.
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
