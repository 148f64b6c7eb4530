/*
 * Wraps the native lvm_* SDK so one instance can drive one device through its whole life: create,
 * connect, allocate a frame buffer, bind it or register a callback, grab frames, stop, free,
 * disconnect and destroy. Most public methods first check preconditions (connected, non-zero
 * device handle, and for some a non-zero buffer) and then call into native code. The call's status
 * is read from the error_code field of the lvm_dev_t structure that DevHandle points to, not from
 * the return value. Every method stores the outcome in the shared errorCode and errorMsg fields
 * and writes a line through AddLog. Allocation records grabMode and grabLines, which BindBuffer
 * later uses to pick currentTask, so a buffer must be allocated before it is bound.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveDor
{
    /// <summary>
    /// QuatanoSensorNet类为激光雷达/结构光的托管类，可以直接在C#的fram中直接使用
    /// </summary>
    public partial class QuatanoSensorNet
    {
        /// <summary>
        /// 创建设备
        /// </summary>
        /// <param name="ip">ip地址</param>
        /// <param name="devTpe">设备类型</param>
        /// <returns>设备句柄</returns>
        public IntPtr CreateDevice(string ip, DevTypeEnum devTpe)
        {
            // An empty ip stops here with DEV_PARAM_ERROR and no native call. It then drops to the
            // failure tail, which zeroes devHandle.
            if (ip.Length <= 0)
                errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
            else
            {
                // failed marks the exception path. The tail then keeps the exception text in
                // errorMsg instead of overwriting it with FindErrorDescribe.
                bool failed = false;
                try
                {
                    // The returned handle points to a native lvm_dev_t. Its error_code field
                    // reports how this call went, and every method below reads status the same
                    // way.
                    devHandle = lvm_create_dev(ip, (int)devTpe);
                    // PtrToStructure copies the native structure into a managed lvm_dev_t, so the
                    // fields read are a snapshot taken right after the call.
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // The ip is stored only once the native call returns. ConnectDevice rejects
                    // the device while this field is empty.
                    this.ip = ip;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    failed = true;
                }
                // Without an exception, the handle is returned even when error_code is not
                // CORRECT. Callers must check errorCode to know whether creation worked.
                if (!failed)
                {
                    AddLog(string.Format("lvm_create_dev({0} {1}) return_value:0x{2:x16}", ip, devTpe, DevHandle.ToInt64()));

                    return DevHandle;
                }
            }
            // Parameter errors still need a message. An exception already put its own text in
            // errorMsg, which is kept.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            // Zeroing devHandle on failure makes the IntPtr.Zero checks in the other methods
            // reject the device until CreateDevice succeeds.
            devHandle = IntPtr.Zero;
            AddLog(string.Format("lvm_create_dev({0} {1}) error_code:{2} error_msg:{3}", ip, devTpe, errorCode, errorMsg));
            return DevHandle;
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns>标准错误码，连接成功返回0</returns>
        public int ConnectDevice()
        {
            int ret = 0;
            errorCode = ErrorCodeEnum.CORRECT;
            // The handle is checked before the ip. A device that was never created therefore
            // reports INPUT_PARAMETER_ERROR, not DEV_PARAM_ERROR.
            if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if (ip.Length <= 0)
                errorCode = ErrorCodeEnum.DEV_PARAM_ERROR;
            else
            {
                bool failed = false;
                try
                {
                    // ret is the native return value and is what this path returns. The status
                    // used for errorCode comes from the structure read next.
                    ret = lvm_connect_dev(DevHandle);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    if (errorCode == ErrorCodeEnum.CORRECT)
                    {
                        // dev_info points to a separate native device-info structure. It is read
                        // only after a CORRECT connect, so identity fields are set only for a live
                        // connection.
                        lvm_dev_info_t devInfo = (lvm_dev_info_t)Marshal.PtrToStructure(dev.dev_info, typeof(lvm_dev_info_t));
                        // sn and device_name are fixed char arrays that are padded with NUL
                        // characters. Trim('\0') removes the padding from both ends, so an array
                        // holding "AB\0\0" becomes "AB".
                        sn = new string(devInfo.sn).Trim('\0');
                        model = new string(devInfo.device_name).Trim('\0');
                        sensorHeight = devInfo.pixel_height;
                        sensorWidth = devInfo.pixel_width;
                        // Only values from -1 to 14 are cast to DevTypeEnum. Anything outside that
                        // range, for example 15 or -2, becomes LVM_DEV_UNDEFINE, while 3 becomes
                        // (DevTypeEnum)3.
                        if ((dev.connect_dev_type >= 15)
                            || (dev.connect_dev_type < -1))
                            commonType = DevTypeEnum.LVM_DEV_UNDEFINE;
                        else
                            commonType = (DevTypeEnum)dev.connect_dev_type;
                        // isConnected is the first check in every allocation, bind, grab and
                        // parameter method, so they all fail with DEV_NOT_LINK_ERROR until this
                        // point is reached.
                        isConnected = true;
                        currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    failed = true;
                }
                if (!failed)
                {
                    // On this path the native ret is returned. The precondition path below returns
                    // (int)errorCode instead, so both use 0 for success.
                    AddLog(string.Format("{3} lvm_connect_dev(0x{0:x16}) return_value{4} error_code:{1} error_msg:{2}", DevHandle.ToInt64(), errorCode, errorMsg, SN, ret));
                    return ret;
                }
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            // Reached on a precondition failure or an exception. The return value is then the
            // error code itself, for example SDK_EXCEPTION when the native call threw.
            AddLog(string.Format("lvm_connect_dev(0x{0:x16}) error_code:{1} error_msg:{2}", DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// 断开设备连接
        /// </summary>
        /// <returns>标准错误码，成功断开连接返回0</returns>
        public int DisconnectDevice()
        {
            int ret = 0;
            errorCode = ErrorCodeEnum.CORRECT;
            // Disconnect checks only the handle, not isConnected, so it can be called on a device
            // that was created but never connected.
            if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                bool failed = false;
                try
                {
                    ret = lvm_disconnect_dev(DevHandle);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // Identity and task state are cleared only when the native side reports
                    // CORRECT. A failed disconnect leaves isConnected true.
                    if (errorCode == ErrorCodeEnum.CORRECT)
                    {
                        sn = "";
                        model = "";
                        commonType = DevTypeEnum.LVM_DEV_UNDEFINE;
                        currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                        isConnected = false;
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    failed = true;
                }
                if (!failed)
                {
                    AddLog(string.Format("lvm_disconnect_dev(0x{0:x16}) error_code:{1} error_msg:{2}", DevHandle.ToInt64(), errorCode, errorMsg));
                    return ret;
                }
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("lvm_disconnect_dev(0x{0:x16}) error_code:{1} error_msg:{2}", DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// 销毁设备
        /// </summary>
        public void DestroyDevice()
        {
            // The device state is cleared only if lvm_destroy_dev returns without throwing.
            try
            {
                lvm_destroy_dev(DevHandle);
                // The log is written before devHandle is zeroed so that the destroyed handle's
                // value appears in it.
                AddLog(string.Format("lvm_destroy_dev(0x{0:x16})", DevHandle.ToInt64()));

                // With devHandle and ip cleared, every handle-checking method rejects the device
                // until CreateDevice is called again.
                devHandle = IntPtr.Zero;
                ip = "";
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("lvm_destroy_dev(0x{0:x16}) error_code:{1} error_msg:{2}", DevHandle.ToInt64(), errorCode, errorMsg));
            }
        }

        /// <summary>
        /// Ends the SDK as a whole rather than one device. It returns the native value, or the
        /// SDK_EXCEPTION code if the call throws.
        /// </summary>
        public int DeInitSDK()
        {
            int ret = 0;
            try
            {
                ret = lvm_deinit_sdk();
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("lvm_deinit_sdk() error_code:{0} error_msg:{1}", errorCode, errorMsg));
                return (int)errorCode;
            }
            AddLog(string.Format("lvm_deinit_sdk() return_value:{0}", ret));
            return ret;
        }

        /// <summary>
        /// 分配图像buffer
        /// </summary>
        /// <param name="frameNum">申请buffer的帧数</param>
        /// <returns>buffer指针</returns>
        public IntPtr AllocImageBuffer(int frameNum)
        {
            // The connection check comes first, so a disconnected device reports
            // DEV_NOT_LINK_ERROR even when its handle is also zero.
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if (frameNum <= 0)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The new buffer replaces bufHandle straight away, before error_code is read,
                    // so bufHandle holds whatever the native call returned.
                    bufHandle = lvm_alloc_image_buf(DevHandle, frameNum);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    // Image buffers take their line count from the sensor's pixel_height in the
                    // device info, not from a caller argument.
                    lvm_dev_info_t info = (lvm_dev_info_t)Marshal.PtrToStructure(dev.dev_info, typeof(lvm_dev_info_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // grabMode records which kind of buffer was allocated last. BindBuffer maps it
                    // to currentTask.
                    grabMode = GrabModeEnum.IMAGE;
                    grabLines = info.pixel_height;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // Without a precondition failure, BufHandle is returned together with whatever
                // error_code held, so callers check errorCode as well as the pointer.
                AddLog(string.Format("{0} lvm_alloc_image_buf(0x{1:x16} {2}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), frameNum, BufHandle.ToInt64(), errorCode, errorMsg));
                return BufHandle;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            // On a precondition failure bufHandle becomes zero. GrabFrame, EnableAsyncMode and
            // TriggerEnableCtrl then fail with MALLOC_FAILED.
            bufHandle = IntPtr.Zero;
            AddLog(string.Format("{0} lvm_alloc_image_buf(0x{1:x16} {2}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), frameNum, BufHandle.ToInt64(), errorCode, errorMsg));
            return BufHandle;
        }
        /// <summary>
        /// 分配点云buffer
        /// </summary>
        /// <param name="height">点云图高度</param>
        /// <param name="frameNum">申请buffer的帧数</param>
        /// <param name="intensityEnable">是否将反射率通道拼接在点云后</param>
        /// <param name="uniformityEnable">均匀度通道拼接在点云后</param>
        /// <returns>buffer指针</returns>
        public IntPtr AllocPcldBuffer(int height, int frameNum, bool intensityEnable = false, bool uniformityEnable = false)
        {
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if ((frameNum <= 0) || (height <= 0))
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The two flags are passed as 1 or 0 integers, followed by height and frameNum
                    // in that order.
                    bufHandle = lvm_alloc_pcld_buf(DevHandle, intensityEnable == true ? 1 : 0, uniformityEnable == true ? 1 : 0, height, frameNum);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    grabMode = GrabModeEnum.POINT_CLOUD;
                    // The flags are stored so later code knows which extra channels follow the
                    // point data. The uniformity flag is kept in pcldDepthMapEnable.
                    pcldIntensityEnable = intensityEnable;
                    pcldDepthMapEnable = uniformityEnable;
                    // For point clouds the line count is the caller's height, unlike image
                    // buffers, which use the sensor height.
                    grabLines = height;
                }
                catch (Exception ex)
                {

                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // The log prints intensityEnable, uniformityEnable, height and frameNum in the
                // same order as the native arguments.
                AddLog(string.Format("{0} lvm_alloc_pcld_buf(0x{1:x16} {2} {6} {7} {8}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), intensityEnable, BufHandle.ToInt64(), errorCode, errorMsg, uniformityEnable, height, frameNum));
                return BufHandle;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            bufHandle = IntPtr.Zero;
            AddLog(string.Format("{0} lvm_alloc_pcld_buf(0x{1:x16} {2} {6} {7} {8}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), intensityEnable, BufHandle.ToInt64(), errorCode, errorMsg, uniformityEnable, height, frameNum));
            return BufHandle;
        }
        /// <summary>
        /// 分配深度图buffer
        /// </summary>
        /// <param name="dataMode">深度图数据类型</param>
        /// <param name="height">深度图高度</param> 
        /// <param name="frameNum">申请buffer的帧数</param>
        /// <returns>buffer指针</returns>
        public IntPtr AllocDepthMapBuffer(int dataMode, int height, int frameNum)
        {
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if ((frameNum <= 0) || (height <= 0))
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // Any current buffer is released first through FreeBuffer(IntPtr). Because it
                    // matches BufHandle, that call zeroes bufHandle, resets currentTask and writes
                    // its own log line.
                    if (BufHandle != IntPtr.Zero)
                    {
                        FreeBuffer(BufHandle);
                    }
                    // The third native argument is fixed at 0, and the log below prints that same
                    // 0 in its {2} slot.
                    bufHandle = lvm_alloc_depth_map_buf(DevHandle, dataMode, 0, height, frameNum);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    grabMode = GrabModeEnum.DEPTH_MAP;
                    // A dataMode of 1 turns depthMapIntensityEnable off, and any other value turns
                    // it on. For example, 0 or 2 both give true.
                    depthMapIntensityEnable = dataMode == 1 ? false : true;
                    // As with point clouds, the caller's height becomes grabLines.
                    grabLines = height;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                AddLog(string.Format("{0} lvm_alloc_depth_map_buf(0x{1:x16} {2} {6} {7}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), 0, BufHandle.ToInt64(), errorCode, errorMsg, height, frameNum));
                return BufHandle;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            // On a precondition failure bufHandle is zeroed, just as in the other allocators.
            bufHandle = IntPtr.Zero;
            AddLog(string.Format("{0} lvm_alloc_depth_map_buf(0x{1:x16} {2} {6} {7}) return_value:0x{3:x16} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), 0, BufHandle.ToInt64(), errorCode, errorMsg, height, frameNum));
            return BufHandle;
        }

        /// <summary>
        /// 绑定指定buffer
        /// </summary>
        /// <param name="buffer">buffer指针</param>
        /// <returns>标准错误码</returns>
        public int BindBuffer(IntPtr buffer)
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if ((DevHandle == IntPtr.Zero) || (buffer == IntPtr.Zero))
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    ret = lvm_bind_buf(DevHandle, buffer);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // State changes only on CORRECT. A failed bind leaves the previous bufHandle,
                    // task and mode as they were.
                    if (errorCode == ErrorCodeEnum.CORRECT)
                    {
                        // The bound buffer becomes the current one, even if it was not the last
                        // buffer allocated through this instance.
                        bufHandle = buffer;
                        // Binding selects pull mode, where frames are fetched with GrabFrame. It
                        // also clears any earlier async flag.
                        isAsyncMode = false;
                        isGrabState = true;
                        // currentTask follows the mode of the last allocation. If grabMode holds
                        // any other value, currentTask is left unchanged.
                        switch (grabMode)
                        {
                            case GrabModeEnum.IMAGE: currentTask = DevTaskStatusEnum.DEV_STATE_TASK_IMG; break;
                            case GrabModeEnum.POINT_CLOUD: currentTask = DevTaskStatusEnum.DEV_STATE_TASK_PCLD; break;
                            case GrabModeEnum.DEPTH_MAP: currentTask = DevTaskStatusEnum.DEV_STATE_TASK_DEPTH; break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // This log includes ret and the buffer address, so a bind can be matched to its
                // allocation log by pointer value.
                AddLog(string.Format("{0} lvm_bind_buf(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), buffer.ToInt64(), ret, errorCode, errorMsg));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_bind_buf(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), buffer.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// 开启异步相机模式
        /// </summary>
        /// <param name="callBack">注册的回调函数句柄</param>
        /// <param name="isHighSpeed">是否为全速异步模式</param>
        /// <returns>标准错误码</returns>
        public int EnableAsyncMode(lvm_frame_cb_t callBack, bool isHighSpeed = true)
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if (BufHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.MALLOC_FAILED;
            else
            {
                try
                {
                    // The native side stores the callback, so it is held in cbFrame to keep the
                    // delegate alive while native code may still call it.
                    cbFrame = callBack;
                    // isHighSpeed is passed as 1 or 0, and the delegate is passed through the
                    // cbFrame field described above.
                    ret = lvm_enable_async_mode(DevHandle, isHighSpeed == true ? 1 : 0, cbFrame);
                    // isHsMode is recorded as soon as the call returns, before error_code is
                    // examined.
                    isHsMode = isHighSpeed;
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    {
                        isAsyncMode = true;
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // The callback is formatted with ToString, so the log shows the delegate's type
                // name rather than an address.
                AddLog(string.Format("{0} lvm_enable_async_mode(0x{1:x16} {5} {6}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, ret, isHighSpeed, callBack));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_enable_async_mode(0x{1:x16} {4} {5}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, isHighSpeed, callBack));
            return (int)errorCode;
        }
        /// <summary>
        /// 拉帧图像，主动取数据使用
        /// </summary>
        /// <param name="timeoutms">拉帧的等待时间，单位 ms</param>
        /// <returns>buffer指针</returns>
        public IntPtr GrabFrame(int timeoutms)
        {
            // outPtr starts at zero, so every failure path returns IntPtr.Zero rather than a stale
            // frame pointer.
            IntPtr outPtr = IntPtr.Zero;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if (BufHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.MALLOC_FAILED;
            else
            {
                try
                {
                    // timeoutms goes straight to the native call. The returned pointer is the
                    // frame, and error_code says whether the grab succeeded.
                    outPtr = lvm_grab_frame(DevHandle, timeoutms);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // The frame pointer and the timeout both appear in the log, so a zero pointer can
                // be matched with the timeout that was used.
                AddLog(string.Format("{0} lvm_grab_frame(0x{1:x16} {5}) return_value:0x{4:x16} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, outPtr.ToInt64(), timeoutms));
                return outPtr;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            // The pointer is set to zero again here so that the precondition path plainly returns
            // no frame.
            outPtr = IntPtr.Zero;
            AddLog(string.Format("{0} lvm_grab_frame(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, timeoutms));
            return outPtr;

        }

        /// <summary>
        /// 释放buffer
        /// </summary>
        /// <param name="buffer">buffer指针</param>
        /// <returns>标准错误码</returns>
        public int FreeBuffer(IntPtr buffer)
        {
            int ret = 0;
            // Freeing requires a live connection, so buffers are released before DisconnectDevice
            // is called.
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if ((DevHandle == IntPtr.Zero) || (buffer == IntPtr.Zero))
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The native free takes only the buffer pointer. The device structure is read
                    // afterwards just to get the status.
                    ret = lvm_free_buf(buffer);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // Only freeing the current buffer clears bufHandle and currentTask. Freeing
                    // another buffer leaves the current binding as it is.
                    if (BufHandle == buffer)
                    {
                        bufHandle = IntPtr.Zero;
                        currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // Success and exception paths both log the freed address with ret and errorCode.
                AddLog(string.Format("{0} lvm_free_buf(0x{1:x16}) return_value:{4} error_code:{2} error_msg:{3}", SN, buffer.ToInt64(), errorCode, errorMsg, ret));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_free_buf(0x{1:x16}) error_code:{2} error_msg:{3}", SN, buffer.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// 释放buffer
        /// </summary>
        /// <returns>标准错误码</returns>
        public int FreeBuffer()
        {
            // This overload frees whatever BufHandle currently holds, with no buffer argument.
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The pointer passed in comes from the current BufHandle rather than from the
                    // caller.
                    ret = lvm_free_buf(BufHandle);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // bufHandle and currentTask are cleared whenever the native call returns
                    // without throwing, whatever error_code holds.
                    bufHandle = IntPtr.Zero;
                    currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                AddLog(string.Format("{0} lvm_free_buf() error_code:{1} error_msg:{2}", SN, errorCode, errorMsg, ret));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_free_buf() error_code:{1} error_msg:{2}", SN, errorCode, errorMsg));
            return (int)errorCode;

        }
        /// <summary>
        /// 外部触发模式下的使能控制
        /// </summary>
        /// <param name="enable">使能开关</param>
        /// <returns>标准错误码</returns>
        public int TriggerEnableCtrl(bool enable)
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else if (BufHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.MALLOC_FAILED;
            else
            {
                try
                {
                    // isGrabState is set before the native call, so it holds the requested value
                    // even when error_code reports a failure.
                    isGrabState = enable;
                    ret = lvm_trigger_en_ctrl(DevHandle, enable);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // This path logs only the argument and ret. The error code can be read from
                // errorCode.
                AddLog(string.Format("{0} lvm_trigger_en_ctrl(0x{1:x16} {2}) return_value:{3}", SN, DevHandle.ToInt64(), enable, ret));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_trigger_en_ctrl(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, enable));
            return (int)errorCode;
        }
        /// <summary>
        /// 停止取流
        /// </summary>
        /// <returns>标准错误码</returns>
        public int GrabStop()
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // isGrabState is cleared before the stop call, so it reads false even if
                    // stopping fails.
                    isGrabState = false;
                    ret = lvm_grab_stop(DevHandle);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                    // currentTask returns to NO_TASK only on a CORRECT stop. bufHandle is kept, so
                    // the buffer can be bound again or freed.
                    if (errorCode == ErrorCodeEnum.CORRECT)
                    {
                        currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                    }
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                    AddLog(string.Format("{0} lvm_grab_stop Exception:{1}", SN, ex.Message));
                }
                // Only an exception is logged on this path. A normal stop returns ret without
                // writing a log line.
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_grab_stop(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }

        /// <summary>
        /// Task的方式停止取流
        /// </summary>
        private void GrabStopThread()
        {
            // Runs the same native stop as GrabStop but with no connection or handle checks. It
            // leaves isGrabState unchanged and logs ret on success.
            try
            {
                int ret = lvm_grab_stop(DevHandle);
                lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                errorCode = (ErrorCodeEnum)dev.error_code;
                errorMsg = FindErrorDescribe(errorCode);
                // currentTask and errorCode are written here through the same fields the public
                // methods use.
                if (errorCode == ErrorCodeEnum.CORRECT)
                {
                    currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
                }
                AddLog(string.Format("{0} lvm_grab_stop(0x{1:x16}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, ret));
            }
            catch (Exception ex)
            {
                errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                errorMsg = ex.ToString();
                AddLog(string.Format("{0} lvm_grab_stop Exception:{1}", SN, ex.Message));
            }
        }

        /// <summary>
        /// Passes filePath to the native side to load calibration parameters, and returns the
        /// native value after the usual connection and handle checks.
        /// </summary>
        public int LoadCalibParam(string filePath)
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The path is passed unchanged. A bad or missing file shows up through
                    // error_code, not through an exception in this code.
                    ret = lvm_load_calib_param(DevHandle, filePath);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // The log records the file path with the result, so a failed load can be traced to
                // the path that was used.
                AddLog(string.Format("{0} lvm_load_calib_param(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}", SN, DevHandle.ToInt64(), filePath, ret, errorCode, errorMsg));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_load_calib_param(0x{1:x16} {2}) error_code:{3} error_msg:{4}", SN, DevHandle.ToInt64(), filePath, errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// Asks the native side to store parameters on the device. It uses the same checks and
        /// return convention as LoadCalibParam.
        /// </summary>
        public int SaveParamToDevice()
        {
            int ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // Only the device handle is passed, so whatever parameters are currently set
                    // on the native side are the ones stored.
                    ret = lvm_save_param_to_dev(DevHandle);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                AddLog(string.Format("{0} lvm_save_param_to_dev(0x{1:x16}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, ret));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_save_param_to_dev(0x{1:x16}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg));
            return (int)errorCode;
        }
        /// <summary>
        /// 获取设备支持当前模式下的最大帧率
        /// </summary>
        /// <param name="grabMode">取流模式</param>
        /// <returns>支持当前取流模式下的最大帧率</returns>
        public float GetDevMaxFrameRate(GrabModeEnum grabMode)
        {
            // Unlike the int-returning methods, this returns 0 on a precondition failure rather
            // than an error code, so callers must check errorCode.
            float ret = 0;
            if (!isConnected)
                errorCode = ErrorCodeEnum.DEV_NOT_LINK_ERROR;
            else if (DevHandle == IntPtr.Zero)
                errorCode = ErrorCodeEnum.INPUT_PARAMETER_ERROR;
            else
            {
                try
                {
                    // The grabMode parameter hides the field of the same name. The native call
                    // gets the caller's mode, not the mode of the last allocation.
                    ret = lvm_get_dev_max_frame_rate(DevHandle, grabMode);
                    lvm_dev_t dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception ex)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = ex.ToString();
                }
                // The log records the requested mode with the returned rate, for example the rate
                // for POINT_CLOUD even while an image buffer is bound.
                AddLog(string.Format("{0} lvm_get_dev_max_frame_rate(0x{1:x16} {5}) return_value:{4} error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, ret, grabMode));
                return ret;
            }
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);
            AddLog(string.Format("{0} lvm_get_dev_max_frame_rate(0x{1:x16} {4}) error_code:{2} error_msg:{3}", SN, DevHandle.ToInt64(), errorCode, errorMsg, grabMode));
            return ret;
        }
    }
}
