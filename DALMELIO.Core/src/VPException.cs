using System;

namespace DALMELIO.Core
{
    /// <summary>
    /// An error of the platform's own rules, with a message meant for the user.
    /// </summary>
    public class VPException : Exception
    {
        public VPException(string message)
            : base(message)
        {
        }

        public VPException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
