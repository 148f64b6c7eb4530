using System;

namespace BraveTro
{
    public enum InterfaceType : int
    {
        NULL = 0x00,    // 无可显示的接口类型
        U2 = 0x01,    // USB 2.0
        U3 = 0x02,    // USB 3.0
    }

    public enum DumpContentType : int
    {
        Basic = 0x00,    // 基本
        Normal = 0x01,    // 常规
        Expert = 0x02,    // 专家
    }

    public enum WorkingModeType : int
    {
        Fast3D = 0x00,      // 3D Fast 快速扫描
        Standard3D = 0x01,      // 3D Std 标准扫描
        Precise3D = 0x02,      // 3D Precise 精细扫描
        SuperPrecise3D = 0x03,      // 3D Super Precise 超精扫描
        White2D = 0x04,      // 2D White 白图
        Black2D = 0x05,      // 2D Black 黑图
        Grid2D = 0x06,      // 2D Grid 网格图
        ExposurePrediction2D = 0x07,      // 2D 曝光图
        SuperFast3D = 0x08,      // 3D Super Fast 超级快速扫描
        FastPrecision3D = 0x09,      // 3D FastPrecision 快精扫描
        SuperDynamic3D = 0x0A,      // 3D SuperDynamic 超动态扫描
    }

    /// <summary>
    /// Values are not contiguous, 2 and 4 are skipped, so code must not treat these as array
    /// indexes or iterate a range.
    /// </summary>
    public enum DataOutModeType : int
    {
        FloatPointCloud = 0x00,    // 浮点,米,x,y,z,valid[x3],xT,yT,zT
        FixPointCloud = 0x01,    // 点云,mm,x,y,z,valid[x3],xT,yT,zT
        FixZMap = 0x03,    // 纯Z距离图,mm,Z
        FixZMapSimple = 0x05,      // 纯Z距离图,Simple mm,wibuTimeOut(byte),notValid(byte),Z
    }

    /// <summary>
    /// Shares its values with DataOutModeType and adds Image2D; keep the shared numbers equal so
    /// the two can be cast into each other.
    /// </summary>
    public enum DataFormatType : int
    {
        FloatPointCloud = 0x00,    // 浮点,米,x,y,z,valid[x3],xT,yT,zT
        FixPointCloud = 0x01,    // 点云,mm,x,y,z,valid[x3],xT,yT,zT
        FixZMap = 0x03,    // 纯Z距离图,mm,Z
        FixZMapSimple = 0x05,    // 纯Z距离图,Simple mm,wibuTimeOut(byte),notValid(byte),Z
        Image2D = 0x08,    // 2D 图
        Undefined = -1,    // no frame yet
    }

    public enum DeviceStateType : int
    {
        Disconnected = 0x00,    // 已断路或设备关闭
        UnderInit = 0x01,    // 初始化中
        StandBy = 0x02,    // 空闲,连接成功后的常态,表示等待或正在进行数据处理
        UnderExposure = 0x03,    // 曝光中,表示正在等待投影图
        UnderTransfer = 0x04,    // 传图中,表示正通过 USB 传图
    }


    public enum OutputPinModeType : int
    {
        UserControlled = 0x00,    // 由用户设置
        InitDone = 0x01,    // (内部)初始化完成
        UnderExposure = 0x02,    // (内部)正在曝光
        Busy = 0x03,    // (内部)正在曝光或数据处理
        TriggerExternalExposure = 0x04,    // 联动触发曝光(如激光投射器)
    }

    public enum ExpROIShapeType : int
    {
        Rect = 0x00,    // 矩形
        Circle = 0x01,    // 圆
    }

    public enum ExpROIPropertyType : int
    {
        Negative = 0x00,    // 纯负
        Positive = 0x01,    // 纯正
    }

    public enum AntiLampFlickerModeType : int
    {
        Off = 0x00,    // 关闭
        Hz50 = 0x01,    // 50Hz
        Hz60 = 0x02,    // 60Hz
    }

    public enum Auxiliary2DType : int
    {
        Gray = 0x00,    // 灰度
        W = 0x01,    // W 通道
        R = 0x02,    // R 通道
        G = 0x03,    // G 通道
        B = 0x04,    // B 通道
        RGB = 0x05,    // RGB 通道
    }

    public enum ValidMaskType : int
    {
        OK = 0x00,    // 正常
        OverExposure = 0x01,    // 过曝
        ReconFail = 0x02,    // 重建失败
        OverOfRange = 0x03,    // 超量程
        Overflow = 0x04,    // 数值溢出
        /// <summary>
        /// Marks the largest value the ZMap data can hold rather than a pixel state.
        /// </summary>
        MaximumVal = 0x05,    // ZMap 数据里的最大值便是此值
    }


    public enum TemperatureFeedBackStateType : int
    {
        InRange = 0x00,    // 温度在允许范围
        TooHigh = 0x01,    // 温度过高
        TooLow = 0x02,    // 温度过低,与预设值相差太大, warning 开启才会触发返回此错误
    }

    public enum SoftwarePostProcessType
    {
        RangeCheck=0,
        RemoveBurrs=1,
        Mend=2,
        Filtrate=3,
        Spi=4,
        SpiChannel3=5,
        PlaneCorrection=6,
        MendByFeature=7,
        SegmentMedianFilter=8,
        MendByRegion=9,
    }

    public struct SoftwarePostProcessSetting
    {
        public SoftwarePostProcessType Type;
        /// <summary>
        /// The meaning and count of Param entries depend on Type; the array is a reference, so
        /// copying the struct shares the same array.
        /// </summary>
        public float[] Param;
    };

    public enum LogMediaType
    {
        Off = 0,
        Console = 1,
        File = 2,
        CallBack = 3,
    }

    /// <summary>
    /// No explicit values, so Soft is 0, Auto 1 and Hard 2; inserting a member renumbers those
    /// after it.
    /// </summary>
    public enum TSNSourceType
    {
        Soft,
        Auto,
        Hard,
    }

    /// <summary>
    /// The values are enumeration codes, not head counts; FourHead is 2.
    /// </summary>
    public enum MultiHeadConfigType : int
    {
        SingleHead = 0,
        TwoHead = 1,
        FourHead = 2,
    }

    /// <summary>
    /// Members rely on implicit numbering, 0 to 3; the value of Custom sets the preset array length
    /// in SoftwarePreprocessPresetParamListStructType, so new members must go after Custom or that
    /// layout changes.
    /// </summary>
    public enum ObvoToS_HardwarePreprocessModeType
    {
        ObvoToS_HardwarePreprocessModeType_Weak = 0,
        ObvoToS_HardwarePreprocessModeType_Normal,
        ObvoToS_HardwarePreprocessModeType_Strong,
        ObvoToS_HardwarePreprocessModeType_Custom
    }

    public enum ExposureModeType
    {
        Manual = 0,
        ManualRepeat = 1,
        AutoNHDR = 2,
        AutoPHDR = 3,
    }

    /// <summary>
    /// Implicit numbering, SoftTriggerOnly 0 to HardTriggerI1 3; keep the order if these values
    /// cross to the device.
    /// </summary>
    public enum TriggerSourceType
    {
        SoftTriggerOnly,
        KeepRunning,
        HardTriggerI0,
        HardTriggerI1
    }

}
