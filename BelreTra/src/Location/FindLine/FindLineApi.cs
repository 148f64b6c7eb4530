/*
 * Declares the totalmeasure64 line-finding entry points: create, set and get config, process,
 * version and release. Create and release take the handle by ref so the native side can write the
 * caller's variable, and the version comes back as a raw pointer for the caller to turn into text.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Location.FindLine.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Location.FindLine
{
    internal class FindLineApi  // 定位--直线
    {
        /// <summary>
        /// Same library as the circle bindings; DllImport resolves each entry point on its first
        /// call.
        /// </summary>
        const string dllName = "totalmeasure64";

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlCreate")]
        public static extern int bradadexFlCreate(ref IntPtr handle, ref BradadexFlChannelParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlSetConfig")]
        public static extern int bradadexFlSetConfig(IntPtr handle, ref BradadexFlConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlGetConfig")]
        public static extern int bradadexFlGetConfig(IntPtr handle, ref BradadexFlConfigParam param);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlProcess")]
        public static extern int bradadexFlProcess(IntPtr handle, ref BradadexFlProcessParam param, ref BradadexFlProcessResult result);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlGetVersion")]
        public static extern int bradadexFlGetVersion(IntPtr handle, ref IntPtr version);

        [System.Runtime.InteropServices.DllImport(dllName, EntryPoint = "bradadexFlRelease")]
        public static extern int bradadexFlRelease(ref IntPtr handle);
    }
}
