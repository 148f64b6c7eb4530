using DALMELIO.Core.Utilities;

namespace DALMELIO.MindVision
{
    /// <summary>
    /// The numeric values of both enums are stored in settings XML by name; renaming a member
    /// breaks loading of saved files, and reordering changes what the device receives.
    /// </summary>
    public class MindVisionEnum
    {
        /// <summary>
        /// 外触发沿
        /// </summary>
        public enum MVTriggerActivationEnum
        {
            /// <summary>
            /// 上升沿
            /// </summary>
            [TranslaterDescription("RisingEdge")]
            RisingEdge = 0,

            /// <summary>
            /// 下降沿
            /// </summary>
            [TranslaterDescription("FallingEdge")]
            FallingEdge = 1,

            /// <summary>
            /// 高电平
            /// </summary>
            [TranslaterDescription("HighLevel")]
            HighLevel = 2,

            /// <summary>
            /// 低电平
            /// </summary>
            [TranslaterDescription("LowLevel")]
            LowLevel = 3,

            /// <summary>
            /// 双沿
            /// </summary>
            [TranslaterDescription("DoubleEdge")]
            DoubleEdge = 4
        }

        /// <summary>
        /// 触发模式
        /// </summary>
        public enum MVTriggerModeEnum
        {
            /// <summary>
            /// 连续传输数据
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.Continuous")]
            Continuous = 0,

            /// <summary>
            /// 软触发
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.Software")]
            Software = 1,

            /// <summary>
            /// 触发开始
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.FrameStart")]
            FrameStart = 2,
        }
    }
}
