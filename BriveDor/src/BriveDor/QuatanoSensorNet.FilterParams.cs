/*
 * Reads and writes device settings (the HDR block, laser mode and line selection, the null, median
 * and average filter windows, the trigger source and the encoder resolution) for the device behind
 * DevHandle. Most setters read the native lvm_dev_t at DevHandle, follow one of its pointers to a
 * parameter struct, change fields there in place, call lvm_set_param with the matching
 * ParamTypeEnum, then reread lvm_dev_t to pick up error_code. The HDR pair instead marshals
 * lvm_hdr_params_t through a temporary unmanaged buffer and passes it by the key "hdr_parameters",
 * while the other getters read the native structs without a native call. Every method first
 * requires isConnected and a nonzero DevHandle, and every early failure jumps to an end label that
 * fills errorMsg, logs through AddLog and returns the error code as an int.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics.Eventing.Reader;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        ///<summary>
        /// 设置HDR参数,调用之前需要打开配置上下文 
        /// </summary>
        /// <param name="isEnable"> 使能hdr</param>
        /// <param name="level">hdr的级别0-6</param>
        /// <param name="time">曝光时间，单位:us</param>
        /// <param name="k">增益系数</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetHdrParam(char isEnable, char level, uint time, uint k)
        {
            // Stays 0 unless the native call runs; the success path returns this native result
            // rather than errorCode.
            int ret = 0;
            // Argument ranges are checked before the connection, so bad input is reported even on
            // a disconnected device. Example: time 1000000 with k 500 passes, while time 4, k 501
            // or level 7 each fail with INPUT_PARAMETER_ERROR.
            if (level > 6 || level < 0 || time < 5 || time > 1000000 || k < 5 || k > 500)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            // The shared errorCode is set here and turned into a message at the end label.
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            // A zero handle reports the same INPUT_PARAMETER_ERROR as an out-of-range argument, so
            // callers cannot tell the two apart by code alone.
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                //hdr 
                lvm_hdr_params_t hdr_param = new lvm_hdr_params_t();
                // The char arguments are stored unchanged in the char fields of the struct.
                hdr_param.hdr_enable = isEnable;
                hdr_param.hdr_level = level;
                hdr_param.k_value = k;
                hdr_param.hdr_exposure_time = time;

                // The size comes from the marshaled layout of the struct, which is the byte count
                // the native side reads from the buffer.
                int size = Marshal.SizeOf(typeof(lvm_hdr_params_t));
                Byte[] arr = new Byte[size];
                // The buffer is unmanaged, so the inner finally is what releases it even when
                // marshaling or the native call throws.
                IntPtr ptr = Marshal.AllocHGlobal(size);
                try
                {
                    // The struct must be copied into the buffer before the call, because the
                    // native side only receives the pointer.
                    Marshal.StructureToPtr(hdr_param, ptr, true);
                    Marshal.Copy(ptr, arr, 0, size);
                    // The key string selects which parameter block the untyped pointer is
                    // interpreted as.
                    ret = lvm_set_param_void_value(DevHandle, "hdr_parameters", ptr);
                }
                finally
                {
                    // The buffer is freed once the call returns, so it exists only for the
                    // duration of that call.
                    Marshal.FreeHGlobal(ptr);
                }

                // The device struct is read again after the call because the native side reports
                // its failure reason in error_code.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Only a nonzero ret consults error_code; a zero ret forces CORRECT whatever
                // error_code holds.
                if (ret != 0)
                {
                    errorCode = (ErrorCodeEnum)dev.error_code;
                }
                else
                {
                    errorCode = ErrorCodeEnum.CORRECT;
                }
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                // The message keeps the full exception text; the end label skips FindErrorDescribe
                // for SDK_EXCEPTION so that text is not overwritten.
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            // Success path log; it records the outcome after errorCode and errorMsg were set from
            // the device.
            AddLog(String.Format("{0} lvm_set_param_void_value(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            // Returns the native result; on the early-failure path below the enum value is
            // returned instead.
            return ret;
            // Shared exit for argument, connection, handle and exception failures.
            end:
                if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                    errorMsg = FindErrorDescribe(errorCode);
                AddLog(String.Format("{0} lvm_set_param_void_value(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
                // The enum is returned as its integer value, so the return holds either the native
                // result or an ErrorCodeEnum value depending on the path.
                return (int)errorCode;
        }
        ///<summary>
        /// 获取HDR参数 
        /// </summary>
        /// <param name="isEnable"> 使能hdr</param>
        /// <param name="level">hdr的级别0-6</param>
        /// <param name="time">曝光时间，单位:us</param>
        /// <param name="k">增益系数</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetHdrParam(ref int isEnable, ref int level, ref uint time, ref uint k)
        {
            // Stays 0 unless the native get call runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                // A default struct is marshaled into the buffer first so the native call receives
                // initialized memory of the right size.
                lvm_hdr_params_t hdr_param = new lvm_hdr_params_t();
                int size = Marshal.SizeOf(typeof(lvm_hdr_params_t));
                Byte[] arr = new Byte[size];
                IntPtr p = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.StructureToPtr(hdr_param, p, true);
                    // The native call fills the buffer through the pointer; the struct is then
                    // read back from that same buffer.
                    ret = lvm_get_param_void_value(DevHandle, "hdr_parameters", p);
                    Marshal.Copy(p, arr, 0, size);
                    // Reading back must happen before the finally frees the buffer.
                    hdr_param = (lvm_hdr_params_t)Marshal.PtrToStructure(p, typeof(lvm_hdr_params_t));
                }
                finally
                {
                    Marshal.FreeHGlobal(p);
                }
                // As in SetHdrParam, a nonzero ret takes its reason from the device struct. The out
                // values are assigned only when the native call succeeded.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = ret != 0 ? (ErrorCodeEnum)dev.error_code : ErrorCodeEnum.CORRECT;
                errorMsg = FindErrorDescribe(errorCode);
                if (ret == 0)
                {
                    // The char fields widen to int for the caller, and ref arguments keep their
                    // old values when the call fails.
                    isEnable = hdr_param.hdr_enable;
                    level = hdr_param.hdr_level;
                    k = hdr_param.k_value;
                    time = hdr_param.hdr_exposure_time;
                }
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            // The log on this path has no error fields.
            AddLog(String.Format("{0} lvm_get_param_void_value(0x{1:x16}) string:{2}", SN, DevHandle.ToInt64(), "hdr_parameters"));
            return ret;
        end:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            // Unlike the success log, this line carries the error code and message.
            AddLog(String.Format("{0} lvm_get_param_void_value(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }
        ///<summary>
        /// 设置激光模式参数 
        /// </summary>
        /// <param name="mode"> 激光模式 0:关闭激光，1:打开外部激光，2:打开intra激光</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetLaserMode(int mode)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                // lvm_dev_t is a managed copy, but its laser_param field points into native memory
                // that lvm_set_param reads.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The current laser settings are loaded first so that fields other than the two
                // flags are written back unchanged.
                lvm_laser_param_t laser_param_cfg = (lvm_laser_param_t)Marshal.PtrToStructure(dev.laser_param, typeof(lvm_laser_param_t));
                // Mode maps to two flags: 1 sets laser_enable only, 2 sets array_enable only, 0
                // clears both. Any other mode leaves both flags as read and still sends the
                // struct.
                if (1 == mode)
                {
                    laser_param_cfg.laser_enable = 1;
                    laser_param_cfg.array_enable = 0;
                }
                else if (2 == mode)
                {
                    laser_param_cfg.laser_enable = 0;
                    laser_param_cfg.array_enable = 1;
                }
                else if (0 == mode)
                {
                    laser_param_cfg.laser_enable = 0;
                    laser_param_cfg.array_enable = 0;
                }
                // lvm_set_param takes only the handle and a type, so the new values must already
                // be in the native struct before it runs.
                Marshal.StructureToPtr(laser_param_cfg, dev.laser_param, true);
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_LASER_PARAM);
                // Reread after the call to get the error_code the native side set.
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Unlike the HDR setter, errorCode comes from error_code whatever ret was.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
            // Returns the native result, not the errorCode just stored.
            return ret;
            end:
                if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                    errorMsg = FindErrorDescribe(errorCode);
                AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
                return (int)errorCode;
        }
        ///<summary>
        /// 获取激光模式参数 
        /// </summary>
        /// <param name="mode"> 激光模式 0:关闭激光，1:打开外部激光，2:打开intra激光</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetLaserMode(ref int mode)
        {
            // Nothing here calls the native side, so the success path always returns 0.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The flags are read from the native laser struct as it stands, with no native get
                // call.
                lvm_laser_param_t laser_param_cfg = (lvm_laser_param_t)Marshal.PtrToStructure(dev.laser_param, typeof(lvm_laser_param_t));
                // Reverse of SetLaserMode: (1,0) gives 1, (0,1) gives 2, (0,0) gives 0. Example:
                // laser_enable 1 with array_enable 1 matches none of these, so mode is left
                // untouched and DEV_PARAM_ERROR is returned.
                if (laser_param_cfg.laser_enable == 1 && laser_param_cfg.array_enable == 0)
                {
                    mode = 1;
                }
                else if (laser_param_cfg.laser_enable == 0 && laser_param_cfg.array_enable == 1)
                {
                    mode = 2;
                }
                else if (laser_param_cfg.laser_enable == 0 && laser_param_cfg.array_enable == 0)
                {
                    mode = 0;
                }
                else
                {
                    // A flag pair with no mode goes through the end label, so it is logged and
                    // returned like any other failure.
                    errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
                    goto end;
                }            
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }       
            // The success path logs the mode but leaves errorCode and errorMsg as earlier calls
            // set them.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) mode:{2}", SN, DevHandle.ToInt64(), mode));
            return ret;
            end:
                if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                    errorMsg = FindErrorDescribe(errorCode);
                AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
                return (int)errorCode;
        }

        ///<summary>
        /// 设置空值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetNullFilter(float x, float y)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The whole config struct is read so that writing it back changes only the two
                // null filter fields.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                // x and y are not range-checked here; any float goes to the device, which reports
                // a rejection through error_code.
                config_param.null_filler_x = x;
                config_param.null_filler_y = y;
                // Must precede lvm_set_param, which applies what is stored in the native config
                // struct.
                Marshal.StructureToPtr(config_param, dev.config_param, true);
                // The config type sends the whole config block, so the median and average fields
                // go with it as they currently are.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Read from the refreshed device struct after the call, whatever ret was.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            // Returns the native result while errorCode keeps the device's code.
            return ret;
            end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 获取空值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetNullFilter(ref float x, ref float y)
        {
            // No native call is made here, so success returns 0.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The values come from the native config struct as last written, with no native
                // get call.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                // The ref arguments are assigned only after the read succeeds; on an exception
                // they keep the caller's values.
                x = config_param.null_filler_x;
                y = config_param.null_filler_y;
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            // The success log carries both values; errorCode and errorMsg are not updated on this
            // path.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) null_filler_x:{2} null_filler_y:{3}", SN, DevHandle.ToInt64(), x, y));
            return ret;
            end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 设置中值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetMedianFilter(float x, float y)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Same steps as the null filter setter: load the whole config struct, change two
                // fields, write back, then apply.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                config_param.median_x = x;
                config_param.median_y = y;
                // The write-back must come before lvm_set_param so the new median window is what
                // gets applied.
                Marshal.StructureToPtr(config_param, dev.config_param, true);
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The outcome is the device's error_code after the call, independent of ret.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            // Returns the native result.
            return ret;
        end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 获取中值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetMedianFilter(ref float x, ref float y)
        {
            // Success returns 0 because nothing here calls the native side.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Reads the median window straight from the native config struct.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                x = config_param.median_x;
                y = config_param.median_y;
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            // Success path logs the values and leaves errorCode untouched.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) median_x:{2} median_y:{3}", SN, DevHandle.ToInt64(), x, y));
            return ret;
            end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 设置均值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetAverageFilter(float x, float y)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Loading the full struct keeps the null and median fields as they are when only
                // the average window is changed.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                config_param.average_x = x;
                config_param.average_y = y;
                // The new values must be in native memory before lvm_set_param runs.
                Marshal.StructureToPtr(config_param, dev.config_param, true);
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // errorCode is taken from the refreshed device struct after the call.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return ret;
        end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 获取均值滤波参数
        /// </summary>
        /// <param name="x">窗口大小X</param>
        /// <param name="y">窗口大小Y</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetAverageFilter(ref float x, ref float y)
        {
            // No native call, so success returns 0.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The average window is read from the native config struct without a native get
                // call.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                x = config_param.average_x;
                y = config_param.average_y;
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }

            // Only the values are logged; errorCode and errorMsg are not touched on success.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) average_x:{2} average_y:{3}", SN, DevHandle.ToInt64(), x, y));
            return ret;
            end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 设置激光发射线配置
        /// </summary>
        /// <param name="type">激光发射线类型:0:35deg; 1:45deg; 2:55deg</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetLaserSelectType(int type)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The laser struct is loaded whole so the enable flags set by SetLaserMode are
                // written back unchanged.
                lvm_laser_param_t laser_param_cfg = (lvm_laser_param_t)Marshal.PtrToStructure(dev.laser_param, typeof(lvm_laser_param_t));
                // type is stored without a range check; the device reports any rejection through
                // error_code.
                laser_param_cfg.laser_line_select = type;
                Marshal.StructureToPtr(laser_param_cfg, dev.laser_param, true);
                // The laser parameter type applies the whole laser struct, flags included.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_LASER_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // errorCode is read from the device after the call, independent of ret.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
            return ret;
        end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 获取激光发射线配置
        /// </summary>
        /// <param name="type">激光发射线类型:0:35deg; 1:45deg; 2:55deg</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetLaserSelectType(ref int type)
        {
            // No native call, so success returns 0.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_laser_param_t laser_param_cfg = (lvm_laser_param_t)Marshal.PtrToStructure(dev.laser_param, typeof(lvm_laser_param_t));
                // Returns whatever the native laser struct holds, including values outside 0 to 2.
                type = laser_param_cfg.laser_line_select;
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            // Success path logs the type without updating errorCode.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) laser_line_select:{2}", SN, DevHandle.ToInt64(), type));
            return ret;
        end:
        if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            errorMsg = FindErrorDescribe(errorCode);
        AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(), errorCode, errorMsg));
        return (int)errorCode;
    }

        ///<summary>
        /// 设置触发源
        /// </summary>
        /// <param name="type">触发源类型:LASER_GATE:激光行扫1; IO_TRIGGER:IO触发</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetTriggerSource(TriggerTypeEnum type)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            // The task check runs after the connection and handle checks, so a disconnected device
            // reports DEV_NOT_LINK_ERROR before SDK_DEV_IN_TASK.
            if (CurrentTask != 0)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The whole capture struct is loaded so only the trigger field changes when it is
                // written back.
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                // The enum value is stored directly in the native struct field.
                capture_param.trigger_input_type = type;
                Marshal.StructureToPtr(capture_param, dev.capture_param, true);
                // The capture type makes the native side apply the capture struct just written.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // errorCode comes from the refreshed device struct whatever ret was.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return ret;
        end:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        ///<summary>
        /// 获取触发源
        /// </summary>
        /// <param name="type">触发源类型:LASER_GATE:激光行扫1; IO_TRIGGER:IO触发</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int GetTriggerSource(ref TriggerTypeEnum type)
        {
            // No native call, so success returns 0.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                // The getter has no task check and can be called while a task is running.
                type = capture_param.trigger_input_type;
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            // Success path logs the trigger type and leaves errorCode unchanged.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) TriggerType:{2}", SN, DevHandle.ToInt64(), type));
            return ret;
        end:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        ///<summary>
        /// 设置编码器分辨率
        /// </summary>
        /// <param name="res">编码器分辨率,单位mm/pulse,iwalker需要配置为0.1</param>
        /// <returns>失败请调用GetErrCode,GetErrMsg查看具体原因</returns>
        public int SetEncoderResolution(double res)
        {
            // Stays 0 unless lvm_set_param runs.
            int ret = 0;
            if (isConnected == false)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto end;
            }
            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto end;
            }
            // As with the trigger source, the encoder resolution cannot change while CurrentTask
            // is nonzero.
            if (CurrentTask != 0)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
                goto end;
            }
            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // The IO control struct is loaded whole so only the resolution field changes.
                lvm_io_ctrl_t io_param = (lvm_io_ctrl_t)Marshal.PtrToStructure(dev.io_ctrl_param, typeof(lvm_io_ctrl_t));
                // res is stored as given, for example 0.1 mm per pulse, without a range check.
                io_param.encoder_resolution = res;
                Marshal.StructureToPtr(io_param, dev.io_ctrl_param, true);
                // The IO control type applies the struct just written to native memory.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_IO_CTRL_PARAM);
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto end;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            // Returns the native result; errorCode holds the device's code.
            return ret;
        end:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            // The early-failure path returns the enum value as int, as in every method here.
            return (int)errorCode;
        }

    }
}
