/*
 * Declares the P/Invoke entry points of the caliper routines in the totalmeasure64 library; each
 * returns an int status, and the handle written by bradadexCpCreate is the first argument of the
 * other five.
 */
using BelreTra.MeasureTool.CaliperTool.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.CaliperTool
{
    internal class CaliperToolApi
    {
        private const string dllName = "totalmeasure64";

        /// <summary>
        /// handle is passed by reference so the library can write the new instance pointer into it;
        /// Release also takes it by reference.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexCpCreate")]
        public static extern int bradadexCpCreate(ref IntPtr handle, ref BradadexCpChannelParam param);

        [DllImport(dllName, EntryPoint = "bradadexCpSetConfig")]
        public static extern int bradadexCpSetConfig(IntPtr handle, ref BradadexCpConfigParam param);

        [DllImport(dllName, EntryPoint = "bradadexCpGetConfig")]
        public static extern int bradadexCpGetConfig(IntPtr handle, ref BradadexCpConfigParam param);

        /// <summary>
        /// param is read and result is filled by reference in one call.
        /// </summary>
        [DllImport(dllName, EntryPoint = "bradadexCpProcess")]
        public static extern int bradadexCpProcess(IntPtr handle, ref BradadexCpProcessParam param, ref BradadexCpProcessResult result);

        [DllImport(dllName, EntryPoint = "bradadexCpGetVersion")]
        public static extern int bradadexCpGetVersion(IntPtr handle, ref IntPtr version);

        [DllImport(dllName, EntryPoint = "bradadexCpRelease")]
        public static extern int bradadexCpRelease(ref IntPtr handle);
    }
}
