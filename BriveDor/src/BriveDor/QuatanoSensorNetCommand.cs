/*
 * Wraps the device-level native SDK commands (reboot, encoder reset, parameter save and load,
 * scene parameter handling, firmware upgrade, activation and factory recovery) behind one shared
 * pattern. Each method checks the connection flag first and the device handle second. A failed
 * check sets errorCode, looks up errorMsg, logs, and returns the error code as an int. When both
 * checks pass, the native function is called with DevHandle. The lvm_dev_t at that handle is then
 * copied out, and its error_code becomes errorCode and its description errorMsg. Any exception
 * becomes SDK_EXCEPTION, so the shared errorCode and errorMsg fields describe only the latest
 * call.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// reboot device
        /// </summary>
        /// <returns>0 success,other failed</returns>
        public int RebootDevice()
        {
            // nRet carries either the native return value (0 on success) or the SDK_EXCEPTION
            // code. The guard failures below bypass it and return the enum value of errorCode
            // instead.
            int nRet = 0;
            // Connection is checked before the handle, so a disconnected object reports
            // DEV_NOT_LINK_ERROR even when its handle is also zero.
            if (!isConnected)
            {
                // A disconnected object never reaches the native layer. The error is only recorded
                // in the shared fields and logged below.
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            }
            else if (DevHandle == IntPtr.Zero)
            {
                // A zero handle is reported as an input parameter error. Without this check the
                // handle would be passed to the native call and read back as a device structure
                // below.
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            }
            else
            {
                try
                {
                    // The native result is kept as the return value. The device's own error state
                    // is read separately right after.
                    nRet = lvm_reboot_dev(DevHandle);

                    // PtrToStructure copies the lvm_dev_t that DevHandle points to into a managed
                    // value, so error_code reflects what the native layer left there during the
                    // call. This read has to come after the call.
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    // errorMsg is derived from errorCode, so after a completed call the two fields
                    // agree.
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    // Exceptions from both the native call and the device-structure read land
                    // here. The return value then equals the SDK_EXCEPTION code, and errorMsg
                    // holds the full exception text including its stack trace.
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // The x16 format prints the handle as 16 lowercase hex digits; for example, a
                // handle of 0x1A2B logs as 0x0000000000001a2b.
                AddLog(string.Format("{0} lvm_reboot_dev(0x{1:x16}) return_value:{2} error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), nRet,
                    errorCode, errorMsg));

                // The caller gets the native return value, not errorCode. The two are separate
                // values, and errorCode stays readable on the object afterward.
                return nRet;
            }
            // Only the guard branches reach this point, with errorCode set just above. The lookup
            // is skipped for SDK_EXCEPTION so that an exception text already in errorMsg would not
            // be replaced by a table description.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            // This log line has no return_value field because no native call was made.
            AddLog(string.Format("{0} lvm_reboot_dev(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg));

            // The guard's error code is returned as an int, so the caller receives an enum value
            // rather than a native result.
            return (int)errorCode;
        }

        /// <summary>
        /// Reset encoder status
        /// </summary>
        /// <param name="state">sdk defined value</param>
        /// <returns>0 success,other failed</returns>
        public int ResetEncoderStatus(int state)
        {
            int nRet = 0;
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
                try
                {
                    // state is passed to the native layer without any check here. Its meaning and
                    // accepted range are defined by the SDK.
                    nRet = lvm_reset_encoder_state(DevHandle, state);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // The placeholder indices do not follow argument order: {5} is state, {4} nRet,
                // {2} errorCode and {3} errorMsg. Keep indices and arguments in step when editing.
                AddLog(string.Format("{0} lvm_reset_encoder_state(0x{1:x16} {5}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                    errorCode, errorMsg, nRet, state));

                return nRet;
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            // Here {4} is state, one index lower than in the success log, because nRet is not
            // passed on this path.
            AddLog(string.Format("{0} lvm_reset_encoder_state(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg, state));

            return (int)errorCode;
        }

        /// <summary>
        /// save device param to file
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <returns>0 success,other failed</returns>
        public int SaveDeviceParam(string filePath)
        {
            int nRet = 0;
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
                try
                {
                    // filePath is handed to the native function as is. No null or existence check
                    // is made on the managed side, so any path problem is left for the native
                    // function to report.
                    nRet = lvm_save_dev_param(DevHandle, filePath);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // The path is logged next to the handle so that a failed save can be matched to
                // the file it targeted.
                AddLog(string.Format("{0} lvm_save_dev_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), filePath, nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_dev_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), filePath,
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// load device param from file
        /// </summary>
        /// <param name="filePath">param file path</param>
        /// <returns>0 success,other failed</returns>
        public int LoadDeviceParam(string filePath)
        {
            int nRet = 0;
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
                try
                {
                    // Same shape as SaveDeviceParam with a different entry point. The file is read
                    // by the native layer, not by this code.
                    nRet = lvm_load_dev_param(DevHandle, filePath);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_load_dev_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), filePath, nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_load_dev_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), filePath,
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// save scene param to temporary buffer
        /// </summary>
        /// <param name="scene">scene param</param>
        /// <returns>0 success,other failed</returns>
        public int SaveSceneParam(lvm_scene_param_t scene)
        {
            int nRet = 0;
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
                try
                {
                    // The managed struct is copied into a fresh unmanaged block sized by
                    // Marshal.SizeOf, because the native function takes a pointer rather than the
                    // struct.
                    IntPtr sceneParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(lvm_scene_param_t)));
                    Marshal.StructureToPtr(scene, sceneParam, true);

                    // The native side receives only the pointer. The block stays valid until
                    // FreeHGlobal below, which runs after the call has returned.
                    nRet = lvm_save_scene_param(DevHandle, sceneParam);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);

                    // The block is freed only after both the call and the device-state read have
                    // finished. This method owns the block, and the caller never sees it.
                    Marshal.FreeHGlobal(sceneParam);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_save_scene_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), scene, nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_scene_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), scene,
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// apply scene param in temporary buffer
        /// </summary>
        /// <param name="sceneName">scene name</param>
        /// <returns>0 success,other failed</returns>
        public int ApplySceneParam(string sceneName)
        {
            int nRet = 0;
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
                try
                {
                    // The scene is chosen by name. According to the summaries, this acts on data
                    // that SaveSceneParam placed in the temporary buffer, and
                    // SaveSceneParamToDevice then commits it.
                    nRet = lvm_apply_scene_param(DevHandle, sceneName);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_apply_scene_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), sceneName, nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_apply_scene_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), sceneName,
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// delete scene param
        /// </summary>
        /// <param name="sceneName">scene name</param>
        /// <returns>0 success,other failed</returns>
        public int DeleteSceneParam(string sceneName)
        {
            int nRet = 0;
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
                try
                {
                    // Deletion also goes by scene name. Whether an unknown name fails is decided
                    // by the native layer and shows up in errorCode.
                    nRet = lvm_delete_scene_param(DevHandle, sceneName);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_delete_scene_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), sceneName, nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_delete_scene_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), sceneName,
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// save temporary scene param to flash
        /// </summary>
        /// <returns>0 success,other failed</returns>
        public int SaveSceneParamToDevice()
        {
            int nRet = 0;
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
                try
                {
                    // Only the handle is passed, so which scene data gets written is determined
                    // entirely on the native side.
                    nRet = lvm_save_scene_param_to_dev(DevHandle);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_save_scene_param_to_dev(0x{1:x16}) return_value:{2} error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_save_scene_param_to_dev(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// start upgrade device
        /// </summary>
        /// <param name="fwPath">firmware backup path</param>
        /// <param name="cb">upgrade progress callback function</param>
        /// <returns>0 success,other failed</returns>
        public int UpgradeDeviceStart(string fwPath, lvm_query_upgrade_progress_cb_t cb)
        {
            int nRet = 0;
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
                try
                {
                    // cb is a managed delegate marshalled to a native function pointer. If the
                    // native side calls it after this method returns, the caller must keep a
                    // reference to the delegate so the garbage collector does not reclaim it.
                    nRet = lvm_upgrade_dev_start(DevHandle, fwPath, cb);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                // {6} prints cb through ToString, which for a delegate gives its type name rather
                // than any progress state.
                AddLog(string.Format("{0} lvm_upgrade_dev_start(0x{1:x16} {2} {6}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), fwPath, nRet,
                    errorCode, errorMsg, cb));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_upgrade_dev_start(0x{1:x16} {2} {5}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), fwPath,
                errorCode, errorMsg, cb));

            return (int)errorCode;
        }

        /// <summary>
        /// activate device after upgrade success
        /// </summary>
        /// <returns>0 success,other failed</returns>
        public int ActivateDevice()
        {
            int nRet = 0;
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
                try
                {
                    // According to the summary, this follows a successful upgrade. The method
                    // itself does not check that UpgradeDeviceStart ran or succeeded.
                    nRet = lvm_activate_dev(DevHandle);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_activate_dev(0x{1:x16}) return_value:{2} error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_activate_dev(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// Recovery all param to factory default
        /// </summary>
        /// <returns>0 success,other failed</returns>
        public int RecoveryParam()
        {
            int nRet = 0;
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
                try
                {
                    // The reset to factory defaults is a single native call, with no confirmation
                    // or backup on the managed side.
                    nRet = lvm_recovery_param(DevHandle);

                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)(dev.error_code);
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception er)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = er.ToString();
                    nRet = (int)errorCode;
                }

                AddLog(string.Format("{0} lvm_recovery_param(0x{1:x16}) return_value:{2} error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), nRet,
                    errorCode, errorMsg));

                return nRet;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);  //获取错误描述
            AddLog(string.Format("{0} lvm_recovery_param(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(),
                errorCode, errorMsg));

            return (int)errorCode;
        }
    }
}
