/*
 * Defines exceptions that carry native error codes. BradadexException stores an integer code
 * beside its message, and MOperatorException fills in the message from BradadexAPI.GetErrorMessage
 * when none is given. The static throwOperator helpers turn a non-OK code into a thrown
 * MOperatorException naming the calling method, unless BradadexAPI.IsOpenException is off.
 */
using BelreTra.ToolInterface;
using System;
using System.ComponentModel;

namespace BelreTra.Common
{
   public  class BradadexException : ApplicationException
    {
        /// <summary>
        /// 错误码
        /// </summary>
        private int err = 0;
        public BradadexException(string sInfo)
            : base(sInfo)
        {
            // Constructors without an explicit code store -1; the code-taking constructor chains
            // here first and then overwrites it.
            err = -1;
        }
        public BradadexException(string sInfo, Exception inner)
            : base(sInfo, inner)
        {
            err = -1;
        }
        public BradadexException()
        {
            err = -1;

        }
        public BradadexException(int err, string sInfo, Exception inner)
            : this(sInfo, inner)
        {
            this.err = err;
        }
        public int GetErrorCode()
        {
            return this.err;
        }
        public string GetErrorMessage()
        {
            return this.Message;
        }
    }
    /// <summary>
    /// 错误信息 
    /// </summary>
    class MOperatorException : BradadexException
    {
        /// <summary>
        /// An empty message is replaced by the description looked up for the code; a null message
        /// is passed through unchanged.
        /// </summary>
        public MOperatorException(int err, string sInfo, Exception inner)
            : base(err, sInfo == "" ? BradadexAPI.GetErrorMessage(err) : sInfo, inner) //如果错误信息为空 返回错误码对应的错误描述
        {

        }

        public MOperatorException(int err, string sInfo)
            : this(err, sInfo, null)
        {

        }
        public MOperatorException(int err)
            : this(err, "")
        {

        }


        [Obsolete("GetErrorText is deprecated, please use GetErrorMessage instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GetErrorText()
        {
            return BradadexAPI.GetErrorMessage(GetErrorCode());
        }

        /// <summary>
        /// 返回错误描述
        /// </summary>
        public string GetErrorMessage()
        {
            // Hides the base GetErrorMessage rather than overriding it, so the result depends on
            // the static type. Through a BradadexException reference it returns the full Message;
            // through an MOperatorException reference it returns only the looked-up code
            // description.
            return BradadexAPI.GetErrorMessage(GetErrorCode());
        }
        /// <summary>
        /// 抛出异常
        /// </summary>
        /// <param name="err">错误码</param>
        public static void throwInfo(int err, string sInfo)
        {
            // Unlike throwOperator, this ignores IsOpenException and throws even for
            // BRADADEX_SYS_OK.
            throw new MOperatorException(err, sInfo + ":\n" +
                BradadexAPI.GetErrorMessage(err) + "\n");
        }
        /// <summary>
        /// 抛出异常(使用此方法抛出异常将记录对应方法)
        /// </summary>
        /// <param name="err">错误码</param>
        public static void throwOperator(int err)
        {
            // Nothing is thrown for BRADADEX_SYS_OK or when IsOpenException is off; callers must then
            // check the returned code themselves.
            if (BradadexAPI.IsError(err) && BradadexAPI.IsOpenException)
            {
                
                // Stack frame 3 is used so the reported method is the one that called
                // BradadexAPI.ErrorMessage, skipping this method, ErrorMessage and GetLocalName.
                throw new MOperatorException(err, "BradadexErrorCode:" + err + "Message:" + 
                    BradadexAPI.GetErrorMessage(err) + " in  method:" + BradadexAPI.GetLocalName(3));
            }
        }
        /// <summary>
        /// 抛出异常(使用此方法抛出异常将记录对应方法)
        /// </summary>
        /// <param name="err">错误码</param>
        public static void throwOperator(ErrorInfoEnum err)
        {
            if (BradadexAPI.IsError((int)err) && BradadexAPI.IsOpenException)
            {
              
                // Traced from the HandEyeCalibTool constructor: frames 0 to 2 are GetLocalName,
                // this method and BradadexAPI.ErrorMessage, so frame 3 names the constructor.
                // Calling this method directly shifts the reported name one caller further up.
                throw new MOperatorException((int)err, "BradadexErrorCode:" + (int)err + "  Message:" +
                        BradadexAPI.GetErrorMessage((int)err) + " In  Method:" + BradadexAPI.GetLocalName(3));
            }
        } 
    }
}
