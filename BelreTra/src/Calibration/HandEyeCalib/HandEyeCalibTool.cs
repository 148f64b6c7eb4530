/*
 * Wraps a native hand-eye calibration handle. The constructor creates it, the configuration and
 * processing calls pass it to HandEyeCalibApi, and Dispose or the finalizer releases it. Managed
 * parameter objects are copied field by field into their Ex counterparts. On the way, the
 * calibration file path is converted between a string and a fixed 1024-byte buffer, and point
 * arrays are copied into HGlobal memory that is freed before the call returns. Public calls return
 * the native result as ErrorInfoEnum; only the constructor routes a failure to
 * BradadexAPI.ErrorMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using BelreTra.Calibration.HandEyeCalib.param;
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.Calibration.HandEyeCalib
{
    public class HandEyeCalibTool:IDisposable
    {
        /// <summary>
        /// Filled by the create call and zeroed only after a successful release, so calls made
        /// after release pass IntPtr.Zero.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        private bool _IsDisposed = false;

        public HandEyeCalibTool()
        {
            // A failed create throws with its code.
            ErrorInfoEnum error = bradadexHandEyeCalibCreate();
            if (error == ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                _IsDisposed = false;
            }
            else
            {
                BradadexAPI.ErrorMessage(error);
            }
        }
        /// <summary>
        /// Dispose does not suppress finalization, so this runs even after Dispose; the _IsDisposed
        /// check is what prevents a second release.
        /// </summary>
        ~HandEyeCalibTool()
        {
            if (!_IsDisposed)
            {
                bradadexHandEyeCalibRelease();
            }
        }

        /// <summary>
        /// 创建手眼标定工具。
        /// </summary>
        internal ErrorInfoEnum bradadexHandEyeCalibCreate()
        {
            int error = HandEyeCalibApi.bradadexHandEyeCalibCreate(ref handle);
            _IsDisposed = false;
            return (ErrorInfoEnum)error;
        }

        /// <summary>
        /// 获取配置参数。
        /// </summary>
        /// <param name="param">配置参数 </param>
        public ErrorInfoEnum bradadexHandEyeCalibGetConfig(out BradadexHECConfigParam param)
        {
            BradadexHECConfigParamEx paramEx;
            int error = HandEyeCalibApi.bradadexHandEyeCalibGetConfig(handle, out paramEx);
            // Fields are copied out only on success; on any other code the caller gets a
            // default-constructed parameter object.
            if(error == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                param = new BradadexHECConfigParam
                {
                    isWriteCalibFile = paramEx.isWriteCalibFile,
                    bradadexHECBase = paramEx.bradadexHECBase,
                    bradadexHECCalibOrigin = paramEx.bradadexHECCalibOrigin,
                    bradadexHECFixedType = paramEx.bradadexHECFixedType,
                    bradadexHECMoveNum = paramEx.bradadexHECMoveNum,
                    bradadexHECMoveType = paramEx.bradadexHECMoveType,
                    bradadexHECOffset = paramEx.bradadexHECOffset,
                    bradadexHECRotateNum = paramEx.bradadexHECRotateNum,
                    bradadexHECWalkType = paramEx.bradadexHECWalkType
                };

                param.calibFilePath = System.Text.Encoding.Default.GetString(paramEx.calibFilePath);
                // Keeps the text before the first NUL byte; if the buffer has no zero byte,
                // IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
                param.calibFilePath = param.calibFilePath.Substring(0, param.calibFilePath.IndexOf('\0'));
            }
            else
            {
                param = new BradadexHECConfigParam();
            }

            return (ErrorInfoEnum)error;
        }

        /// <summary>
        /// 设置配置参数。
        /// </summary>
        /// <param name="param">配置参数 </param>
        public ErrorInfoEnum bradadexHandEyeCalibSetConfig(BradadexHECConfigParam param)
        {
            BradadexHECConfigParamEx paramEx = new BradadexHECConfigParamEx
            {
                isWriteCalibFile = param.isWriteCalibFile,
                bradadexHECBase = param.bradadexHECBase,
                bradadexHECCalibOrigin = param.bradadexHECCalibOrigin,
                bradadexHECFixedType = param.bradadexHECFixedType,
                bradadexHECMoveNum = param.bradadexHECMoveNum,
                bradadexHECMoveType = param.bradadexHECMoveType,
                bradadexHECOffset = param.bradadexHECOffset,
                bradadexHECRotateNum = param.bradadexHECRotateNum,
                bradadexHECWalkType = param.bradadexHECWalkType
            };

            // Encodes the path into a zero-filled 1024-byte buffer, decodes it back up to the
            // first NUL and encodes it again, so any text after an embedded '\0' is dropped. A
            // path that fills all 1024 bytes with no NUL makes GetDefaultString throw.
            GetGBKBuffer(param.calibFilePath, 1024, out paramEx.calibFilePath);
            string str = GetDefaultString(paramEx.calibFilePath);
            GetGBKBuffer(str, 1024, out paramEx.calibFilePath);

            int error = HandEyeCalibApi.bradadexHandEyeCalibSetConfig(handle, ref paramEx);
            return (ErrorInfoEnum)error;
        }

        /// <summary>
        /// 处理手眼标定输入并输出手眼矩阵。
        /// </summary>
        /// <param name="param">处理参数 </param>
        /// <param name="RMS">标定误差</param>
        public ErrorInfoEnum bradadexHandEyeCalibProcess(BradadexHECProcessParam param, out double RMS)
        {
            IntPtr ip_bradadexImg = IntPtr.Zero;

            // A zero width or height leaves the image pointer at IntPtr.Zero, so the native side
            // receives no image.
            if (param.bradadexImg.Width != 0 && param.bradadexImg.Height != 0)
            {
                var imgStruct = param.bradadexImg.GetImageStruct();
                ip_bradadexImg = MarshalTool.MarshalStructureToPtr(imgStruct);
            }
            if (param.movePoints == null || null == param.rotatePoints)
            {
                // Marshal.FreeHGlobal does nothing for IntPtr.Zero, so the image buffer can be
                // freed here whether or not it was allocated.
                Marshal.FreeHGlobal(ip_bradadexImg);
                RMS = 0.0;
                return ErrorInfoEnum.BRADADEX_ERR_CONFIG_CONTROL_VALUE;
            }
            else if (param.movePointsNum != param.movePoints.Length || param.rotatePointsNum != param.rotatePoints.Length)
            {
                Marshal.FreeHGlobal(ip_bradadexImg);
                RMS = 0.0;
                return ErrorInfoEnum.BRADADEX_CALIB_ERR_POINTS_NUM;
            }

            BradadexHECProcessParamEx paramEx = new BradadexHECProcessParamEx
            {
                bradadexImg = ip_bradadexImg,
                movePoints = MarshalTool.MarshalStructArrayToPtr(param.movePoints, param.movePointsNum),
                movePointsNum = param.movePointsNum,
                rotatePoints = MarshalTool.MarshalStructArrayToPtr(param.rotatePoints, param.rotatePointsNum),
                rotatePointsNum = param.rotatePointsNum,
            };

            int error = HandEyeCalibApi.bradadexHandEyeCalibProcess(handle, ref paramEx, out RMS);
            // On success the point buffers are read back into new arrays on param, so whatever the
            // native call left in them reaches the caller through the same object.
            if (error == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                param.movePoints = MarshalTool.MarshalPtrToStructArray1<BradadexPoint2D64f>(paramEx.movePoints, param.movePoints.Length);
                param.rotatePoints = MarshalTool.MarshalPtrToStructArray1<BradadexPoint2D64f>(paramEx.rotatePoints, param.rotatePoints.Length);
            }

            // All three buffers are freed whether or not processing succeeded.
            Marshal.FreeHGlobal(paramEx.bradadexImg);
            Marshal.FreeHGlobal(paramEx.movePoints);
            Marshal.FreeHGlobal(paramEx.rotatePoints);

            return (ErrorInfoEnum)error;
        }

        /// <summary>
        /// 释放手眼标定工具。
        /// </summary>
        internal ErrorInfoEnum bradadexHandEyeCalibRelease()
        {
            // Only a successful release marks the tool disposed and clears the handle; after a
            // failure, Dispose or the finalizer will try again.
            int error = HandEyeCalibApi.bradadexHandEyeCalibRelease(ref handle);
            if (error == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                _IsDisposed = true;
                handle = IntPtr.Zero;
            }
            return (ErrorInfoEnum)error;
        }

        public void Dispose()
        {
            if (!_IsDisposed)
            {
                bradadexHandEyeCalibRelease();
            }
        }

        /// <summary>
        /// Decodes with Encoding.Default and cuts at the first '\0'; the array must contain a zero
        /// byte or Substring throws.
        /// </summary>
        private string GetDefaultString(byte[] utf8String)
        {
            string str = Encoding.Default.GetString(utf8String);
            str = str.Substring(0, str.IndexOf('\0'));
            return str;
        }

        /// <summary>
        /// Returns a zero-filled array of exactly bufferLen bytes with the encoded string at the
        /// start. A string that encodes to more than bufferLen bytes throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void GetGBKBuffer(string inputString, int bufferLen, out byte[] utf8Buffer)
        {
            utf8Buffer = new byte[bufferLen];

            byte[] bytes = Encoding.Default.GetBytes(inputString);
            for (int i = 0; i < bytes.Length; i++)
            {
                utf8Buffer[i] = bytes[i];
            }
        }
    }
}
