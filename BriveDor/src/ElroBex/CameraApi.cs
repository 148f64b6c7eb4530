/*
 * Wraps a native camera SDK, reached through CppApiConverter, behind per-device methods keyed by
 * the serial number that Cam_Connect reads from the device. Cam_InitSDK empties the per-instance
 * maps, and Cam_Connect creates and connects a native handle and caches copies of its parameter
 * blocks. Cam_AllocBuffer and Cam_BindBuffer prepare a frame buffer, Cam_GrabStart and
 * Cam_GrabStop switch triggering, and Cam_UnbindBuffer, Cam_FreeBuffer and Cam_Disconnect undo
 * these steps. Frames reach subscribers of three static events either from the static
 * frame_callback, which Cam_EnableAsyncMode registers, or from a per-device polling thread that
 * Cam_GrabStart starts after Cam_BindBuffer; the static GrabDataSync_List carries the grab mode
 * and thread flags between these paths. Most device calls run on a new thread that is joined with
 * a time limit, many of them while holding lockobj, and report the SDK's integer codes or
 * LVM_ERR_TIMEOUT.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ElroBex;
using System.Threading;
namespace ElroBex
{
    /// <summary>
    /// Declared unsafe because Cam_SaveIntensityMap walks native point data and a pinned managed
    /// array through raw pointers; all other members use Marshal and IntPtr. Apart from the static
    /// events, GrabDataSync_List and the callback, all state lives in per-instance dictionaries
    /// keyed by device serial number.
    /// </summary>
    unsafe public class CameraApi
    {
        /// <summary>
        /// Raw byte copy from the Windows kernel32 library, used only by MyCopy to move frame rows
        /// from native memory into pinned managed arrays. The length argument is a byte count, not
        /// an element count.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, UIntPtr length);

        /// <summary>
        /// Image frames are raised here by frame_callback and by the polling path. Both invoke the
        /// event directly, so a subscriber must be attached before acquisition starts. In
        /// frame_callback a missing subscriber ends in the catch block and the callback returns -1.
        /// </summary>
        public static event GetImageDataEventHandler GetImageDataEvent;
        /// <summary>
        /// Point-cloud frames. This event is also raised first in the combined
        /// point-cloud-and-depth-map mode, before GetDepthMapDataEvent, for the same frame.
        /// </summary>
        public static event GetPcldMapDataEventHandler GetPcldMapDataEvent;
        /// <summary>
        /// Depth-map frames. In the combined mode it follows GetPcldMapDataEvent, and the depth map
        /// comes from the dm pointer inside the point-cloud structure.
        /// </summary>
        public static event GetDepthMapDataEventHandler GetDepthMapDataEvent;

        /// <summary>
        /// Holds the lvm_dev_t copied from the native handle at connect time. Its fields are
        /// pointers into native parameter blocks, which FlashDevPara dereferences again later. The
        /// struct is updated by InitPara, which runs at connect and after each successful
        /// Cam_Set*Param call.
        /// </summary>
        public Dictionary<string, CameraModel.lvm_dev_t> Dev_List_T = new Dictionary<string, CameraModel.lvm_dev_t>();
        /// <summary>
        /// This map and the ones below are managed snapshots of the native parameter blocks, one
        /// entry per serial number. Changing a snapshot does not reach the device. New values go
        /// through the matching Cam_Set*Param method, which writes the native block, asks the SDK
        /// to apply it, and then refreshes every snapshot via InitPara.
        /// </summary>
        public Dictionary<string, CameraModel.dev_info_t> Dev_Info_List_T = new Dictionary<string, CameraModel.dev_info_t>();
        public Dictionary<string, CameraModel.config_param_t> Config_Param_List_T = new Dictionary<string, CameraModel.config_param_t>();
        public Dictionary<string, CameraModel.laser_param_t> Laser_Param_List_T = new Dictionary<string, CameraModel.laser_param_t>();
        public Dictionary<string, CameraModel.depth_map_param_t> DepthMap_Param_List_T = new Dictionary<string, CameraModel.depth_map_param_t>();
        public Dictionary<string, CameraModel.capture_param_t> Capture_Param_List_T = new Dictionary<string, CameraModel.capture_param_t>();
        public Dictionary<string, CameraModel.io_ctrl_t> IO_Ctrl_List_T = new Dictionary<string, CameraModel.io_ctrl_t>();
        public Dictionary<string, CameraModel.calib_param_t> Calib_Param_List_T = new Dictionary<string, CameraModel.calib_param_t>();
        /// <summary>
        /// Device state is only a snapshot taken at connect or at the last refresh. Call
        /// FlashDevPara before reading it to get the values the native block holds now.
        /// </summary>
        public Dictionary<string, CameraModel.dev_state_t> Dev_State_List_T = new Dictionary<string, CameraModel.dev_state_t>();

        /// <summary>
        /// Native device handle per serial. Nearly every method checks this map first and returns
        /// LVM_ERR_NO_DEVICE when the serial is missing. Cam_Disconnect removes the entry after
        /// destroying the handle, so later calls for that serial fail with that code.
        /// </summary>
        public Dictionary<string, IntPtr> Dev_Handle_List = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Native frame buffer per serial. It is IntPtr.Zero after Cam_Connect and after
        /// Cam_FreeBuffer, and it is set by Cam_AllocBuffer. Cam_BindBuffer attaches it to the
        /// device.
        /// </summary>
        public Dictionary<string, IntPtr> Buffer_Handle_List = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Set to true once Cam_Connect has read a serial and an OK error code from the device, and
        /// set to false by Cam_Disconnect after lvm_destroy_dev. Most calls return LVM_ERR_NOINIT
        /// when it is false.
        /// </summary>
        public Dictionary<string, bool> OnlineFlag_List = new Dictionary<string, bool>();
        /// <summary>
        /// True only after lvm_bind_buf succeeds in Cam_BindBuffer. It decides whether
        /// Cam_Disconnect and Cam_AllocBuffer free the old buffer first and whether Bind and Unbind
        /// call lvm_grab_stop. It also gates Cam_GetDevMaxFrameRate, which returns 0 until the
        /// buffer is bound.
        /// </summary>
        public Dictionary<string, bool> CacheReadyFlag_List = new Dictionary<string, bool>();
        /// <summary>
        /// Milliseconds that Cam_GetDataSync passes to lvm_grab_frame. Cam_Connect sets it to 5000
        /// and Cam_SetTimeOut replaces it with any positive value.
        /// </summary>
        public Dictionary<string, int> TimeOut_List = new Dictionary<string, int>();
        /// <summary>
        /// Keyed by serial. A second RegisterLogCB call for the same serial replaces the stored
        /// delegate.
        /// </summary>
        private Dictionary<string, CameraModel.lvm_event_cb_t> LogCB_List = new Dictionary<string, CameraModel.lvm_event_cb_t>();
        /// <summary>
        /// Serialises SDK calls made through this instance. Cam_UnbindBuffer and Cam_FreeBuffer
        /// also use it with Monitor.Wait, so that a polling thread blocked on it can run while they
        /// wait for that thread to exit.
        /// </summary>
        object lockobj = new object();
        /// <summary>
        /// Copies each native parameter block that dev_T points to into its managed map,
        /// overwriting any earlier entry for sn. Every pointer in dev_T must address a live native
        /// block of the matching layout, because each one is dereferenced with
        /// Marshal.PtrToStructure.
        /// </summary>
        private void InitPara(string sn, CameraModel.lvm_dev_t dev_T)
        {
            Dev_List_T[sn] = dev_T;
            Dev_Info_List_T[sn] = (CameraModel.dev_info_t)Marshal.PtrToStructure(dev_T.dev_info, typeof(CameraModel.dev_info_t));
            Config_Param_List_T[sn] = (CameraModel.config_param_t)Marshal.PtrToStructure(dev_T.config_param, typeof(CameraModel.config_param_t));
            Laser_Param_List_T[sn] = (CameraModel.laser_param_t)Marshal.PtrToStructure(dev_T.laser_param, typeof(CameraModel.laser_param_t));
            DepthMap_Param_List_T[sn] = (CameraModel.depth_map_param_t)Marshal.PtrToStructure(dev_T.depth_map_param, typeof(CameraModel.depth_map_param_t));
            Capture_Param_List_T[sn] = (CameraModel.capture_param_t)Marshal.PtrToStructure(dev_T.capture_param, typeof(CameraModel.capture_param_t));
            IO_Ctrl_List_T[sn] = (CameraModel.io_ctrl_t)Marshal.PtrToStructure(dev_T.io_ctrl_param, typeof(CameraModel.io_ctrl_t));
            Calib_Param_List_T[sn] = (CameraModel.calib_param_t)Marshal.PtrToStructure(dev_T.calib_param, typeof(CameraModel.calib_param_t));
            Dev_State_List_T[sn] = (CameraModel.dev_state_t)Marshal.PtrToStructure(dev_T.state_param, typeof(CameraModel.dev_state_t));
        }
        /// <summary>
        /// Re-reads every native parameter block through the pointers saved at connect, without
        /// calling into the SDK, so values changed on the native side become visible in the managed
        /// maps. An unknown serial returns silently and changes nothing. Dev_List_T itself is not
        /// re-read.
        /// </summary>
        public void FlashDevPara(string sn)
        {
            if (!Dev_List_T.TryGetValue(sn, out CameraModel.lvm_dev_t dev_T))
            {
                return;
            }
            // The same eight reads as InitPara, in the same order. Unlike InitPara, this path
            // leaves Dev_List_T untouched.
            Dev_Info_List_T[sn] = (CameraModel.dev_info_t)Marshal.PtrToStructure(dev_T.dev_info, typeof(CameraModel.dev_info_t));
            Config_Param_List_T[sn] = (CameraModel.config_param_t)Marshal.PtrToStructure(dev_T.config_param, typeof(CameraModel.config_param_t));
            Laser_Param_List_T[sn] = (CameraModel.laser_param_t)Marshal.PtrToStructure(dev_T.laser_param, typeof(CameraModel.laser_param_t));
            DepthMap_Param_List_T[sn] = (CameraModel.depth_map_param_t)Marshal.PtrToStructure(dev_T.depth_map_param, typeof(CameraModel.depth_map_param_t));
            Capture_Param_List_T[sn] = (CameraModel.capture_param_t)Marshal.PtrToStructure(dev_T.capture_param, typeof(CameraModel.capture_param_t));
            IO_Ctrl_List_T[sn] = (CameraModel.io_ctrl_t)Marshal.PtrToStructure(dev_T.io_ctrl_param, typeof(CameraModel.io_ctrl_t));
            Calib_Param_List_T[sn] = (CameraModel.calib_param_t)Marshal.PtrToStructure(dev_T.calib_param, typeof(CameraModel.calib_param_t));
            Dev_State_List_T[sn] = (CameraModel.dev_state_t)Marshal.PtrToStructure(dev_T.state_param, typeof(CameraModel.dev_state_t));
        }
        /// <summary>
        /// The SDK returns a pointer to an ANSI string, which is copied into a managed string. The
        /// native memory is not released here.
        /// </summary>
        public string Cam_GetSDKVersion()
        {
            IntPtr p = CppApiConverter.lvm_get_sdk_version();
            string version = Marshal.PtrToStringAnsi(p);
            return version;
        }
        /// <summary>
        /// Passes both ref arguments straight to the SDK, which fills the info pointer and count.
        /// Any managed exception from the call is turned into LVM_ERR_DEV_EXCEP instead of being
        /// thrown.
        /// </summary>
        public int Cam_GetCameraInfo(ref IntPtr cam_info, ref int num)
        {
            int ret = -1;
            try
            {
                ret = CppApiConverter.lvm_get_cam_info(ref cam_info, ref num);
            }
            catch (Exception)
            {
                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }

            return ret;
        }
        /// <summary>
        /// Must run before any Cam_Connect. It empties every per-instance map except LogCB_List,
        /// then initialises the SDK with the log path and an optional device-change callback.
        /// Handles held from earlier connections are dropped from the maps without an SDK call, and
        /// the static GrabDataSync_List keeps its entries.
        /// </summary>
        public int Cam_InitSDK(string log_path, CameraModel.lvm_device_change_cb_t cb = null)
        {
            Dev_Handle_List.Clear();
            Buffer_Handle_List.Clear();
            OnlineFlag_List.Clear();
            CacheReadyFlag_List.Clear();
            TimeOut_List.Clear();
            Dev_List_T.Clear();
            Dev_Info_List_T.Clear();
            Config_Param_List_T.Clear();
            Laser_Param_List_T.Clear();
            DepthMap_Param_List_T.Clear();
            Capture_Param_List_T.Clear();
            IO_Ctrl_List_T.Clear();
            Calib_Param_List_T.Clear();
            Dev_State_List_T.Clear();
            // The SDK's own return code is passed back unchanged, so a failed init still leaves
            // the maps empty.
            return CppApiConverter.lvm_init_sdk(cb, log_path);
        }
        /// <summary>
        /// Creates a handle for the IP and device type, connects it on a worker thread, reads the
        /// serial from the native device struct into dev_sn, and registers the device under that
        /// serial. The result is the connect error, a timeout, LVM_ERR_NO_CONNECTED,
        /// LVM_ERR_DEV_EXCEP, or the struct's error_code. For example, a connect that returns OK
        /// while the struct's error_code is nonzero returns that error_code and registers nothing,
        /// although dev_sn has already been written.
        /// </summary>
        public int Cam_Connect(string ip, ref string dev_sn, int dev_type)
        {
            bool OnlineFlag = false;
            int ret = 0;
            // The handle is created before the connect attempt, and it is checked for zero only
            // after the connect call has reported success.
            IntPtr Dev_Handle = CppApiConverter.lvm_create_dev(ip, dev_type);
            // The delegate writes the captured ret. Reading ret after a successful Join is ordered
            // after that write, so the caller sees the worker's value.
            ThreadStart threadDel = delegate ()
            {
                try
                {
                    ret = CppApiConverter.lvm_connect_dev(Dev_Handle);
                }
                catch (Exception)
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                }
            };
            Thread t = new Thread(threadDel);
            t.Start();
            // Waits at most 60 s for the connect. When the wait expires, the thread is aborted and
            // LVM_ERR_TIMEOUT is returned before any map entry is made, so the serial stays
            // unknown. The same pattern of running on a thread and joining with a limit guards
            // most SDK calls below, with limits of 5 to 30 s.
            if (!t.Join(60000))            //timeout kill task
            {
                t.Abort();
                return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
            }

            // A failed connect returns its code without destroying the created handle or touching
            // any map.
            if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
            {
                return ret;
            }

            OnlineFlag = true;

            // A zero handle from lvm_create_dev is treated as not connected. This check runs only
            // after the connect call returned OK.
            if (Dev_Handle == System.IntPtr.Zero)
            {
                OnlineFlag = false;
                ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                return ret;
            }

            try
            {
                // The handle is read as a pointer to an lvm_dev_t. Its dev_info field then points
                // to the block that carries the serial number.
                CameraModel.lvm_dev_t tmpdev = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                CameraModel.dev_info_t tmpinfo = (CameraModel.dev_info_t)Marshal.PtrToStructure(tmpdev.dev_info, typeof(CameraModel.dev_info_t));
                // sn is a fixed char array. The trailing NULs are trimmed so the key matches what
                // callers pass, so "ABC" padded with five NULs becomes the key "ABC".
                dev_sn = new string(tmpinfo.sn).Trim('\0');
                // On success the method returns the device-reported error_code, not the connect
                // call's result.
                ret = tmpdev.error_code;
                if (tmpdev.error_code != (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    OnlineFlag = false;
                    return ret;
                }
                // The caches are filled before the handle is registered, so any method that finds
                // the handle can also find the parameter snapshots.
                InitPara(dev_sn, tmpdev);
                Dev_Handle_List[dev_sn] = Dev_Handle;
                OnlineFlag_List[dev_sn] = OnlineFlag;
                // No buffer is bound yet. Cam_BindBuffer sets this flag, and it gates frame-rate
                // queries and buffer cleanup.
                CacheReadyFlag_List[dev_sn] = false;
                // A first lvm_grab_frame timeout of 5000 ms, which stays in place until
                // Cam_SetTimeOut is called.
                TimeOut_List[dev_sn] = 5000;//设备连接后此处会得到同步，每次AllocBuffer重新设置即可
                // Zero marks "no buffer allocated". Cam_AllocBuffer replaces it, and
                // Cam_UnbindBuffer reports LVM_ERR_NO_CONNECTED while it is zero.
                Buffer_Handle_List[dev_sn] = IntPtr.Zero;
            }
            catch (Exception)
            {
                // A marshalling failure reports LVM_ERR_DEV_EXCEP. dev_sn may already hold the
                // serial, while the maps can be partly filled.
                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }

            return ret;
        }
        /// <summary>
        /// The log callback is only registered for a connected, online device. The delegate is held
        /// per device so it stays alive while the SDK may call it.
        /// </summary>
        public int RegisterLogCB(string dev_sn, CameraModel.lvm_event_cb_t cb)
        {
            // The serial must have both a handle and an online flag. Either one missing gives
            // LVM_ERR_NO_DEVICE.
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out IntPtr Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }

            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }

            if (OnlineFlag)
            {
                // The delegate is stored before the SDK registration and stays stored even when
                // the SDK returns an error.
                LogCB_List[dev_sn] = cb;
                return CppApiConverter.register_event_cb(Dev_Handle, cb);
            }
            else
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
            }
        }
        /// <summary>
        /// Tears down one device. It first stops this serial's polling thread, then on a worker
        /// thread frees a bound buffer, destroys the handle, marks the serial offline and removes
        /// its handle. If lvm_free_buf fails, that code is returned and the device stays registered
        /// and online. The other maps keep their entries for the serial, and Buffer_Handle_List
        /// still holds the freed pointer.
        /// </summary>
        public int Cam_Disconnect(string dev_sn)
        {
            int ret = 0;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out IntPtr Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = Buffer_Handle_List.TryGetValue(dev_sn, out IntPtr Buffer_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            // Stops polling in a fixed order. Disabling reads first stops new frames, ThreadStop
            // ends the loop, and Join waits for the current iteration. The Join has no limit, so
            // it can last as long as an in-progress lvm_grab_frame, up to TimeOut_List for this
            // serial, plus the loop's 100 ms sleep.
            if (GrabDataSync_List.ContainsKey(dev_sn))
            {
                GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                GrabDataSync_List[dev_sn].ThreadStop = true;
                if (GrabDataSync_List[dev_sn].GrabDataThread != null)
                {
                    GrabDataSync_List[dev_sn].GrabDataThread.Join();
                    GrabDataSync_List[dev_sn].GrabDataThread = null;
                }
            }
            ThreadStart threadDel = delegate ()
            {
                // OnlineFlag and CacheReadyFlag were captured before the thread started. An
                // offline device skips all teardown, and the method returns 0.
                if (OnlineFlag)
                {
                    try
                    {
                        if (CacheReadyFlag)
                        {
                            ret = CppApiConverter.lvm_free_buf(Buffer_Handle);
                            // An early return keeps the handle alive and the flags unchanged, so
                            // the caller can retry the disconnect.
                            if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                            {
                                return;
                            }

                            CacheReadyFlag_List[dev_sn] = false;
                        }
                        // The destroy call's result is not checked. The serial is marked offline
                        // and forgotten regardless.
                        CppApiConverter.lvm_destroy_dev(Dev_Handle);
                        OnlineFlag_List[dev_sn] = false;
                        // From here on, every method for this serial returns LVM_ERR_NO_DEVICE
                        // until Cam_Connect registers it again.
                        Dev_Handle_List.Remove(dev_sn);
                    }
                    catch (Exception)
                    {
                        ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                    }
                }
            };
            Thread t = new Thread(threadDel);
            t.Start();
            // Teardown has 5 s. On a timeout the worker is aborted and the maps may be left
            // part-way through the steps above.
            if (!t.Join(5000))     //timeout kill task
            {
                t.Abort();
                return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
            }
            return ret;
        }
        /// <summary>
        /// Returns 0.0f when the serial is unknown, offline, or has no bound buffer; otherwise it
        /// returns the SDK's maximum frame rate for the mode. The query runs under lockobj but
        /// without a worker thread or a time limit.
        /// </summary>
        public float Cam_GetDevMaxFrameRate(string dev_sn, CameraModel.grab_mode_t grab_mode)
        {
            float ret = 0.0f;
            IntPtr Dev_Handle = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return 0.0f;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return 0.0f;
            }
            Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
            if (!Result)
            {
                return 0.0f;
            }
            // Both flags must be true. The non-short-circuit & gives the same result as && for two
            // bools.
            if (OnlineFlag & CacheReadyFlag)
            {
                lock (lockobj)
                {
                    // The combined mode is queried as plain POINT_CLOUD, so the rate reported for
                    // the combined mode is the point-cloud rate.
                    if (grab_mode == CameraModel.grab_mode_t.POINT_CLOUD_AND_DEPTH_MAP)
                    {
                        grab_mode = CameraModel.grab_mode_t.POINT_CLOUD;
                    }

                    return CppApiConverter.lvm_get_dev_max_frame_rate(Dev_Handle, grab_mode);
                }
            }
            else
            {
                return 0.0f;
            }
        }
        /// <summary>
        /// Switches a device to callback delivery. The static GrabDataCallback is registered with
        /// the SDK, and GrabDataSync_List is then marked async so that Cam_GrabStart does not start
        /// a polling thread. grab_mode only chooses whether hs or 0 reaches the SDK, for example
        /// NONE with hs 5 sends 0. The mode frame_callback uses for decoding comes from
        /// GrabDataSync.GrabMode, which Cam_AllocBuffer sets. The attributes let the outer catch
        /// see corrupted-state exceptions such as access violations from native code.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_EnableAsyncMode(string dev_sn, CameraModel.grab_mode_t grab_mode, int hs)
        {
            try
            {
                int ret = -1;
                IntPtr Buffer_Handle = IntPtr.Zero;
                IntPtr Dev_Handle = IntPtr.Zero;
                // The buffer handle and bound flag are fetched only to check that the serial is
                // fully registered. Their values are not used afterwards.
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = Buffer_Handle_List.TryGetValue(dev_sn, out Buffer_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }

                // The caller does not hold lockobj here. The worker takes it itself, so the 5 s
                // limit includes time spent waiting for other locked SDK calls.
                ThreadStart threadDel = delegate ()
                {
                    // An offline device returns LVM_ERR_NOINIT from inside the worker. No SDK call
                    // is made in that case.
                    lock (lockobj)
                    {
                        if (!OnlineFlag)
                        {
                            ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                            return;
                        }
                        try
                        {
                            // Any mode other than NONE passes hs through. NONE passes 0 but still
                            // registers the same callback.
                            if (grab_mode != CameraModel.grab_mode_t.NONE)
                            {
                                ret = CppApiConverter.lvm_enable_async_mode(Dev_Handle, hs, GrabDataCallback);
                            }
                            else
                            {
                                ret = CppApiConverter.lvm_enable_async_mode(Dev_Handle, 0, GrabDataCallback);
                            }
                        }
                        catch (Exception)
                        {
                            ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                        }
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                // A timeout returns before GrabDataSync_List is updated, so any polling thread for
                // this serial keeps running.
                if (!t.Join(5000))         //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
                if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    return ret;
                }

                // An existing entry has its polling thread stopped and joined without a time
                // limit. A new entry is created already stopped, with no thread.
                if (GrabDataSync_List.ContainsKey(dev_sn))
                {
                    GrabDataSync_List[dev_sn].IsAsyncMode = true;
                    GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                    GrabDataSync_List[dev_sn].ThreadStop = true;
                    if (GrabDataSync_List[dev_sn].GrabDataThread != null)
                    {
                        GrabDataSync_List[dev_sn].GrabDataThread.Join();
                        GrabDataSync_List[dev_sn].GrabDataThread = null;
                    }
                }
                else
                {
                    GrabDataSync_List[dev_sn] = new GrabDataSync(dev_sn);
                    GrabDataSync_List[dev_sn].IsAsyncMode = true;
                    GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                    GrabDataSync_List[dev_sn].ThreadStop = true;
                    GrabDataSync_List[dev_sn].GrabDataThread = null;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Allocates the native buffer for one grab mode and records that mode in
        /// GrabDataSync_List, where frame_callback and the polling thread read it. It holds lockobj
        /// for the whole call, including the 5 s wait on the worker. grab_lines and frame_num are
        /// forwarded to the point-cloud and depth-map allocators. data_mode is used only for
        /// DEPTH_MAP, and the image allocator always receives 2.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public int Cam_AllocBuffer(string dev_sn, CameraModel.grab_mode_t mode, int grab_lines, int frame_num, int data_mode = 1)
        {
            int ret = 0;
            lock (lockobj)
            {
                IntPtr Dev_Handle = IntPtr.Zero;
                IntPtr Buffer_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = Buffer_Handle_List.TryGetValue(dev_sn, out Buffer_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                // Offline is checked here, before the worker starts. In Cam_EnableAsyncMode the
                // same check sits inside the worker.
                if (!OnlineFlag)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }

                // The worker writes Buffer_Handle_List and GrabDataSync_List directly while the
                // caller is blocked on Join, still holding lockobj.
                ThreadStart threadDel = delegate ()
                {
                    try
                    {
                        // A previous buffer is released only when it is bound. The flag is cleared
                        // after a successful free so that Cam_Disconnect does not free the same
                        // buffer again. If the free fails, the worker returns before any
                        // allocation, and the old handle and mode stay in place.
                        if (CacheReadyFlag)
                        {
                            ret = CppApiConverter.lvm_free_buf(Buffer_Handle);
                            if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                            {
                                return;
                            }
                            CacheReadyFlag_List[dev_sn] = false;
                        }
                        if (mode == CameraModel.grab_mode_t.IMAGE)
                        {
                            // An image buffer is allocated with the fixed argument 2. A zero
                            // result maps to LVM_ERR_NO_CONNECTED.
                            Buffer_Handle_List[dev_sn] = CppApiConverter.lvm_alloc_image_buf(Dev_Handle, 2);
                            if (Buffer_Handle_List[dev_sn] == IntPtr.Zero)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                            }
                        }
                        else if (mode == CameraModel.grab_mode_t.POINT_CLOUD)
                        {
                            // Point clouds are requested in vertical generation mode with plain
                            // FLOAT3 points and the caller's line and frame counts.
                            Buffer_Handle_List[dev_sn] = CppApiConverter.lvm_alloc_pcld_buf(Dev_Handle, (int)CameraModel.lvm_gen_pcld_mode_t.GEN_PCLD_MODE_VERTICLE, (int)CameraModel.lvm_pcld_type_t.POINT_CLOUD_TYPE_FLOAT3, grab_lines, frame_num);
                            if (Buffer_Handle_List[dev_sn] == IntPtr.Zero)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                            }
                        }
                        else if (mode == CameraModel.grab_mode_t.DEPTH_MAP)
                        {
                            // data_mode and the fixed 0 go to the depth-map allocator together
                            // with the caller's line and frame counts.
                            Buffer_Handle_List[dev_sn] = CppApiConverter.lvm_alloc_depth_map_buf(Dev_Handle, data_mode, 0, grab_lines, frame_num);
                            if (Buffer_Handle_List[dev_sn] == IntPtr.Zero)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                            }
                        }
                        else if (mode == CameraModel.grab_mode_t.POINT_CLOUD_AND_DEPTH_MAP)
                        {
                            // The combined mode allocates a point-cloud buffer whose point type
                            // also carries intensity. frame_callback later decodes this buffer as
                            // an lvm_point_cloud_t with its dm and instensity_img pointers.
                            Buffer_Handle_List[dev_sn] = CppApiConverter.lvm_alloc_pcld_buf(Dev_Handle, (int)CameraModel.lvm_gen_pcld_mode_t.GEN_PCLD_MODE_VERTICLE, (int)CameraModel.lvm_pcld_type_t.POINT_CLOUD_TYPE_FLOAT3_AND_INTENSITY, grab_lines, frame_num);
                            if (Buffer_Handle_List[dev_sn] == IntPtr.Zero)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                            }
                        }

                        // This is the only place GrabMode is set. A mode outside the four branches
                        // leaves the previous handle in the map: if that handle is nonzero,
                        // GrabMode becomes the new mode and ret stays 0; if it is zero, the method
                        // returns LVM_ERR_NO_CONNECTED.
                        if (Buffer_Handle_List[dev_sn] != IntPtr.Zero)//申请成功
                        {
                            if (GrabDataSync_List.ContainsKey(dev_sn))
                            {
                                GrabDataSync_List[dev_sn].GrabMode = mode;
                            }
                            else
                            {
                                GrabDataSync_List[dev_sn] = new GrabDataSync(dev_sn);
                                GrabDataSync_List[dev_sn].GrabMode = mode;
                            }
                        }
                        else
                        {
                            ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                        }
                    }
                    catch (Exception)
                    {
                        ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                // On a timeout the worker is aborted after an allocation may already have changed
                // Buffer_Handle_List.
                if (!t.Join(5000))     //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
            }
            return ret;
        }
        /// <summary>
        /// Binds the allocated buffer to the device and prepares this serial for polling delivery:
        /// IsAsyncMode false, ThreadStop false, reads disabled. The polling thread itself is
        /// started later by Cam_GrabStart. Whichever of this method and Cam_EnableAsyncMode runs
        /// last decides the delivery path. lockobj is held throughout, and the worker has 10 s.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public int Cam_BindBuffer(string dev_sn)
        {
            int ret = 0;
            lock (lockobj)
            {
                IntPtr Dev_Handle = IntPtr.Zero;
                IntPtr Buffer_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = Buffer_Handle_List.TryGetValue(dev_sn, out Buffer_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (!OnlineFlag)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                // The worker re-reads the maps at run time rather than using the values captured
                // above, which are used only for the presence checks.
                ThreadStart threadDel = delegate ()
                {
                    try
                    {
                        // Rebinding a buffer that is already bound first stops grabbing and clears
                        // the flag, so a failed rebind leaves the serial marked unbound.
                        if (CacheReadyFlag_List[dev_sn])
                        {
                            // The stop result is overwritten by the bind result below, so only a
                            // failed bind is reported.
                            ret = CppApiConverter.lvm_grab_stop(Dev_Handle_List[dev_sn]);
                            CacheReadyFlag_List[dev_sn] = false;
                        }
                        // Passes whatever handle Buffer_Handle_List holds, including IntPtr.Zero
                        // before any Cam_AllocBuffer. The SDK decides the outcome in that case.
                        ret = CppApiConverter.lvm_bind_buf(Dev_Handle_List[dev_sn], Buffer_Handle_List[dev_sn]);

                        if (ret == (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            CacheReadyFlag_List[dev_sn] = true;
                        }
                    }
                    catch (Exception)
                    {
                        ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                // A timeout returns before the sync flags are set, so an earlier async setup stays
                // in force.
                if (!t.Join(10000))     //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }

                if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    return ret;
                }
                // Polling mode is armed here but left idle. Each Cam_GrabStart then enables one
                // read.
                if (GrabDataSync_List.ContainsKey(dev_sn))
                {
                    GrabDataSync_List[dev_sn].IsAsyncMode = false;
                    GrabDataSync_List[dev_sn].ThreadStop = false;
                    GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                }
                else
                {
                    GrabDataSync_List[dev_sn] = new GrabDataSync(dev_sn);
                    GrabDataSync_List[dev_sn].IsAsyncMode = false;
                    GrabDataSync_List[dev_sn].ThreadStop = false;
                    GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Stops grabbing into the bound buffer but keeps the buffer allocated; Cam_FreeBuffer
        /// releases it. The polling thread for the serial is shut down first and the serial is
        /// marked async, so a later Cam_GrabStart only toggles the trigger until Cam_BindBuffer
        /// runs again. lockobj is held throughout, and the worker has 10 s.
        /// </summary>
        public int Cam_UnbindBuffer(string dev_sn)
        {
            int ret = 0;
            lock (lockobj)
            {
                IntPtr Dev_Handle = IntPtr.Zero;
                IntPtr Buffer_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = Buffer_Handle_List.TryGetValue(dev_sn, out Buffer_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = CacheReadyFlag_List.TryGetValue(dev_sn, out bool CacheReadyFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                // Nothing is done for a serial that has no GrabDataSync entry yet.
                if (GrabDataSync_List.ContainsKey(dev_sn))
                {
                    if (GrabDataSync_List.ContainsKey(dev_sn))
                    {
                        // IsAsyncMode true stops Cam_GrabStart from starting a new polling thread
                        // for this serial.
                        GrabDataSync_List[dev_sn].IsAsyncMode = true;
                        GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                        GrabDataSync_List[dev_sn].ThreadStop = true;
                        if (GrabDataSync_List[dev_sn].GrabDataThread != null)
                        {
                            // Join(0) is polled rather than a blocking Join, because the polling
                            // thread may be waiting for lockobj inside Cam_GetDataSync.
                            // Monitor.Wait gives up lockobj for up to 10 ms on each pass, so that
                            // thread can finish its grab and leave the loop. A blocking Join while
                            // holding the lock would wait for a thread that is waiting for this
                            // one.
                            while (!GrabDataSync_List[dev_sn].GrabDataThread.Join(0))
                            {
                                Monitor.Wait(lockobj, 10);
                            }
                            GrabDataSync_List[dev_sn].GrabDataThread = null;
                        }
                    }
                    else
                    {
                        GrabDataSync_List[dev_sn] = new GrabDataSync(dev_sn);
                        GrabDataSync_List[dev_sn].IsAsyncMode = true;
                        GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                        GrabDataSync_List[dev_sn].ThreadStop = true;
                        GrabDataSync_List[dev_sn].GrabDataThread = null;
                    }
                }
                // The result is decided in order. Offline sets LVM_ERR_NOINIT, a zero buffer
                // overrides that with LVM_ERR_NO_CONNECTED, and a bound buffer overrides both with
                // the lvm_grab_stop result. For example, an online device with an allocated but
                // unbound buffer returns 0.
                ThreadStart threadDel = delegate ()
                {
                    try
                    {
                        if (OnlineFlag == false)
                        {
                            ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                        }
                        if (Buffer_Handle_List[dev_sn] == IntPtr.Zero)
                        {
                            ret = (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
                        }
                        else
                        {

                            // The bound flag is cleared only when lvm_grab_stop returns OK. After
                            // a failure the serial still counts as bound.
                            if (CacheReadyFlag_List[dev_sn])//如果有存储数据量则先执行cache_stop
                            {
                                ret = CppApiConverter.lvm_grab_stop(Dev_Handle_List[dev_sn]);
                                if (ret == (int)CameraModel.lvm_error_code.LVM_OK)
                                {
                                    CacheReadyFlag_List[dev_sn] = false;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        { ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP; }
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(10000))     //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
            }
            return ret;
        }
        /// <summary>
        /// Releases the native buffer and zeroes its map entry, after stopping any polling thread
        /// in the same way as Cam_UnbindBuffer. The bound flag is not changed here, so the expected
        /// order is Cam_UnbindBuffer, which clears it, followed by this method. lockobj is held
        /// throughout, and the worker has 10 s.
        /// </summary>
        public int Cam_FreeBuffer(string dev_sn)
        {
            int ret = 0;
            lock (lockobj)
            {
                IntPtr Dev_Handle = IntPtr.Zero;
                IntPtr Buffer_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = Buffer_Handle_List.TryGetValue(dev_sn, out Buffer_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                // The inner check repeats the outer one, so only the first branch runs. It stops
                // and joins the polling thread while periodically giving up lockobj.
                if (GrabDataSync_List.ContainsKey(dev_sn))
                {
                    if (GrabDataSync_List.ContainsKey(dev_sn))
                    {
                        GrabDataSync_List[dev_sn].IsAsyncMode = true;
                        GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                        GrabDataSync_List[dev_sn].ThreadStop = true;
                        if (GrabDataSync_List[dev_sn].GrabDataThread != null)
                        {
                            while (!GrabDataSync_List[dev_sn].GrabDataThread.Join(0))
                            {
                                Monitor.Wait(lockobj, 10);
                            }
                            GrabDataSync_List[dev_sn].GrabDataThread = null;
                        }
                    }
                    else
                    {
                        GrabDataSync_List[dev_sn] = new GrabDataSync(dev_sn);
                        GrabDataSync_List[dev_sn].IsAsyncMode = true;
                        GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
                        GrabDataSync_List[dev_sn].ThreadStop = true;
                        GrabDataSync_List[dev_sn].GrabDataThread = null;
                    }
                }

                ThreadStart threadDel = delegate ()
                {
                    try
                    {
                        // The captured handle is passed even when it is IntPtr.Zero, and the SDK's
                        // answer is returned.
                        ret = CppApiConverter.lvm_free_buf(Buffer_Handle);
                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(10000))     //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }

                // Runs only when the worker finished in time, and the entry is zeroed even when
                // lvm_free_buf reported an error.
                Buffer_Handle_List[dev_sn] = IntPtr.Zero;
            }
            return ret;
        }

        /// <summary>
        /// Enables the device trigger on a worker thread under lockobj with a 5 s limit. In polling
        /// mode, which Cam_BindBuffer sets up, it then starts the serial's polling thread if there
        /// is none and enables one read. In async mode only the trigger changes, and frames arrive
        /// through frame_callback.
        /// </summary>
        public int Cam_GrabStart(string dev_sn)
        {
            int ret = 0;
            IntPtr Dev_Handle = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            // The online check and the trigger call share one lock section, so they do not
            // interleave with other locked SDK calls.
            lock (lockobj)
            {
                if (OnlineFlag == false)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                ThreadStart threadDel = delegate ()
                {
                    ret = CppApiConverter.lvm_trigger_en_ctrl(Dev_Handle, true);
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(5000))        //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
                if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    return ret;
                }
            }
            // The polling thread is only started after a successful trigger enable, and only for a
            // serial whose entry says sync mode. This part runs outside lockobj.
            if (GrabDataSync_List.ContainsKey(dev_sn) && (GrabDataSync_List[dev_sn].IsAsyncMode == false))
            {
                if (GrabDataSync_List[dev_sn].GrabDataThread == null)
                {
                    // The thread receives the serial as its start argument and looks up its own
                    // entry on every iteration.
                    GrabDataSync_List[dev_sn].GrabDataThread = new Thread(GrabDataSyncThread);
                    GrabDataSync_List[dev_sn].GrabDataThread.Start(dev_sn);
                }
                // Arms exactly one read. The reader clears the flag after a frame has been
                // delivered, so in sync mode the caller calls Cam_GrabStart again for each further
                // frame.
                GrabDataSync_List[dev_sn].CtrlEnableFlag = true;
            }
            return ret;
        }

        /// <summary>
        /// Disables the device trigger under lockobj with a 5 s limit. The polling thread and
        /// CtrlEnableFlag are left as they are, so an armed read can still complete with a frame
        /// already in the SDK.
        /// </summary>
        public int Cam_GrabStop(string dev_sn)
        {
            int ret = (int)CameraModel.lvm_error_code.LVM_OK;
            IntPtr Dev_Handle = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            lock (lockobj)
            {
                if (OnlineFlag == false)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                // The trigger call has no try/catch in the worker. Its result is returned as-is
                // when the call finishes in time.
                ThreadStart threadDel = delegate ()
                {
                    ret = CppApiConverter.lvm_trigger_en_ctrl(Dev_Handle, false);
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(5000))        //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
                if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rejects zero and negative values with LVM_ERR_INVALID_PARAM, for example 0 or -5. The
        /// serial must have an online-flag entry and a handle, and the online state itself is not
        /// checked. The new value only takes effect on the next lvm_grab_frame call.
        /// </summary>
        public int Cam_SetTimeOut(string dev_sn, int timeout)
        {
            if (timeout <= 0)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_INVALID_PARAM;
            }
            bool Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            IntPtr Dev_Handle = IntPtr.Zero;
            Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }

            // Replaces the 5000 ms set by Cam_Connect. This is the only writer after connect.
            TimeOut_List[dev_sn] = timeout;
            return (int)CameraModel.lvm_error_code.LVM_OK;
        }
        /// <summary>
        /// Body of the per-serial polling thread started by Cam_GrabStart. Every 100 ms it checks
        /// whether a read is armed and, if so, calls the reader matching the recorded GrabMode. A
        /// reader clears the arming only after a frame arrives, so a grab that times out is retried
        /// on the next pass. The loop ends when ThreadStop is set by Disconnect, EnableAsyncMode,
        /// UnbindBuffer or FreeBuffer.
        /// </summary>
        private void GrabDataSyncThread(object obj)
        {
            string dev_sn = obj.ToString();
            // The dictionary is indexed on every pass, so the serial's entry must stay in
            // GrabDataSync_List for as long as the thread runs.
            while (GrabDataSync_List[dev_sn].ThreadStop == false)
            {
                // A mode that matches none of the four branches, such as NONE, leaves the thread
                // idling without reading frames.
                if (GrabDataSync_List[dev_sn].CtrlEnableFlag == true)
                {
                    if (GrabDataSync_List[dev_sn].GrabMode == CameraModel.grab_mode_t.IMAGE)
                    {
                        Cam_GetImageDataSync(dev_sn);
                    }
                    else if (GrabDataSync_List[dev_sn].GrabMode == CameraModel.grab_mode_t.POINT_CLOUD)
                    {
                        Cam_GetPcldDataSync(dev_sn);
                    }
                    else if (GrabDataSync_List[dev_sn].GrabMode == CameraModel.grab_mode_t.DEPTH_MAP)
                    {
                        Cam_GetDepthDataSync(dev_sn);
                    }
                    else if (GrabDataSync_List[dev_sn].GrabMode == CameraModel.grab_mode_t.POINT_CLOUD_AND_DEPTH_MAP)
                    {
                        Cam_GetPcldAndDepthMapDataSync(dev_sn);
                    }
                }
                // The worst-case delay after arming is this 100 ms sleep plus the grab timeout of
                // the read itself.
                Thread.Sleep(100);
            }
        }
        /// <summary>
        /// Blocks for at most the serial's TimeOut_List value waiting for one frame. It returns
        /// true with data pointing at the SDK's frame, or false with data zero when the serial is
        /// unknown, offline or nothing arrived. lockobj is held for the whole wait, so other locked
        /// calls on this instance wait as well.
        /// </summary>
        public bool Cam_GetDataSync(string dev_sn, out IntPtr data)
        {
            bool ret = false;
            bool OnlineFlag = false;
            IntPtr Dev_Handle = IntPtr.Zero;
            int TimeOut = 0;
            data = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return ret;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
            if (!Result)
            {
                return ret;
            }
            Result = TimeOut_List.TryGetValue(dev_sn, out TimeOut);
            if (!Result)
            {
                return ret;
            }
            if (OnlineFlag == true)
            {
                lock (lockobj)
                {
                    // The returned pointer belongs to the SDK. It is used as a frame structure
                    // address by the readers below and is not freed here.
                    data = CppApiConverter.lvm_grab_frame(Dev_Handle, TimeOut);
                    ret = data != IntPtr.Zero;
                }
            }
            return ret;
        }
        /// <summary>
        /// One polling read in image mode. It marshals the frame header, raises GetImageDataEvent
        /// with the header's full height as the line count, and then disarms further reads until
        /// the next Cam_GrabStart. Nothing is raised when no frame arrives within the timeout.
        /// </summary>
        private bool Cam_GetImageDataSync(string dev_sn)
        {
            bool ret = false;
            bool OnlineFlag = false;
            bool Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
            if (!Result)
            {
                return ret;
            }
            if (OnlineFlag == false)
            {
                return ret;
            }
            IntPtr data;
            ret = Cam_GetDataSync(dev_sn, out data);
            if (ret == true)
            {
                CameraModel.lvm_image_t img_T = (CameraModel.lvm_image_t)Marshal.PtrToStructure(data, typeof(CameraModel.lvm_image_t));
                // Unlike frame_callback, this path does not copy rows into the array. Subscribers
                // reach the pixels through img_T.data.
                ushort[] destination = new ushort[1];
                GetImageDataEvent(dev_sn, img_T, destination, (int)img_T.head.height);
                // Disarmed only after the event handler has returned, so a handler that throws
                // leaves the read armed.
                GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
            }
            return ret;
        }

        /// <summary>
        /// One polling read in point-cloud mode. The points stay in native memory behind pcld_T,
        /// the array passed has one element, and the line count is the full header height.
        /// </summary>
        private bool Cam_GetPcldDataSync(string dev_sn)
        {
            bool ret = false;
            bool OnlineFlag = false;
            bool Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
            if (!Result)
            {
                return ret;
            }
            if (OnlineFlag == false)
            {
                return ret;
            }

            IntPtr data;
            ret = Cam_GetDataSync(dev_sn, out data);
            if (ret == true)
            {
                CameraModel.lvm_point_cloud_t pcld_T = (CameraModel.lvm_point_cloud_t)Marshal.PtrToStructure(data, typeof(CameraModel.lvm_point_cloud_t));
                CameraModel.lvm_point_t[] destination = new CameraModel.lvm_point_t[1];

                GetPcldMapDataEvent(dev_sn, pcld_T, destination, (int)pcld_T.head.height);
                GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
            }
            return ret;
        }

        /// <summary>
        /// One polling read in depth-map mode, raising GetDepthMapDataEvent with a one-element
        /// array and the header's full height as the line count.
        /// </summary>
        private bool Cam_GetDepthDataSync(string dev_sn)
        {
            bool ret = false;
            bool OnlineFlag = false;
            bool Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
            if (!Result)
            {
                return ret;
            }
            if (OnlineFlag == false)
            {
                return ret;
            }
            IntPtr data;
            ret = Cam_GetDataSync(dev_sn, out data);
            if (ret == true)
            {
                CameraModel.lvm_depth_map_t depth_T = (CameraModel.lvm_depth_map_t)Marshal.PtrToStructure(data, typeof(CameraModel.lvm_depth_map_t));
                ushort[] destination = new ushort[1];
                GetDepthMapDataEvent(dev_sn, depth_T, destination, (int)depth_T.head.height);
                GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
            }
            return ret;
        }
        /// <summary>
        /// One polling read in the combined mode. The frame is decoded as a point cloud, and its dm
        /// pointer leads to the depth map, which is raised as a second event for the same frame.
        /// </summary>
        private bool Cam_GetPcldAndDepthMapDataSync(string dev_sn)
        {
            bool ret = false;
            bool OnlineFlag = false;
            bool Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
            if (!Result)
            {
                return ret;
            }
            if (OnlineFlag == false)
            {
                return ret;
            }
            IntPtr data;
            ret = Cam_GetDataSync(dev_sn, out data);
            if (ret == true)
            {
                CameraModel.lvm_point_cloud_t pcld_T = (CameraModel.lvm_point_cloud_t)Marshal.PtrToStructure(data, typeof(CameraModel.lvm_point_cloud_t));
                CameraModel.lvm_point_t[] point_array = new CameraModel.lvm_point_t[1];
                // The point-cloud event is raised before the depth map is read, so a point-cloud
                // handler runs before any depth-map handler for the frame.
                GetPcldMapDataEvent(dev_sn, pcld_T, point_array, (int)pcld_T.head.height);
                // pcld_T.dm must address a valid lvm_depth_map_t in the SDK's frame memory.
                CameraModel.lvm_depth_map_t depth_T = (CameraModel.lvm_depth_map_t)Marshal.PtrToStructure(pcld_T.dm, typeof(CameraModel.lvm_depth_map_t));
                ushort[] destination = new ushort[1];
                GetDepthMapDataEvent(dev_sn, depth_T, destination, (int)depth_T.head.height);
                GrabDataSync_List[dev_sn].CtrlEnableFlag = false;
            }
            return ret;
        }

        /// <summary>
        /// Static and therefore shared by every CameraApi instance, keyed only by serial. It holds
        /// each device's grab mode and polling-thread controls, and the static frame_callback
        /// depends on it because it has no instance to use. Cam_InitSDK does not clear it.
        /// </summary>
        public static Dictionary<string, GrabDataSync> GrabDataSync_List = new Dictionary<string, GrabDataSync>();

        /// <summary>
        /// Serialises callback bodies across all devices, so frames from two cameras are decoded
        /// one after another.
        /// </summary>
        static object lockcallback = new object();
        /// <summary>
        /// Kept in a static field so the delegate handed to native code stays reachable for the
        /// life of the process.
        /// </summary>
        static CameraModel.lvm_frame_cb_t GrabDataCallback = new CameraModel.lvm_frame_cb_t(frame_callback);
        /// <summary>
        /// Entry point the SDK calls for each asynchronous frame. It finds the serial by
        /// dereferencing the device struct, looks up the grab mode recorded by Cam_AllocBuffer,
        /// copies lines × width elements of data into a managed array, and raises the matching
        /// event when lines is positive. It returns 0 after a handled frame, and -1 for null data,
        /// an unknown mode, or any exception, such as a serial missing from GrabDataSync_List or an
        /// event with no subscriber. For example, 4 image lines of width 2048 copy 8192 ushorts,
        /// that is 16384 bytes.
        /// </summary>
        static private int frame_callback(IntPtr dev, IntPtr frame, IntPtr data, int lines)
        {
            try
            {
                lock (lockcallback)
                {
                    // dev is read as the same lvm_dev_t layout Cam_Connect uses, so the serial
                    // matches the key under which the device was registered.
                    CameraModel.lvm_dev_t dev_no = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(dev, typeof(CameraModel.lvm_dev_t));
                    CameraModel.dev_info_t dev_info_t = (CameraModel.dev_info_t)Marshal.PtrToStructure(dev_no.dev_info, typeof(CameraModel.dev_info_t));
                    string dev_sn = new string(dev_info_t.sn).Trim('\0');
                    GC.KeepAlive(GrabDataCallback);
                    // A null data pointer skips decoding and ends at the final return -1.
                    if (data != IntPtr.Zero)
                    {
                        switch (GrabDataSync_List[dev_sn].GrabMode)
                        {
                            case CameraModel.grab_mode_t.IMAGE:
                                CameraModel.lvm_image_t img_T = (CameraModel.lvm_image_t)Marshal.PtrToStructure(frame, typeof(CameraModel.lvm_image_t));
                                // data is taken as lines full rows of 16-bit pixels, so its native
                                // buffer must hold at least lines × width ushorts.
                                ushort[] destination = new ushort[lines * img_T.head.width];
                                MyCopy<ushort>(data, destination, 0, destination.Length);
                                // The copy happens before this check, which only keeps a frame
                                // with no lines from being raised.
                                if (lines > 0)
                                {
                                    GetImageDataEvent(dev_sn, img_T, destination, lines);
                                }
                                break;
                            case CameraModel.grab_mode_t.POINT_CLOUD:
                                CameraModel.lvm_point_cloud_t pcld_T = (CameraModel.lvm_point_cloud_t)Marshal.PtrToStructure(frame, typeof(CameraModel.lvm_point_cloud_t));
                                // Each element has the marshalled size of lvm_point_t, and data
                                // must hold lines × width such points in order.
                                CameraModel.lvm_point_t[] destinationp = new CameraModel.lvm_point_t[lines * pcld_T.head.width];
                                MyCopy<CameraModel.lvm_point_t>(data, destinationp, 0, destinationp.Length);
                                if (lines > 0)
                                {
                                    GetPcldMapDataEvent(dev_sn, pcld_T, destinationp, lines);
                                }
                                break;
                            case CameraModel.grab_mode_t.DEPTH_MAP:
                                CameraModel.lvm_depth_map_t depth_T = (CameraModel.lvm_depth_map_t)Marshal.PtrToStructure(frame, typeof(CameraModel.lvm_depth_map_t));
                                ushort[] destinationd = new ushort[lines * depth_T.head.width];
                                MyCopy<ushort>(data, destinationd, 0, destinationd.Length);
                                if (lines > 0)
                                {
                                    GetDepthMapDataEvent(dev_sn, depth_T, destinationd, lines);
                                }
                                break;
                            case CameraModel.grab_mode_t.POINT_CLOUD_AND_DEPTH_MAP:
                                // The combined mode copies the new point rows, then moves the
                                // depth-map and intensity data pointers forward so they address
                                // only the newest lines rows, and writes both structures back to
                                // native memory before raising the events.
                                CameraModel.lvm_point_cloud_t pcld_T2 = (CameraModel.lvm_point_cloud_t)Marshal.PtrToStructure(frame, typeof(CameraModel.lvm_point_cloud_t));
                                CameraModel.lvm_point_t[] destinationpt = new CameraModel.lvm_point_t[lines * pcld_T2.head.width];
                                MyCopy<CameraModel.lvm_point_t>(data, destinationpt, 0, destinationpt.Length);
                                CameraModel.lvm_depth_map_t depth_T2 = (CameraModel.lvm_depth_map_t)Marshal.PtrToStructure(pcld_T2.dm, typeof(CameraModel.lvm_depth_map_t));
                                depth_T2.data += (int)(((int)depth_T2.head.height - lines) * depth_T2.head.width) * 2;
                                CameraModel.lvm_image_t img_T2 = (CameraModel.lvm_image_t)Marshal.PtrToStructure(pcld_T2.instensity_img, typeof(CameraModel.lvm_image_t));
                                // The same row offset is applied to the intensity image, which
                                // also uses 2 bytes per pixel.
                                img_T2.data += (int)(((int)img_T2.head.height - lines) * img_T2.head.width) * 2;
                                // The shifted copies replace the native structures, so the
                                // subscribers, and anything else that later reads through dm and
                                // instensity_img, see the moved data pointers.
                                Marshal.StructureToPtr(depth_T2, pcld_T2.dm, true);
                                Marshal.StructureToPtr(img_T2, pcld_T2.instensity_img, true);

                                if (lines > 0)
                                {
                                    GetPcldMapDataEvent(dev_sn, pcld_T2, destinationpt, lines);
                                }
                                // Depth-map subscribers in this mode receive a one-element array.
                                // The rows are reached through depth_T2.data, already shifted
                                // above.
                                ushort[] destinationdd = new ushort[1];
                                MyCopy<ushort>(data, destinationdd, 0, destinationdd.Length);
                                if (lines > 0)
                                {
                                    GetDepthMapDataEvent(dev_sn, depth_T2, destinationdd, lines);
                                }
                                break;
                            // A mode that none of the cases match, including NONE, returns -1
                            // without raising an event.
                            default:
                                return -1;
                        }

                        return 0;
                    }
                }
            }
            catch (Exception)
            { }
            // Also reached when data is null or when the catch above swallowed an exception.
            return -1;
        }
        /// <summary>
        /// Forwards state to the SDK's encoder reset on a worker with a 5 s limit, without taking
        /// lockobj. An offline device returns -1, the initial value of ret, rather than
        /// LVM_ERR_NOINIT.
        /// </summary>
        public int Cam_ResetEncoderStatus(string dev_sn, int state)
        {
            int ret = -1;
            IntPtr Dev_Handle = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            Result = OnlineFlag_List.TryGetValue(dev_sn, out bool OnlineFlag);
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
            }
            if (OnlineFlag)
            {
                ThreadStart threadDel = delegate ()
                {
                    {
                        try
                        {
                            ret = CppApiConverter.lvm_reset_encoder_state(Dev_Handle, state);
                        }
                        catch (Exception)
                        { ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP; }
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(5000))//timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
            }
            return ret;
        }
        /// <summary>
        /// Saves a point cloud to path. The struct is copied into unmanaged memory and passed with
        /// the handle to lvm_save_pcld. The copy is shallow, so pcd_T.p still points at the
        /// caller's point data, which must stay valid until the call returns.
        /// </summary>
        public int Cam_SavePCLDFile(string dev_sn, string path, ref CameraModel.lvm_point_cloud_t pcd_T)
        {
            int ret = (int)CameraModel.lvm_error_code.LVM_OK;
            IntPtr Dev_Handle = IntPtr.Zero;
            bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
            // An unknown serial returns LVM_ERR_NO_CONNECTED here, where most methods return
            // LVM_ERR_NO_DEVICE. The online flag is not checked.
            if (!Result)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_NO_CONNECTED;
            }
            // The block is sized for one lvm_point_cloud_t and holds only the header and its
            // pointers.
            IntPtr pcld_data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CameraModel.lvm_point_cloud_t)));
            // fDeleteOld is false because the freshly allocated block holds no earlier structure.
            Marshal.StructureToPtr(pcd_T, pcld_data, false);
            ret = -1;
            ThreadStart threadDel = delegate ()
            {
                ret = CppApiConverter.lvm_save_pcld(Dev_Handle, path, pcld_data);
            };
            Thread t = new Thread(threadDel);
            t.Start();
            if (!t.Join(5000))//timeout kill task
            {
                t.Abort();
                return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
            }
            else
            {
                // The block is freed only after the worker has finished. The timeout branch
                // returns before reaching this line.
                Marshal.FreeHGlobal(pcld_data);
                return ret;
            }
        }
        /// <summary>
        /// Builds a 16-bit intensity image from the reserved field of each point and saves it with
        /// lvm_save_img. Neither a device handle nor dev_sn is used. pcd_T.p must address at least
        /// height × width lvm_point_t values in row-major order, and height × width must be at
        /// least 1 because element 0 is pinned.
        /// </summary>
        public int Cam_SaveIntensityMap(string dev_sn, string path, ref CameraModel.lvm_point_cloud_t pcd_T)
        {
            int height = (int)pcd_T.head.height;
            int width = (int)pcd_T.head.width;
            // There is one ushort per point, in the same row-major order as the point array.
            ushort[] imageData = new ushort[height * width];
            int ret = -1;
            // The array stays pinned for the whole fixed block, which covers the save call, so the
            // pointer given to the SDK remains valid.
            fixed (ushort* imagePtr = &imageData[0])
            {
                // The point data is read directly from native memory through pcd_T.p, without a
                // managed copy.
                CameraModel.lvm_point_t* ptcloudArr = (CameraModel.lvm_point_t*)pcd_T.p;
                int k = 0;
                for (int y = 0; y < height; y++)
                {
                    ushort* row = imagePtr + y * width;
                    for (int x = 0; x < width; x++)
                    {
                        // For example, with width 3 and height 2, k runs from 0 to 5 and the row
                        // for y = 1 starts at imagePtr + 3, so point k goes to pixel k.
                        row[x] = (ushort)ptcloudArr[k].reserved;
                        k++;
                    }
                }
                // The pointer is wrapped in an IntPtr while still inside fixed, so the pin is
                // still in force during lvm_save_img.
                long img_long = (long)imagePtr;
                IntPtr img_IntPtr = new IntPtr(img_long);
                ret = CppApiConverter.lvm_save_img(path, img_IntPtr, width, height, CameraModel.lvm_image_format_t.LVM_IMAGE_FORMAT_16BIT_USHORT);
            }
            return ret;
        }
        /// <summary>
        /// Saves image_T.data as a 16-bit image using the header's width and height. No device
        /// lookup is done, and dev_sn is not used. The data must hold width × height ushorts.
        /// </summary>
        public int Cam_SaveImageMap(string dev_sn, string path, ref CameraModel.lvm_image_t image_T)
        {
            int height = (int)image_T.head.height;
            int width = (int)image_T.head.width;
            int ret = -1;
            IntPtr img_IntPtr = image_T.data;
            ret = CppApiConverter.lvm_save_img(path, img_IntPtr, width, height, CameraModel.lvm_image_format_t.LVM_IMAGE_FORMAT_16BIT_USHORT);

            return ret;
        }
        /// <summary>
        /// Saves a depth map to path by passing a shallow unmanaged copy of depth_T to the SDK, so
        /// depth_T.data must stay valid during the call. An unknown serial gives LVM_ERR_NO_DEVICE,
        /// and any managed exception gives LVM_ERR_DEV_EXCEP.
        /// </summary>
        public int Cam_SaveDepthMapFile(string dev_sn, string path, ref CameraModel.lvm_depth_map_t depth_T)
        {
            try
            {
                IntPtr Dev_Handle = IntPtr.Zero;
                int ret = -1;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                // The header is copied into a block of its own because the SDK takes a pointer to
                // the structure.
                IntPtr depth_data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CameraModel.lvm_depth_map_t)));
                Marshal.StructureToPtr(depth_T, depth_data, false);
                ThreadStart threadDel = delegate ()
                {
                    ret = CppApiConverter.lvm_save_depth_map(Dev_Handle, path, depth_data);
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(5000))                 //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }
                // Freed only after a worker that finished in time. The timeout branch returns
                // before this line.
                Marshal.FreeHGlobal(depth_data);

                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Converts a depth map to a point cloud in the SDK. pcd_T is reset, given the map's width
        /// and height, and handed a new unmanaged point buffer of width × height lvm_point_t. After
        /// an OK result, pcd_T is re-read from the SDK's copy. The point buffer in pcd_T.p is
        /// allocated with AllocHGlobal and owned by the caller, who releases it with
        /// Marshal.FreeHGlobal.
        /// </summary>
        public int Cam_ConvertMapToPcld(ref CameraModel.lvm_depth_map_t depth_T, ref CameraModel.lvm_point_cloud_t pcd_T)
        {
            try
            {
                IntPtr depth_data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CameraModel.lvm_depth_map_t)));
                Marshal.StructureToPtr(depth_T, depth_data, false);

                int ret = -1;
                // Whatever the caller passed in pcd_T is discarded. Only the header size and the
                // new buffer are set before the SDK call.
                pcd_T = default;
                pcd_T.head.width = depth_T.head.width;
                pcd_T.head.height = depth_T.head.height;
                // For example, a 2048 × 1000 map with a 16-byte lvm_point_t needs 32,768,000
                // bytes. The product is computed in int, so the point count must stay below
                // int.MaxValue.
                int pcld_size = (int)(depth_T.head.width * depth_T.head.height) * Marshal.SizeOf(typeof(CameraModel.lvm_point_t));
                // On a failed conversion, pcd_T keeps this pointer and the new header, so the
                // caller still owns the buffer.
                pcd_T.p = Marshal.AllocHGlobal(pcld_size);
                IntPtr pcld_data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CameraModel.lvm_point_cloud_t)));
                Marshal.StructureToPtr(pcd_T, pcld_data, false);
                int point_num = (int)(depth_T.head.width * depth_T.head.height);
                ThreadStart threadDel = delegate ()
                {
                    try
                    {
                        // The point count passed is width × height, matching the allocated buffer.
                        ret = CppApiConverter.lvm_convert_depth_map_to_pcld(depth_data, pcld_data, point_num);
                    }
                    catch (Exception)
                    {
                        ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                    }
                };
                Thread t = new Thread(threadDel);
                t.Start();
                if (!t.Join(5000))      //timeout kill task
                {
                    t.Abort();
                    return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                }

                if (ret == (int)CameraModel.lvm_error_code.LVM_OK)
                {
                    // Re-reading takes in any header fields the SDK filled, while p still points
                    // to the buffer allocated above.
                    pcd_T = (CameraModel.lvm_point_cloud_t)Marshal.PtrToStructure(pcld_data, typeof(CameraModel.lvm_point_cloud_t));
                }
                // Both temporary header blocks are freed here. The timeout branch returns before
                // reaching it.
                Marshal.FreeHGlobal(depth_data);
                Marshal.FreeHGlobal(pcld_data);
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Copies length elements of T from native memory into destination starting at startIndex.
        /// The array is pinned for the copy, and the byte count is Marshal.SizeOf(T) × length. No
        /// bounds are checked: source must hold that many bytes, and startIndex + length must fit
        /// in the array.
        /// </summary>
        public static void MyCopy<T>(IntPtr source, T[] destination, int startIndex, int length) where T : struct // 泛型T为结构体
        {
            // Pinning keeps the garbage collector from moving the array while CopyMemory writes
            // into it. The handle is released in finally, even when the copy throws.
            GCHandle pinnedHandle = GCHandle.Alloc(destination, GCHandleType.Pinned); // 锁存内存区域类型不可变
            try
            {
                // Address of element startIndex within the pinned array.
                IntPtr destinationPtr = Marshal.UnsafeAddrOfPinnedArrayElement(destination, startIndex);
                // For example, 8192 ushorts give 16384 bytes. With lvm_point_t the count is
                // multiplied by its marshalled size.
                int length2 = Marshal.SizeOf(typeof(T)) * length;
                CopyMemory(destinationPtr, source, (UIntPtr)length2);
            }
            finally
            {
                pinnedHandle.Free();
            }
        }
        /// <summary>
        /// Converts a depth map to points in managed code without the SDK. Each pixel at row i,
        /// column j gives x = x_scale × (j + x_offset), y = y_scale × (i + y_offset) and z = depth
        /// × z_scale, and zero depths give an all-zero point. point_data_t must hold at least
        /// height × width elements. point_cloud_t.p receives the address of element 0, which stays
        /// valid only while the caller keeps the array pinned.
        /// </summary>
        public int ConvertMapToPcld(ref CameraModel.lvm_depth_map_t depth_T, ref CameraModel.lvm_point_t[] point_data_t, ref CameraModel.lvm_point_cloud_t point_cloud_t)
        {
            uint height = depth_T.head.height;
            uint width = depth_T.head.width;
            // The depth values are copied into a managed array first, so the loop reads managed
            // memory rather than native memory.
            ushort[] destination = new ushort[height * width];
            MyCopy<ushort>(depth_T.data, destination, 0, destination.Length);
            CameraModel.depth_map_param_t param_T = new CameraModel.depth_map_param_t();
            // The scales come from the block that depth_T.param points to, not from the cached
            // Depth Map parameters.
            param_T = (CameraModel.depth_map_param_t)Marshal.PtrToStructure(depth_T.param, typeof(CameraModel.depth_map_param_t));
            int i = 0;
            int j = 0;
            // k walks the pixels in row-major order. j is the column and i the row.
            for (int k = 0; (long)k < height * width; k++)
            {
                // Only a depth of 0 is treated as missing. Every other 16-bit value produces a
                // point.
                if (destination[k] <= 65535 && destination[k] > 0)
                {
                    point_data_t[k].reserved = 0;
                    // For example, with width 4, k = 5 gives i = 1 and j = 1, so x = x_scale × 1 +
                    // x_offset × x_scale.
                    point_data_t[k].x = (float)(param_T.x_scale * j + depth_T.x_offset * param_T.x_scale);
                    point_data_t[k].y = (float)(param_T.y_scale * i + depth_T.y_offset * param_T.y_scale);
                    point_data_t[k].z = (float)(destination[k] * param_T.z_scale);
                }
                else
                {
                    point_data_t[k].reserved = 0;
                    point_data_t[k].x = 0.0f;
                    point_data_t[k].y = 0.0f;
                    point_data_t[k].z = 0.0f;
                }
                // When j reaches width, it wraps to 0 and the row index advances.
                j++;
                if ((long)j >= width)
                {
                    i++;
                    j = 0;
                }
                // i reaches height only after the last pixel, which is the same point at which the
                // loop bound stops.
                if ((long)i >= height)
                {
                    break;
                }
            }
            // UnsafeAddrOfPinnedArrayElement does not pin the array itself.
            point_cloud_t.p = Marshal.UnsafeAddrOfPinnedArrayElement(point_data_t, 0);
            point_cloud_t.head = depth_T.head;
            return (int)CameraModel.lvm_error_code.LVM_OK;
        }

        /// <summary>
        /// Writes dev_info into the device's native info block, asks the SDK to apply
        /// LVM_DEV_INFO_PARAM, and on success refreshes every managed snapshot through InitPara.
        /// The whole sequence holds lockobj, and the SDK call has 5 s. If the SDK call fails, the
        /// native block keeps the new value while the snapshots keep the old ones until
        /// FlashDevPara or a later successful set.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetDevParam(string dev_sn, CameraModel.dev_info_t dev_info)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        // The native device struct is re-read at the handle so that the write
                        // below goes to the current info block pointer.
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        // The write goes straight into native memory before the SDK is asked to
                        // apply it, so it happens even when that request later fails.
                        Marshal.StructureToPtr(dev_info, dev_T.dev_info, true);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_DEV_INFO_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))      //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }

                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        // A successful apply refreshes all eight snapshots, not only the
                        // device-info one.
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// The same write-apply-refresh sequence as Cam_SetDevParam, for the configuration block
        /// with LVM_CONFIG_PARAM.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetConfigParam(string dev_sn, CameraModel.config_param_t dev_config)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        Marshal.StructureToPtr(dev_config, dev_T.config_param, true);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_CONFIG_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))      //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// The same write-apply-refresh sequence for the depth-map block with LVM_DEPTH_MAP_PARAM.
        /// The new scales then reach depth maps the SDK fills in, which ConvertMapToPcld reads
        /// through depth_T.param.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetDepthMapParam(string dev_sn, CameraModel.depth_map_param_t param)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        // Here the write uses fDeleteOld false, while the device-info and
                        // configuration setters pass true.
                        Marshal.StructureToPtr(param, dev_T.depth_map_param, false);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_DEPTH_MAP_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// The same write-apply-refresh sequence for the capture block with LVM_CAPTURE_PARAM,
        /// under lockobj with a 5 s limit.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetCaptureParam(string dev_sn, CameraModel.capture_param_t param)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        Marshal.StructureToPtr(param, dev_T.capture_param, false);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_CAPTURE_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// The same write-apply-refresh sequence for the I/O control block with LVM_IO_CTRL_PARAM.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetIOCtrlParam(string dev_sn, CameraModel.io_ctrl_t para)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        Marshal.StructureToPtr(para, dev_T.io_ctrl_param, false);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_IO_CTRL_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))       //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// The same write-apply-refresh sequence for the calibration block with LVM_CALIB_PARAM.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetCalibParam(string dev_sn, CameraModel.calib_param_t para)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        Marshal.StructureToPtr(para, dev_T.calib_param, false);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_CALIB_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }

                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// The same write-apply-refresh sequence for the laser block with LVM_LASER_PARAM.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SetLaserParam(string dev_sn, CameraModel.laser_param_t para)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        CameraModel.lvm_dev_t dev_T = (CameraModel.lvm_dev_t)Marshal.PtrToStructure(Dev_Handle, typeof(CameraModel.lvm_dev_t));
                        Marshal.StructureToPtr(para, dev_T.laser_param, false);
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_param(Dev_Handle, CameraModel.lvm_param_type_t.LVM_LASER_PARAM);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))        //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }

                        if (ret != (int)CameraModel.lvm_error_code.LVM_OK)
                        {
                            return ret;
                        }
                        InitPara(dev_sn, dev_T);
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// Asks the SDK to store the device's current parameters on the device. It uses lockobj and
        /// gets 30 s, the longest limit after Cam_Connect's 60 s. The managed snapshots are not
        /// re-read.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_SaveDevParam(string dev_sn)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_save_param_to_dev(Dev_Handle);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        // A timeout aborts the worker and returns LVM_ERR_TIMEOUT, even if the
                        // store is still running on the device.
                        if (!t.Join(30000))                    //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Loads calibration parameters from path through the SDK under lockobj with a 5 s limit.
        /// Calib_Param_List_T is not refreshed here; FlashDevPara copies the native blocks again.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public int Cam_LoadCaliParam(string dev_sn, string path)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_load_calib_param(Dev_Handle, path);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))    //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// Requests a device reboot under lockobj with a 5 s limit. The handle stays registered and
        /// the serial stays marked online, so later calls still go through the same handle.
        /// </summary>
        public int Cam_RebootDevice(string dev_sn)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_reboot_dev(Dev_Handle);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Passes net_mode straight to the SDK under lockobj with a 5 s limit. No value range is
        /// checked here.
        /// </summary>
        public int Cam_SetDeviceNetMode(string dev_sn, int net_mode)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_dev_net_mode(Dev_Handle, net_mode);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Overload that writes the device parameters to file_path instead of storing them on the
        /// device. It has a 5 s limit under lockobj.
        /// </summary>
        public int Cam_SaveDevParam(string dev_sn, string file_path)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }

                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_save_dev_param(Dev_Handle, file_path);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))       //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// Loads device parameters from file_path through the SDK. The managed snapshots are not
        /// re-read afterwards, so callers that read the maps should call FlashDevPara.
        /// </summary>
        public int Cam_LoadDeviceParam(string dev_sn, string file_path)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_load_dev_param(Dev_Handle, file_path);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Starts a firmware upgrade from fw_path, giving cb to the SDK for progress reports. The
        /// method returns when the start call returns or after 5 s, and progress after that arrives
        /// only through cb.
        /// </summary>
        public int Cam_UpgradeDevice(string dev_sn, string fw_path, CameraModel.lvm_query_upgrade_progress_cb_t cb)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_upgrade_dev_start(Dev_Handle, fw_path, cb);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))     //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /// <summary>
        /// Device activation through the SDK, under lockobj with a 5 s limit. Unknown or offline
        /// serials return before any SDK call.
        /// </summary>
        public int Cam_ActivateDevice(string dev_sn)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_activate_dev(Dev_Handle);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))                //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// Asks the SDK to restore the device parameters. The managed snapshots keep their old
        /// values until FlashDevPara or InitPara runs.
        /// </summary>
        public int Cam_RecoveryDeviceParam(string dev_sn)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_recovery_param(Dev_Handle);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))    //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }

        /// <summary>
        /// Sets the region-of-interest parameters from the file at roi_path, using the usual
        /// lookup, online check, lockobj and 5 s limit.
        /// </summary>
        public int Cam_SetRoiParam(string dev_sn, string roi_path)
        {
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                ret = CppApiConverter.lvm_set_roi_param(Dev_Handle, roi_path);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))         //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /************************************************************
        * @; function: lvm_set_roi_param_direct
        * @param: {IntPtr} dev sdk device pointer
        * @param: {int} 可变分辨率打开(1)关闭(0)
        * @param: {IntPtr} 可变分辨要设置的参数数组指针
        * @param: {uint[]} index_val 隔行算法 5 6 7 8 奇偶取 index_val  303
        * @param: {int} 静态分辨率参数静态分辨率模式开关(1)关闭(0)
        * @description: set roi param directly
        * @param: dev {IntPtr} sdk device pointer
        * @param: roi_enable {int} enable(1)/disable(0) the variable column resolution feature
        * @param: roi_table {IntPtr} roi_param array to be set
        * @param: index_val {uint[]} value of interval, such as 5 6 7 8, use index_val%2. 303 stands for %2, elsewise %1. 
        * @param: static_roi_index {int} mode index
        * @return: see error code list
        */
        public int Cam_SetRoiParamDirect(string dev_sn, int roi_enable, IntPtr roi_table, uint[] index_val, int static_roi_index)
        {

            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                // roi_table and index_val are passed straight through. Their sizes
                                // are not checked against anything here.
                                ret = CppApiConverter.lvm_set_roi_param_direct(Dev_Handle, roi_enable, roi_table, index_val, static_roi_index);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))       //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /************************************************************
        * @; function: lvm_get_depth_map_width
        * @param: {IntPtr} dev sdk device pointer
        * @param: {int} 要获取的高度
        * @description: get width
        * @return: width
        */
        public int Cam_GetDepthMapWidth(string dev_sn, int height)
        {
            // The width and any error code share the single int result, so for example
            // LVM_ERR_NO_DEVICE and LVM_ERR_TIMEOUT come back through the same channel as a width.
            try
            {
                int Width = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }

                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }

                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                Width = CppApiConverter.lvm_get_depth_map_width(Dev_Handle, height);
                            }
                            catch (Exception)
                            {
                                Width = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))        //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    Width = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                // Width is the SDK's answer for the given height, LVM_ERR_DEV_EXCEP after an
                // exception in the worker, or LVM_ERR_NOINIT when offline.
                return Width;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
        /************************************************************
        * @; function: lvm_depthMap_stitch
        * @param: {lvm_depth_map_t} dm_main_depthMap 需要拼接的主深度图数据
        * @param: {lvm_depth_map_t} dm_other_depthMap 需要拼接的另一个深度图数据
        * @param: {IntPtr} dm_stitched_depthMap lvm_depth_map_t指针 返回拼接好的深度图
        * @param: {double} R[9] 两个深度图组合时另一个深度图相当于主深度图中各轴旋转角度
        * @param: {double} T[X] 两个深度图组合时另一个深度图相当于主深度图中各轴平移距离
        * @param: {int} flag 0 以主深度图为准拼接；1 以另一个深度图为准拼接
        * @description: depth_map_stitch
        */
        public static int DepthMapStitch(CameraModel.lvm_depth_map_t dm_main_depthMap, CameraModel.lvm_depth_map_t dm_other_depthMap, IntPtr dm_stitched_depthMap, double[] R, double[] T, int flag = 0)
        {
            // Needs no device or lock. Both maps are passed by value and the result is written
            // through dm_stitched_depthMap. A managed exception from the call becomes
            // LVM_ERR_DEV_EXCEP.
            int ret = 0;
            try
            {
                ret = CppApiConverter.lvm_depthMap_stitch(dm_main_depthMap, dm_other_depthMap, dm_stitched_depthMap, R, T, flag);
            }
            catch (Exception)
            {
                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
            return ret;
        }
        /************************************************************
        * @; function: lvm_depthMap_stitch_headbyhead
        * @param: {lvm_depth_map_t} dm_main_depthMap 需要拼接的主深度图数据
        * @param: {lvm_depth_map_t} dm_other_depthMap 需要拼接的另一个深度图数据
        * @param: {IntPtr} dm_stitched_depthMap lvm_depth_map_t指针 返回拼接好的深度图
        * @param: {double} R1 dm_other对dm_main的旋转矩阵
        * @param: {double} T1 dm_other对dm_main的平移矩阵
        * @param: {double} R2 dm_main对dm_other的旋转矩阵
        * @param: {double} T2 dm_main对dm_other的平移矩阵
        * @param: {int} flag 0 以主深度图为准拼接；1 以另一个深度图为准拼接
        * @description: depth_map_stitch_headbyhead
        */
        public static int DepthMapHeadByHeadStitch(CameraModel.lvm_depth_map_t dm_main_depthMap, CameraModel.lvm_depth_map_t dm_other_depthMap, IntPtr dm_stitched_depthMap, double[] R1, double[] T1, double[] R2, double[] T2, int type, int flag)
        {
            // Like DepthMapStitch, but with a transform in each direction, and the type argument
            // is passed through alongside flag.
            int ret = 0;
            try
            {
                ret = CppApiConverter.lvm_depthMap_stitch_headbyhead(dm_main_depthMap, dm_other_depthMap, dm_stitched_depthMap, R1, T1, R2, T2, type, flag);
            }
            catch (Exception)
            {
                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
            return ret;
        }

        /************************************************************
        * @; function: lvm_set_grab_section
        * @param: {IntPtr} dev sdk device pointer
        * @param: {int} 可变分辨率打开(1)关闭(0)
        * @param: {uint} 区间数组
        * @param: {byte} 区间数组长度
        * @description:
        * @return: see error code
        */
        public int Cam_SetGrabSection(string dev_sn, int section_enable, uint[] section_array, byte setction_len)
        {
            // Sends the section settings to the device under lockobj with a 5 s limit. The length
            // is a byte, so at most 255 sections can be described, and it is not checked against
            // section_array's actual length.
            try
            {
                int ret = 0;
                bool OnlineFlag = false;
                IntPtr Dev_Handle = IntPtr.Zero;
                bool Result = Dev_Handle_List.TryGetValue(dev_sn, out Dev_Handle);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                Result = OnlineFlag_List.TryGetValue(dev_sn, out OnlineFlag);
                if (!Result)
                {
                    return (int)CameraModel.lvm_error_code.LVM_ERR_NO_DEVICE;
                }
                if (OnlineFlag)
                {
                    lock (lockobj)
                    {
                        ThreadStart threadDel = delegate ()
                        {
                            try
                            {
                                // section_array is passed as-is with the caller's length, so both
                                // must describe the same number of entries.
                                ret = CppApiConverter.lvm_set_grab_section(Dev_Handle, section_enable, section_array, setction_len);
                            }
                            catch (Exception)
                            {
                                ret = (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
                            }
                        };
                        Thread t = new Thread(threadDel);
                        t.Start();
                        if (!t.Join(5000))         //timeout kill task
                        {
                            t.Abort();
                            return (int)CameraModel.lvm_error_code.LVM_ERR_TIMEOUT;
                        }
                    }
                }
                else
                {
                    ret = (int)CameraModel.lvm_error_code.LVM_ERR_NOINIT;
                }
                return ret;
            }
            catch (Exception)
            {
                return (int)CameraModel.lvm_error_code.LVM_ERR_DEV_EXCEP;
            }
        }
    }
}
