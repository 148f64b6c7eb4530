using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveDor
{
    /// <summary>
    /// @brief Sensor device .NET package core class
    /// </summary>
    public partial class QuatanoSensorNet
    {
        #region Define

        /// <summary>
        /// MAC field length, fixed length 24 bytes.
        /// </summary>
        public const int SDK_MAC_LEN = 24;

        /// <summary>
        /// SN field length, fixed length 16 bytes.
        /// </summary>
        public const int SDK_SN_LEN = 16;

        /// <summary>
        /// Network information field length, fixed length 16 bytes.
        /// </summary>
        public const int DEVICE_NET_INFO_LEN = 16;

        /// <summary>
        /// Device name field length, fixed length 32 bytes.
        /// </summary>
        public const int SDK_DEVICE_NAME_LEN = 32;

        /// <summary>
        /// Version number field length, fixed length 32 bytes.
        /// </summary>
        public const int SDK_VERSION_LEN = 32;

        /// <summary>
        /// Encoding module field length, fixed length 32 bytes.
        /// </summary>
        public const int ENCODER_BLOCK_LEN = 32;

        /// <summary>
        /// Firmware version field length, fixed length 256 bytes.
        /// </summary>
        public const int FW_VERSION_LEN = 256;

        /// <summary>
        /// Software version field length, fixed length 256 bytes.
        /// </summary>
        public const int SW_VERSION_LEN = 256;

        /// <summary>
        /// Date time field length, fixed length 32 bytes.
        /// </summary>
        public const int DATE_LEN = 32;

        /// <summary>
        /// Scene name field length, fixed length 64 bytes.
        /// </summary>
        public const int SCENE_NAME_LEN = 64;

        /// <summary>
        /// Scene description field length, fixed length 128 bytes.
        /// </summary>
        public const int SCENE_DESCRIBE_LEN = 128;

        /// <summary>
        /// Scene maximum count 
        /// </summary>
        public const int MAX_SCENE_SIZE = 5;

        /// <summary>
        /// A plug-in name, pin filter 0001 (proprietary technology).
        /// </summary>
        public const string PLUGIN_PIN_FILTER_0001 = "FLT-PIN-0001";

        /// <summary>
        /// A plug - in name, angle correction to 0 (proprietary technology).
        /// </summary>
        public const string PLUGIN_ANGLE_CORRECT_0001 = "TRAN-RIGID-0001";

        /// <summary>
        /// Sdk the DLL name
        /// </summary>
        public const string DLL_NAME = "elrobex.dll";
        #endregion

        #region Local Field

        ///<summary>Device ip</summary>
        private string ip;

        ///<summary>Device sn</summary>
        private string sn;

        ///<summary>Device model</summary>
        private string model;

        ///<summary>Connection state flag, initialized false</summary>
        private bool isConnected;

        ///<summary>If it is a HS model, select true, initialization is true</summary>
        private bool isHsMode;

        ///<summary>Grab frame mode asynchronous acquisition or synchronous acquisition，initialization is true</summary>
        private bool isAsyncMode;

        ///<summary>Is the output of Pcld containing intensity information, initialization false</summary>
        private bool pcldIntensityEnable;

        ///<summary>Whether the Pcld output contains depth map information, initialization is true</summary>
        private bool pcldDepthMapEnable;

        ///<summary>Whether or not the depth map contains intensity information, initialization is false</summary>
        private bool depthMapIntensityEnable;

        ///<summary>Grab frame timeout，initialization is 5000ms</summary>
        private int timeout;

        ///<summary>Grabs the number of lines per frame image, initialization 1</summary>
        private int grabLines;

        ///<summary>Grabs image frame type，initialization 0, 0 for depth map, 1 for intensity map, and 2 for pcld.</summary>
        private GrabModeEnum grabMode;

        ///<summary>Not to clear after setting the error code</summary>
        private ErrorCodeEnum errorCode;

        ///<summary>Not to clear after setting the error description</summary>
        private string errorMsg;

        ///<summary>Grabbing state flag</summary>
        private bool isGrabState;

        ///<summary>The width which is grab.initialization is 0 the default maximum width of the device.</summary>
        private int sensorWidth;

        ///<summary>The height which is grab,initialization is 0 the default maximum height of the device.</summary>
        private int sensorHeight;

        ///<summary>The depth map data pre grab temp</summary>
        private UInt16[] DepthMapDataTemp;

        ///<summary>The intensity data pre grab temp</summary>
        private UInt16[] IntensityDataTemp;

        ///<summary>Hand device</summary>
        private IntPtr devHandle;

        ///<summary>Hand buffer</summary>
        private IntPtr bufHandle;

        ///<summary>Common Type</summary>
        private DevTypeEnum commonType;

        ///<summary>Current Task</summary>
        private DevTaskStatusEnum currentTask;
        
        #endregion

        #region Extern method

        /// <summary>
        /// @brief Call the get SDK version to view the SDK version.
        /// </summary>
        /// <returns>the string of version</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_get_sdk_version();

        /// <summary>
        /// @brief Call get camera info to view the SDK maximum mount camera info.
        /// </summary>
        /// <param name="cam_info">Output the device information of the elrobex_cam_info</param>
        /// <param name="cam_num">Maximum mount number</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_cam_info(ref System.IntPtr cam_info, ref int cam_num);

        /// <summary>
        /// @brief Register event handling callback information.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created</param>
        /// <param name="cb">Handle exception event callback</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_register_event_cb(IntPtr dev, lvm_event_cb_t cb);

        /// <summary>
        /// @brief For special customers, the device needs to be authorized for use.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created</param>
        /// <param name="authorize_code">DLL is encrypt by custom key, dynamic verification code([16byte] (42byte+22))</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_authorize_dev_use(IntPtr dev, string authorize_code);

        /// <summary>
        /// @brief Check whether there is authorization to use.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="status">0: not authorized; 1: time sharing authorization; 2: permanent authorization</param>
        /// <param name="times">Usage(HH:MM:SS)</param>
        /// <param name="exp_date">Valid date(YYYYMMDD)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_authorize_check(IntPtr dev, ref int status, ref uint times, ref int exp_date);

        /// <summary>
        /// @brief Activate device model key:SDK function power switch, called before init sdk.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created</param>
        /// <param name="model_key">Model key, a calibration model made specifically for a certain device(model_key64byte+MD5 32byte)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_register_model_key(IntPtr dev, string model_key);

        /// <summary>
        /// @brief SDK initialization, interface called under all device types, called before lvm_create_dev.
        /// </summary>
        /// <param name="cb">Camera subscription callback</param>
        /// <param name="log_path">Set log path,default location:current file directory</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_init_sdk(lvm_device_change_cb_t cb, string log_path);

        /// <summary>
        /// @brief Create device handle.
        /// </summary>
        /// <param name="ip">Device IP address</param>
        /// <param name="dev_type">Device type(type add($response::set_info::Device Type)/100)</param>
        /// <returns>Device handle, NULL on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_create_dev(string ip, int dev_type);

        /// <summary>
        /// @brief Connect device and parse parameters.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_connect_dev(IntPtr dev);

        /// <summary>
        /// @brief Disconnect device.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_disconnect_dev(IntPtr dev);

        /// <summary>
        /// @brief Destroy device handle.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>No return value</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lvm_destroy_dev(IntPtr dev);

        /// <summary>
        /// @brief SDK deinitialization.
        /// </summary>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_deinit_sdk();

        /// <summary>
        /// @brief Create image backup buffer.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="frame_num">The buf image frame size.</param>
        /// <returns>Success returns the buf_handle field in the lvm_image_buf_t structure, failure returns null</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_alloc_image_buf(IntPtr dev, int frame_num);

        /// <summary>
        /// @brief Create a point cloud backup buffer.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="intensity_enable">Does Pcld contain intensity</param>
        /// <param name="uniformity_enable">Does Pcld contain depth_map</param>
        /// <param name="height">The height of the depth map</param>
        /// <param name="frame_num">The buf image frame size.</param>
        /// <returns>Success returns the buf_handle field in the lvm_image_buf_t structure, failure returns null</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_alloc_pcld_buf(IntPtr dev, int intensity_enable, int uniformity_enable, int height, int frame_num);

        /// <summary>
        /// @brief Create a depth map backup buffer.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="data_mode">Depth_map mode,0: no intensity, 1: include intensity</param>
        /// <param name="width">The width of the depth map</param>
        /// <param name="height">The height of the depth map</param>
        /// <param name="frame_num">The buf image frame size.</param>
        /// <returns>Success returns the buf_handle field in the lvm_image_buf_t structure, failure returns null</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_alloc_depth_map_buf(IntPtr dev, int data_mode, int width, int height, int frame_num);

        /// <summary>
        /// @brief Bind image buffer, applies to synchronous push stream mode.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="buf">Buffer handle created by lvm_alloc_XXX_buf.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_bind_buf(IntPtr dev, IntPtr buf);

        /// <summary>
        /// @brief Enable asynchronous grab mode.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="hs">1: Turn high-speed mode; 0: turn off high-speed mode.</param>
        /// <param name="async_cb">Frame image grab callback, only valid for asynchronous grab, feel free to pass null for synchronized grab.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_enable_async_mode(IntPtr dev, int hs, lvm_frame_cb_t async_cb);

        /// <summary>
        /// @brief Grab frame.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="timeout_ms">Never time out when set to 0, otherwise time out.</param>
        /// <returns>Success returns binding buffer, failure returns null.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr lvm_grab_frame(IntPtr dev, int timeout_ms);

        /// <summary>
        /// @brief Free buffer.
        /// </summary>
        /// <param name="buf">Buffer handle created by lvm_alloc_XXX_buf.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_free_buf(IntPtr buf);

        /// <summary>
        /// @brief Control trigger collection flow, where device is trigger mode.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="enable">Start triggering and wait, false to wait, true to capture; parameter after each frame image capture, you need to wait for the next frame to start.</param>
        /// <returns> Returns 0 on success and an error code on failure </returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_trigger_en_ctrl(IntPtr dev, bool enable);

        /// <summary>
        /// @brief Stop grabbing the current device.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_grab_stop(IntPtr dev);

        /// <summary>
        /// @brief Read the file (compressed) calibration, load into SDK.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_calib_param(IntPtr dev, string file_path);

        /// <summary>
        /// @brief Apply the specified type of parameters to the device.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="type">LVM_PARAM_COMMON, LVM_PARAM_EXT type parameters, extension parameters are set to hardware.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param(IntPtr dev, ParamTypeEnum type);

        /// <summary>
        /// @brief   Save the parameters to the equipment flash.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_param_to_dev(IntPtr dev);

        /// <summary>
        /// @brief Show configured frame rate.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="type">0: depth map include intensity; 1: depth map no intensity；2: pcld</param>
        /// <returns>Theoretical frame rate, line is N, greater than N * frame rate to be reduced 2 times.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern float lvm_get_dev_max_frame_rate(IntPtr dev, GrabModeEnum type);

        /// <summary>
        /// @brief Save the point cloud data in the pcd spatial point cloud file format.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <param name="pc">Point cloud</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_pcld(IntPtr dev, string file_path, IntPtr pc);

        /// <summary>
        /// @brief Save the point cloud data as a text file.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <param name="p">Point cloud</param>
        /// <param name="width">Line width, 480/600 depending on the device</param>
        /// <param name="height">Effective resolution height</param>
        /// <param name="point_num">Effective points = Height * Frame</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_pt(IntPtr dev, string file_path, IntPtr p, int width, int height, int point_num);

        /// <summary>
        /// @brief Save the depth map data to S11.4 format 2 bytes text file.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <param name="depth_map">Depth map</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_depth_map(IntPtr dev, string file_path, IntPtr depth_map);

        /// <summary>
        /// @brief Save the data acquired to be saved as a csv file.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <param name="depth_map">Depth map</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_csv_file(IntPtr dev, string file_path, IntPtr depth_map);

        /// <summary>
        /// @brief Save the image to a BMP color picture.
        /// </summary>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <param name="data">Image data</param>
        /// <param name="width">Image Width</param>
        /// <param name="height">Image Height</param>
        /// <param name="format">Image format</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_img(string file_path, IntPtr data, int width, int height, ImageFormatEnum format);

        /// <summary>
        /// @brief Depth map converted to point cloud.
        /// </summary>
        /// <param name="depth_map">Depth map</param>
        /// <param name="pc">Point cloud</param>
        /// <param name="point_num">Point num</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_convert_depth_map_to_pcld(IntPtr depth_map, IntPtr pc, int point_num);

        /// <summary>
        /// @brief Restart the device.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_reboot_dev(IntPtr dev);

        /// <summary>
        /// @brief Set the device network mode.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="net_mode">0: DHCP; 1: Static IP.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_dev_net_mode(IntPtr dev, int net_mode);

        /// <summary>
        /// @brief Turn the encoder on or off.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="state">0: encododer off; 1: enccoder on.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_reset_encoder_state(IntPtr dev, int state);

        /// <summary>
        /// @brief Save the parameters in the parameter list to a compressed file format.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_dev_param(IntPtr dev, string file_path);

        /// <summary>
        /// @brief Read the file (compressed) setting, load into parameter column.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">Profile path, current file path if it is empty.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_dev_param(IntPtr dev, string file_path);

        /// <summary>
        /// @brief Save the specified scene parameters to the cache, save the parameters from the cache to the flash with lvm_save_param_to_dev.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="scene">The specified scene</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_scene_param(IntPtr dev, IntPtr scene);

        /// <summary>
        /// @brief Change the scene according to the scene name.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="scene_name">Scene name</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_apply_scene_param(IntPtr dev, string scene_name);

        /// <summary>
        /// @brief Delete the current embedding scene by its name.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="scene_name">Scene name</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_delete_scene_param(IntPtr dev, string scene_name);

        /// <summary>
        /// @brief Save the parameter to the device with scene.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_save_scene_param_to_dev(IntPtr dev);

        /// <summary>
        /// @brief Start upgrading firmware.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="fw_path">firmware file path (Seg_fw - script export)</param>
        /// <param name="cb">Update progress<([0] 0 - 100) % [1] (true failed, returned when cb_upgrade_event trigger fail process true fail. After true, restart the device and upgrade again.)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_upgrade_dev_start(IntPtr dev, string fw_path, lvm_query_upgrade_progress_cb_t cb);

        /// <summary>
        /// @brief Device activation, equipment no valid parameters (during the development of the firmware update and fault), restore the default parameters.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_activate_dev(IntPtr dev);

        /// <summary>
        /// @brief Device parameter recovery, after the equipment restoration parameters, the restart can take effect.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_recovery_param(IntPtr dev);

        /// <summary>
        /// @brief Call lvm_init_dev before lvm_connect_dev interface to success.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="roi_path">ROI parameter file path (including the ROI parameter file name)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_roi_param(IntPtr dev, string roi_path);

        /// <summary>
        /// @brief Set roi region using direct table.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="roi_enable">Is it support multiple ROI regions</param>
        /// <param name="roi_table">ROI parameter structure pointer</param>
        /// <param name="index_val">Each ROI region corresponds to the index value</param>
        /// <param name="static_roi_index">Static ROI region index value</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_roi_param_direct(IntPtr dev, int roi_enable, IntPtr roi_table, UInt32[] index_val, int static_roi_index);

        /// <summary>
        /// @brief Set the plug-in configuration in the .config file.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="file_path">JSON or text (. Config) postfix a profile</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_plugin_config(IntPtr dev, string file_path);

        /// <summary>
        /// @brief Set whether to enable plug-in calculations.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="enable">true for enable, false for disable</param>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lvm_set_dev_plugins_enable(IntPtr dev, int enable);

        /// <summary>
        /// @brief Read the .pcd point cloud file from the file path and save it to the lvm_3d_point_t struct array.
        /// </summary>
        /// <param name="file">.pcd file path</param>
        /// <param name="points">Point cloud</param>
        /// <returns>Success returns true, failure returns false</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool lvm_load_pcd(string file, IntPtr points);

        /// <summary>
        /// @brief Pass in height, returns the width of the depth map at the specified height.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="height">Height</param>
        /// <returns>Returns the width at the specified height</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_depth_map_width(IntPtr dev, int height);

        /// <summary>
        /// @brief Control whether the plug-in output is a point cloud calculation.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="mode">0: don't count; 1: count</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_capture_pcld_mode(System.IntPtr dev, int mode);

        /// <summary>
        /// @brief Register the device.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="code">Register code</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_register_dev(System.IntPtr dev, string code); //device register

        /// <summary>
        /// @brief Horizontal stitching of the depth map.
        /// </summary>
        /// <param name="dm_main_depthMap">Main depth map</param>
        /// <param name="dm_other_depthMap">Another depth map</param>
        /// <param name="dm_stitched_depthMap">Returns the stitched image pointer</param>
        /// <param name="R">Rotation matrix</param>
        /// <param name="T">Translation matrix</param>
        /// <param name="flag">Other depth_map take effect at the same time</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_depthMap_stitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap,
                                                            IntPtr dm_stitched_depthMap, double[] R, double[] T, int flag = 0);

        /// <summary>
        /// @brief Set crop section-based ROI.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="section_enable">Is the graphics taken out or not</param>
        /// <param name="section">Take the cut-off section [x1, x2,... xn], 0 on behalf of the end</param>
        /// <param name="section_len">The section length</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_grab_section(IntPtr dev, int section_enable, uint[] section, byte section_len);

        /// <summary>
        /// @brief Set aotu gain_offset.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="gain_offset">gain_offset address.</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_gain_offset_auto_calculate(IntPtr dev, ref int gain_offset);

        /// <summary>
        /// @brief Set HL701X device: int parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="nValue">Value</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_int_value(IntPtr dev, string strKey, int nValue);

        /// <summary>
        /// @brief Get HL701X device: int parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="nValue">return value in Value,If get fail, nValue=0</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_int_value(IntPtr dev, string strKey, ref int nValue);

        /// <summary>
        /// @brief Set HL701X device: float parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="fValue">Value</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_float_value(IntPtr dev, string strKey, float fValue);

        /// <summary>
        /// @brief Get HL701X device: float parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="fValue">return value in fValue,If get fail, fValue=0</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_float_value(IntPtr dev, string strKey, ref float fValue);

        /// <summary>
        /// @brief Get HL701X device: string parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="fValue">return value in strValue,If get fail, fValue=null, if nValueLen is small, apply more space</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_string_value(IntPtr dev, string strKey, ref string fValue);

        /// <summary>
        /// @brief Set HL701X device: void parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="value">Value</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_set_param_void_value(IntPtr dev, string strKey, IntPtr value);

        /// <summary>
        /// @brief Get HL701X device: void parameter.
        /// </summary>
        /// <param name="dev">Device handle returned when the device is created.</param>
        /// <param name="strKey">Key string</param>
        /// <param name="value">return value in a cast pointer struct</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_get_param_void_value(IntPtr dev, string strKey, IntPtr value);

        /// <summary>
        /// @brief Two main depth maps for stitching.
        /// </summary>
        /// <param name="dm_main_depthMap">Left depth map</param>
        /// <param name="dm_other_depthMap">Right depth map</param>
        /// <param name="dm_stitched_depthMap">Stitched depth map</param>
        /// <param name="R1">3 * 3 rotation matrix head to left</param>
        /// <param name="T1">3 * 1 translation matrix head to left</param>
        /// <param name="R2">3 * 3 rotation matrix head to right</param>
        /// <param name="T2">3 * 1 translation matrix head to right</param>
        /// <param name="type">Depth type (P1/P2/P3/P4)</param>
        /// <param name="flag">Head mode graphics takes effect while receive, only affected P1, P3</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_depthMap_stitch_headbyhead(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_other_depthMap,
              IntPtr dm_stitched_depthMap, double[] R1, double[] T1, double[] R2, double[] T2, int type, int flag);


        /// <summary>
        /// @brief 37 series only: Two main depth maps for stitching.
        /// </summary>
        /// <param name="dm_main_depthMap">Main depth map</param>
        /// <param name="dm_sub_depthMap">Sub depth map</param>
        /// <param name="dm_stitched_depthMap">Stitched depth map</param>
        /// <param name="type">Depth type (P1/P2/P3/P4)</param>
        /// <param name="flag">#define LVM_DUAL_STITCH_ENABLE_INTENSITY (1 << 0),#define LVM_DUAL_STITCH_ENABLE_TIMESTAMP (1 << 1),#define LVM_DUAL_STITCH_ENABLE_HEADINFO (1 << 2).</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_37_depthMap_stitch(lvm_depth_map_t dm_main_depthMap, lvm_depth_map_t dm_sub_depthMap,
            IntPtr dm_stitched_depthMap, int type, int flag);

        /// <summary>
        /// @brief Reads the depth map file saved in csv format by SDK and exports it to the data saved in lvm_depth_map_t.
        /// </summary>
        /// <param name="file_path">Full path of depth map file</param>
        /// <param name="depth_map">Pointer of lvm_depth_map_t, depth map data will be exported to the address.</param>
        /// <returns>Success for 0, burst for the wrong code.</returns>
        [DllImport(DLL_NAME, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lvm_load_depth_map(string file_path, IntPtr depth_map);
        #endregion

        #region Copy memory

        /// <summary>
        /// CopyMemory
        /// </summary>
        /// <param Name="destination">IntPtr</param>
        /// <param Name="source">IntPtr</param>
        /// <param Name="length">UIntPtr</param>
        [DllImport("kernel32.dll", EntryPoint = "CopyMemory", SetLastError = false)]
        private static extern void CopyMemory(IntPtr destination, IntPtr source, UIntPtr length);
        #endregion

        #region Log function

        /// <summary>
        ///  Init Log
        /// </summary>
        ///<param name="path"> The path string.</param>
        private static void InitLog(string path)
        {
            //got a  absolute path
            string fileDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + path;

            // The name is built from the date and a time with milliseconds, for example 20240101
            // and 093015123 giving "20240101093015123_Net.txt". Two calls within the same
            // millisecond get the same name.
            string fileName = string.Format("{0}{1}_Net.txt", DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmmssfff"));

            if (!Directory.Exists(fileDir))
            {
                // The folder is resolved under the assembly's own directory. For example, a path
                // of "LOG" becomes "<assembly dir>\LOG", so the folder moves with the DLL rather
                // than with the working directory.
                DirectoryInfo directoryInfo = new DirectoryInfo(fileDir);
                directoryInfo.Create();
            }

            // File.Delete does not throw when the file is absent. With a millisecond timestamp in
            // the name, this only matters when a name collides, and then the older file is thrown
            // away rather than appended to.
            File.Delete(fileDir + "//" + fileName);


            // The writer stays open for the life of the process. The "//" separator is accepted by
            // Windows path handling.
            LogWriter = new StreamWriter(fileDir + "//" + fileName);
        }

        /// <summary>
        ///  Add log.
        /// </summary>
        /// <param name="info"> The information string.</param>
        public static void AddLog(string info)
        {
            // Trim is called on info before the null check on the writer, so a null info throws
            // even when logging is off.
            info = string.Format("[{0}] {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), info.Trim());
            // Nothing is logged until InitLog has run, and lines from before that point are
            // dropped rather than queued.
            if (QuatanoSensorNet.LogWriter != null)
            {
                QuatanoSensorNet.LogWriter.WriteLine(info);
                // The writer is flushed after every line so that the log survives a crash in
                // native code. The cost is a disk write on each call.
                QuatanoSensorNet.LogWriter.Flush();
            }
        }
        #endregion

        #region Error function

        /// <summary>
        /// @brief Find the corresponding error description information.
        /// </summary>
        /// <param name="errorCode">Error Code</param>
        /// <returns>Error description information</returns>
        private string FindErrorDescribe(ErrorCodeEnum errorCode)
        {
            string msg;

            // Codes that are not in ErrorMsgDir, including raw values cast from the SDK's
            // error_code, map to "Unknown Error" instead of throwing.
            if (!ErrorMsgDir.TryGetValue(errorCode, out msg))
            {
                msg = "Unknown Error";
            }

            return msg;
        }
        #endregion

        #region Public data item property

        /// <summary>
        /// Gets the device's ip.
        /// </summary>
        /// <value>The IP.</value>
        public string IP
        {
            get { return ip; }
        }

        /// <summary>
        /// Gets the device's sn.
        /// </summary>
        /// <value>The sn.</value>
        public string SN
        {
            get { return sn; }
        }

        /// <summary>
        /// Gets the device's model.
        /// </summary>
        /// <value>The model.</value>
        public string Model
        {
            get { return model; }
        }

        /// <summary>
        /// Gets a value indicating whether this device is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// Gets a value indicating whether this product is HS mode.
        /// </summary>
        /// <value><c>true</c> if this instance is HS mode; otherwise, <c>false</c>.</value>
        public bool IsHsMode
        {
            get { return isHsMode; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is async mode.
        /// </summary>
        /// <value><c>true</c> if this instance is async mode; otherwise, <c>false</c>.</value>
        public bool IsAsyncMode
        {
            get { return isAsyncMode; }
        }

        /// <summary>
        /// Gets the intensity enable state of the pcld.
        /// </summary>
        /// <value>if the pcld intensity enable is <c>true</c>; otherwise, <c>false</c>.</value>
        public bool PcldIntensityEnable
        {
            get { return pcldIntensityEnable; }
        }

        /// <summary>
        /// Gets the depth map enable status of the pcld.
        /// </summary>
        /// <value>if the pcld depth map enable is <c>true</c>; otherwise, <c>false</c>.</value>
        public bool PcldDepthMapEnable
        {
            get { return pcldDepthMapEnable; }
        }

        /// <summary>
        /// Gets the intensity enable state of the depth map.
        /// </summary>
        /// <value>if the depth map intensity enable is <c>true</c>; otherwise, <c>false</c>.</value>
        public bool DepthMapIntensityEnable
        {
            get { return depthMapIntensityEnable; }
        }

        /// <summary>
        /// Gets the time out of grabbed frame, millisecond.
        /// </summary>
        /// <value>The TimeOut.</value>
        public int TimeOut
        {
            get { return timeout; }
        }

        /// <summary>
        /// Gets the grab lines. The number of lines captured per frame.
        /// </summary>
        /// <value>The grab lines.</value>
        public int GrabLines
        {
            get { return grabLines; }
        }

        /// <summary>
        /// Gets the grab image mode.
        /// </summary>
        /// <value>The grab mode.</value>
        public GrabModeEnum GrabMode
        {
            get { return grabMode; }
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public ErrorCodeEnum ErrorCode
        {
            get { return errorCode; }
        }

        /// <summary>
        /// Gets the error description of error code.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMsg
        {
            get { return errorMsg; }
        }

        /// <summary>
        /// Gets the state of the grab.
        /// </summary>
        /// <value><c>true</c> if this instance is grab state; otherwise, <c>false</c>.</value>
        public bool IsGrabState
        {
            get { return isGrabState; }
        }

        /// <summary>
        /// Gets the actual width of the image in the buff, initialized to 0 to indicate the width of the image returned by the actual GrabFrame. 
        /// For a camera with the sensor plugin enabled, this is the width of the image as cropped by the tool.
        /// </summary>
        /// <value>The width of the sensor.</value>
        public int SensorWidth
        {
            get { return sensorWidth; }
        }

        /// <summary>
        /// Gets the actual height of the image in the buff, initialized to 0 to indicate the height of the image returned by the actual GrabFrame. 
        /// If the grab height is set to a line (GrabLines = 1), the sensorHeight should be configured to equal the GrabLines.
        /// </summary>
        /// <value>The sensor height.</value>
        public int SensorHeight
        {
            get { return sensorHeight; }
        }

        /// <summary>
        /// Gets the dev handle.
        /// </summary>
        /// <value>The dev handle.</value>
        public IntPtr DevHandle
        {
            get { return devHandle; }
        }

        /// <summary>
        /// Gets the buf handle.
        /// </summary>
        /// <value>The buf handle.</value>
        public IntPtr BufHandle
        {
            get { return bufHandle; }
        }

        /// <summary>
        /// Gets the common type to indicate the device is tof or stero.
        /// </summary>
        /// <value>The type of the common.</value>
        public DevTypeEnum CommonType
        {
            get { return commonType; }
        }

        /// <summary>
        /// Gets the current task.
        /// </summary>
        /// <value>The current task.</value>
        public DevTaskStatusEnum CurrentTask
        {
            get { return currentTask; }
        }
        #endregion

        ///<summary>Frame grab callback</summary>
        private lvm_frame_cb_t cbFrame = null;

        ///<summary>Event callback, held so the delegate stays alive while the SDK uses it</summary>
        private lvm_event_cb_t cbEvent = null;

        ///<summary>Data lock object</summary>
        private object lockdata = new object();

        #region Public method
        /// <summary>
        ///Construct an object to call the local field initialization function
        /// </summary>
        public QuatanoSensorNet()
        {
            ip = "";
            sn = "";
            model = "";
            isConnected = false;
            // HS mode and async grabbing both start enabled, so a caller who wants synchronous or
            // non-HS operation must change them explicitly.
            isHsMode = true;
            isAsyncMode = true;
            // The timeout is in milliseconds, so 5000 is a 5-second grab timeout. The SDK treats 0
            // as never timing out.
            timeout = 5000;
            grabMode = GrabModeEnum.DEPTH_MAP;
            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
            devHandle = IntPtr.Zero;
            bufHandle = IntPtr.Zero;
            // LVM_DEV_AUTO leaves the device type unset until a device is created.
            commonType = DevTypeEnum.LVM_DEV_AUTO;
            currentTask = DevTaskStatusEnum.DEV_STATE_NO_TASK;
            isGrabState = false;
        }

        /// <summary>
        /// @brief To clear the error code and corresponding description.
        /// </summary>
        public void ClearError()
        {
            // Error state is only reset here. No successful call clears an earlier errorCode
            // unless it overwrites it.
            errorCode = ErrorCodeEnum.CORRECT;
            errorMsg = "";
        }

        #region D1 device special function
        /// <summary>
        /// @brief Register event handling calback information.
        /// </summary>
        /// <param name="cb">Handle exception event callback</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        public int RegisterEventCb(lvm_event_cb_t cb)
        {
            int result = 0;

            // The connection flag is checked before the handle. A disconnected device reports
            // DEV_NOT_LINK_ERROR even when DevHandle is also zero.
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
                    cbEvent = cb;
                    result = lvm_register_event_cb(this.DevHandle, cbEvent);
                    // The result of lvm_register_event_cb is returned as is, but errorCode is
                    // taken from the error_code field the SDK keeps in the device structure behind
                    // DevHandle. The two can differ, so callers must check both the return value
                    // and ErrorCode. The structure is copied out with Marshal.PtrToStructure, so
                    // this needs a handle that points at a live lvm_dev_t.
                    lvm_dev_t tmp_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)tmp_dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                }

                AddLog(string.Format("{0} lvm_register_event_cb(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}",
                        this.SN, this.DevHandle.ToInt64(), cb, result, errorCode, errorMsg));

                return result;
            }

            // SDK_EXCEPTION is only set inside the try branch, and that branch returns before this
            // point. Here errorCode is therefore always DEV_NOT_LINK_ERROR or
            // INPUT_PARAMETER_ERROR, and its message is looked up from ErrorMsgDir.
            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(string.Format("{0} lvm_register_event_cb(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                this.SN, this.DevHandle.ToInt64(), cb, errorCode, errorMsg));

            // On a precondition failure the enum value itself is returned as the int result. This
            // keeps the method's "0 on success, error code on failure" contract without calling
            // into the SDK.
            return (int)errorCode;
        }

        /// <summary>
        /// @brief For special customers, the device needs to be authorized for use.
        /// </summary>
        /// <param name="authorizeCode">DLL is encrypt by custom key, dynamic verification code([16byte] (42byte+22))</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        public int AuthorizeDeviceUse(string authorizeCode)
        {
            int result = 0;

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
                    result = lvm_authorize_dev_use(this.DevHandle, authorizeCode);
                    // As in RegisterEventCb, the reported errorCode comes from the device
                    // structure's error_code field, not from the call's return value.
                    lvm_dev_t tmp_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)tmp_dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                }

                // The authorization code is written to the log file in plain text, together with
                // the serial number and handle.
                AddLog(string.Format("{0} lvm_authorize_dev_use(0x{1:x16} {2}) return_value:{3} error_code:{4} error_msg:{5}",
                        this.SN, this.DevHandle.ToInt64(), authorizeCode, result, errorCode, errorMsg));

                return result;
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            AddLog(string.Format("{0} lvm_authorize_dev_use(0x{1:x16} {2}) error_code:{3} error_msg:{4}",
                this.SN, this.DevHandle.ToInt64(), authorizeCode, errorCode, errorMsg));

            return (int)errorCode;
        }

        /// <summary>
        /// @brief Check whether there is authorization to use.
        /// </summary>
        /// <param name="status">0: not authorized; 1: time sharing authorization; 2: permanent authorization</param>
        /// <param name="times">Usage(HH:MM:SS)</param>
        /// <param name="expDate">Valid date(YYYYMMDD)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        public int AuthorizeCheck(ref int status, ref uint times, ref int expDate)
        {
            int result = 0;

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
                    // status, times and expDate are passed by ref, so the SDK writes them straight
                    // into the caller's variables. On a precondition failure they keep the values
                    // the caller passed in.
                    result = lvm_authorize_check(this.DevHandle, ref status, ref times, ref expDate);
                    lvm_dev_t tmp_dev = (lvm_dev_t)Marshal.PtrToStructure(DevHandle, typeof(lvm_dev_t));
                    errorCode = (ErrorCodeEnum)tmp_dev.error_code;
                    errorMsg = FindErrorDescribe(errorCode);
                }
                catch (Exception e)
                {
                    errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                    errorMsg = e.ToString();
                }

                // The format indices are out of order on purpose: {6} and {7} are times and
                // expDate, which come after errorMsg in the argument list. The string then reads
                // as the call's signature followed by the results.
                AddLog(string.Format("{0} lvm_authorize_check(0x{1:x16} {2} {6} {7}) return_value:{3} error_code:{4} error_msg:{5}",
                        this.SN, this.DevHandle.ToInt64(), status, result, errorCode, errorMsg, times, expDate));

                return result;
            }

            if (errorCode != ErrorCodeEnum.SDK_EXCEPTION)
                errorMsg = FindErrorDescribe(errorCode);

            // Same layout as the success log, with no return value. Here {5} and {6} are times and
            // expDate.
            AddLog(string.Format("{0} lvm_authorize_check(0x{1:x16} {2} {5} {6}) error_code:{3} error_msg:{4}",
                this.SN, this.DevHandle.ToInt64(), status, errorCode, errorMsg, times, expDate));

            return (int)errorCode;
        }
        #endregion
        #endregion

        #region Global mothed
        /// <summary>
        /// @brief Get the camera information of the SDK maximum mount cameras.
        /// </summary>
        /// <param name="camInfo">Device information</param>
        /// <param name="num">The number of the maximum mount camera(num add($response::set_info::Device Type)/100)</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        public static int GetCameraInfo(ref IntPtr camInfo, ref int num)
        {
            int result = 0;
            try
            {
                // camInfo and num are passed by ref, and the SDK fills them in. This wrapper never
                // frees the memory behind camInfo.
                result = lvm_get_cam_info(ref camInfo, ref num);
            }
            catch (Exception e)
            {
                AddLog(string.Format("lvm_get_cam_info(0x{0:x16} {1}) error_code:{2} error_msg:{3}", camInfo.ToInt64(), num, ErrorCodeEnum.SDK_EXCEPTION, e.Message));
                // -5 is returned on an exception because this static method has no instance on
                // which to store errorCode. The exception is reported only through the log.
                return -5;
            }
            return result;
        }

        /// <summary>
        /// @brief Call the get SDK version to view the SDK version.
        /// </summary>
        /// <returns>the string of version</returns>
        public string GetSDKVersion()
        {
            string sdkVerInfo = "";
            try
            {
                IntPtr ptrVer = lvm_get_sdk_version();
                // The SDK returns a pointer to an ANSI string that it owns. The text is copied
                // into a managed string and the pointer is not freed here.
                sdkVerInfo = Marshal.PtrToStringAnsi(ptrVer);
            }
            catch (Exception e)
            {
                this.errorCode = ErrorCodeEnum.SDK_EXCEPTION;
                this.errorMsg = e.ToString();
                AddLog(string.Format("lvm_get_sdk_version() error_code:{0} error_msg:{1}",this.errorCode, this.errorMsg));
                // On failure the caller gets an empty string, with the details left in ErrorCode
                // and ErrorMsg.
                return "";
            }

            AddLog(string.Format("lvm_get_sdk_version() version:{0}", sdkVerInfo));
            return sdkVerInfo;
        }

        /// <summary>
        /// @brief SDK initialization, interface called under all device types, called before lvm_create_dev.
        /// </summary>
        /// <param name="cb">Camera subscription callback</param>
        /// <param name="logPath">Set log path,default location:current file directory</param>
        /// <returns>Returns 0 on success and an error code on failure</returns>
        public static int InitSDK(string logPath = "LOG", lvm_device_change_cb_t cb = null)
        {
            int result;
            try
            {
                // The SDK is initialized before the managed log is opened. If lvm_init_sdk throws,
                // no log writer exists yet, so the AddLog in the catch block writes nothing on a
                // first call.
                result = lvm_init_sdk(cb, logPath);
                // A null logPath still reaches lvm_init_sdk, but it skips the managed log, and
                // every later AddLog call becomes a no-op.
                if (logPath != null)
                {
                    // InitLog is called on every InitSDK call. Each call replaces LogWriter with a
                    // new timestamped file and leaves the previous writer unclosed.
                    InitLog(logPath);
                }
            }
            catch (Exception e)
            {
                AddLog(string.Format("lvm_init_sdk({0} {1}) error_msg:{2}", logPath, cb, e.Message));
                return -5;
            }
            AddLog(string.Format("lvm_init_sdk({0} {1}) return_value:{2}", logPath, cb, result));
            return result;
        }



        #endregion
    }
}
