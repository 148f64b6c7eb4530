/*
 * Exception type whose Message returns only the text passed to its string constructor; the
 * point-mapping operator throws it to wrap non-VisionPro errors so they still surface as a
 * CogException.
 */
using System.Runtime.Serialization;

using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    class MapPointsToolException : CogException
    {
        public string msg;

        public MapPointsToolException() { }

        public MapPointsToolException(string srcMsg)
        {
            this.msg = srcMsg;
        }

        private MapPointsToolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        
        public override string Message
        {
            get
            {
                return this.msg;
            }
        }
    }
}
