using Cognex.VisionPro.Exceptions;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    /// <summary>
    /// The tool's own exception for failures not raised by VisionPro (named by the process, its
    /// file is not in the repo); Message returns the text it was built with.
    /// </summary>
    class FourLineCenterToolException : CogException
    {
        public string msg;

        public FourLineCenterToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private FourLineCenterToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override string Message
        {
            get { return msg; }
        }
    }
}
