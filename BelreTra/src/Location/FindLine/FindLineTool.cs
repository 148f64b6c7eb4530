/*
 * Forwards each native find-line call to FindLineApi with the stored instance handle and turns the
 * returned int into ErrorInfoEnum by a plain cast, so failures come back as status values rather
 * than exceptions.
 */
using BelreTra.Common;
using BelreTra.Location.FindLine.Params;
using System;

namespace BelreTra.Location.FindLine
{
    /// <summary>
    /// Wraps one native find-line instance. The handle stays zero until bradadexFlCreate succeeds and is
    /// passed to every later call, so create must come first and release last.
    /// </summary>
    internal class FindLineTool
    {
        /// <summary>
        /// Native instance pointer; create and release are the only calls that pass it by
        /// reference, so only those two let the library write into this field.
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// Only bradadexFlGetVersion writes this, by reference, and the pointer stays in the field
        /// between calls.
        /// </summary>
        IntPtr version;
        public ErrorInfoEnum bradadexFlCreate(ref BradadexFlChannelParam param)
        {
            int result = FindLineApi.bradadexFlCreate(ref handle, ref param);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;
            return errorInfo;
        }
        public ErrorInfoEnum bradadexFlSetConfig(ref BradadexFlConfigParam param)
        {
            // The zero check only writes to the console; the native call below still runs with the
            // handle as it stands.
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int result = FindLineApi.bradadexFlSetConfig(handle, ref param);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;
            return errorInfo;
        }
        public ErrorInfoEnum bradadexFlGetConfig(ref BradadexFlConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int result = FindLineApi.bradadexFlGetConfig(handle, ref param);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;
            return errorInfo;
        }
        public ErrorInfoEnum bradadexFlProcess(ref BradadexFlProcessParam param, ref BradadexFlProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // param is the input and result is written back by reference, both through the same
            // stored handle.
            int res = FindLineApi.bradadexFlProcess(handle, ref param, ref result);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)res;
            return errorInfo;
        }
        public ErrorInfoEnum bradadexFlGetVersion()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }
            // version goes by reference so the library can store its pointer in the field; the
            // method itself returns only the status.
            int result = FindLineApi.bradadexFlGetVersion(handle, ref version);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;
            return errorInfo;
        }
        public ErrorInfoEnum bradadexFlRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int result = FindLineApi.bradadexFlRelease(ref handle);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;
            return errorInfo;
        }
    }
}
