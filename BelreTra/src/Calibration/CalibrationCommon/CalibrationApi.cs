/*
 * Declares the P/Invoke entry points of two native libraries: the camera calibration library,
 * reached through an opaque handle that bradadexCalibCreate fills and bradadexCalibRelease clears,
 * and the robot position library, whose functions take no handle. Every function returns an int
 * status, which the wrapper classes cast to ErrorInfoEnum. Structures go by ref and point buffers
 * as IntPtr, so callers own any unmanaged memory they pass.
 */
using BelreTra.Calibration.CalibrationCommon.Params;
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.CalibrationCommon
{
    class CalibrationApi
    {
        private const string dllName = "CameraCalibration64";
        private const string dllName_Robot = "BradadexRobotPosition64";

        #region Api

        /// <summary>
        /// Writes the new native handle into the ref argument, and every other handle-taking call
        /// here needs that handle until it is released.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibCreate")]
        public static extern int bradadexCalibCreate(ref IntPtr handle, ref BradadexCalibChannelParam param);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibRelease")]
        public static extern int bradadexCalibRelease(ref IntPtr handle);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibGetConfig")]
        public static extern int bradadexCalibGetConfig(IntPtr handle, ref BradadexCalibConfigParam param);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibSetConfig")]
        public static extern int bradadexCalibSetConfig(IntPtr handle, ref BradadexCalibConfigParam param);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibExtractCorners")]
        public static extern int bradadexCalibExtractCorners(IntPtr handle, ref BradadexCalibProcessParam param, ref BradadexCalibCorners corners);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibCalcHomography")]
        public static extern int bradadexCalibCalcHomography(IntPtr handle, ref BradadexCalibCorners corners, ref internalBradadexCalibHomResult result);

        /// <summary>
        /// ptIn and ptOut are raw unmanaged buffers that the caller allocates, sized for npt points
        /// each, and frees after the call.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibTransPoint")]
        public static extern int bradadexCalibTransPoint(IntPtr handle, int npt, IntPtr ptIn, IntPtr ptOut, BradadexCalibTransType flag);

        /// <summary>
        /// The file name uses DllImport's default string marshaling, because no CharSet is given.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibWriteCamPar")]
        public static extern int bradadexCalibWriteCamPar(IntPtr handle, string fileName);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibReadCamPar")]
        public static extern int bradadexCalibReadCamPar(IntPtr handle, string fileName);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibInitRectifyMap")]
        public static extern int bradadexCalibInitRectifyMap(IntPtr handle, ref BradadexCalibUndistortParam param);

        /// <summary>
        /// Takes three point buffers and an Int32 type code, writes its result into outDesPos, and
        /// takes no calibration handle.
        /// </summary>
        [DllImport("BradadexRobotPosition64", EntryPoint = "fnBradadexRobotPositionCal")]
        public static extern int fnBradadexRobotPositionCal(IntPtr inModelPos, IntPtr inTeachPos, IntPtr inRunPos, Int32 type, ref BradadexPos2D64f outDesPos);

        [DllImport("BradadexRobotPosition64", EntryPoint = "fnBradadexRobotAngleInvert")]
        public static extern int fnBradadexRobotAngleInvert(bool bInvert);

        /// <summary>
        /// imgDst is passed by ref, so the native side can write a destination pointer back to the
        /// caller.
        /// </summary>
        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibRemap")]
        public static extern int bradadexCalibRemap(IntPtr handle, ref BradadexImageStruct imgSrc, ref IntPtr imgDst);

        [DllImport("CameraCalibration64", EntryPoint = "bradadexCalibGenPlate")]
        public static extern int bradadexCalibGenPlate(BradadexCalibPlateType type, ref BradadexCalibPlate param, string filename);
        #endregion
    }
}
