using DALMELIO.Core.Utilities;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// 海康3D相机的触发模式枚举
    /// </summary>
    public enum Dorderix3DTriggerModeEnum
    {
        /// <summary>
        /// 内触发
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.TriggerMode.InternalTrigger")]
        InternalTrigger = 0,
        /// <summary>
        /// 帧外触发
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.TriggerMode.FrameTrigger")]
        FrameTrigger = 1,
        /// <summary>
        /// 线外触发
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.TriggerMode.LineTrigger")]
        LineTrigger = 2,
        /// <summary>
        /// 帧线外触发
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.TriggerMode.FrameAndLineTrigger")]
        FrameAndLineTrigger = 3,
    }

    /// <summary>
    /// 海康3D相机的触发元枚举
    /// </summary>
    public enum Mv3dLpTriggerSelector
    {
        /// <summary>
        /// 帧触发
        /// </summary>
        FrameBurstStart = 6,
        /// <summary>
        /// 线触发
        /// </summary>
        LineStart = 9,
    }

    /// <summary>
    /// 海康3D相机的触发器枚举
    /// </summary>
    public enum Mv3dLpTriggerMode
    {
        /// <summary>
        /// 关闭
        /// </summary>
        Off = 0,
        /// <summary>
        /// 开启
        /// </summary>
        On = 1
    }

    /// <summary>
    /// 海康3D相机的像素格式枚举
    /// </summary>
    public enum Mv3dLpPixelFormat : uint
    {
        /// <summary>
        /// 彩色
        /// </summary>
        Color = 0x02000000,
        /// <summary>
        /// 自定义(不支持)
        /// </summary>
        Custom = 0x80000000,
        /// <summary>
        /// 黑白
        /// </summary>
        Mono = 0x01000000
    }

    /// <summary>
    /// 海康3D相机的光感强度枚举
    /// </summary>
    public enum Mv3dLpPhotosenSitivity
    {
        /// <summary>
        /// 高精度1(在外界光线强的条件下，选择高精度，能提高被测物体的点云精度)
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.PhotosenSitivity.HighPrecision1")]
        HighPrecision1 = 0,
        /// <summary>
        /// 高精度2(在外界光线强的条件下，选择高精度，能提高被测物体的点云精度)
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.PhotosenSitivity.HighPrecision2")]
        HighPrecision2 = 1,
        /// <summary>
        /// 宽动态1(针对表面反光较强或黑色物体，宽动态会获得更好的投影效果)
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.PhotosenSitivity.WideDynamic1")]
        WideDynamic1 = 2,
        /// <summary>
        /// 宽动态2(针对表面反光较强或黑色物体，宽动态会获得更好的投影效果)
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.PhotosenSitivity.WideDynamic2")]
        WideDynamic2 = 3,
        /// <summary>
        /// 自定义(可以调整灵敏度等参数，自主制定灵敏度大小)
        /// </summary>
        [TranslaterDescription("Camera3D.DorderixRobot3D.PhotosenSitivity.CustomMode")]
        CustomMode = 4
    }

    /// <summary>
    /// 海康3D相机的成像模式枚举
    /// </summary>
    public enum Mv3dLpImageMode
    {
        /// <summary>
        /// 原始图像
        /// </summary>
        OriginImage = 1,
        /// <summary>
        /// 点云图像
        /// </summary>
        PointCloudImage = 4,
        /// <summary>
        /// 深度图像
        /// </summary>
        RangeImage = 7,
        /// <summary>
        /// 强度图像
        /// </summary>
        IntensityImage = 10
    }

    /// <summary>
    /// 海康3d相机的参数名
    /// </summary>
    public static class MV3D_LP_ParamNames
    {
        /// <summary>
        /// 成像模式
        /// </summary>
        public const string Param_ImageMode = "ImageMode";

        /// <summary>
        /// 增益
        /// </summary>
        public const string Param_Gain = "Gain";

        /// <summary>
        /// 曝光时间
        /// </summary>
        public const string Param_ExposureTime = "ExposureTime";

        /// <summary>
        /// 启用位移触发
        /// </summary>
        public const string Param_AcquisitionFrameRateEnable = "AcquisitionFrameRateEnable";

        /// <summary>
        /// 位移触发起始值
        /// </summary>
        public const string Param_AcquisitionFrameRate = "AcquisitionFrameRate";

        /// <summary>
        /// 触发元
        /// </summary>
        public const string Param_TriggerSelector = "TriggerSelector";

        /// <summary>
        /// 触发器
        /// </summary>
        public const string Param_TriggerMode = "TriggerMode";

        /// <summary>
        /// 触发源
        /// </summary>
        public const string Param_TriggerSource = "TriggerSource";

        /// <summary>
        /// 触发延时
        /// </summary>
        public const string Param_TriggerDelay = "TriggerDelay";

        /// <summary>
        /// 宽
        /// </summary>
        public const string Param_Width = "Width";

        /// <summary>
        /// 高
        /// </summary>
        public const string Param_Height = "Height";

        /// <summary>
        /// 灵敏度
        /// </summary>
        public const string Param_PhotosenSitivity = "Photosensitivity";

        /// <summary>
        /// 场景计数
        /// </summary>
        public const string Param_LSLRangeImgHeight = "LSLRangeImgHeight";
    }
}
