/*
 * Declares P/Invoke entry points into the BradadexHandEyeCalib64 native library for a hand-eye
 * calibration handle. Create fills the handle, get and set config exchange
 * BradadexHECConfigParamEx, process takes BradadexHECProcessParamEx, and release takes the handle
 * by reference; every call returns an int status.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Calibration.HandEyeCalib.param;
using BelreTra.Common.Params;


namespace BelreTra.Calibration.HandEyeCalib
{
    internal class HandEyeCalibApi
    {
        const string dllName = "BradadexHandEyeCalib64";
        [DllImport(dllName,EntryPoint= "bradadexHandEyeCalibCreate")]
        public static extern int bradadexHandEyeCalibCreate(ref IntPtr handle);

        [DllImport(dllName,EntryPoint= "bradadexHandEyeCalibGetConfig")]
        public static extern int bradadexHandEyeCalibGetConfig(IntPtr handle, out BradadexHECConfigParamEx param);

        [DllImport(dllName,EntryPoint= "bradadexHandEyeCalibSetConfig")]
        public static extern int bradadexHandEyeCalibSetConfig(IntPtr handle, ref BradadexHECConfigParamEx param);

        [DllImport(dllName,EntryPoint= "bradadexHandEyeCalibProcess")]
        public static extern int bradadexHandEyeCalibProcess(IntPtr handle, ref BradadexHECProcessParamEx param,out double RMS);

        [DllImport(dllName,EntryPoint= "bradadexHandEyeCalibRelease")]
        public static extern int bradadexHandEyeCalibRelease(ref IntPtr handle);
    }
}
