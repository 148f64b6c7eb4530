/*
 * An exception type based on the VisionPro exception whose Message returns the text kept in msg,
 * which only the string constructor sets.
 */
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    internal class PowerLineToolException : CogException
    {
        public string msg;
        public PowerLineToolException()
        {

        }
        public PowerLineToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        private PowerLineToolException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// With the parameterless constructor msg stays null, so Message returns null.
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
