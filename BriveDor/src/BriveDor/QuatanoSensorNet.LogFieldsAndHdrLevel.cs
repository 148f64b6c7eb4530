/*
 * Reads the device's piecewise HDR level from native memory. It first checks that the device is
 * connected and the handle is non-zero. It then copies the device struct behind DevHandle and
 * follows its config pointer into the config struct. Success logs the level and returns 0. Any
 * failure sets errorCode and a message, logs both, and returns the code as an int. The static lock
 * object, log writer and error-message table are shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ElroBex;
using System.IO;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        private static object lockobj = new object();
        public static StreamWriter LogWriter = null;
        public static Dictionary<ErrorCodeEnum, string> ErrorMsgDir = new Dictionary<ErrorCodeEnum, string>();

        /// <summary>
        /// level is written only on success, so after a failure the caller's value is left
        /// unchanged.
        /// </summary>
        public int GetPiecewiseHdrLevel(ref int level)
        {
            int ret_code = 0;
            //获取连接信息
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // dev.config_param is itself a native pointer, so a second PtrToStructure is
                    // needed to reach the actual config values.
                    lvm_config_param_t config_param =  (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                    level = config_param.piecewise_hdr_level;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                if (succeeded)
                {
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) piecewise_hdr_level:{2}", SN, DevHandle.ToInt64(),level));
                    return ret_code;
                }
            }
            // For SDK_EXCEPTION, errorMsg already holds the exception text from the catch block,
            // so only the other codes take their description from the lookup.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;

        }
    }
}
