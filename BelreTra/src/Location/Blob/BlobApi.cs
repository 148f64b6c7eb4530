/*
 * Declares the blob64 native entry points for creating, configuring, running and releasing a blob
 * handle. Create and release take the handle by ref so the native side can write it, while the
 * config and process calls take it by value and fill their struct arguments through ref.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Location.Blob.Params;
using System;
using System.Runtime.InteropServices;
namespace BelreTra.Location.Blob
{
    internal class BlobApi
    {
        /// <summary>
        /// DllImport resolves this library on the first call to any entry point below.
        /// </summary>
        const string dllName = "blob64";

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexBlobCreate")]
        public static extern int bradadexBlobCreate(ref IntPtr handle, ref BradadexBlobChannelParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexBlobGetConfig")]
        public static extern int bradadexBlobGetConfig(IntPtr handle, ref BradadexBlobConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexBlobSetConfig")]
        public static extern int bradadexBlobSetConfig(IntPtr handle, ref BradadexBlobConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexBlobProcess")]
        public static extern int bradadexBlobProcess(IntPtr handle, ref BradadexBlobProcessParam param, ref BradadexBlobProcessResult result);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexBlobRelease")]
        public static extern int bradadexBlobRelease(ref IntPtr handle);
    }
}
