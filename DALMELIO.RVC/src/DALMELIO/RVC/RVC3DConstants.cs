using DALMELIO.Core.Utilities;

namespace DALMELIO.RVC
{
    #region 曝光次数
    /// <summary>
    /// 曝光次数
    /// </summary>
    public enum RVC3DExposureNumber
    {
        /// <summary>
        /// 第一次曝光
        /// </summary>
        [TranslaterDescription("一次曝光")]
        First,
        /// <summary>
        /// 第二次曝光
        /// </summary>
        [TranslaterDescription("二次曝光")]
        Second,
        /// <summary>
        /// 第三次曝光
        /// </summary>
        [TranslaterDescription("三次曝光")]
        Third,
    }
    #endregion

    #region 激光颜色
    /// <summary>
    /// 激光颜色枚举。
    /// </summary>
    public enum RVC3DLaserColor
    {
        /// <summary>
        /// 白色
        /// </summary>
        [TranslaterDescription("白色")]
        ProjectorColor_White = 0,
        /// <summary>
        /// 红色
        /// </summary>
        [TranslaterDescription("红色")]
        ProjectorColor_Red = 1,
        /// <summary>
        /// 绿色
        /// </summary>
        [TranslaterDescription("绿色")]
        ProjectorColor_Green = 2,
        /// <summary>
        /// 蓝色
        /// </summary>
        [TranslaterDescription("蓝色")]
        ProjectorColor_Blue = 3
    }
    #endregion 激光颜色

    #region 是否使用激光
    /// <summary>
    /// 是否使用激光枚举。
    /// </summary>
    public enum RVC3DIsUseLaser
    {
        /// <summary>
        /// 否
        /// </summary>
        [TranslaterDescription("否")]
        False,
        /// <summary>
        /// 是
        /// </summary>
        [TranslaterDescription("是")]
        True,
    }
    #endregion

    #region 采集模式
    /// <summary>
    /// 采集模式枚举。
    /// </summary>
    public enum RVC3DCaptureMode
    {
        /// <summary>
        /// 快速模式
        /// </summary>
        [TranslaterDescription("快速模式")]
        CaptureMode_Fast = 0,
        /// <summary>
        /// 抗多次反射模式
        /// </summary>
        [TranslaterDescription("抗多次反射模式")]
        CaptureMode_AntiInterReflection,
        /// <summary>
        /// 标准模式
        /// </summary>
        [TranslaterDescription("标准模式")]
        CaptureMode_Normal
    }
    #endregion 采集模式
}
