using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    /// <summary>
    /// Failure of a segmentation run; SegmentCPUTool puts msg into its result message.
    /// </summary>
    internal class SegmentToolException : CogException
    {
        public string msg;

        public SegmentToolException()
        {
        }

        public SegmentToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private SegmentToolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override string Message
        {
            get { return msg; }
        }
    }
}
