using Cognex.VisionPro.Exceptions;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    #region Class SampleToolException
    /// <summary> The exception that is thrown when tool error. </summary>
    /// <remarks> 
    /// <para> This exception provides error message of exception context. Class is serializable. </para>
    /// </remarks>
    class TowLineOffsetToolException : CogException
    {
        /// <summary>
        /// The message is held in this field and returned by Message in place of the base class
        /// text.
        /// </summary>
        public string msg;
        /// <summary> Initializes a new instance of exception class with default values. </summary>
        public TowLineOffsetToolException() : base() { }

        /// <summary> Initializes a new instance of exception class with specified error message. </summary>
        /// <param name="srcMsg"> The source Message to be shown when exception occures. </param>
        public TowLineOffsetToolException(string srcMsg) { msg = srcMsg; }

        /// <summary> Initializes a new instance of exception class with specified serialization data. </summary>
        /// <param name="info"> The System.Runtime.Serialization.SerializationInfo object contains informations. </param>
        /// <param name="context"> The System.Runtime.Serialization.SerializationInfo object contains context informations. </param>
        private TowLineOffsetToolException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion

        #region Public Properties.
        //----------------------- Public Properties. ---------------------------//
        /// <summary> Description of exception context. </summary>
        public override string Message
        {
            // An instance built with the parameterless or serialization constructor leaves msg
            // unset, so Message returns null.
            get { return msg; }
        }
        #endregion
    }
}
