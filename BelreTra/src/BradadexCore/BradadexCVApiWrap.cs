/*
 * Defines the error types for the BradadexCore wrapper and a small static helper class. CVAPI
 * cannot be instantiated. It turns a numeric error code into its decimal text and records whether
 * the process uses 8-byte pointers. BradadexException carries an integer error code alongside the
 * message and inner exception. Its constructors chain so that message-only forms end with code -1
 * and the int forms store the caller's value. BradadexTupleAccessException extends it and, when a
 * sender is given, quotes the message together with that object's text.
 */
using System;
using BelreTra.Common;
using BradadexCore;

namespace BradadexCore
{
    public class CVAPI
    {
        private CVAPI()
        {
            //不允许创建实例
        }

        /// <summary>
        /// Returns only the decimal text of the code, with no lookup, so -1 gives "-1".
        /// </summary>
        internal static String GetErrorMessage(int err)
        {
            String errorMessage = String.Empty;
            errorMessage = err.ToString();
            return errorMessage;
        }

        //Determine if 32-Bit or 64-Bit platform
        public static readonly bool isPlatform64 = (IntPtr.Size > 4);
    }

    public class BradadexException : System.ApplicationException
    {
        /// <summary>
        /// Error code read by GetErrorCode.
        /// </summary>
        private int err = 2; //default value 

        public BradadexException(String sInfo, Exception inner)
            : base(sInfo, inner)
        {
            err = -1;
        }

        // 通用构造函数
        public BradadexException(int err, String sInfo, Exception inner)
            : this(sInfo, inner)
        {
            // This runs after the chained constructor has set -1, so the caller's code replaces
            // it.
            this.err = err;
        }

        // 通用构造函数
        public BradadexException(int err, String sInfo)
            : this(err, sInfo, null)
        {
        }

        public BradadexException(String sInfo)
            : base(sInfo)
        {
            err = -1;
        }

        public BradadexException()
            : base()
        {
            err = -1;
        }

        public int GetErrorCode()
        {
            return this.err;
        }

        public String GetErrorMessage()
        {
            return this.Message;
        }

    }

    //针对MvpTuple异常的包装类，提供附加的上下文信息，仅供MvpTuple内部函数调用
    public class BradadexTupleAccessException : BradadexException
    {
        /// <summary>
        /// Builds the message only when sender is non-null. With sInfo "bad index" and a sender
        /// whose ToString is "T", the result is "'bad index' when accessing 'T'". A null sender
        /// returns sInfo unchanged.
        /// </summary>
        private static String BuildMessage(BradadexTupleImplementation sender, String sInfo)
        {
            String ex_info = sInfo;
            if (sender != null)
            {
                ex_info = "'" + ex_info + "' when accessing '" + sender.ToString() + "'";
            }
            return ex_info;
        }

        /// <summary>
        /// Every overload ends here and goes through BradadexException(String, Exception), so
        /// GetErrorCode returns -1.
        /// </summary>
        internal BradadexTupleAccessException(BradadexTupleImplementation sender, String sInfo, Exception inner)
            : base(BradadexTupleAccessException.BuildMessage(sender, sInfo), null)
        { }

        internal BradadexTupleAccessException(BradadexTupleImplementation sender, String sInfo)
            : this(sender, sInfo, null)
        { }

        /// <summary>
        /// Supplies the default message "Illegal operation on Tuple".
        /// </summary>
        internal BradadexTupleAccessException(BradadexTupleImplementation sender)
            : this(sender, "Illegal operation on Tuple")
        { }

        internal BradadexTupleAccessException(String sInfo, Exception inner)
            : this(null, sInfo, inner)
        { }

        internal BradadexTupleAccessException(String sInfo)
            : this(null, sInfo)
        { }

        /// <summary>
        /// The cast selects the sender overload, because a bare null would match both the sender
        /// and the String single-argument constructors.
        /// </summary>
        internal BradadexTupleAccessException()
            : this((BradadexTupleImplementation)null)
        { }
    }
}
