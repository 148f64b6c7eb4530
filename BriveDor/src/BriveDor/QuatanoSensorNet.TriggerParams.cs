/*
 * Reads and writes trigger, scaling, reflectivity and X-axis sampling settings of a connected
 * sensor by editing parameter blocks in native memory that the SDK owns. Each method checks its
 * preconditions in a fixed order: connected, then a non-zero DevHandle, then (for most setters) no
 * running task. Getters copy the lvm_dev_t that DevHandle points to, follow one of its pointers to
 * a parameter block, and read a field. Setters copy the block, change one field, write the block
 * back, call lvm_set_param for that block type, then copy lvm_dev_t again to pick up its
 * error_code. All methods share the errorCode, errorMsg and AddLog state, and return 0 or an
 * ErrorCodeEnum value cast to int.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// 获取编码器分辨率
        /// </summary>
        /// <param name="res">传感器编码器分辨率</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetEncoderResolution(ref Double res)
        {
            // In the getters ret is never changed, so the success path always returns 0.
            int ret = 0;
            // The checks stop at the first failure. A disconnected device reports
            // DEV_NOT_LINK_ERROR even when DevHandle is also zero.
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                // A zero handle is reported as an input parameter error. Going on would make
                // PtrToStructure read from address zero.
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                // This flag lets the catch block fall through to the shared failure logging below,
                // instead of returning from inside the try.
                bool succeeded = false;
                try
                {
                    // DevHandle points at the SDK's device structure. PtrToStructure makes a
                    // managed copy of it, whose fields are themselves pointers to the separate
                    // parameter blocks.
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // A second dereference through the copied pointer. If that pointer is invalid,
                    // the exception is caught below and reported as SDK_EXCEPTION.
                    lvm_io_ctrl_t io_ctrl_param = (lvm_io_ctrl_t)Marshal.PtrToStructure(dev.io_ctrl_param, typeof(lvm_io_ctrl_t));
                    // No SDK call is made here: the value is whatever the parameter block
                    // currently holds. res is assigned only on this line, so the caller's variable
                    // is left unchanged on every failure path.
                    res = io_ctrl_param.encoder_resolution;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    // SDK_EXCEPTION marks a failure that happened on the managed side, as opposed
                    // to a code reported by the device.
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    // The full exception text is kept because the check below skips the lookup
                    // table for SDK_EXCEPTION, so this message survives into the log.
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    // The format {1:x16} pads the handle to 16 lowercase hex digits. A handle of
                    // 0x1A2B is logged as 0x0000000000001a2b.
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) encoder_resolution:{2}", 
                        SN, DevHandle.ToInt64(), res));
                    // On success errorCode and errorMsg are not reset, so they still hold the
                    // result of the last call that set them.
                    return ret;
                }
            }

            // Codes set by the guard checks get their text from FindErrorDescribe. An
            // SDK_EXCEPTION keeps the exception text set in the catch block.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            // The failure log names the parameter block (LVM_IO_CTRL_PARAM) rather than the single
            // field, so entries from different getters on the same block look alike.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(),
                errorCode, errorMsg));

            // The failure path returns the enum's integer value. For example, a disconnected
            // device returns (int)ErrorCodeEnum.DEV_NOT_LINK_ERROR.
            return (int)errorCode;
        }

        /// <summary>
        /// 设置触发间隔的比例因子
        /// </summary>
        /// <param name="radio">比例因子</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetTriggerRadio(UInt32 radio)
        {
            // In the setters ret takes the return value of lvm_set_param, and that value, not
            // errorCode, is what the success path returns.
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                // Setters that take this check refuse to change parameters while CurrentTask shows
                // a running task. The native block is not touched in that case.
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {           
                    // This is a read-modify-write: the whole capture block is copied so that every
                    // field except the one being set keeps its current value when written back.
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));

                    // Only div_ratio changes. The other capture fields, such as time_trigger_freq
                    // and the delay settings, go back unchanged.
                    capture_param.div_ratio = (UInt32)radio;
                    // The edited copy must be written back before lvm_set_param runs, because the
                    // SDK applies the block from native memory. Passing true tells the marshaller
                    // to release what the old contents own before it overwrites them.
                    Marshal.StructureToPtr(capture_param, dev.capture_param, true);
                    // The whole LVM_CAPTURE_PARAM block is applied, so any pending change to
                    // another capture field made by another caller goes out in the same call.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);

                    // The earlier copy was taken before the call, so it cannot show an error_code
                    // left by lvm_set_param. A fresh copy is needed.
                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // The device's error_code becomes the instance's errorCode. It is kept for the
                    // log and for later inspection, but does not decide the return value.
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    // The log records the device's error code next to the block type, even on this
                    // success path.
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

                    // The caller gets lvm_set_param's own result. A device error_code that differs
                    // from it is visible only in errorCode and the log.
                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取当前间隔的比例因子
        /// </summary>
        /// <param name="radio">比例因子</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetTriggerRadio(ref UInt32 radio)
        {
            int ret = 0;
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
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                    // The value is read from the cached capture block without a call to the
                    // device.
                    radio = (UInt32)capture_param.div_ratio;       
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    // The getter log uses the field name div_ratio, which ties the entry to the
                    // field that SetTriggerRadio writes.
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) div_ratio:{2}",
                        SN, DevHandle.ToInt64(), radio));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置传感器线性比例因子
        /// </summary>
        /// <param name="scale">传感器线性比例因子</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetTriggerScale(Double scale)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // y_scale lives in the depth-map block together with x_min, x_max and x_scale.
                    // Every setter for those fields rewrites the same block.
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));

                    // The value is stored as given: this method does not check its sign or range.
                    depth_map_param.y_scale = scale;
                    Marshal.StructureToPtr(depth_map_param, dev.depth_map_param, true);
                    // lvm_set_param is told to apply LVM_DEPTH_MAP_PARAM, which must match the
                    // block just written back. Otherwise the change would sit in memory unapplied.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEPTH_MAP_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取当前线性比例因子
        /// </summary>
        /// <param name="scale">比例因子</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetTriggerScale(ref Double scale)
        {
            int ret = 0;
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
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));
                    // Reads the same y_scale field that SetTriggerScale writes. A value written by
                    // a setter whose device call failed can still be read back here.
                    scale = depth_map_param.y_scale;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) y_scale:{2}",
                        SN, DevHandle.ToInt64(), scale));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置触发频率
        /// </summary>
        /// <param name="freq">触发频率</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetTriggerFrequency(float freq)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else if (freq <= 0)
            {
                // Only frequencies above zero pass. For example, 0 or -5.0 end here with
                // INPUT_PARAMETER_ERROR and the block is not touched.
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));

                    // time_trigger_freq shares the capture block with div_ratio and the delay
                    // fields. Those fields keep the values read just above.
                    capture_param.time_trigger_freq = freq;
                    Marshal.StructureToPtr(capture_param, dev.capture_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取当前触发频率
        /// </summary>
        /// <param name="freq">触发频率</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetTriggerFrequency(ref float freq)
        {
            int ret = 0;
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
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                    // Returns the stored float as it is. The positive-value rule applies only to
                    // values set through SetTriggerFrequency.
                    freq = capture_param.time_trigger_freq;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) freq:{2}",
                        SN, DevHandle.ToInt64(), freq));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置延迟触发的延迟个数
        /// </summary>
        /// <param name="enable">是否启用延迟功能</param>
        /// <param name="num">延迟个数</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetTriggerDelayNumber(bool enable, UInt32 num)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));

                    // The bool is stored as 1 or 0 in the integer ctrl_delay field.
                    capture_param.ctrl_delay = (UInt32)(enable ? 1 : 0);
                    // The count is written whether or not delay is enabled. For example,
                    // enable=false with num=5 stores ctrl_delay=0 and ctrl_delay_number=5, so the
                    // count is kept for a later enable.
                    capture_param.ctrl_delay_number = num;
                    Marshal.StructureToPtr(capture_param, dev.capture_param, true);
                    // Both delay fields go out in one lvm_set_param call, so they are applied
                    // together.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取延迟触发的延迟个数
        /// </summary>
        /// <param name="enable">是否启用延迟功能</param>
        /// <param name="num">延迟个数</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetTriggerDelayNumber(ref bool enable, ref UInt32 num)
        {
            int ret = 0;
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
                    lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                    // Any non-zero ctrl_delay counts as enabled. A stored 2 reads as true, while
                    // the setter itself only ever writes 1.
                    enable = (capture_param.ctrl_delay == 0) ? false : true;
                    // The count is returned even when delay is disabled, matching how the setter
                    // stores it.
                    num = capture_param.ctrl_delay_number;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    // Logs both outputs so the enable flag and count can be matched against what
                    // SetTriggerDelayNumber wrote.
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) ctrl_delay_number:{2} ctrl_delay:{3}",
                        SN, DevHandle.ToInt64(), num, enable));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置反光率敏感等级
        /// </summary>
        /// <param name="peak">反光率敏感等级</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetPeakSensitivity(int peak)
        {
            int ret = 0;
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
                // This setter has no CurrentTask check, so it goes ahead even while a task is
                // running.
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));

                    // reflect_level is written without a range check. Any int, including negative
                    // ones, is passed on for the SDK to accept or reject through error_code.
                    config_param.reflect_level = peak;
                    Marshal.StructureToPtr(config_param, dev.config_param, true);
                    // This setter goes through LVM_CONFIG_PARAM, a different block from the
                    // capture and depth-map setters, so it does not resend trigger or scaling
                    // fields.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // As in the other setters, any rejection by the device appears here and in the
                    // log, not in the returned ret.
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取反光率敏感等级
        /// </summary>
        /// <param name="peak">反光率敏感等级</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetPeakSensitivity(ref int peak)
        {
            int ret = 0;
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
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                    // Reads the level from the config block. A value the device rejected may still
                    // be stored here, because the setter writes the block before calling
                    // lvm_set_param.
                    peak = config_param.reflect_level;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) reflect_level:{2}",
                        SN, DevHandle.ToInt64(), peak));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }


        /// <summary>
        /// 设置X轴采样AD最小值
        /// </summary>
        /// <param name="xMin">X轴采样AD最小值</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetXAxisLimitMin(float xMin)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));
                    // x_min is not compared with x_max here. A minimum above the current maximum
                    // is written as it is.
                    depth_map_param.x_min = xMin;
                    Marshal.StructureToPtr(depth_map_param, dev.depth_map_param, true);
                    // Applies the whole depth-map block, so y_scale, x_max and x_scale are sent
                    // again with their current values.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEPTH_MAP_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // Whether the device accepted the new minimum can be seen here: the returned
                    // ret comes from lvm_set_param itself.
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取X轴采样AD最小值
        /// </summary>
        /// <param name="xMin">X轴采样AD最小值</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetXAxisLimitMin(ref float xMin)
        {
            int ret = 0;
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
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));
                    // Returns the stored minimum without a device query, so it reflects the last
                    // value written to the block.
                    xMin = depth_map_param.x_min;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) x_min:{2}",
                        SN, DevHandle.ToInt64(), xMin));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置X轴采样AD最大值
        /// </summary>
        /// <param name="xMax">X轴采样AD最大值</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetXAxisLimitMax(float xMax)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));
                    // Like the minimum setter, this does no ordering check against x_min.
                    depth_map_param.x_max = xMax;
                    Marshal.StructureToPtr(depth_map_param, dev.depth_map_param, true);
                    // Uses the same block type as the other depth-map setters, so their order of
                    // calls does not matter: each one resends the full block.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEPTH_MAP_PARAM);

                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 读取X轴采样AD最大值
        /// </summary>
        /// <param name="xMax">X轴采样AD最大值</param>
        /// <returns>0：成功 其它：失败</returns>
        public int GetXAxisLimitMax(ref float xMax )
        {
            int ret = 0;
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
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));
                    // Reads x_max from the same cached depth-map copy as the other depth-map
                    // getters.
                    xMax = depth_map_param.x_max;
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    // The log names the field x_max, matching SetXAxisLimitMax.
                    AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) x_max:{2}",
                        SN, DevHandle.ToInt64(), xMax));

                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// 设置X轴线性比例因子
        /// </summary>
        /// <param name="xScale">X轴线性比例因子</param>
        /// <returns>0：成功 其它：失败</returns>
        public int SetXAixScale(double xScale)
        {
            int ret = 0;
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else if (CurrentTask != DevTaskStatusEnum.DEV_STATE_NO_TASK)
            {
                errorCode = ErrorCodeEnum.SDK_DEV_IN_TASK;
            }
            else
            {
                bool succeeded = false;
                try
                {
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(dev.depth_map_param, typeof(lvm_depth_map_param_t));

                    // x_scale is the X-axis counterpart of y_scale in the same block. A double is
                    // stored without a range check.
                    depth_map_param.x_scale = xScale;
                    Marshal.StructureToPtr(depth_map_param, dev.depth_map_param, true);
                    // lvm_set_param's return becomes ret and is what the success path returns.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEPTH_MAP_PARAM);

                    // Re-read after the call so that errorCode reflects the device's answer to
                    // this change.
                    dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }

                if (succeeded)
                {
                    AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

                    // A zero here means lvm_set_param returned zero. Check errorCode for the
                    // device's own status.
                    return ret;
                }
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));

            // The failure path returns the guard or exception code, for example SDK_DEV_IN_TASK
            // when a task is running.
            return (int)errorCode;
        }

    }
}
