using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    /// <summary>
    /// Thrown by ImagesStitch_Process.Execute for any non-Cognex failure; it carries only the
    /// original message text.
    /// </summary>
    internal class ImagesStitchToolException : CogException
    {
        public string msg;

        public ImagesStitchToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private ImagesStitchToolException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override string Message
        {
            get { return msg; }
        }
    }
}
