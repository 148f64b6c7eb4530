/*
 * Instance wrapper over BlobApi that keeps the blob handle for the config, process and release
 * calls.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using System;

namespace BelreTra.Location.Blob.Params
{
    /// <summary>
    /// Wraps one blob handle set by bradadexBlobCreate. A zero handle is only reported on the console
    /// before each native call goes ahead, and each native status is cast straight to
    /// ErrorInfoEnum.
    /// </summary>
    class BlobTool
    {
        /// <summary>
        /// Zero until bradadexBlobCreate writes it through ref; every later call reads this field.
        /// </summary>
        IntPtr handle;

        /// <summary>
        /// Has no zero check because this call is what fills the handle; calling it again
        /// overwrites the field without releasing the earlier handle.
        /// </summary>
        public ErrorInfoEnum bradadexBlobCreate(ref BradadexBlobChannelParam param)
        {
            int ret = BlobApi.bradadexBlobCreate(ref handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// param is passed by ref so the native call can fill it with the current settings.
        /// </summary>
        public ErrorInfoEnum bradadexBlobGetConfig(ref BradadexBlobConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = BlobApi.bradadexBlobGetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexBlobSetConfig(ref BradadexBlobConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = BlobApi.bradadexBlobSetConfig(handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The result struct is passed by ref for the native side to fill; the wrapper itself never
        /// reads it.
        /// </summary>
        public ErrorInfoEnum bradadexBlobProcess(ref BradadexBlobProcessParam param, ref BradadexBlobProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = BlobApi.bradadexBlobProcess(handle, ref param, ref result);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
        /// <summary>
        /// Passing the field by ref lets the native release update it; the wrapper does not reset
        /// it itself.
        /// </summary>
        public ErrorInfoEnum bradadexBlobRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = BlobApi.bradadexBlobRelease(ref handle);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
    }
}
