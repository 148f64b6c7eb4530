/*
 * Wraps the handle-based checkerboard calibration functions of the native camera library.
 * bradadexCalibCreate must run first to fill the handle that the other methods pass on, and
 * bradadexCalibRelease clears it. Each method converts the native int status to ErrorInfoEnum. A
 * zero handle is only reported on the console, and the native call still happens.
 * bradadexCalibCalcHomography also copies the native result into a managed BradadexCalibHomResult.
 */
using BelreTra.Calibration.CalibrationCommon;
using BelreTra.Calibration.CalibrationCommon.Params;
using BelreTra.Common;
using BelreTra.Common.Params;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace BelreTra.Calibration.CheckerBoardCalibration
{
    class CheckerBoardCalibrationTool
    {
        #region Calibration

        /// <summary>
        /// Holds IntPtr.Zero until bradadexCalibCreate fills it.
        /// </summary>
        private IntPtr handle;
		/// <summary>
		/// param goes to the native side by ref, so any values the native side writes back are
		/// visible to the caller.
		/// </summary>
		public ErrorInfoEnum bradadexCalibCreate(ref BradadexCalibChannelParam param)
        {
            Int32 retVal = CalibrationApi.bradadexCalibCreate(ref handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibRelease()
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibRelease(ref handle);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibGetConfig(ref BradadexCalibConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibGetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibSetConfig(ref BradadexCalibConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibSetConfig(handle, ref param);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibExtractCorners(ref BradadexCalibProcessParam param, ref BradadexCalibCorners corners)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibExtractCorners(handle, ref param, ref corners);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibCalcHomography(ref BradadexCalibCorners corners, ref BradadexCalibHomResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // The caller's result is replaced before the call, so a non-zero status returns it
            // empty rather than unchanged.
            result = new BradadexCalibHomResult();
            internalBradadexCalibHomResult internalResult = new internalBradadexCalibHomResult();
            Int32 retVal = CalibrationApi.bradadexCalibCalcHomography(handle, ref corners, ref internalResult);
            // Status 0 is the only case in which the native fields are copied across.
            if(retVal == 0)
            {
                result = new BradadexCalibHomResult();
                result.H = new BradadexHomMat();
                // Copies the native matrix into the managed BradadexHomMat.
                result.H.update(internalResult.H);
                result.rms = internalResult.rms;
                result.kc = internalResult.kc;
                // polyKc is read only when polyKcSize is positive, as that many doubles from
                // native memory; otherwise it stays unset.
                if (internalResult.polyKcSize > 0)
                {
                    double[] polyKc = MarshalTool.MarshalPtrToStructArray<double>(internalResult.polyKc, internalResult.polyKcSize).ToArray();
                    result.polyKc = polyKc;
                }
            }
            ErrorInfoEnum result1 = (ErrorInfoEnum)retVal;
            return result1;
        }

        /// <summary>
        /// ptIn and ptOut are taken by ref but passed on by value, so this method never changes the
        /// pointers themselves.
        /// </summary>
        public ErrorInfoEnum bradadexCalibTransPoint(Int32 npt, ref IntPtr ptIn, ref IntPtr ptOut, BradadexCalibTransType flag)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // A zero count is only reported; it is still passed to the native call.
            if(npt == 0)
            {
                Console.WriteLine("npt = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibTransPoint(handle, npt, ptIn, ptOut, flag);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibWriteCamPar(string fileName)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibWriteCamPar(handle, fileName);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }

        public ErrorInfoEnum bradadexCalibReadCamPar(string fileName)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            Int32 retVal = CalibrationApi.bradadexCalibReadCamPar(handle, fileName);
            ErrorInfoEnum result = (ErrorInfoEnum)retVal;
            return result;
        }
        #endregion
    }
}
