/*
 * Declares the P/Invoke entry points of the native data code library. The handle goes through one
 * life cycle: bradadexDcCreate writes it by ref, the config, process and version calls take it by
 * value, and bradadexDcRelease takes it by ref again. Every entry returns a raw int code.
 */
using System;
using BelreTra.Recognition.DataCode.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using System.Runtime.InteropServices;

namespace BelreTra.Recognition.DataCode
{
    class DataCodeApi
    {
        /// <summary>
        /// Library name without extension; the runtime loader adds the platform-specific file name
        /// when resolving it.
        /// </summary>
        const string dllName = "Datacode64";

        /************************************************************************************
        * 函数              @brief创建通道
        * 用法              @param为通道配置参数
        *  bradadexDcCreate(ref dcHandle, ref param);
        ************************************************************************************/
        [DllImport(dllName)]
        public static extern int bradadexDcCreate(ref IntPtr handle, ref BradadexDcChannelParam param);

        /// <summary>
        /// Takes the same channel parameters as bradadexDcCreate but needs no handle.
        /// </summary>
        [DllImport(dllName)]
        public static extern int dcCalcMemSize(ref BradadexDcChannelParam param);

        [DllImport(dllName)]
        public static extern int bradadexDcGetConfig(IntPtr handle, ref BradadexDcConfigParam param);

        [DllImport(dllName)]
        public static extern int bradadexDcSetConfig(IntPtr handle, ref BradadexDcConfigParam param);

        /* process funcs */
        [DllImport(dllName)]
        public static extern int bradadexDcProcess(IntPtr handle, ref BradadexDcProcessParam param, ref BradadexDcProcessResult result);

        /// <summary>
        /// The version pointer is written by the native side through ref.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexDcGetVersion(IntPtr handle, ref IntPtr version);


        /// <summary>
        /// ref lets the native release write back into the caller's handle variable.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexDcRelease(ref IntPtr handle);
    }
}
