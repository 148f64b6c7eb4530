/*
 * Declares the entry points of the native barcode library for P/Invoke. Each one returns an int
 * status code and works on the channel handle and the channel, config, process and result structs.
 * Create and Release take the handle by ref so the native side can write it.
 */
using BelreTra.Recognition.BarCode.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Recognition.BarCode
{
    /// <summary>
    /// BarCode API
    /// </summary>
    internal class BarCodeApi
    {
        /// <summary>
        /// The name has no extension, so the runtime's library probing adds the platform suffix,
        /// such as BarCode64.dll on Windows.
        /// </summary>
        private const string dllName = "BarCode64";

        [DllImport(dllName)]
        public static extern int bradadexBcCreate(ref IntPtr handle, ref BradadexBcChannelParam param);
        /// <summary>
        /// Takes the same channel parameters as bradadexBcCreate.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bcCalMemSize(ref BradadexBcChannelParam param);
        [DllImport(dllName)]
        public static extern int bradadexBcGetConfig(IntPtr handle, ref BradadexBcConfigParam param);
        [DllImport(dllName)]
        public static extern int bradadexBcSetConfig(IntPtr handle, ref BradadexBcConfigParam param);
        [DllImport(dllName)]
        public static extern int bradadexBcProcess(IntPtr handle, ref BradadexBcProcessParam param, ref BradadexBcProcessResult result);
        [DllImport(dllName)]
        public static extern int bradadexBcGetVersion(IntPtr handle, ref IntPtr version);
        [DllImport(dllName)]
        public static extern int bradadexBcRelease(ref IntPtr handle);
    }
}
