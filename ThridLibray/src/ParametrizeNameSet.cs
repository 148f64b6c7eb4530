namespace ThridLibray
{
    /// <summary>
    /// 用来创建特征参数时需要的Name参数
    /// </summary>
    public class ParametrizeNameSet
    {
        #region Common
		/// <summary>
		/// 采集帧数
		/// 默认值：0
		/// 当AcquisitionMode为MultiFrame时有效
		/// </summary>
		public static IIntegerName AcquisitionFrameCount
		{
			// Every predefined name passes custom = false, so ParameterCollection first looks for
			// a private property with exactly this string as its name and only falls back to the
			// SDK gateway if none exists. Renaming either side silently switches the lookup to the
			// gateway path. Each get returns a new instance.
			get { return new IntegerName("AcquisitionFrameCount", false); }
		}
		/// <summary>
		/// 采集帧率绝对值
		/// 默认值：15
		/// 该值通过设置增益，曝光等影响，并且，当启动了特性开关（不默认启用）
		/// AcquisitionFrameRateEnable时，功能生效，
		/// </summary>
		public static IFloatName AcquisitionFrameRate
		{
			// Setting this value only has an effect while AcquisitionFrameRateEnable is true.
			get { return new FloatName("AcquisitionFrameRate", false); }
		}
		/// <summary>
		/// 采集帧率特性开关
		/// 默认值：False
		/// </summary>
		public static IBooleanName AcquisitionFrameRateEnable
		{
			get { return new BooleanName("AcquisitionFrameRateEnable", false); }
		}
		/// <summary>
		/// 采集模式
		/// 默认值：Continuous
		/// Continuous ： 连续采集，持续采集直到人为停止
		/// SingleFrame ： 只采集一帧，然后停止
		/// MultiFrame ： 开启多帧采集，采集完指定数目的帧后停止(帧数由特性AcquisitionFrameCount决定）
		/// </summary>
		public static IEnumName AcquisitionMode
		{
			// The accepted value strings are listed in AcquisitionModeEnum.
			get { return new EnumName("AcquisitionMode", false); }
		}
		/// <summary>
		/// 自动曝光模式
		/// 默认值：Off
		/// Off : 自动曝光关闭
		/// Once ： 采用一次自动曝光模式(仅在开启之后生效一次，需要再次调整需再开启）
		/// Continuous ： 连续自动曝光模式。
		/// </summary>
		public static IEnumName ExposureAuto
		{
			get { return new EnumName("ExposureAuto", false); }
		}
		/// <summary>
		/// 曝光模式
		/// 默认值：Timed
		/// Timed ： 设定曝光时间
		/// TriggerWidth ： 触发控制
		/// </summary>
		public static IEnumName ExposureMode
		{
			get { return new EnumName("ExposureMode", false); }
		}
		/// <summary>
		/// 曝光时间，单位微秒
		/// 默认值：15000
		/// 注意：不同机型与分辨率具有不同的范畴，甚至可能不获取
		/// </summary>
		public static IFloatName ExposureTime
		{
			get { return new FloatName("ExposureTime", false); }
		}
		/// <summary>
		/// 触发沿属性
		/// 默认值：RisingEdge
		/// RisingEdge ： 触发同步脉冲的上升沿
		/// FallingEdge ： 触发同步脉冲的下降沿
		/// </summary>
		public static IEnumName TriggerActivation
		{
			get { return new EnumName("TriggerActivation", false); }
		}
		/// <summary>
		/// 触发延时
		/// 默认值：0
		/// </summary>
		public static IFloatName TriggerDelay
		{
			get { return new FloatName("TriggerDelay", false); }
		}
        /// <summary>
        /// 触发模式开关
        /// 默认值：Off
        /// </summary>
        public static IEnumName TriggerMode
        {
            // The accepted value strings are listed in TriggerModeEnum.
            get { return new EnumName("TriggerMode", false); }
        }
        /// <summary>
        /// 选择哪一个具体的曝光控制
        /// 默认值：FrameStart
        /// FrameStart ： 开始曝光一帧
        /// AcquisitionStart ： 采集开始
        /// </summary>
        public static IEnumName TriggerSelector
        {
            // The accepted value strings are listed in TriggerSelectorEnum.
            get { return new EnumName("TriggerSelector", false); }
        }
        /// <summary>
        /// 触发源
        /// 默认值：Line1
        /// Line1 ： Line1
        /// Line2 ： Line2
        /// Line3 ： Line3
        /// Line4 ： Line4
        /// Line5 ： Line5
        /// Line6 ： Line6
        /// Software ： 软件触发
        /// </summary>
        public static IEnumName TriggerSource
        {
            // The accepted value strings are listed in TriggerSourceEnum.
            get { return new EnumName("TriggerSource", false); }
        }
        /// <summary>
        /// 软件触发命令
        /// </summary>
        public static ICommandName TriggerSoftware
        {
            // This is a command node: it is executed rather than read or written.
            get { return new CommandName("TriggerSoftware", false); }
        }

        /// <summary>
        /// 黑电平通道选择
        /// 默认值:All
        /// 注意：当配置为All之外的通道时，BlackLevel将无意义
        /// All ： 全通道
        /// Red ： 红色通道
        /// Green ： 绿色通道
        /// Blue ： 蓝色通道
        /// </summary>
        public static IEnumName BlackLevelSelector
        {
            // The selector chooses which channel the following BlackLevel reads and writes refer
            // to, so set it first.
            get { return new EnumName("BlackLevelSelector", false); }
        }
        /// <summary>
        /// 是否开启自动黑平衡功能
        /// 默认值：Off
        /// Off ： 关闭
        /// Once ： 单次执行，当值再次被关闭时
        /// Continuous ： 开启连续黑平衡功能
        /// </summary>
        public static IEnumName BlackLevelAuto
        {
            get { return new EnumName("BlackLevelAuto", false); }
        }
        /// <summary>
        /// 黑平衡强度
        /// 默认值：25
        /// </summary>
        public static IIntegerName BlackLevel
        {
            get { return new IntegerName("BlackLevel", false); }
        }

        /// <summary>
        /// Like the other names here, this string must match a private property in
        /// ParameterCollection, which maps it to the analog control module.
        /// </summary>
        public static IEnumName GainAuto
        {
            get { return new EnumName("GainAuto", false); }
        }
        /// <summary>
        /// 数字增益
        /// 默认值：1
        /// </summary>
        public static IFloatName GainRaw
        {
            get { return new FloatName("GainRaw", false); }
        }
        /// <summary>
        /// 伽玛值
        /// 不推荐使用，但可用不支持DirectX的机型，
        /// 默认值：1.0
        /// </summary>
        public static IFloatName Gamma
        {
            get { return new FloatName("Gamma", false); }
        }
        /// <summary>
        /// RGB通道选择（需要配置在BalanceWhiteAuto为Off时才能生效）
        /// 默认值：Red
        /// Red ： 红色通道
        /// Green ： 绿色通道
        /// Blue ： 蓝色通道
        /// </summary>
        public static IEnumName BalanceRatioSelector
        {
            // Set the selector before reading or writing BalanceRatio, because that value applies
            // to the currently selected channel.
            get { return new EnumName("BalanceRatioSelector", false); }
        }
        /// <summary>
        /// 自动白平衡开关
        /// 默认值：Off
        /// Off ： 关闭
        /// Once ： 单次白平衡，下次若需启用需重新开启后生效
        /// Continuous ： 连续白平衡
        /// </summary>
        public static IEnumName BalanceWhiteAuto
        {
            get { return new EnumName("BalanceWhiteAuto", false); }
        }
        /// <summary>
        /// 当选定了颜色通道时，可配置对应的白平衡系数
        /// </summary>
        public static IFloatName BalanceRatio
        {
            // The value refers to whichever channel BalanceRatioSelector currently holds, so the
            // order of the two calls matters.
            get { return new FloatName("BalanceRatio", false); }
        }

        /// <summary>
        /// 用户自定义的设备名称
        /// </summary>
        public static IStringName DeviceUserID
        {
            get { return new StringName("DeviceUserID", false); }
        }
        /// <summary>
        /// 设备序列号
        /// </summary>
        public static IStringName DeviceSerialNumber
        {
            get { return new StringName("DeviceSerialNumber", false); }
        }

        /// <summary>
        /// 图像高度像素
        /// </summary>
        public static IIntegerName ImageHeight
        {
            get { return new IntegerName("ImageHeight", false); }
        }
        /// <summary>
        /// 图像宽度像素
        /// </summary>
        public static IIntegerName ImageWidth
        {
            get { return new IntegerName("ImageWidth", false); }
        }
        /// <summary>
        /// 图像相对于芯片的框选水平起止坐标
        /// 默认值：0
        /// </summary>
        public static IIntegerName ImageOffsetX
        {
            get { return new IntegerName("ImageOffsetX", false); }
        }
        /// <summary>
        /// 图像相对于芯片的框选垂直起止坐标
        /// 默认值：0
        /// </summary>
        public static IIntegerName ImageOffsetY
        {
            get { return new IntegerName("ImageOffsetY", false); }
        }
        /// <summary>
        /// 图像存储的格式,具体格式由相机型号所定，软件可能会在不同格式下进行转换
        /// 默认值：BayerRG8
        /// </summary>
        public static IEnumName ImagePixelFormat
        {
            get { return new EnumName("ImagePixelFormat", false); }
        }
        /// <summary>
        /// 是否启用图像横向镜像
        /// 默认值：False
        /// </summary>
        public static IBooleanName ImageReverseX
        {
            get { return new BooleanName("ImageReverseX", false); }
        }
        /// <summary>
        /// 是否启用图像纵向镜像
        /// 默认值：False
        /// </summary>
        public static IBooleanName ImageReverseY
        {
            get { return new BooleanName("ImageReverseY", false); }
        }

        /// <summary>
        /// 亮度系数
        /// 默认值:128
        /// </summary>
        public static IIntegerName Brightness
        {
            get { return new IntegerName("Brightness", false); }
        }
        /// <summary>
        /// 锐度系数
        /// 默认值：64
        /// </summary>
        public static IIntegerName Sharpness
        {
            get { return new IntegerName("Sharpness", false); }
        }
        /// <summary>
        /// 自动锐度开关
        /// </summary>
        public static IBooleanName SharpnessAuto
        {
            get { return new BooleanName("SharpnessAuto", false); }
        }
        /// <summary>
        /// 自动锐度开关(兼容性接口)
        /// 默认值：Off
        /// Off ： 关闭自动锐化
        /// Once ： 开启一次，下次若需启用需重新开启
        /// Continuous ： 持续开启自动锐化
        /// </summary>
        public static IEnumName SharpnessEnable
        {
            get { return new EnumName("SharpnessEnable", false); }
        }
        /// <summary>
        /// 对比度系数
        /// 默认值：64
        /// </summary>
        public static IIntegerName Contrast
        {
            get { return new IntegerName("Contrast", false); }
        }
        /// <summary>
        /// 色度系数
        /// 默认值：128
        /// </summary>
        public static IIntegerName Hue
        {
            get { return new IntegerName("Hue", false); }
        }
        /// <summary>
        /// 饱和度系数
        /// 默认值：128
        /// </summary>
        public static IIntegerName Saturation
        {
            get { return new IntegerName("Saturation", false); }
        }
        /// <summary>
        /// 数字正负像机，用于微秒级调节垂直同步脉冲
        /// 值范围正负20
        /// </summary>
        public static IIntegerName Digitalshift
        {
            get { return new IntegerName("Digitalshift", false); }
        }

        /// <summary>
        /// 流通道数据包大小，单位Byte，范围：1500 - 16000 
        /// </summary>
        public static IIntegerName GevSCPD
        {
            get { return new IntegerName("GevSCPD", false); }
        }
        /// <summary>
        /// 是否启用了DHCP方式的IP
        /// </summary>
        public static IBooleanName GevCurrentIPConfigurationDHCP
        {
            get { return new BooleanName("GevCurrentIPConfigurationDHCP", false); }
        }
        /// <summary>
        /// 是否启用了永久固定的IP
        /// </summary>
        public static IBooleanName GevCurrentIPConfigurationPersistentIP
        {
            get { return new BooleanName("GevCurrentIPConfigurationPersistentIP", false); }
        }
        /// <summary>
        /// 永久固定的IP
        /// <remarks>被修改就变成了永久IP，包括固定和DHCP</remarks>
        /// </summary>
        public static IStringName GevPersistentIPAddress
        {
            // Writing this changes the camera's stored network configuration, not only the current
            // session.
            get { return new StringName("GevPersistentIPAddress", false); }
        }
        /// <summary>
        /// 永久固定掩码
        /// </summary>
        public static IStringName GevPersistentSubnetMask
        {
            get { return new StringName("GevPersistentSubnetMask", false); }
        }
        /// <summary>
        /// 永久固定网关
        /// </summary>
        public static IStringName GevPersistentDefaultGateway
        {
            get { return new StringName("GevPersistentDefaultGateway", false); }
        }
        /// <summary>
        /// GigE握手心跳关闭，从而一直维持连接，不掉线
        /// </summary>
        public static IBooleanName GevGVCPHeartbeatDisable
        {
            get { return new BooleanName("GevGVCPHeartbeatDisable", false); }
        }
        /// <summary>
        /// 开始采集命令，需要DeviceStart,但同时采集需要StartGrabbing
        /// </summary>
        internal static ICommandName AcquisitionStart
        {
            // Internal, so library users cannot reach it through this set. Code inside the library
            // can, and it resolves to the private AcquisitionStart property in
            // ParameterCollection.
            get { return new CommandName("AcquisitionStart", false); }
        }
        /// <summary>
        /// 停止采集命令
        /// </summary>
        internal static ICommandName AcquisitionStop
        {
            // Internal for the same reason as AcquisitionStart.
            get { return new CommandName("AcquisitionStop", false); }
        }

        /// <summary>
        /// 降噪强度
        /// 默认值: Off
        /// Off ： 关闭降噪
        /// Normal ： 开启正常的一档降噪强度
        /// Advanced ： 开启更强的二档降噪强度
        /// </summary>
        public static IEnumName DenoisingMode
        {
            get { return new EnumName("DenoisingMode", false); }
        }
        /// <summary>
        /// 降噪系数
        /// 默认值：16
        /// </summary>
        public static IIntegerName Denoising
        {
            get { return new IntegerName("Denoising", false); }
        }
        /// <summary>
        /// 对比度增强强度
        /// 默认值：Off
        /// Off ： 关闭
        /// Normal ： 开启
        /// Advanced ： 开启更强的增强度
        /// </summary>
        public static IEnumName ContrastMode
        {
            get { return new EnumName("ContrastMode", false); }
        }
        /// <summary>
        /// 对比度阈系数
        /// 默认值：80
        /// </summary>
        public static IIntegerName ContrastThreshold
        {
            get { return new IntegerName("ContrastThreshold", false); }
        }

        /// <summary>
        /// 用来选择需要配置的IO口线
        /// 默认值：Line1
        /// Line1 ： 线1
        /// Line2 ： 线2
        /// Line3 ： 线3
        /// Line4 ： 线4
        /// Line5 ： 线5
        /// Line6 ： 线6
        /// User ： 用户配置的IO口线
        /// </summary>
        public static IEnumName IOLineSelector
        {
            // Other IOLine* settings apply to the line chosen here, so select the line before
            // configuring it.
            get { return new EnumName("IOLineSelector", false); }
        }
        /// <summary>
        /// 用户IO口线选择
        /// 默认值：Line1
        /// Line1 ： 线1
        /// Line2 ： 线2
        /// Line3 ： 线3
        /// Line4 ： 线4
        /// Line5 ： 线5
        /// Line6 ： 线6
        /// </summary>
        public static IEnumName IOUserOutputSelector
        {
            // IOUserOutputValue applies to the output chosen here.
            get { return new EnumName("IOUserOutputSelector", false); }
        }
        /// <summary>
        /// 用户自定义IO端的输出。
        /// 默认值：False
        /// </summary>
        public static IBooleanName IOUserOutputValue
        {
            get { return new BooleanName("IOUserOutputValue", false); }
        }
        /// <summary>
        /// 实际IO口线的状态，可读取
        /// True : High
        /// False: Low
        /// </summary>
        public static IBooleanName IOLineStatus
        {
            get { return new BooleanName("IOLineStatus", false); }
        }
        /// <summary>
        /// 所有包含用户在内的IO线的状态反相器,以litter-endian读取
        /// </summary>
        public static IIntegerName IOLineStatusAll
        {
            // This is a single integer that holds the state of several lines at once.
            get { return new IntegerName("IOLineStatusAll", false); }
        }
        /// <summary>
        /// 指定配置IO线的作用模式 
        /// 默认值:Input
        /// Input ： 输入
        /// </summary>
        public static IEnumName IOLineMode
        {
            get { return new EnumName("IOLineMode", false); }
        }
        /// <summary>
        /// 指定内共IO信号的触发或动作命令，视模式而定
        /// 默认值：Off
        /// Off：关闭
        /// UserOutput:模式为Output时指定用户自定义模式
        /// ExposureActive:输出曝光信号
        /// AcquisitionTriggerReady:输出触发准备信号
        /// </summary>
        public static IEnumName IOLineSource
        {
            get { return new EnumName("IOLineSource", false); }
        }
        /// <summary>
        /// IO反相器开关
        /// 默认值：False
        /// </summary>
        public static IBooleanName IOLineInverter
        {
            get { return new BooleanName("IOLineInverter", false); }
        }
        /// <summary>
        /// IO反抖周期，范围0 - 100000.000
        /// </summary>
        public static IFloatName IOLineDebouncerTimeAbs
        {
            get { return new FloatName("IOLineDebouncerTimeAbs", false); }
        }
        /// <summary>
        /// 实际的采集帧率（只读）,不同机型受设定影响可能不同
        /// 单位Hz
        /// </summary>
        public static IFloatName ResultingFrameRateAbs
        {
            get { return new FloatName("ResultingFrameRateAbs", false); }
        }
        /// <summary>
        /// 流通道数据分页大小，单位Byte，范围：1500 - 16000 
        /// </summary>
        public static IIntegerName GevSCPSPacketSize
        {
            // The lowercase first letter is deliberate: it matches the private property
            // gevSCPSPacketSize in ParameterCollection. Because reflection lookup is
            // case-sensitive, capitalising it would route the request to the gateway instead.
            get { return new IntegerName("gevSCPSPacketSize", false); }
        }
        /// <summary>
        /// 行帧率采集频率
        /// 单位Hz
        /// </summary>
        public static IFloatName AcquisitionLineRate
        {
            get { return new FloatName("AcquisitionLineRate", false); }
        }
        /// <summary>
        /// 行帧率采集频率开关
        /// </summary>
        public static IBooleanName AcquisitionLineRateEnable
        {
            get { return new BooleanName("AcquisitionLineRateEnable", false); }
        }


        /// <summary>
        /// I/O检测电平设置
        /// 默认值：Low
        /// Low ： 低电平
        /// Heigh ： 高电平
        /// Both ： 高电平和低电平
        /// </summary>
        public static IEnumName LineDetectionLevel
        {
            // Unlike most names in this set, this string has no space after the comma, but it
            // still passes custom = false.
            get { return new EnumName("LineDetectionLevel",false); }
        }
        /// <summary>
        /// I/O消抖时间,用来设置I/O信号忽略的宽度
        /// 0-10000000 us。
        /// 默认值：10</summary>
        public static IFloatName LineDebouncingPeriod
        {
            // Range 0 to 10000000 microseconds, per the comment above.
            get { return new FloatName("LineDebouncingPeriod", false); }
        }
        #endregion
    }
}
