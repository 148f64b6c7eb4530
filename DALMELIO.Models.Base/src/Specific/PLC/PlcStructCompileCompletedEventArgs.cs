/*
 * Reports how compiling a PLC struct ended: HasError tells whether it failed, and ErrorMessage,
 * null unless passed, can carry the reason.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class PlcStructCompileCompletedEventArgs : EventArgs
    {
        public string ErrorMessage { get; }

        /// <summary>
        /// 是否出现错误。
        /// </summary>
        public bool HasError { get; }

        public PlcStructCompileCompletedEventArgs(bool hasError, string errorMsg = null)
        {
            this.HasError = hasError;
            this.ErrorMessage = errorMsg;
        }
    }
}
