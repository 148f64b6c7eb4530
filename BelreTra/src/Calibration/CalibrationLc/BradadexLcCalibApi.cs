/*
 * Declares the native entry points for the LC calibration. All of them live in the camera
 * calibration library and work on a handle that bradadexLCCalibCreate fills and
 * bradadexLCCalibRelease clears. Status codes come back as int for the wrapper to cast.
 */
using BelreTra.Calibration.CalibrationCommon.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.CalibrationLc
{
    class BradadexLcCalibApi
    {
        private const string dllName = "CameraCalibration64";

        #region Api

        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibCreate")]
        public static extern int bradadexLCCalibCreate(ref IntPtr handle);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibRelease")]
        public static extern int bradadexLCCalibRelease(ref IntPtr handle);

        /// <summary>
        /// BradadexLcCalibTool uses this overload with nImage 1 for a single corner set.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibCalcTransMat")]
        public static extern int bradadexLCCalibCalcTransMat(IntPtr handle, ref BradadexCalibCorners corners, int nImage, int referId, ref BradadexLCCalibResult result);

        /// <summary>
        /// Binds the same native entry point, but takes a pointer to a contiguous unmanaged array
        /// of nImage corner structures.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibCalcTransMat")]
        public static extern int bradadexLCCalibCalcTransMat(IntPtr handle, IntPtr corners, int nImage, int referId, ref BradadexLCCalibResult result);

        /// <summary>
        /// ptIn and ptOut are refs to the first elements of managed arrays of nPt points, so the
        /// native side reads and writes those arrays in place.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibTransPoint")]
        public static extern int bradadexLCCalibTransPoint(IntPtr handle, int nPt, ref BradadexPoint2D64f ptIn, ref BradadexPoint2D64f ptOut);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibWriteTransMat")]
        public static extern int bradadexLCCalibWriteTransMat(IntPtr handle, string fileName);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexLCCalibReadTransMat")]
        public static extern int bradadexLCCalibReadTransMat(IntPtr handle, string fileName);

        #endregion
    }
}
