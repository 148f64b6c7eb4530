/*
 * Reads and writes single sensor settings through unmanaged structs reached from DevHandle:
 * depth-map scales and invalid threshold, device IP, network mode, encoder wiring and pulse mode,
 * trigger phase and debounce time. Every method first rejects a disconnected instance, then a zero
 * handle, then copies the lvm_dev_t at DevHandle into a managed value. Getters copy one field from
 * a sub-struct and log it. Setters change fields in a sub-struct, write it back to native memory,
 * call lvm_set_param (or lvm_set_dev_net_mode for the network mode), then read the device struct
 * again to refresh errorCode and errorMsg. Each failure jumps to a shared ERR tail in its method,
 * which fills errorMsg, logs, and returns the ErrorCodeEnum value as Int32.
 */
using System;
using System.Runtime.InteropServices;


namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        //*********************************************************************
        /// <summary>
        /// 获取传感器横轴比例
        /// </summary>
        /// <param name="xScale">X轴比例</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetXAixScale(ref Double xScale)
        {
            // The return value is 0-based on ErrorCodeEnum. CORRECT is returned on success, and
            // otherwise the failing ErrorCodeEnum is cast to Int32.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            double temp = 0;
            // Connection is tested before the handle, so an unconnected instance whose handle is
            // also zero reports DEV_NOT_LINK_ERROR rather than INPUT_PARAMETER_ERROR. The same
            // order holds in every method here.
            if (!isConnected)
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            // A zero handle is rejected before any marshaling is attempted, and reported as
            // INPUT_PARAMETER_ERROR.
            if (DevHandle == IntPtr.Zero)
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                // PtrToStructure copies the native lvm_dev_t into a managed value. Its
                // depth_map_param member is itself a pointer to a second native struct, which is
                // copied on the next line, so both reads must succeed before a value is available.
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(sensor.depth_map_param, typeof(lvm_depth_map_param_t));
                temp = depth_map_param.x_scale;               
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                // The full exception text becomes errorMsg. The ERR tail skips FindErrorDescribe
                // for SDK_EXCEPTION, so this text is not overwritten by a generic description.
                errorMsg = e.ToString();
                goto ERR;
            }
            xScale = temp;
            // No native call is made on this path, so the logged value is whatever the depth-map
            // struct memory holds at this moment. The handle is printed as 16 hex digits.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) x_scale:{2}", this.SN, DevHandle.ToInt64(), xScale));
            return result;
// Shared failure tail, reached only by goto with errorCode already set. errorMsg is derived from
// the code unless an exception supplied it, and the code itself becomes the return value, so
// DEV_NOT_LINK_ERROR, for example, is returned as its Int32 value.
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取传感器纵轴比例
        /// </summary>
        /// <param name="zScale">Z轴比例</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetZAixScale(ref Double zScale)
        {
            // Same steps as GetXAixScale, reading z_scale instead of x_scale from the same
            // depth-map block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            double temp = 0;
            if (!isConnected)
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(sensor.depth_map_param, typeof(lvm_depth_map_param_t));
                temp = depth_map_param.z_scale;               
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // zScale is written only here, after the read, so a failed call leaves the caller's
            // value unchanged.
            zScale = temp;
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) z_scale:{2}", this.SN, DevHandle.ToInt64(), zScale));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }

        //*********************************************************************
        /// <summary>
        /// 设置无效阈值
        /// </summary>
        /// <param name="thresh">无效阈值</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetInvalidThreshold(Int32 thresh)
        {
            // On the success path the method returns whatever lvm_set_param returned, while
            // errorCode and errorMsg are refreshed separately from the device struct's error_code,
            // so the return value and the stored error state can differ.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // Read-modify-write: the whole depth-map block is copied so that only
                // interpolation_len_max changes and every other field goes back with its current
                // value, including the scales the getters above read.
                lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(sensor.depth_map_param, typeof(lvm_depth_map_param_t));
                // thresh is stored without a range check; zero or negative values reach the native
                // struct as given.
                depth_map_param.interpolation_len_max = thresh;
                // Copies the modified struct back into the same native memory before lvm_set_param
                // runs, so that call sees the new value. Passing true lets the marshaler release
                // unmanaged data held by the old contents before they are overwritten.
                Marshal.StructureToPtr(depth_map_param, sensor.depth_map_param, true);
                // The ParamTypeEnum tells lvm_set_param which block changed; its return value
                // becomes this method's return on success.
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEPTH_MAP_PARAM);
                // The earlier sensor copy is a snapshot taken before the call, so the device
                // struct is read again to pick up the error_code present after lvm_set_param
                // returned.
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // Logged on every completed set, whatever error_code the device struct reports.
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEPTH_MAP_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取无效阈值
        /// </summary>
        /// <param name="thresh">无效阈值</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetInvalidThreshold(ref Int32 thresh)
        {
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            // Holds the threshold until the read completes; thresh is written only on success.
            Int32 temp = 0;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_depth_map_param_t depth_map_param = (lvm_depth_map_param_t)Marshal.PtrToStructure(sensor.depth_map_param, typeof(lvm_depth_map_param_t));
                // Reads the same interpolation_len_max field that SetInvalidThreshold writes. The
                // getter reads struct memory and makes no native call, so after a set it shows
                // what that memory held once lvm_set_param returned.
                temp = depth_map_param.interpolation_len_max;
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            thresh = temp;
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) cut_thresh:{2}", this.SN, DevHandle.ToInt64(), thresh));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 设置IP地址
        /// </summary>
        /// <param name="ip">IP</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetIpAddress(String ip)
        {
            // Returns lvm_set_param's result on success; errorCode and errorMsg follow the device
            // struct's error_code afterwards.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // dev_info is a pointer inside lvm_dev_t to a separate native block holding the
                // device information, copied here so one field can change.
                lvm_dev_info_t dev_info = (lvm_dev_info_t)Marshal.PtrToStructure(sensor.dev_info, typeof(lvm_dev_info_t));
                // Fixed 16-character buffer for ip_set; slots past the end of the string stay
                // '\0'. An 11-character string fills c[0] to c[10] and leaves c[11] to c[15] as
                // zero.
                char[] c = new char[16];
                // Characters are copied with no length check: a string longer than 16 throws
                // IndexOutOfRangeException and a null string throws NullReferenceException, and
                // both end in the catch as SDK_EXCEPTION without any write to native memory.
                for (int i = 0; i < ip.Length; ++i)
                {
                    c[i] = ip[i];
                }
                // The text goes into ip_set; the ip field that GetIpAddress reads is a separate
                // member and is not touched here.
                dev_info.ip_set = c;
                Marshal.StructureToPtr(dev_info, sensor.dev_info, true);
                // The dev-info block is passed as LVM_DEV_INFO_PARAM after StructureToPtr has
                // written the new ip_set into native memory.
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_DEV_INFO_PARAM);

                // Fresh copy of the device struct, since the one taken before lvm_set_param cannot
                // show the error_code present afterwards.
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEV_INFO_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEV_INFO_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取IP地址
        /// </summary>
        /// <param name="ip">IP</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetIpAddress(ref String ip)
        {
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_dev_info_t dev_info = (lvm_dev_info_t)Marshal.PtrToStructure(sensor.dev_info, typeof(lvm_dev_info_t));
                // The char array becomes a string that is also cached in the instance field
                // this.ip; the ref parameter receives it only after the try block, so a failed
                // read leaves the parameter unchanged.
                this.ip = new string(dev_info.ip);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // The caller gets the cached field, so this.ip and the returned string hold the same
            // value after a successful call.
            ip = this.ip;
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) ip:{2}", this.SN, DevHandle.ToInt64(), ip));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_DEV_INFO_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 设置传感器网络模式
        /// </summary>
        /// <param name="mode">0-千兆/1-万兆</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetNetworkMode(Int32 mode)
        {
            // Returns what lvm_set_dev_net_mode returned; errorCode is refreshed from the device
            // struct afterwards.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            // Only an LVM_DEV_2600 device type passes; any other CommonType fails with
            // DEV_TYPE_UNMATCHED before any native call is made.
            if(CommonType != DevTypeEnum.LVM_DEV_2600)//类型
            {
                this.errorCode = ErrorCodeEnum.DEV_TYPE_UNMATCHED;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // mode goes straight to lvm_set_dev_net_mode with no range check. Unlike the other
                // setters, no sub-struct is written first; the change is made through this
                // dedicated call.
                result = lvm_set_dev_net_mode(DevHandle, mode);
                // Read again after the call so errorCode reflects the error_code present once
                // lvm_set_dev_net_mode has returned.
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // This log prints the raw mode number where the other setters print the parameter
            // block name.
            AddLog(String.Format("{0} lvm_set_dev_net_mode(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), mode, errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), mode, errorCode, errorMsg));//mode-模式： 0-千兆；1-万兆
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取传感器网络模式
        /// </summary>
        /// <param name="mode">0-千兆/1-万兆</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetNetworkMode(ref Int32 mode)
        {
            // The mode is not a stored setting here but is derived from the hardware link speed in
            // the device state block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                 lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // state_param points to the device state block; its linkspeed_hw_working field
                // drives the result.
                lvm_dev_state_t dev_info = (lvm_dev_state_t)Marshal.PtrToStructure(sensor.state_param, typeof(lvm_dev_state_t));
                // Exactly 10000 maps to mode 1; any other reading, such as 1000 or 0, maps to 0.
                // mode is assigned only after both marshaling steps, so a failed read leaves it
                // unchanged.
                if(dev_info.linkspeed_hw_working == 10*1000)//单位为M
                {
                    mode = 1;
                }
                else
                {
                    mode = 0;
                }
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // The logged value is the derived mode, 0 or 1, not the raw link speed.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) linkspeed_hw_working:{2}", this.SN, DevHandle.ToInt64(), mode));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), mode, errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 设置编码器线序
        /// </summary>
        /// <param name="nABSwap">AB编码线交换：0-不交换，1-交换</param>
        /// <param name="nABInverse">AB翻转： 0-不翻转，1-翻转</param>
        /// <param name="nZEnable">Z编码线使能：0-Z不使能，1-Z使能</param>
        /// <param name="nZInverse">Z编码线翻转： 0-不翻转，1-翻转</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetEncoderWiring(Int32 nABSwap, Int32 nABInverse, Int32 nZEnable, Int32 nZInverse)
        {
            // Returns lvm_set_param's result on success; all four wiring values are sent together
            // in one IO-control block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // io_ctrl_param points to the IO-control block, which also holds encoder_mode; the
                // read-modify-write keeps a pulse mode set earlier.
                lvm_io_ctrl_t io_ctrl = (lvm_io_ctrl_t)Marshal.PtrToStructure(sensor.io_ctrl_param, typeof(lvm_io_ctrl_t));
                // Parameters map to fields as written: nABInverse to encoder_ab_inverse, nABSwap
                // to encoder_ab_reverse, nZEnable to encoder_z_enable and nZInverse to
                // encoder_z_swap. GetEncoderWiring reads them back with the same mapping. None of
                // the values is range-checked.
                io_ctrl.encoder_ab_inverse = nABInverse;
                io_ctrl.encoder_ab_reverse = nABSwap;
                io_ctrl.encoder_z_enable = nZEnable;
                io_ctrl.encoder_z_swap = nZInverse;
                // All four fields must be written back before lvm_set_param, which is then told
                // that the IO-control block changed.
                Marshal.StructureToPtr(io_ctrl, sensor.io_ctrl_param, true);
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_IO_CTRL_PARAM);
                // Re-read so errorCode reflects the state after lvm_set_param rather than the
                // snapshot taken before it.
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取编码器线序
        /// </summary>
        /// <param name="nABSwap">AB编码线交换：0-不交换，1-交换</param>
        /// <param name="nABInverse">AB翻转： 0-不翻转，1-翻转</param>
        /// <param name="nZEnable">Z编码线使能：0-Z不使能，1-Z使能</param>
        /// <param name="nZInverse">Z编码线翻转： 0-不翻转，1-翻转</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetEncoderWiring(ref Int32 nABSwap, ref Int32 nABInverse, ref Int32 nZEnable, ref Int32 nZInverse)
        {
            // The ref parameters are filled inside the try, but only after both marshaling steps
            // succeed.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // All four values come from one copied struct, so they form a consistent snapshot.
                // If either marshaling step throws, none of the ref parameters is assigned.
                lvm_io_ctrl_t io_ctrl = (lvm_io_ctrl_t)Marshal.PtrToStructure(sensor.io_ctrl_param, typeof(lvm_io_ctrl_t));
                nABInverse = io_ctrl.encoder_ab_inverse;
                nABSwap = io_ctrl.encoder_ab_reverse;
                nZEnable = io_ctrl.encoder_z_enable;
                nZInverse = io_ctrl.encoder_z_swap;
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            // The log lists the four values in parameter order, not in the order they were read.
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) nABSwap:{2} nABInverse:{3} nZEnable:{4} nZInverse:{5}", this.SN, DevHandle.ToInt64(), nABSwap, nABInverse, nZEnable, nZInverse));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result; 
        }


        //*********************************************************************
        /// <summary>
        /// 设置编码器模式
        /// </summary>
        /// <param name="emMode">EncoderModeEnum</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetEncoderPulseMode(EncoderModeEnum emMode)
        {
            // Returns lvm_set_param's result on success; only encoder_mode changes in the
            // IO-control block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_io_ctrl_t io_ctrl = (lvm_io_ctrl_t)Marshal.PtrToStructure(sensor.io_ctrl_param, typeof(lvm_io_ctrl_t));
                // emMode is stored as given; a value outside the declared EncoderModeEnum members
                // is not rejected here.
                io_ctrl.encoder_mode = emMode;
                // Written back before lvm_set_param so the call sees the new mode; the wiring
                // fields keep their current values.
                Marshal.StructureToPtr(io_ctrl, sensor.io_ctrl_param, true);
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_IO_CTRL_PARAM);
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;

        }

        //*********************************************************************
        /// <summary>
        /// 获取编码器模式
        /// </summary>
        /// <param name="emMode">EncoderModeEnum</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetEncoderPulseMode(ref EncoderModeEnum emMode)
        {
            // Reads the same encoder_mode field that SetEncoderPulseMode writes, with no native
            // call made.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_io_ctrl_t io_ctrl = (lvm_io_ctrl_t)Marshal.PtrToStructure(sensor.io_ctrl_param, typeof(lvm_io_ctrl_t));
                // The field already has the type EncoderModeEnum, so no cast is needed, and emMode
                // is assigned only after both reads succeed.
                emMode = io_ctrl.encoder_mode;
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) encoder_mode:{2}", this.SN, DevHandle.ToInt64(), emMode));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 设置传感器帧偏移角度
        /// </summary>
        /// <param name="unPhase">偏移量: 8000*角度；偏移范围[0, Line_period]</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetTriggerPhase(UInt32 unPhase)
        {
            // Returns lvm_set_param's result on success after changing div_phase in the capture
            // block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // capture_param points to the capture block, which also holds debounce_time;
                // copying it whole keeps that value when the block is written back.
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(sensor.capture_param, typeof(lvm_capture_param_t));
                // unPhase is stored unscaled in div_phase. This method neither converts from an
                // angle nor checks the value against the line period, so any value of UInt32
                // reaches the native struct.
                capture_param.div_phase = unPhase;
                Marshal.StructureToPtr(capture_param, sensor.capture_param, true);
                // The capture block is passed as LVM_CAPTURE_PARAM after StructureToPtr has
                // written the new div_phase.
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
                // Re-read so errorCode reflects the error_code present after the call.
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取传感器帧偏移角度
        /// </summary>
        /// <param name="unPhase">偏移量</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetTriggerPhase(ref UInt32 unPhase)
        {
            // Reads div_phase from struct memory with no native call; the result is the raw stored
            // number.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(sensor.capture_param, typeof(lvm_capture_param_t));
                // Assigned only after both marshaling steps, so a failed read leaves unPhase
                // unchanged.
                unPhase = capture_param.div_phase;
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) div_phase:{2}", this.SN, DevHandle.ToInt64(), unPhase));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 设置触发防抖时间
        /// </summary>
        /// <param name="unDebounce">单位：us; 防抖时间，防止触发信号时断时续造成帧数据扰乱；小于此时间的低脉冲信号会被过滤</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 SetTriggerENDebounce(UInt32 unDebounce)
        {
            // Returns lvm_set_param's result on success after changing debounce_time in the
            // capture block.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;
            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(sensor.capture_param, typeof(lvm_capture_param_t));
                // Stored as given, with no range check; the capture block is shared with
                // div_phase, so this read-modify-write keeps a phase set earlier.
                capture_param.debounce_time = unDebounce;
                Marshal.StructureToPtr(capture_param, sensor.capture_param, true);
                // The same LVM_CAPTURE_PARAM block as SetTriggerPhase, so both settings go out
                // together whenever either one is set.
                result = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);
                sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                this.errorCode = (ErrorCodeEnum)sensor.error_code;
                this.errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            result = (Int32)errorCode;
            return result;
        }


        //*********************************************************************
        /// <summary>
        /// 获取触发防抖时间
        /// </summary>
        /// <param name="unDebounce">防抖时间</param>
        /// <returns>ErrorCodeEnum</returns>
        //*********************************************************************
        public Int32 GetTriggerENDebounce(ref UInt32 unDebounce)
        {
            // Reads the same debounce_time field that SetTriggerENDebounce writes, from struct
            // memory only.
            Int32 result = (Int32)ErrorCodeEnum.CORRECT;

            if (!isConnected)//未连接
            {
                this.errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto ERR;
            }
            if (DevHandle == IntPtr.Zero)//句柄
            {
                this.errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto ERR;
            }
            try
            {
                lvm_dev_t sensor = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(sensor.capture_param, typeof(lvm_capture_param_t));
                // Assigned only after both marshaling steps succeed; on failure the caller's value
                // is unchanged.
                unDebounce = capture_param.debounce_time;
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto ERR;
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16}) debounce_time:{2}", this.SN, DevHandle.ToInt64(), unDebounce));
            return result;
ERR:
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(String.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            // Any failure, including a caught exception, is returned as the Int32 value of
            // errorCode.
            result = (Int32)errorCode;
            return result;

        }
    }

}
