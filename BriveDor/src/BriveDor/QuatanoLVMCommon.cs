namespace BriveDor
{
    /// <summary> 采集模式。  </summary>
    public enum BufTypeEnum
    {
        /// <summary> 采集图像数据   </summary>
        LVM_BT_IMAGE = 0,

        /// <summary> 采集点云数据。 </summary>
        LVM_BT_POINT_CLOUD,

        /// <summary> 采集深度图,深度数据最大允许65535长度，越界位置为黑色背景。 </summary>
        LVM_BT_DEPTH_MAP,

        /// <summary> 对应HDR过程的深度图数据 </summary>
        LVM_BT_DEPTH_INTENSITY
    }

    /// <summary> 摄像机触发模式设置。 </summary>
    public enum CtrlModeEnum
    {
        /// <summary> 睡眠，不触发任务，无输出结果。   </summary>
        _MODE,

        /// <summary> 连续IN引脚触发，输出结果。 </summary>
        HARDWARE_CTRL,

        /// <summary> 编码器触发，输出结果。 </summary>
        ENCODER_CTRL
    }

    /// <summary> 摄像机触发方式。  </summary>
    public enum CtrlTypeEnum
    {
        /// <summary> 软件触发方式 </summary>
        SOFTWARE_CTRL,
        /// <summary> IN引脚触发方式 </summary>
        HARDWARE_CTRL,
        /// <summary> 编码器触发 </summary>
        ENCODER_CTRL
    }

    /// <summary> The Ts|Tc|Ti|Td state machine uses a rough timing. </summary>
    public enum DevTaskStatusEnum
    {
        /// <summary>
        /// The implicit values run 0 to 3: no task, image, point cloud and depth. The last three
        /// follow the same order as BufTypeEnum values 0 to 2, so the task kind is BufTypeEnum plus
        /// one. Reordering the members would break that mapping.
        /// </summary>
        DEV_STATE_NO_TASK,
        /// <summary>
        /// This takes the value 1 and is an image task.
        /// </summary>
        DEV_STATE_TASK_IMG,
        /// <summary>
        /// This takes the value 2 and is a point cloud task.
        /// </summary>
        DEV_STATE_TASK_PCLD,
        /// <summary>
        /// This takes the value 3 and is a depth task. No member covers
        /// BufTypeEnum.LVM_BT_DEPTH_INTENSITY.
        /// </summary>
        DEV_STATE_TASK_DEPTH
    }

    /// <summary> DevType define. </summary>    
    public enum DevTypeEnum
    {
        //!< auto 自动
        LVM_DEV_AUTO = -1,
        /// <summary> LVM undefine </summary>   
        LVM_DEV_UNDEFINE,
        /// <summary> LVM DEV 2600</summary>    
        LVM_DEV_2600,
        /// <summary> LVM DEV 2800</summary>    
        LVM_DEV_2800,
        /// <summary> LVM DEV 2500</summary>    
        LVM_DEV_2500,
        /// <summary> LVM DEV 2700 </summary>   
        LVM_DEV_2700,
        /// <summary> LVM DEV 2000 </summary>   
        LVM_DEV_2000,
        /// <summary> LVM DEV 1800</summary>    
        LVM_DEV_1800,
        /// <summary> LVM DEV 2300</summary>    
        LVM_DEV_2300,
        /// <summary> LVM DEV 2000P </summary>  
        LVM_DEV_2000P,
        /// <summary> LVM DEV 1900 </summary>  
        LVM_DEV_1900,
        /// <summary>LVM DEV 2100</summary>
        LVM_DEV_2100,

        /// <summary>LVM DEV 2200</summary>
        LVM_DEV_2200,

        /// <summary>LVM DEV 2400</summary>
        LVM_DEV_2400,

        /// <summary>LVM DEV 2900</summary>
        LVM_DEV_2900,

        /// <summary>LVM DEV 3700</summary>
        LVM_DEV_3700,

        /// <summary> LVM undefine </summary>   
        LVM_DEV_MAX
    }

    /// <summary>
    /// This mirrors CameraModel.lvm_device_changes_t with the same values, connect as 0 and
    /// disconnect as 1. Casting between the two enums only works while the numbers stay equal.
    /// </summary>
    public enum DeviceChangesEnum
    {
        /// <summary>
        /// Connect is explicitly 0, the same as
        /// CameraModel.lvm_device_changes_t.DEV_CHANGE_CONNECT.
        /// </summary>
        DEV_CHANGE_CONNECT = 0,

        /// <summary>
        /// Disconnect takes the implicit value 1, which matches DEV_CHANGE_DISCONNECT in the other
        /// enum.
        /// </summary>
        DEV_CHANGE_DISCONNECT
    }

    /// <summary> 编码器模式参数  </summary>
    public enum EncoderModeEnum
    {
        /// <summary> 双脉冲同正向。 </summary>
        LVM_ENCODER_CTRL_FORWARD_MODE = 0,

        /// <summary> 双脉冲绝对位置同正向。  </summary>
        LVM_ENCODER_CTRL_FORWARD_ABS_POS_MODE = 1,

        /// <summary> 双脉冲双向。  </summary>
        LVM_ENCODER_CTRL_TWO_WAY_MODE = 2,

        /// <summary> 双脉冲反向。  </summary>
        LVM_ENCODER_CTRL_OPPOSITE_MODE = 3,

        /// <summary> 双脉冲绝对位置反向。   </summary>
        LVM_ENCODER_CTRL_OPPOSITE_ABS_POS_MODE
    }

    /// <summary>编码器倍频参数。  </summary>
    public enum EncoderTypeEnum
    {
        /// <summary>
        /// This mirrors CameraModel.EncoderTypeEnum, with single multiplication as 0. Values
        /// convert between the two enums only while they stay numerically equal.
        /// </summary>
        LVM_ENCODER_MULTI_FREQ_1 = 0,      //! 单倍频模式。
        /// <summary>
        /// This takes the implicit value 1, which matches
        /// CameraModel.EncoderTypeEnum.LVM_ENCODER_MULTI_FREQ_4. Putting a member in front of it
        /// would change the value.
        /// </summary>
        LVM_ENCODER_MULTI_FREQ_4           //! 四倍频模式。
    }

    /// <summary>错误码 </summary>
    public enum ErrorCodeEnum
    {
        /// <summary>正常</summary>
        CORRECT = 0,

        /// <summary>SDK未初使化</summary>
        SDK_NOT_INIT = 40000,
        /// <summary>摄像机未链接</summary>
        DEV_NOT_LINK_ERROR = 40001,
        /// <summary>输入参数错误</summary>
        INPUT_PARAMETER_ERROR = 40002,
        /// <summary>中间件初始化失败</summary>
        MIDDLEWARE_INIT_FAILED = 40003,
        /// <summary>中间件未开启</summary>
        UDP_SERVICE_IS_NOT_RUNNING = 40004,
        /// <summary>中间件初始化失败</summary>
        DEV_INIT_FAILED = 40005,
        /// <summary>摄像机启动失败</summary>
        DEV_OPEN_FAILED = 40006,
        /// <summary>摄像机启动超时</summary>
        DEV_OPEN_TIMEOUT = 40007,
        /// <summary>摄像机启动失败，响应摄像机型号核号不匹配</summary>
        DEV_OPEN_MODEL_NOT_MATCH = 40008,
        /// <summary>内存申请失败</summary>
        MALLOC_FAILED = 40009,
        /// <summary>摄像机参数不匹配</summary>
        DEV_PARAM_DO_NOT_MATCH = 40010,
        /// <summary>文件不存在</summary>
        OPEN_FILE_FAILED = 40011,
        /// <summary>摄像机文件格式不匹配</summary>
        FILE_FORMAT_DO_NOT_MATCH = 40012,
        /// <summary>摄像机参数设置失败</summary>
        SET_PARAM_FAILED = 40013,
        /// <summary>摄像机重启失败</summary>
        DEV_REBOOT_FAILED = 40014,
        /// <summary>编码器复位失败</summary>
        RESET_ENCODER_FAILED = 40015,
        /// <summary>摄像机不能低版本回滚失败</summary>
        DEV_CANNOT_BE_ROLLED_BACK_UPGRADE = 40016,
        /// <summary>摄像机升级失败</summary>
        DEV_START_UPGRADE_FAILED = 40017,
        /// <summary>摄像机激活失败</summary>
        DEV_START_ACTIVATE_FAILED = 40018,
        /// <summary>摄像机从停止到启动失败</summary>
        DEV_RESTART_GRAB_ERROR = 40019,
        /// <summary>异步模式下未注册全局回调函数</summary>
        /// <remarks>异步采集模式下需要注册GetImageData等采集回调函数才能成功获取数据</remarks>
        ASYNC_GRAB_MUST_REGISTER_CALLBACK = 40020,
        /// <summary>摄像机设置升级进度失败</summary>
        DEV_UPGRADE_STATUS_CALL_API_ERROR = 40021,
        /// <summary>摄像机设置重启进度失败</summary>
        DEV_REBOOT_STATUS_CALL_API_ERROR = 40022,
        /// <summary>摄像机网络参数重置失败</summary>
        DEV_NET_SET_STATUS_CALL_API_ERROR = 40023,
        /// <summary>SDK重复初始化</summary>
        SDK_REPEATED_INIT = 40024,
        /// <summary>摄像机采集数据类型为0无效值</summary>
        DEV_NOT_SELECT_GRAB_TYPE = 40025,
        /// <summary>摄像机回滚旧版本参数失败</summary>
        DEV_RECOVERY_PARAM_FAILED = 40026,
        /// <summary>摄像机状态没有准备好</summary>
        DEV_NOT_READY_FAILED = 40027,
        /// <summary>摄像机上传数据过大，摄像机未能及时处理</summary>
        DEV_MAX_RATE_EXCEEDED = 40028,
        /// <summary>摄像机设置参数值错误</summary>
        DEV_PARAM_ERROR = 40029,
        /// <summary>摄像机加载参数失败</summary>
        DEV_LOAD_DATA_ERROR = 40030,
        /// <summary>插件初始化失败</summary>
        PLUGIN_INIT_FAILED = 40031,
        /// <summary>插件未初始化</summary>
        PLUGIN_UNINIT = 40032,
        /// <summary>插件固件版本不匹配</summary>
        FW_VERSION_UNMATCHED = 40033,
        /// <summary>摄像机参数获取超时</summary>
        DEV_PARAM_GET_TIMEOUT = 40034,
        /// <summary>摄像机TCP/UDP系统连接失败</summary>
        DEV_CONNECT_SOCKET_CREATE_FAILED = 40035,
        /// <summary>摄像机类型不允许</summary>
        DEV_TYPE_UNMATCHED = 40036,
        /// <summary>摄像机工作参数或静态参数为空</summary>
        WORKING_PARAM_NONE = 40037,
        /// <summary>摄像机硬件授权问题</summary>
        DEV_AUTHORIZE_ERROR = 40038,
        /// <summary>场景已经被客户使用</summary>
        SCENE_PARAM_ROW_USE_DONE = 40039,
        /// <summary>摄像机采集状态未关闭失败</summary>
        DEV_PARAM_GRAB_STATUS_ERROR = 40040,
        /// <summary>摄像机TOP参数文件发送失败</summary>
        DEV_TOP_INFO_SEND_FAILED = 40041,
        /// <summary>摄像机型号不支持当前SDK版本</summary>
        /// <remarks>SDK根据SDK文件夹中的摄像机型号库文件加载SDK，摄像机需要使用SDK安装套件时提供的对应的设备型号匹配的SDK。
        /// 摄像机无法变更为其他摄像机型号的SDK上工作，配套的摄像机型号必须匹配。</remarks>
        UNSUPPORTED_DEVICE_MODEL = 40042,

        /// <summary> sdk exception, or sdk_busy</summary>
        SDK_EXCEPTION = 90000,
        /// <summary> SDK dev in task </summary>
        SDK_DEV_IN_TASK = 90001
    }

    /// <summary>事件类型</summary>
    public enum EventTypeEnum
    {
        // Information type event
        LVM_INFO_EVENT = 0,

        // Hardware warning alarm 
        LVM_HW_WARNING_EVENT = 1,

        // Hardware error event is too fatal
        LVM_HW_ERROR_EVENT,

        // General warning event
        LVM_WARNING_EVENT,

        // General error event
        LVM_ERROR_EVENT,

        // Called event statistics
        LVM_DEBUG_EVENT,
    }
}
