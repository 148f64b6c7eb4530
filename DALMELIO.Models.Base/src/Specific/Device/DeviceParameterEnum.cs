namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Ids for device parameters, grouped by value range. Each section marker sets a base, and the
    /// parameters after it count up from there: common 1+, camera 1000+, communication 2000+, IO
    /// 3000+, PLC 4000+, light 5000+, 3D 6000+, user 70000+.
    /// </summary>
    public enum DeviceParameterEnum
    {
        /// <summary>
        /// Marks an id that could not be resolved, so it stays apart from None.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// The default value of the enum, used when no parameter is set.
        /// </summary>
        None = 0,

        #region Category

        /// <summary>
        /// 公共区域。
        /// </summary>
        CommonSection = 1,

        #region 公共参数

        /// <summary>
        /// 设备连接状态。
        /// </summary>
        ConnectionState,

        /// <summary>
        /// 清除缓存。
        /// </summary>
        ClearCache,

        /// <summary>
        /// 读数据。
        /// </summary>
        ReadData,

        /// <summary>
        /// 写入数据。
        /// </summary>
        WriteData,

        /// <summary>
        /// 最后一次错误的信息。
        /// </summary>
        LastErrorMessgae,

        /// <summary>
        /// 启动。
        /// </summary>
        Start,

        /// <summary>
        /// 停止。
        /// </summary>
        Stop,

        /// <summary>
        /// 设备指令（光源命令）。
        /// </summary>
        Cmd,

        /// <summary>
        /// 设备名称。
        /// </summary>
        Device_Name,

        /// <summary>
        /// 访问器是否处于错误状态（未连接时返回DeviceNotConnect）。
        /// </summary>
        VisitorIsError,

        /// <summary>
        /// 设备的实时值。
        /// </summary>
        RealValue,

        #endregion

        /// <summary>
        /// Camera parameters start one above this, at 1001, so a camera id falls between 1000 and
        /// 1999.
        /// </summary>
        CameraSection = 1000,

        /// <summary>
        /// Communication parameters start at 2001. Serial port ids move up to 2200 so that adding
        /// TCP ids does not shift them.
        /// </summary>
        CommunicationSection = 2000,

        /// <summary>
        /// IO card parameters start at 3001, just above this marker.
        /// </summary>
        IOSection = 3000,

        /// <summary>
        /// PLC parameters start at 4001. OPC ids are placed at 4200 so they stay clear of the PLC
        /// ids.
        /// </summary>
        PLCSection = 4000,

        /// <summary>
        /// Light parameters start at 5001, just above this marker.
        /// </summary>
        LightSection = 5000,

        /// <summary>
        /// 3D camera parameters start at 6001, just above this marker.
        /// </summary>
        Camera3DSection = 6000,

        /// <summary>
        /// User custom parameters start at 70001, well away from every built-in range.
        /// </summary>
        UserCustomSetion = 70000,
        #endregion

        #region 相机参数

        /// <summary>
        /// 开始采图。
        /// </summary>
        CameraStart = 1001,

        /// <summary>
        /// 硬触发抓图。
        /// </summary>
        HardImager,

        /// <summary>
        /// 曝光时间（毫秒）。
        /// </summary>
        Exposure,

        /// <summary>
        /// 模拟增益 gain（dB）。
        /// </summary>
        Gain,

        /// <summary>
        /// 伽玛值。
        /// </summary>
        Gamma,

        /// <summary>
        /// 自动调光目标值。
        /// </summary>
        TargetBrightness,

        /// <summary>
        /// 是否自动白平衡 AWB。
        /// </summary>
        WhiteBalance,

        /// <summary>
        /// 硬触发。
        /// </summary>
        HardTrigger,

        /// <summary>
        /// 硬触发信号源。
        /// </summary>
        HardTriggerSource,

        /// <summary>
        /// 硬触发次数。
        /// </summary>
        HardImageNum,

        /// <summary>
        /// 硬触发模式。
        /// </summary>
        HardTriggerActivation,

        /// <summary>
        /// 硬触发延时。
        /// </summary>
        HardTriggerDelay,

        /// <summary>
        /// 是否连续抓图。
        /// </summary>
        Continuous,

        /// <summary>
        /// 采集图片格式。
        /// </summary>
        PixelFormats,

        /// <summary>
        /// 相机序列号列表。
        /// </summary>
        SnList,

        /// <summary>
        /// 是否上升沿触发。
        /// </summary>
        IsRisingEdge,

        /// <summary>
        /// 当前相机选用的格式。
        /// </summary>
        CurrentFormat,

        /// <summary>
        /// 当前相机SN。
        /// </summary>
        CurrentSN,

        /// <summary>
        /// 取图时间间隔。
        /// </summary>
        GrabberInterval,

        /// <summary>
        /// 启动裁剪。
        /// </summary>
        UserEnableCrop,

        /// <summary>
        /// 裁剪x。
        /// </summary>
        CropX,

        /// <summary>
        /// 裁剪y。
        /// </summary>
        CropY,

        /// <summary>
        /// 裁剪width。
        /// </summary>
        CropWidth,

        /// <summary>
        /// 裁剪Height。
        /// </summary>
        CropHeight,

        /// <summary>
        /// 线触发防抖时间。
        /// </summary>
        LineDebouncerTime,

        /// <summary>
        /// 调光AOI宽度。
        /// </summary>
        AutoAOIWidth,

        /// <summary>
        /// 调光AOI高度。
        /// </summary>
        AutoAOIHeight,

        /// <summary>
        /// 调光AOI xOffset。
        /// </summary>
        AutoAOIOffsetX,

        /// <summary>
        /// 调光AOI yOffset。
        /// </summary>
        AutoAOIOffsetY,

        /// <summary>
        /// 采集脉冲启动。
        /// </summary>
        IsAcquisitionStart,

        /// <summary>
        /// 行脉冲启动。
        /// </summary>
        IsLineStart,

        /// <summary>
        /// 频闪曝光。
        /// </summary>
        IsStroboscopicPhoto,

        /// <summary>
        /// 自动曝光类型。
        /// </summary>
        AutoExposureType,

        /// <summary>
        /// 采集帧率。
        /// </summary>
        AcquisitionFrequency,

        /// <summary>
        /// 重连次数。
        /// </summary>
        ReConnecTimes,

        /// <summary>
        /// 重连间隔。
        /// </summary>
        ReConnectInterval,

        /// <summary>
        /// The values from here on are implicit and follow ReConnectInterval. Inserting a member
        /// before them shifts every later camera id.
        /// </summary>
        StroboscopicOutputLine,

        /// <summary>
        /// Implicit value, so it depends on the order of the members above it.
        /// </summary>
        TriggerSelector,

        /// <summary>
        /// Implicit value. Keep the member order stable if these ids are stored anywhere.
        /// </summary>
        TriggerMode,

        /// <summary>
        /// Implicit value that follows TriggerMode.
        /// </summary>
        TriggerSource,

        /// <summary>
        /// Implicit value. A and B form the encoder input pair.
        /// </summary>
        EncoderInputA,

        /// <summary>
        /// Implicit value that follows EncoderInputA.
        /// </summary>
        EncoderInputB,

        /// <summary>
        /// Implicit value that follows the encoder inputs.
        /// </summary>
        EncoderSourceActivation,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        FrameCount,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        LineSelector,

        /// <summary>
        /// Implicit camera-range value, kept separate from LineDebouncerTime.
        /// </summary>
        LineDebouncingPeriod,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        ImageTimeout,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        Transform,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        PreampGain,

        /// <summary>
        /// Implicit camera-range value, kept separate from HardTriggerActivation.
        /// </summary>
        TriggerActivation,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        Resolution,

        /// <summary>
        /// Implicit camera-range value.
        /// </summary>
        Brightness,

        /// <summary>
        /// Implicit value, kept separate from WhiteBalance.
        /// </summary>
        AutoWhiteBanlance,

        /// <summary>
        /// Implicit value. R, G and B follow in sequence.
        /// </summary>
        WhiteBalanceRatioR,

        /// <summary>
        /// Implicit value that follows WhiteBalanceRatioR.
        /// </summary>
        WhiteBalanceRatioG,

        /// <summary>
        /// This is the last implicit camera id. The camera range has room up to 1999.
        /// </summary>
        WhiteBalanceRatioB,

        /// <summary>
        /// 所有相机信息（只读）。
        /// </summary>
        AllCameraInfo,

        /// <summary>
        /// 是否使用帧触发（FrameStart）。
        /// </summary>
        UseFrameStart,

        /// <summary>
        /// 取硬触发缓存的图像。
        /// </summary>
        SnapData,

        /// <summary>
        /// 取像。
        /// </summary>
        Snap,

        /// <summary>
        /// 加载。
        /// </summary>
        Load,

        /// <summary>
        /// 相机的附加信息，以字符串形式返回（只读）。
        /// </summary>
        CamInfo,

        /// <summary>
        /// IKap camera scan type, as CameraScanTypeEnum (read only).
        /// </summary>
        IKapCameraScanType,

        /// <summary>
        /// Trigger sources an IKap area-scan camera offers (read only).
        /// </summary>
        IKapAreaScanTriggerSourceList,

        /// <summary>
        /// Trigger delay written straight to the camera, beside TriggerActivation.
        /// </summary>
        TriggerDelay,

        /// <summary>
        /// Bayer demosaic algorithm of a TalvoDor camera, as TalvoDorEnum.DemosaicEnum.
        /// </summary>
        DemosaicEnum,

        #endregion

        #region 通讯

        /// <summary>
        /// 启动通讯。
        /// </summary>
        TcpStart = 2001,

        /// <summary>
        /// 决定TCP客户端模式。
        /// </summary>
        IsTcpClient,

        /// <summary>
        /// 远程 IP。
        /// </summary>
        TcpIp,

        /// <summary>
        /// 远程端口。
        /// </summary>
        TcpPort,

        /// <summary>
        /// 决定客户端端口
        /// </summary>
        TcpEnLocal,

        /// <summary>
        /// 启动客户端模式后，客户端绑定的IP。
        /// </summary>
        TcpLocalIP,

        /// <summary>
        /// 启动客户端模式后，客户端绑定的端口。
        /// </summary>
        TcpLocalPort,

        /// <summary>
        /// 客户端列表。
        /// </summary>
        TcpClients,

        /// <summary>
        /// IP列表。
        /// </summary>
        IPList,

        /// <summary>
        /// 接收的数据按多行处理。
        /// </summary>
        MultiLinesData,

        /// <summary>
        /// 回车作为数据分隔符。
        /// </summary>
        EnterToSeparator,

        /// <summary>
        /// 最近一次收到的字节流数据。
        /// </summary>
        LastData,

        /// <summary>
        /// 打开状态。
        /// </summary>
        OpenState,

        /// <summary>
        /// IO状态。
        /// </summary>
        IOStatus,

        /// <summary>
        /// Serial port ids are set explicitly at 2200 so the TCP ids above can grow without
        /// colliding with them.
        /// </summary>
        SerialPortStart = 2200,

        /// <summary>
        /// Implicit value, 2201.
        /// </summary>
        SerialPortName,

        /// <summary>
        /// Implicit value, 2202.
        /// </summary>
        SerialBaudRate,

        /// <summary>
        /// Implicit value, 2203.
        /// </summary>
        SerialParity,

        /// <summary>
        /// Implicit value, 2204.
        /// </summary>
        SerialStopBits,

        /// <summary>
        /// Implicit value, 2205.
        /// </summary>
        SerialDataBits,

        /// <summary>
        /// Implicit value, 2206. This id carries the combined serial settings.
        /// </summary>
        SerialSetting,

        /// <summary>
        /// 串口DTR信号。
        /// </summary>
        SerialDTR,

        #endregion

        #region PLC

        /// <summary>
        /// 启动PLC。
        /// </summary>
        PLCStart = 4001,

        /// <summary>
        /// PLC型号。
        /// </summary>
        PLCModel,

        /// <summary>
        /// 扫描周期。
        /// </summary>
        PLCScan,

        /// <summary>
        /// 插槽号。
        /// </summary>
        PLCSlot,

        /// <summary>
        /// PLC.编码器。
        /// </summary>
        PLCEncoder,

        /// <summary>
        /// 多连接。
        /// </summary>
        PLCMultiConnections,

        /// <summary>
        /// 通讯类型。
        /// </summary>
        PLCCommunicationType,

        /// <summary>
        /// 数据格式。
        /// </summary>
        PLCDataFormat,

        /// <summary>
        /// 是否为字符串分开。
        /// </summary>
        PLCIsStringSeversal,

        /// <summary>
        /// 服务端uri.
        /// </summary>
        OpcServerUri = 4200,

        /// <summary>
        /// 身份验证模式。
        /// </summary>
        OpcIdentityMode,

        /// <summary>
        /// 用户名。
        /// </summary>
        OpcUserName,

        /// <summary>
        /// 密码。
        /// </summary>
        OpcUserPassword,

        /// <summary>
        /// 证书文件路径。
        /// </summary>
        OpcCertificateFilePath,

        /// <summary>
        /// 证书密码。
        /// </summary>
        OpcCertificatePassword,

        /// <summary>
        /// 扫描频率。
        /// </summary>
        OpcScanInterval,

        /// <summary>
        /// 是否缓存读取的值。
        /// </summary>
        OpcIsCacheRead,
        #endregion

        #region 光源

        /// <summary>
        /// 启动光源。
        /// </summary>
        LightStart = 5001,

        /// <summary>
        /// 光源型号。
        /// </summary>
        LightModel,

        /// <summary>
        /// 光源通讯协议。
        /// </summary>
        LightCommunicationProtocol,

        /// <summary>
        /// 光源控制模式。
        /// </summary>
        LightSpMode,

        /// <summary>
        /// 通道亮度设置值
        /// </summary>
        LightChannelSetIntensity,

        /// <summary>
        /// 多通道亮度设置值.
        /// </summary>
        LightChannelMultiSetIntensity,

        /// <summary>
        /// 光源同步。
        /// </summary>
        LightSync,
        #endregion

        #region IO卡

        /// <summary>
        /// 开启IO卡。
        /// </summary>
        IOCardStart = 3001,

        /// <summary>
        /// IO卡型号。
        /// </summary>
        IOCardModel,

        /// <summary>
        /// IO卡板卡号。
        /// </summary>
        IOCardNo,

        /// <summary>
        /// IO卡的通讯协议。
        /// </summary>
        IOCardProtocol,

        /// <summary>
        /// Advantech IO card ids are implicit and follow IOCardProtocol (3004), starting at 3005.
        /// </summary>
        AdvantechIOCardModuleIndexEnum,

        /// <summary>
        /// Implicit value that follows AdvantechIOCardModuleIndexEnum.
        /// </summary>
        AdvantechIOCardIsInputReverse,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardIsOutputReverse,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardIsUseProfile,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardProfile,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardDeviceDescription,

        /// <summary>
        /// Implicit value, kept separate from AdvantechIOCardModuleIndexEnum.
        /// </summary>
        AdvantechIOCardModuleIndex,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardInputMode,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardOutputMode,

        /// <summary>
        /// Implicit value. This is the list form of the device description.
        /// </summary>
        AdvantechIOCardDeviceDescriptionList,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardInputModeList,

        /// <summary>
        /// Implicit value in the Advantech block.
        /// </summary>
        AdvantechIOCardOutputModeList,

        /// <summary>
        /// This is the last Advantech id. The Renvator block follows directly after it.
        /// </summary>
        AdvantechIOCardDeviceNodeList,

        /// <summary>
        /// The Renvator block repeats the Advantech layout. Its values keep counting on from the
        /// Advantech ids.
        /// </summary>
        SybeLorIOCardModuleIndexEnum,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardIsInputReverse,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardIsOutputReverse,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardIsUseProfile,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardProfile,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardDeviceDescription,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardModuleIndex,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardInputMode,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardOutputMode,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardDeviceDescriptionList,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardInputModeList,

        /// <summary>
        /// Implicit value in the Renvator block.
        /// </summary>
        SybeLorIOCardOutputModeList,

        /// <summary>
        /// This is the last Renvator id.
        /// </summary>
        SybeLorIOCardDeviceNodeList,

        /// <summary>
        /// The MivoLia block has the same layout as the Renvator block and continues the numbering.
        /// </summary>
        MivoLiaIOCardModuleIndexEnum,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardIsInputReverse,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardIsOutputReverse,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardIsUseProfile,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardProfile,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardDeviceDescription,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardModuleIndex,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardInputMode,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardOutputMode,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardDeviceDescriptionList,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardInputModeList,

        /// <summary>
        /// Implicit value in the MivoLia block.
        /// </summary>
        MivoLiaIOCardOutputModeList,

        /// <summary>
        /// This is the last MivoLia id.
        /// </summary>
        MivoLiaIOCardDeviceNodeList,

        /// <summary>
        /// The LeadShine block has no IsUseProfile or Profile entries, so it is two members shorter
        /// than the other IO card blocks.
        /// </summary>
        LeadShineIOCardModuleIndexEnum,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardIsInputReverse,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardIsOutputReverse,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardDeviceDescription,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardModuleIndex,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardInputMode,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardOutputMode,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardDeviceDescriptionList,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardInputModeList,

        /// <summary>
        /// Implicit value in the LeadShine block.
        /// </summary>
        LeadShineIOCardOutputModeList,

        /// <summary>
        /// This is the last IO card id. The IO range has room up to 3999.
        /// </summary>
        LeadShineIOCardDeviceNodeList,

        #endregion

        #region 3D

        /// <summary>
        /// 开启3D相机。
        /// </summary>
        Camera3DStart = 6001,

        /// <summary>
        /// 3D相机数据。
        /// </summary>
        Camera3DZMapData,

        /// <summary>
        /// 3D相机数据宽度。
        /// </summary>
        Camera3DDataWidth,

        /// <summary>
        /// 3D相机数据高度。
        /// </summary>
        Camera3DDataHeight,

        /// <summary>
        /// 3D相机一批多少个点。
        /// </summary>
        Camera3DBatchPoint,

        /// <summary>
        /// 3D相机启动模式。
        /// </summary>
        Camera3DTriggerMode,

        /// <summary>
        /// 3D相机启动输入IO。
        /// </summary>
        Camera3DIOTrigger,

        /// <summary>
        /// 3D相机曝光值，单位us。
        /// </summary>
        Camera3DExposure,

        /// <summary>
        /// 3D相机采样周期。
        /// </summary>
        Camera3DSamplingCycle,

        /// <summary>
        /// 3D相机程序编号。
        /// </summary>
        Camera3DProgramNo,

        /// <summary>
        /// 3D相机是否获取一批数据。
        /// </summary>
        Camera3DIsBatchProcess,

        /// <summary>
        /// 3D相机数据类型。
        /// </summary>
        Camera3DImageType,

        /// <summary>
        /// 深视智能3D触发模式。
        /// </summary>
        CameraSszn3DTriggerMode,

        /// <summary>
        /// 深视智能3D相机曝光。
        /// </summary>
        CameraSszn3DExposure,

        /// <summary>
        /// 3D相机支持的采集模式。
        /// </summary>
        Camera3DSupportTriggerModes,

        /// <summary>
        /// LMI相机触发源。
        /// </summary>
        CameraLmi3DTriggerSource,

        /// <summary>
        /// 基恩士相机触发模式
        /// </summary>
        CameraKeyence3DTriggerMode,

        /// <summary>
        /// 基恩士相机高速端口号
        /// </summary>
        CameraKeyence3DHighSpeedPort,

        /// <summary>
        /// 3D相机曝光时间列表。
        /// </summary>
        Camera3DExposureList,

        /// <summary>
        /// 3D相机采样频率列表。
        /// </summary>
        Camera3DSamplingCycleList,

        /// <summary>
        /// 3D相机设备Id。
        /// </summary>
        Camera3DDeviceId,

        /// <summary>
        /// 3D海康相机触发模式。
        /// </summary>
        CameraDorderix3DTriggerMode,

        /// <summary>
        /// 3D海康相机光敏感度.
        /// </summary>
        CameraDorderix3DPhotosenSitivity,

        /// <summary>
        /// 海康相机轮廓帧率.
        /// </summary>
        CameraDorderix3DAcquisitionFrameRateEnable,

        /// <summary>
        /// 美谱峰外触发源.
        /// </summary>
        Camera3DObvoToTriggerSource,

        /// <summary>
        /// 美谱峰曝光模式.
        /// </summary>
        Camera3DObvoToExposureMode,

        /// <summary>
        /// 3D 曝光数量.
        /// </summary>
        Camera3DExposureNumber,

        /// <summary>
        /// 2D  曝光值.
        /// </summary>
        Camera3DExposure2D,

        /// <summary>
        /// 3D 激光器1 曝光值.
        /// </summary>
        Camera3DExposure3D1,

        /// <summary>
        /// 3D 激光器2 曝光值。
        /// </summary>
        Camera3DExposure3D2,

        /// <summary>
        /// 3D 激光器3 曝光值。
        /// </summary>
        Camera3DExposure3D3,
        /// <summary>
        /// 3D相机ip地址。
        /// </summary>
        Camera3DIP,

        /// <summary>
        /// 3D相机曝光时间(枚举类)
        /// </summary>
        Camera3DExposureEnum,

        /// <summary>
        /// 3D相机端口号。
        /// </summary>
        Camera3DPort,

        /// <summary>
        /// 3D相机采集模式。
        /// </summary>
        Camera3DCaptureMode,

        /// <summary>
        /// 3D相机激光器颜色。(分色拆色)
        /// </summary>
        Camera3DLaserColor,

        /// <summary>
        /// 2D增益
        /// </summary>
        Camera3DGain2D,

        /// <summary>
        /// 2D Gamma矫正
        /// </summary>
        Camera3DGamma2D,

        /// <summary>
        /// 2D激光器开关
        /// </summary>
        Camera3DIsUseLaser2D,

        /// <summary>
        /// 3D激光器1增益
        /// </summary>
        Camera3DGain3D3D1,

        /// <summary>
        /// 3D激光器2增益
        /// </summary>
        Camera3DGain3D3D2,

        /// <summary>
        /// 3D激光器3增益
        /// </summary>
        Camera3DGain3D3,

        /// <summary>
        /// 曲线(整体,最大,最小)
        /// </summary>
        Camera3DProfile,

        /// <summary>
        /// 图像降噪半径
        /// </summary>
        Camera3DNoiseRadius,

        /// <summary>
        /// 降噪点数
        /// </summary>
        Camera3DDenoisePixel,

        /// <summary>
        /// 降噪均值(像素点)
        /// </summary>
        Camera3DDenoiseAverage,

        /// <summary>
        /// 降噪方差
        /// </summary>
        Camera3DDenoiseVariance,

        /// <summary>
        /// 平滑参数
        /// </summary>
        Camera3DSmoothParam,

        /// <summary>
        /// Z轴最大高度值
        /// </summary>
        Camera3DMaxHeight,

        /// <summary>
        /// Z轴最小高度值
        /// </summary>
        Camera3DMinHeight,

        /// <summary>
        /// 最小二值化参考灰度值
        /// </summary>
        Camera3DMinGrayThre,

        /// <summary>
        /// 最大二值化参考灰度值
        /// </summary>
        Camera3DMaxGrayThre,

        /// <summary>
        /// 已发现的三维相机列表（只读）。
        /// </summary>
        Camera3D_Cameras,
        #endregion

        #region 自定义参数域

        /// <summary>
        /// User custom parameters are numbered 70001 to 70050 in sequence.
        /// </summary>
        UserCustomParam1 = 70001,

        /// <summary>
        /// 70002.
        /// </summary>
        UserCustomParam2,

        /// <summary>
        /// 70003.
        /// </summary>
        UserCustomParam3,

        /// <summary>
        /// 70004.
        /// </summary>
        UserCustomParam4,

        /// <summary>
        /// 70005.
        /// </summary>
        UserCustomParam5,

        /// <summary>
        /// 70006.
        /// </summary>
        UserCustomParam6,

        /// <summary>
        /// 70007.
        /// </summary>
        UserCustomParam7,

        /// <summary>
        /// 70008.
        /// </summary>
        UserCustomParam8,

        /// <summary>
        /// 70009.
        /// </summary>
        UserCustomParam9,

        /// <summary>
        /// 70010.
        /// </summary>
        UserCustomParam10,

        /// <summary>
        /// 70011.
        /// </summary>
        UserCustomParam11,

        /// <summary>
        /// 70012.
        /// </summary>
        UserCustomParam12,

        /// <summary>
        /// 70013.
        /// </summary>
        UserCustomParam13,

        /// <summary>
        /// 70014.
        /// </summary>
        UserCustomParam14,

        /// <summary>
        /// 70015.
        /// </summary>
        UserCustomParam15,

        /// <summary>
        /// 70016.
        /// </summary>
        UserCustomParam16,

        /// <summary>
        /// 70017.
        /// </summary>
        UserCustomParam17,

        /// <summary>
        /// 70018.
        /// </summary>
        UserCustomParam18,

        /// <summary>
        /// 70019.
        /// </summary>
        UserCustomParam19,

        /// <summary>
        /// 70020.
        /// </summary>
        UserCustomParam20,

        /// <summary>
        /// 70021.
        /// </summary>
        UserCustomParam21,

        /// <summary>
        /// 70022.
        /// </summary>
        UserCustomParam22,

        /// <summary>
        /// 70023.
        /// </summary>
        UserCustomParam23,

        /// <summary>
        /// 70024.
        /// </summary>
        UserCustomParam24,

        /// <summary>
        /// 70025.
        /// </summary>
        UserCustomParam25,

        /// <summary>
        /// 70026.
        /// </summary>
        UserCustomParam26,

        /// <summary>
        /// 70027.
        /// </summary>
        UserCustomParam27,

        /// <summary>
        /// 70028.
        /// </summary>
        UserCustomParam28,

        /// <summary>
        /// 70029.
        /// </summary>
        UserCustomParam29,

        /// <summary>
        /// 70030.
        /// </summary>
        UserCustomParam30,

        /// <summary>
        /// 70031.
        /// </summary>
        UserCustomParam31,

        /// <summary>
        /// 70032.
        /// </summary>
        UserCustomParam32,

        /// <summary>
        /// 70033.
        /// </summary>
        UserCustomParam33,

        /// <summary>
        /// 70034.
        /// </summary>
        UserCustomParam34,

        /// <summary>
        /// 70035.
        /// </summary>
        UserCustomParam35,

        /// <summary>
        /// 70036.
        /// </summary>
        UserCustomParam36,

        /// <summary>
        /// 70037.
        /// </summary>
        UserCustomParam37,

        /// <summary>
        /// 70038.
        /// </summary>
        UserCustomParam38,

        /// <summary>
        /// 70039.
        /// </summary>
        UserCustomParam39,

        /// <summary>
        /// 70040.
        /// </summary>
        UserCustomParam40,

        /// <summary>
        /// 70041.
        /// </summary>
        UserCustomParam41,

        /// <summary>
        /// 70042.
        /// </summary>
        UserCustomParam42,

        /// <summary>
        /// 70043.
        /// </summary>
        UserCustomParam43,

        /// <summary>
        /// 70044.
        /// </summary>
        UserCustomParam44,

        /// <summary>
        /// 70045.
        /// </summary>
        UserCustomParam45,

        /// <summary>
        /// 70046.
        /// </summary>
        UserCustomParam46,

        /// <summary>
        /// 70047.
        /// </summary>
        UserCustomParam47,

        /// <summary>
        /// 70048.
        /// </summary>
        UserCustomParam48,

        /// <summary>
        /// 70049.
        /// </summary>
        UserCustomParam49,

        /// <summary>
        /// 70050 is the last user slot. Any new member would need a value past this.
        /// </summary>
        UserCustomParam50,

        #endregion
    }
}
