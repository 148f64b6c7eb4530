/*
 * Reads and writes single sensor settings stored in native parameter blocks that are reached
 * through the device handle: the gain, laser power, luminance cut threshold, HDR mode and three
 * exposure times. Each setter copies the device block out of unmanaged memory and follows one of
 * its pointers to the configuration or laser block. It changes one or more fields, writes the
 * block back, and asks lvm_set_param to apply that parameter group. It then copies the device
 * block again to pick up the native error code. Each getter only copies the same blocks and hands
 * back the stored field, without any native call. All methods share errorCode, errorMsg,
 * DevHandle, isConnected and SN, log through AddLog, and return an int status.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// Writes pga into gain_pga of the configuration block and applies the configuration group.
        /// Unlike the other methods here, it checks only that DevHandle is non-zero, not
        /// isConnected, so it proceeds while isConnected is false. On success it returns what
        /// lvm_set_param returned, while errorCode and errorMsg hold the code the native side left
        /// in the device block, so the two can differ.
        /// </summary>
        public int SetSimulationGain(int pga)
        {
            // ret changes only when lvm_set_param runs, and it is returned only from the success
            // path.
            int ret = 0;

            // With a zero handle there is no device block to copy, so the method skips straight to
            // the INPUT_PARAMETER_ERROR branch without touching unmanaged memory.
            if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    // PtrToStructure makes a managed copy of the device block. Changes the native
                    // side makes to that memory later are not visible in this copy.
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // config_param is itself a pointer, so a second copy fetches the configuration
                    // block. Copying the whole block and changing only gain_pga keeps every other
                    // stored setting, such as the exposure times and cut_thresh, at its current
                    // value when the block is written back.
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    config_param.gain_pga = pga;
                    // The modified copy must be written back before lvm_set_param, because that
                    // call receives only the handle and a group name and therefore finds the new
                    // value in this memory. With fDeleteOld true, the marshaler first destroys any
                    // marshaled sub-allocations of the block being overwritten.
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    // Applies the configuration group as a whole, so every field of the block is
                    // sent again, not just gain_pga.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    // The device block is copied again because the copy taken before the call
                    // cannot show the error_code the native side recorded during lvm_set_param.
                    devPtr= (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // The native error_code is cast directly to ErrorCodeEnum and then turned into
                    // text by FindErrorDescribe.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    // Any exception from marshaling or from the native call becomes SDK_EXCEPTION.
                    // errorMsg then holds e.ToString(), which includes the exception type, message
                    // and stack trace.
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    // The handle is formatted as 16 lowercase hex digits, so a handle of 0x1A2B is
                    // logged as 0x0000000000001a2b.
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                        errorCode, errorMsg));
                    // The exception path returns SDK_EXCEPTION cast to int, not ret.
                    return (int)errorCode;
                }

                // The success log records the device error code and its description, so a value
                // the native side refused shows up here even though the method returns ret.
                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                    errorCode, errorMsg));
                return ret;
            }
            else
            {
                // Reached only when the handle is zero. In that case the logged address below
                // prints as 0x0000000000000000.
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            // On this path errorCode was just set by the pre-check and is never SDK_EXCEPTION, so
            // errorMsg is always rebuilt from FindErrorDescribe.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                errorCode, errorMsg));

            // Pre-check failures return the error enum as an int, which lets callers tell them
            // apart from the 0 or native result of the success path.
            return (int)errorCode;
        }

        /// <summary>
        /// Copies the device and configuration blocks and returns gain_pga through pga. No native
        /// get call is made, so the value is whatever the configuration block currently holds, for
        /// example what SetSimulationGain last stored there. Like its setter, it checks only the
        /// handle and not isConnected.
        /// </summary>
        public int GetSimulationGain(ref int pga)
        {
            // ret is never reassigned, so a successful read returns 0.
            int ret = 0;

            if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // pga is assigned only after both copies succeed. If either copy throws, the
                    // caller's variable keeps its previous value.
                    pga = config_param.gain_pga;
                }
                catch (Exception e)
                {
                    // The exception text replaces errorMsg, and the caller's pga is left
                    // untouched.
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // A successful read logs the value but does not update errorCode or errorMsg.
                // Those keep the outcome of the previous call on this object.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) gain:{2}", SN, DevHandle.ToInt64(), pga));
                return ret;
            }
            else
            {
                // Zero handle. This is the only failure this getter reports without an exception,
                // because there is no connection check here.
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CAPTURE_PARAM.ToString(),
                errorCode, errorMsg));

            // Returns INPUT_PARAMETER_ERROR as an int, and pga is not written.
            return (int)errorCode;
        }


        /// <summary>
        /// Uses the same read, modify, write and apply sequence as the gain setter, but on the
        /// laser block reached through laser_param, applied as the LVM_LASER_PARAM group. power is
        /// passed on without any range check, so whether a value is accepted shows only in the
        /// device error code that is read back afterwards.
        /// </summary>
        public int SetLaserPower(int power)
        {
            int ret = 0;

            // The connection is checked before the handle. A disconnected device with a non-zero
            // handle reports DEV_NOT_LINK_ERROR, and only a connected device with a zero handle
            // reports INPUT_PARAMETER_ERROR.
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // laser_param points to a block separate from config_param, so changing the
                    // laser power neither reads nor rewrites the configuration block.
                    lvm_laser_param_t laser_param = (lvm_laser_param_t)Marshal.PtrToStructure(devPtr.laser_param, typeof(lvm_laser_param_t));
                    laser_param.laser_power = power;
                    // The updated laser block has to be in unmanaged memory before the apply call
                    // below, which receives only the handle and the group.
                    Marshal.StructureToPtr(laser_param, devPtr.laser_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_LASER_PARAM);
                    // A fresh copy is needed to see the error_code written during lvm_set_param.
                    // The copy taken at the start of the method predates that call.
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(),
                        errorCode, errorMsg));
                    // After an exception, the laser block may already have been rewritten even
                    // though the native apply did not finish. The return value is SDK_EXCEPTION.
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(),
                    errorCode, errorMsg));
                // Returns the native result from lvm_set_param, which is 0 only if that call
                // returned 0.
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            // Both pre-check codes end up here, and neither is SDK_EXCEPTION, so errorMsg comes
            // from FindErrorDescribe.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Copies the laser block and returns laser_power through power, without asking the native
        /// side. It needs isConnected to be true and a non-zero handle. If either check fails,
        /// power is left unchanged and the pre-check code is returned.
        /// </summary>
        public int GetLaserPower(ref int power)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_laser_param_t laser_param = (lvm_laser_param_t)Marshal.PtrToStructure(devPtr.laser_param, typeof(lvm_laser_param_t));
                    // power is set only after both marshaled copies succeed, so an exception
                    // leaves it unchanged.
                    power = laser_param.laser_power;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // The success path leaves errorCode and errorMsg as the last call set them, and
                // returns 0.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) power:{2}", SN, DevHandle.ToInt64(), power));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_LASER_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }


        /// <summary>
        /// Writes cut_thresh in the configuration block. It applies the same LVM_CONFIG_PARAM group
        /// as the gain and exposure setters, so each call sends the whole configuration block again
        /// with the other fields as currently stored. threshold is not range-checked on the managed
        /// side.
        /// </summary>
        public int SetLuminanceThreshold(int threshold)
        {
            int ret = 0;

            // A disconnected device is rejected before the handle is examined. Nothing is copied
            // or written in that case.
            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Only cut_thresh changes. gain_pga, hdr_mode and the exposure fields go back
                    // exactly as they were copied.
                    config_param.cut_thresh = threshold;
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    // The result of this call becomes the method's return value on the success
                    // path.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // errorCode reflects the device block after the apply, which may report a
                    // failure while ret is still returned to the caller.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                // Returns ret, not errorCode. Callers that need the device-reported status read
                // errorCode afterwards.
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Returns cut_thresh from the configuration block through threshold, as currently stored
        /// in that memory. It makes no native call.
        /// </summary>
        public int GetLuminanceThreshold(ref int threshold)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // threshold is assigned only if both copies succeed.
                    threshold = config_param.cut_thresh;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // Logs the value read. On success errorCode and errorMsg are not refreshed.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) threshold:{2}", SN, DevHandle.ToInt64(), threshold));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }


        /// <summary>
        /// Writes all four exposure-related fields from one copy and applies them with a single
        /// lvm_set_param. Calling SetExposureHdrMode and SetExposureTime1 to 3 separately would
        /// apply the group four times. exposureTime1 goes to expsure_time, exposureTime2 to
        /// expsure_time_hdr1, and exposureTime3 to expsure_time_hdr2. For example,
        /// SetExposureParam(1, 100, 200, 300) stores hdr_mode 1, expsure_time 100,
        /// expsure_time_hdr1 200 and expsure_time_hdr2 300 in one block before the single apply.
        /// </summary>
        public int SetExposureParam(int hdrMode, int exposureTime1, int exposureTime2, int exposureTime3)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // All four fields are set on the same copy before the write-back, so this
                    // call's apply sees either none or all of the new values.
                    config_param.hdr_mode = hdrMode;
                    config_param.expsure_time = exposureTime1;
                    config_param.expsure_time_hdr1 = exposureTime2;
                    config_param.expsure_time_hdr2 = exposureTime3;
                    // One write-back covers all four changes. Other fields of the block, such as
                    // gain_pga and cut_thresh, are written back unchanged.
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // A single device error code describes the outcome for all four values
                    // together. The code does not show which field, if any, the native side
                    // refused.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                // Returns ret from the single apply call.
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Reads hdr_mode and the three exposure fields into the four ref arguments, using the same
        /// mapping as SetExposureParam: expsure_time, then expsure_time_hdr1, then
        /// expsure_time_hdr2. No native call is made.
        /// </summary>
        public int GetExposureParam(ref int hdrMode, ref int exposureTime1, ref int exposureTime2, ref int exposureTime3)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // All four ref arguments come from the one configuration copy, so they
                    // describe a single state of the block. If the copy throws, none of them
                    // change.
                    hdrMode= config_param.hdr_mode;
                    exposureTime1 = config_param.expsure_time;
                    exposureTime2 = config_param.expsure_time_hdr1;
                    exposureTime3 = config_param.expsure_time_hdr2;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // The success log lists all four values in argument order, and errorCode is left
                // as the previous call set it.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) hdrMode:{2} exposureTime1:{3} exposureTime2:{4} exposureTime3:{5}",
                    SN, DevHandle.ToInt64(), hdrMode, exposureTime1, exposureTime2, exposureTime3));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            // On pre-check failure none of the four ref arguments is written.
            return (int)errorCode;
        }

        /// <summary>
        /// Changes only hdr_mode and applies the configuration group. The three exposure times are
        /// written back exactly as stored, so switching the mode does not reset them.
        /// </summary>
        public int SetExposureHdrMode(int hdrMode)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Only hdr_mode differs from the copied block when it is written back.
                    config_param.hdr_mode = hdrMode;
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    // Applies the whole configuration group. Its return value is this method's
                    // success result.
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Returns hdr_mode from the configuration block as currently stored. It makes no native
        /// call.
        /// </summary>
        public int GetExposureHdrMode(ref int hdrMode)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Assigned only after both copies succeed.
                    hdrMode = config_param.hdr_mode;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) hdrMode:{2}", SN, DevHandle.ToInt64(), hdrMode));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Writes expsure_time, the field that SetExposureParam fills from exposureTime1. hdr_mode
        /// and the other two times are left as stored. Each call triggers its own configuration
        /// apply.
        /// </summary>
        public int SetExposureTime1(int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // The other fields of the block go back unchanged with this write-back.
                    config_param.expsure_time = time;
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // errorCode reflects what the native side recorded for this apply,
                    // independently of ret.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Returns expsure_time through time. It makes no native call, and on any failure time
        /// keeps its previous value.
        /// </summary>
        public int GetExposureTime1(ref int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    time = config_param.expsure_time;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // Logs the value read. On success it returns 0 without refreshing errorCode or
                // errorMsg.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) time:{2}", SN, DevHandle.ToInt64(), time));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Writes expsure_time_hdr1. The method numbering is one ahead of the field suffix: the
        /// second time maps to hdr1, matching exposureTime2 in SetExposureParam.
        /// </summary>
        public int SetExposureTime2(int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Only expsure_time_hdr1 changes. The rest of the configuration block is
                    // written back as copied.
                    config_param.expsure_time_hdr1 = time;
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // The device error code read after the apply describes the whole configuration
                    // group, not just this field.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Returns expsure_time_hdr1, the same field SetExposureTime2 writes and GetExposureParam
        /// returns as exposureTime2.
        /// </summary>
        public int GetExposureTime2(ref int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // time is written only if both copies succeed.
                    time = config_param.expsure_time_hdr1;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // Success log. The status fields keep the previous call's values.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) time:{2}", SN, DevHandle.ToInt64(), time));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Writes expsure_time_hdr2, which matches exposureTime3 in SetExposureParam. Like the
        /// other setters, it sends the whole configuration block through lvm_set_param.
        /// </summary>
        public int SetExposureTime3(int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Changing only expsure_time_hdr2 keeps hdr_mode and the first two exposure
                    // times as stored.
                    config_param.expsure_time_hdr2 = time;
                    Marshal.StructureToPtr(config_param, devPtr.config_param, true);
                    ret = lvm_set_param(DevHandle, ParamTypeEnum.LVM_CONFIG_PARAM);
                    devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // The device error code after the apply is cast and described, and ret is what
                    // gets returned.
                    errorCode = (ErrorCodeEnum)devPtr.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                    SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                    errorCode, errorMsg));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }

            AddLog(string.Format("{0} lvm_set_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Returns expsure_time_hdr2 through time, as currently stored in the configuration block,
        /// without any native call.
        /// </summary>
        public int GetExposureTime3(ref int time)
        {
            int ret = 0;

            if (!isConnected)
            {
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle != IntPtr.Zero)
            {
                try
                {
                    lvm_dev_t devPtr = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    lvm_config_param_t config_param = (lvm_config_param_t)Marshal.PtrToStructure(devPtr.config_param, typeof(lvm_config_param_t));
                    // Assigned only after both copies succeed, so an exception leaves time
                    // unchanged.
                    time = config_param.expsure_time_hdr2;
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                    AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                        SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                        errorCode, errorMsg));
                    return (int)errorCode;
                }

                // Success path: logs the value and returns 0, leaving errorCode and errorMsg from
                // the earlier call.
                AddLog(string.Format("{0} lvm_get_param(0x{1:x16}) time:{2}", SN, DevHandle.ToInt64(), time));
                return ret;
            }
            else
            {
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
            {
                errorMsg = FindErrorDescribe(errorCode);
            }
            AddLog(string.Format("{0} lvm_get_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                SN, DevHandle.ToInt64(), ParamTypeEnum.LVM_CONFIG_PARAM.ToString(),
                errorCode, errorMsg));

            // Pre-check failure returns DEV_NOT_LINK_ERROR or INPUT_PARAMETER_ERROR as an int, and
            // time is not written.
            return (int)errorCode;
        }
    }
}
