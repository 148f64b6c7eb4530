/*
 * Binds the MvsSupport64 ROI entry points and wraps them in ImageRoiTool, which keeps the handle
 * between calls. bradadexRoiCreate writes the handle through a ref argument, and the two process
 * calls pass it by value. bradadexRoiRelease passes it by ref again so the native side can update
 * the field. Create comes before either process call and release comes last; each native status is
 * cast to ErrorInfoEnum and returned.
 */
using System;
using BelreTra.Common;
using BelreTra.ImageRoi.Params;

namespace BelreTra.ImageRoi
{
    internal class ImageRoiApi
    {
        /// <summary>
        /// Given without an extension; DllImport resolves the platform's library file when an entry
        /// point is first called.
        /// </summary>
        const string dllName = "MvsSupport64";

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexRoiCreate")]
        public static extern int bradadexRoiCreate(ref IntPtr handle, ref BradadexRoiChannelParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexRoiProcess")]
        public static extern int bradadexRoiProcess(IntPtr handle, ref BradadexRoiProcessParam param, ref BradadexRoiResult result);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexRoiRelease")]
        public static extern int bradadexRoiRelease(ref IntPtr handle);

        /// <summary>
        /// The managed name bradadexRoiProcessEx binds to the native export bradadexRoiProcessExt.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexRoiProcessExt")]
        public static extern int bradadexRoiProcessEx(IntPtr handle, ref BradadexRoiProcessParamEx param, ref BradadexRoiResult result);
    }

    /// <summary>
    /// Holds the handle set by bradadexRoiCreate. The zero-handle checks only write to the console, and
    /// the native call is still made.
    /// </summary>
    class ImageRoiTool
    {
        /// <summary>
        /// Zero until bradadexRoiCreate writes it; every later call reads this same field.
        /// </summary>
        IntPtr handle;

        /// <summary>
        /// The native call fills the handle field directly, so calling create again overwrites it.
        /// </summary>
        public ErrorInfoEnum bradadexRoiCreate(ref BradadexRoiChannelParam param)
        {
            int ret = ImageRoiApi.bradadexRoiCreate(ref handle, ref param);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexRoiProcess(ref BradadexRoiProcessParam param, ref BradadexRoiResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = ImageRoiApi.bradadexRoiProcess(handle, ref param, ref result);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum bradadexRoiRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = ImageRoiApi.bradadexRoiRelease(ref handle);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Takes the extended parameter struct but fills the same result type as
        /// bradadexRoiProcess.
        /// </summary>
        public ErrorInfoEnum bradadexRoiProcessExt(ref BradadexRoiProcessParamEx param, ref BradadexRoiResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int ret = ImageRoiApi.bradadexRoiProcessEx(handle, ref param, ref result);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
    }
}
