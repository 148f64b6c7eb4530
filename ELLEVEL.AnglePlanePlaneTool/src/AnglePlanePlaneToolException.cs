/*
 * CogException subclass that AnglePlanePlaneProcess.Execute throws in place of non-Cog exceptions,
 * keeping only their message text.
 */
namespace ELLEVEL
{
    using Cognex.VisionPro.Exceptions;
    using Cognex.VisionPro.Implementation;
    using System.Runtime.Serialization;

    internal class AnglePlanePlaneToolException : CogException
    {
        public string msg;

        public AnglePlanePlaneToolException()
        {
        }

        public AnglePlanePlaneToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private AnglePlanePlaneToolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Returns msg, which stays null after the parameterless and serialization constructors.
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
