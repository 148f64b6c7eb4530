/*
 * Reads and writes parameters of one native sensor device through its unmanaged device record at
 * DevHandle. Each instance method first checks isConnected and DevHandle. The struct-based setters
 * then copy the record, copy and edit a sub-struct it points to, write it back, call the native
 * setter and re-read the record for error_code, while the struct getters only read the sub-struct.
 * Results go into the shared errorCode and errorMsg fields, and every instance method logs once,
 * either on success or at the common error label sw. The static stitch helpers skip the connection
 * checks and map exceptions to SDK_EXCEPTION.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    /// <summary>
    /// 传感器控制类
    /// 功能：设置和获取参数、打开和关闭传感器、数据接收等操作
    /// </summary>
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// Maps each direction flag to an IO function: 0 selects IO_FUNC_INPUT and any other value
        /// selects IO_FUNC_TRIGGER, so SetDIO(0, 5, 0, 1) sets pin 1 to input and pin 2 to trigger.
        /// The termination values go into the first two array slots as given, with no range check.
        /// On success it returns the native setter's result; if the device is not connected, the
        /// handle is zero or an exception is thrown, it returns the errorCode value.
        /// </summary>
        public int SetDIO(int nDIO1Dir, int nDIO2Dir, int nDIO1Tr, int nDIO2Tr)
        {
            //设置IO方向
            //nDIO1Dir = 0: input, others: output
            //nDIO2Dir = 0: input, others: output
            //nDIO1Tr=0:50ohm，nDIO1Tr=1:higher impedance
            //nDIO2Tr=0:50ohm，nDIO2Tr=1:higher impedance

            int ret = 0;

            // The connection check runs before the handle check, so a disconnected device reports
            // DEV_NOT_LINK_ERROR even when DevHandle is also zero.
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                // PtrToStructure builds a managed copy of the device record; only its pointer
                // fields, such as io_ctrl_param, are used here to reach the sub-struct in
                // unmanaged memory.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                // This is also a copy, so the edits below reach the device only after
                // StructureToPtr writes them back.
                lvm_io_ctrl_t io_ctrl_param = (lvm_io_ctrl_t)Marshal.PtrToStructure(dev.io_ctrl_param, typeof(lvm_io_ctrl_t));

                if (nDIO1Dir == 0)
                {
                    io_ctrl_param.function[0] = MfioFuncEnum.IO_FUNC_INPUT;
                }
                else
                {
                    io_ctrl_param.function[0] = MfioFuncEnum.IO_FUNC_TRIGGER;
                }

                if (nDIO2Dir == 0)
                {
                    io_ctrl_param.function[1] = MfioFuncEnum.IO_FUNC_INPUT;
                }
                else
                {
                    io_ctrl_param.function[1] = MfioFuncEnum.IO_FUNC_TRIGGER;
                }

                io_ctrl_param.termination[0] = nDIO1Tr;
                io_ctrl_param.termination[1] = nDIO2Tr;

                // The write-back must come before lvm_set_param because the native call receives
                // only DevHandle and a parameter type, not the edited copy. Passing true makes
                // StructureToPtr release marshaled sub-allocations of the old contents before
                // overwriting them.
                Marshal.StructureToPtr(io_ctrl_param, dev.io_ctrl_param, true);

                // ret keeps the native return value, and the success path returns ret rather than
                // errorCode.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_IO_CTRL_PARAM);

                // The earlier copy of the record was taken before the call, so the record is read
                // again to see any error_code written during it; without this step errorCode would
                // reflect stale data.
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                // errorCode is refreshed here even when the call succeeds, so after a successful
                // SetDIO it holds the device's latest code.
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch (Exception e)
            {
                // ToString captures the exception type, message and stack trace as errorMsg. The
                // jump to sw keeps that text, because that label rebuilds errorMsg only for codes
                // other than SDK_EXCEPTION.
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // Success log. The format {1:x16} prints the handle as 16 lowercase hex digits, so a
            // handle of 0x1A0 appears as 00000000000001a0.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            return ret;

        // Common error exit, reached by goto from both guard checks and from the catch block. It
        // returns the error code itself cast to int, not ret.
        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                // The guard failures set only errorCode, so the matching message is looked up
                // here. Exception text set in the catch block is left as it is.
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Reads the IO settings straight from the unmanaged io_ctrl_param struct without calling a
        /// native getter, so it reports whatever that memory currently holds. On success it returns
        /// 0 and leaves errorCode and errorMsg as they were.
        /// </summary>
        public int GetDIO(ref int nDIO1Dir, ref int nDIO2Dir, ref int nDIO1Tr, ref int nDIO2Tr)
        {
            //获取IO方向
            //nDIO1Dir = 0: input, others: output
            //nDIO2Dir = 0: input, others: output
            //nDIO1Tr=0:50ohm，nDIO1Tr=1:higher impedance
            //nDIO2Tr=0:50ohm，nDIO2Tr=1:higher impedance

            int ret = 0;

            // On a guard failure the four ref arguments keep the values the caller passed in.
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                lvm_io_ctrl_t io_ctrl_param = (lvm_io_ctrl_t)Marshal.PtrToStructure(dev.io_ctrl_param, typeof(lvm_io_ctrl_t));

                // Only IO_FUNC_INPUT maps back to 0. IO_FUNC_TRIGGER or any other function maps to
                // 1, so a direction set with SetDIO(3, ...) reads back as 1, not 3.
                if (io_ctrl_param.function[0] == MfioFuncEnum.IO_FUNC_INPUT)
                {
                    nDIO1Dir = 0;
                }
                else
                {
                    nDIO1Dir = 1;
                }

                if (io_ctrl_param.function[1] == MfioFuncEnum.IO_FUNC_INPUT)
                {
                    nDIO2Dir = 0;
                }
                else
                {
                    nDIO2Dir = 1;
                }

                // Termination values are copied unchanged, so any value SetDIO stored, including
                // ones outside 0 and 1, reads back exactly.
                nDIO1Tr = io_ctrl_param.termination[0];
                nDIO2Tr = io_ctrl_param.termination[1];
                
            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The success log shows the values read instead of an error code, because errorCode is
            // not refreshed on this path.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) nDIO1Dir:{2} nDIO2Dir:{3} nDIO1Tr:{4} int nDIO2Tr:{5}", SN, DevHandle.ToInt64(), nDIO1Dir, nDIO2Dir, nDIO1Tr, nDIO2Tr));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_IO_CTRL_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Sets the trigger source, pulse width and divider in the unmanaged capture_param struct
        /// and applies them with LVM_CAPTURE_PARAM, using SetDIO's order: copy, edit, write back,
        /// call, re-read. The unsigned values are stored as given, with no range check.
        /// </summary>
        public int SetArrayParam(TriggerTypeEnum emTriggerSrc, uint unPulseWidth, uint unDivRatio)
        {
            //设置触发源及相关参数
            //unPulseWidth:pulse定义参照spec：Pulse on time
            //unDivRatio: div定义参照spec：Patterns output Divider

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                // The whole struct is read before editing, so only the three fields below change
                // when it is written back; every other capture setting is resent with its current
                // value.
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                // GetArrayParam reads the trigger source back from this same trigger_output_type
                // field.
                capture_param.trigger_output_type = emTriggerSrc;
                capture_param.pulse_width = unPulseWidth;
                capture_param.div_ratio = unDivRatio;

                Marshal.StructureToPtr(capture_param, dev.capture_param, true);

                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CAPTURE_PARAM);

                // As in SetDIO, the record is re-read after the call so that errorCode reflects
                // this call rather than an earlier one.
                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Copies the trigger source, pulse width and divider out of the unmanaged capture_param
        /// struct without a native call. It returns 0 on success and leaves errorCode untouched.
        /// The ref arguments are written only when both structure reads succeed.
        /// </summary>
        public int GetArrayParam(ref TriggerTypeEnum emTriggerSrc, ref uint unPulseWidth, ref uint unDivRatio)
        {
            //获取触发源和设置参数
            //unPulseWidth:pulse定义参照spec：Pulse on time
            //unDivRatio: div定义参照spec：Patterns output Divider

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                // This reads through the same capture_param pointer field that SetArrayParam
                // writes through.
                lvm_capture_param_t capture_param = (lvm_capture_param_t)Marshal.PtrToStructure(dev.capture_param, typeof(lvm_capture_param_t));
                emTriggerSrc = capture_param.trigger_output_type;
                unPulseWidth = capture_param.pulse_width;
                // The divider is taken from div_ratio, the field SetArrayParam writes.
                unDivRatio = capture_param.div_ratio;
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The success log reports the three values as they were read.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) emTriggerSrc:{2} unPulseWidth:{3} unDivRatio:{4}", SN, DevHandle.ToInt64(), emTriggerSrc, unPulseWidth, unDivRatio));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Writes nLCValue into gain_offset of the unmanaged config_param struct and applies it
        /// with LVM_CONFIG_PARAM. The 0-100 range in the note above is not checked here, so 150 or
        /// -1 is passed on unchanged. Because config_param also holds the Gaussian filter fields,
        /// this call resends the current filter settings along with the new offset.
        /// </summary>
        public int SetLevelCorrection(int nLCValue)
        {
            //设置电平值补偿
            //nLCValue:正整数，取值范围0-100

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                // config_param is shared with SetGaussianFilter. Reading it whole keeps the filter
                // fields intact when the struct is written back.
                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                config_param.gain_offset = nLCValue;

                Marshal.StructureToPtr(config_param, dev.config_param, true);

                // The whole config block is applied, not only gain_offset.
                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);

                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Returns gain_offset from the unmanaged config_param struct without a native call. On
        /// success it returns 0 and does not touch errorCode or errorMsg.
        /// </summary>
        public int GetLevelCorrection(ref int nLCValue)
        {
            //获取电平值补偿
            //nLCValue:正整数，取值范围0-100

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                nLCValue = config_param.gain_offset;
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The success log labels the value gain_offset, after the struct field it came from.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) gain_offset:{2}", SN, DevHandle.ToInt64(), nLCValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Stores the enable flag and both sigma values in config_param and applies them with
        /// LVM_CONFIG_PARAM. nEnable is stored as given, so a nonzero value such as 2 stays 2
        /// rather than becoming 1. The sigma values are not checked, and the gain_offset already in
        /// the struct is sent again unchanged.
        /// </summary>
        public int SetGaussianFilter(int nEnable, double dSigmaH, double dSigmaV)
        {
            //设置高斯滤波器
            //nEnable=0:filter off,others: on
            //returnValue:0:exec ok,other : error

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                config_param.filter_enable = nEnable;
                config_param.filter_sigmah = dSigmaH;
                config_param.filter_sigmav = dSigmaV;

                // The edited struct must be written back before the native call; otherwise
                // lvm_set_param would apply the old filter values still in unmanaged memory.
                Marshal.StructureToPtr(config_param, dev.config_param, true);

                ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);

                dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Reads the enable flag and both sigmas from config_param without a native call. nEnable
        /// comes back exactly as stored, so a 2 written by SetGaussianFilter reads back as 2.
        /// </summary>
        public int GetGaussianFilter(ref int nEnable, ref double dSigmaH, ref double dSigmaV)
        {
            //获取高斯滤波器
            //nEnable=0:filter off,others: on
            //returnValue:0:exec ok,other : error

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));

                lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(dev.config_param, typeof(lvm_config_param_t));
                nEnable = config_param.filter_enable;
                dSigmaH = config_param.filter_sigmah;
                dSigmaV = config_param.filter_sigmav;
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // Only the two sigma values are logged; nEnable is returned to the caller but does not
            // appear in the log.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) filter_sigmah:{2} filter_sigmav:{3}", SN, DevHandle.ToInt64(), dSigmaH, dSigmaV));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Static wrapper around lvm_depthMap_stitch that needs no connected instance and touches
        /// no instance fields. The output goes to the caller's buffer at dm_stitched_depthMap,
        /// which this method neither allocates nor checks. R and T are passed as given, with no
        /// length check. It returns the native result, or SDK_EXCEPTION if the call throws.
        /// </summary>
        public static int DepthMapStitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap, IntPtr dm_stitched_depthMap, double[] R, double[] T, int flag = 0)
        {
            //深度地图方式拼接。ET65cm pro参考：帧内深度地图方式拼接，需经过samples报告中的相关设置
            //main_depthMap:主？
            //other_depthMap:从？
            //stitched_depthMap:拼接后的depthMap，注意分配足够内存，长宽为8位对齐
            //R3x4:旋转参数矩阵，根据标定求解得到
            //T3x1:平移参数矩阵，根据标定求解得到
            //flag:保留
            //returnValue:0:ok,other:error
     
            int ret = 0;
            
            // An exception here is logged with its message only. ret is then set to SDK_EXCEPTION.
            try
            {
                // flag defaults to 0 when the caller leaves it out.
                ret = lvm_depthMap_stitch(dm_main_depthMap, dm_other_depthMap, dm_stitched_depthMap, R, T, flag);
            }
            catch(Exception e)
            {
                BriveDor.QuatanoSensorNet.AddLog(string.Format("DepthMapStitch() error_msg:{0}", e.Message));
                ret = (int)ErrorCodeEnum.SDK_EXCEPTION;
            }
            
            return ret;
        }

        /// <summary>
        /// Static wrapper around lvm_37_depthMap_stitch. Unlike DepthMapStitch it takes no R or T
        /// arrays and gives flag no default. type is passed through unchanged, and the note above
        /// gives its meanings for 0 and 1. It returns the native result, or SDK_EXCEPTION if the
        /// call throws.
        /// </summary>
        public static int DepthMapDev37Stitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_sub_depthMap, IntPtr dm_stitched_depthMap, int type , int flag)
        {//type:0  main 接收， 从 发送.type:1 main发送， 从接收

            int ret = 0;
            // Exceptions are caught without logging, and ret is then set to SDK_EXCEPTION.
            try
            {
                ret = lvm_37_depthMap_stitch(dm_main_depthMap, dm_sub_depthMap, dm_stitched_depthMap,  type , flag);
            }
            catch (Exception)
            {
                ret = (int)ErrorCodeEnum.SDK_EXCEPTION;
            }

            return ret;
        }

        /// <summary>
        /// Static wrapper around lvm_depthMap_stitch_headbyhead that takes two rotation and
        /// translation pairs and forwards them in the order R1, T1, R2, T2. Neither the array
        /// lengths nor the output buffer size is checked here. It returns the native result, or
        /// SDK_EXCEPTION if the call throws.
        /// </summary>
        public static int DepthMapHeadByHeadStitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap, IntPtr dm_stitched_depthMap, double[] R1, double[] T1, double[] R2, double[] T2, int type, int flag)
        {
            //深度地图方式拼接。ET65 cm pro head by head参考。ET65cm pro使用模式3
            //main_depthMap:主？
            //other_depthMap:从？
            //stitched_depthMap:拼接后的depthMap，注意分配足够内存，长宽为8位对齐
            //R1x4: 左右视角校准R矩阵，根据标定求解得到
            //T1x1: 左右视角校准T 矩阵，根据标定求解得到
            //R2x4: 融合视角校准R矩阵，根据标定求解得到
            //T2x1: 融合视角校准T 矩阵，根据标定求解得到
            //type	:0:无镜像；1：融合图像水平方向镜像并纠正拼接图像方向
            //flag:保留
            //returnValue:0:ok,other:error

            int ret = 0;
            // Exceptions are caught without logging, and ret is then set to SDK_EXCEPTION.
            try
            {
                ret = lvm_depthMap_stitch_headbyhead(dm_main_depthMap, dm_other_depthMap, dm_stitched_depthMap, R1, T1, R2, T2,type, flag);
            }
            catch (Exception)
            {
                ret = (int)ErrorCodeEnum.SDK_EXCEPTION;
            }

            return ret;
        }

        /// <summary>
        /// Passes the section settings straight to lvm_set_grab_section with no struct editing,
        /// then re-reads the device record for error_code. setction_len is a byte, so it ranges
        /// from 0 to 255. It is passed as given and is not compared with section_array.Length.
        /// </summary>
        public int SetGrabSection(int section_enable, uint[] section_array, byte setction_len)
        {
            //section : ET65cm：有效值区间 [337, 480]，len:为8倍数，如100，336
            //returnValue:0:exec ok,other : error

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_set_grab_section(DevHandle, section_enable, section_array, setction_len);

                // The record is read only after the native call, so errorCode reflects this call.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The success log names the native function but leaves out the handle, which the error
            // log at sw includes.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_grab_section() error_code:{1} error_msg:{2}", SN, errorCode, errorMsg));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_grab_section(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Asks the native library to compute a gain offset and write it into gain_offset through
        /// the ref argument, then copies error_code from a fresh read of the device record. On
        /// success it returns the native result. On a guard failure gain_offset keeps the caller's
        /// value.
        /// </summary>
        public int GainOffsetAutoCalculate(ref int gain_offset)
        {

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                // The ref passes the caller's variable itself, so the native side writes the
                // result directly into it.
                ret = lvm_gain_offset_auto_calculate(DevHandle, ref gain_offset);

                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The log uses this method's name rather than the native function's.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} GainOffsetAutoCalculate() error_code:{1} error_msg:{2}", SN, errorCode, errorMsg));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} GainOffsetAutoCalculate(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Generic setter for one integer parameter: strKey and nValue go straight to
        /// lvm_set_param_int_value. Any check on whether the key exists is left to the native call.
        /// After the call the device record is re-read so that errorCode and errorMsg describe this
        /// call.
        /// </summary>
        public int SetParamIntValue(string strKey, int nValue)
        {
            //特定参数内部键值的通用设置接口
            //仅供传感器开发支持使用
            //用法建议：先使用lvm_get_param_int_value()接口，查询当前支持哪些键值，然后使用此接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_set_param_int_value(DevHandle, strKey, nValue);

                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
            }
            catch(Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // The placeholders are numbered out of order to match the argument list: {3}, {4} and
            // {5} take the handle, key and value, while {1} and {2} take the error code and
            // message.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_int_value(0x{3:x16} {4} {5}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, nValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_int_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Generic lookup that lets lvm_get_param_int_value write the result into nValue. Unlike
        /// the struct getters above, it calls the native side and refreshes errorCode from the
        /// device record on success.
        /// </summary>
        public int GetParamIntValue(string strKey, ref int nValue)
        {
            //特定参数内部键值的通用查询接口
            //仅供传感器开发支持使用
            //用法建议：先使用查询当前支持哪些键值，然后再调用SetParamIntValue()接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_get_param_int_value(DevHandle, strKey, ref nValue);

                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // nValue is logged after the call, so the log shows the value as returned.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_int_value(0x{3:x16} {4} {5}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, nValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_int_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Float counterpart of SetParamIntValue. The key and value are passed on unchanged, and
        /// the device record is re-read for error_code.
        /// </summary>
        public int SetParamFloatValue(string strKey, float fValue)
        {
            //特定参数内部键值的通用设置接口
            //仅供传感器开发支持使用
            //用法建议：先使用lvm_get_param_float_value()接口，查询当前支持哪些键值，然后使用此接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_set_param_float_value(DevHandle, strKey, fValue);


                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // {5} formats the float using the current culture, so the decimal separator in the log
            // can differ between machines.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_float_value(0x{3:x16} {4} {5}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, fValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_float_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Float counterpart of GetParamIntValue. fValue is filled by the native call, and
        /// errorCode is refreshed from the device record.
        /// </summary>
        public int GetParamFloatValue(string strKey, ref float fValue)
        {
            //特定参数内部键值的通用查询接口
            //仅供传感器开发支持使用
            //用法建议：先使用查询当前支持哪些键值，然后再调用SetParamFloatValue()接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_get_param_float_value(DevHandle, strKey, ref fValue);

                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // As with the integer getter, the value is logged after the native call has written
            // it.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_float_value(0x{3:x16} {4} {5}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, fValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_float_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Queries a string parameter by key. strValue is passed by ref to
        /// lvm_get_param_string_value and then logged; string.Format prints a null strValue as
        /// empty text.
        /// </summary>
        public int GetParamStringValue(string strKey, ref string strValue)
        {
            //特定参数内部键值的通用查询接口
            //仅供传感器开发支持使用
            //用法建议：先使用查询当前支持哪些键值，然后再调用SetParamStringValue()接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_get_param_string_value(DevHandle, strKey, ref strValue);

                // As in the other generic calls, error_code is read from a fresh copy of the
                // record taken after the native call.
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_string_value(0x{3:x16} {4} {5}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, strValue));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_get_param_string_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Passes an untyped pointer and a key to lvm_set_param_void_value. The pointer is handed
        /// over unchanged. This method neither allocates, reads nor frees the memory it points to,
        /// so the caller must keep that memory valid for the call.
        /// </summary>
        public int SetParamVoidValue(string strKey, IntPtr ptrValue)
        {
            //特定参数内部键值的通用设置接口
            //仅供传感器开发支持使用
            //用法建议：先使用lvm_get_param_void_value()接口，查询当前支持哪些键值，然后使用此接口修改

            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
                goto sw;
            }

            if (DevHandle == IntPtr.Zero)
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
                goto sw;
            }

            try
            {
                ret = lvm_set_param_void_value(DevHandle, strKey, ptrValue);

                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);

            }
            catch (Exception e)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = e.ToString();
                goto sw;
            }

            // ToInt64 turns the pointer into a number for x16 formatting, so IntPtr.Zero is logged
            // as sixteen zeros.
            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_void_value(0x{3:x16} {4} 0x{5:x16}) error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, DevHandle.ToInt64(), strKey, ptrValue.ToInt64()));
            return ret;

        sw:

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            BriveDor.QuatanoSensorNet.AddLog(string.Format("{0} lvm_set_param_void_value(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
    }
}
