/*
 * Holds the option sets, nested in one class, that the visitor casts trigger, encoder and line
 * parameter values to. Each member has a TranslaterDescription key string and an explicit number
 * starting at 0. Parameter values arrive boxed and are unboxed to these types, so the numbers are
 * part of what callers pass in.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Dalsa
{
    /// <summary>
    /// Dalsa camera  Enum 变量.
    /// </summary>
    public class DalsaEnum
    {
        /// <summary>
        /// dalsa camera诸如此类属性.
        /// </summary>
        public enum DalsaEnumEncoderInputA
        {
            /// <summary>
            /// Encoder inputs A and B each offer two lines: A uses Line1 or Line3, and B uses Line2
            /// or Line4. Both enums number their members 0 and 1, so the number alone does not
            /// identify the line without the enum type.
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputA.Line1")]

            Line1 = 0,

            [TranslaterDescription("Camera.EncoderInputA.Line3")]
            Line3 = 1
        }

        /// <summary>
        /// Encoder Input B Enum.
        /// </summary>
        public enum DalsaEnumEncoderInputB
        {
            [TranslaterDescription("Camera.EncoderInputB.Line2")]

            Line2 = 0,

            [TranslaterDescription("Camera.EncoderInputB.Line4")]
            Line4 = 1
        }

        /// <summary>
        /// 雙相脈衝信號模式.
        /// </summary>
        public enum DalsaEnumEncoderSourceActivation
        {
            [TranslaterDescription("Camera.EncoderSourceActivation.RisingEdge")]

            RisingEdge = 0,

            [TranslaterDescription("Camera.EncoderSourceActivation.AnyEdge")]
            AnyEdge = 1
        }

        /// <summary>
        /// 輸入訊號選擇功能.
        /// </summary>
        public enum DalsaEnumLineSelector
        {
            [TranslaterDescription("Camera.LineSelector.Line1")]

            Line1 = 0,

            [TranslaterDescription("Camera.LineSelector.Line2")]
            Line2 = 1,

            [TranslaterDescription("Camera.LineSelector.Line3")]
            Line3 = 2,

            [TranslaterDescription("Camera.LineSelector.Line4")]
            Line4 = 3,

            [TranslaterDescription("Camera.LineSelector.Line5")]
            Line5 = 4,

            [TranslaterDescription("Camera.LineSelector.Line6")]
            Line6 = 5
        }

        /// <summary>
        /// 功能開關.
        /// </summary>
        public enum DalsaEnumTriggerMode
        {
            /// <summary>
            /// Off is 0, so a field of this type that is never assigned reads as Off. In the
            /// visitor, the stored FrameStart and FrameBurstStart modes start that way, while the
            /// general trigger mode and the LineStart mode start as On.
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.Off")]

            Off = 0,

            [TranslaterDescription("Camera.TriggerMode.On")]
            On = 1
        }

        /// <summary>
        /// 硬體觸發控制器選擇功能（當觸發模式啟用時選擇）.
        /// </summary>
        public enum DalsaEnumTriggerSelector
        {
            /// <summary>
            /// OnOpen relies on LineStart being 0: it compares the stored selector with 0 to decide
            /// whether to rewrite the LineStart mode.
            /// </summary>
            [TranslaterDescription("Camera.TriggerSelector.LineStart")]

            LineStart = 0,

            [TranslaterDescription("Camera.TriggerSelector.FrameStart")]
            FrameStart = 1,

            /// <summary>
            /// 当曝光时间设置很短，取像fps 变慢的问题；此时需要同时使用 FrameBurstStart 启动多帧 触发；设置多帧帧数 100帧；变相解决该问题
            /// </summary>
            [TranslaterDescription("Camera.TriggerSelector.MultiFrameStart")]
            FrameBurstStart = 2
        }

        /// <summary>
        /// 觸發來源（輸入訊號選擇）.
        /// </summary>
        public enum DalsaEnumTriggerSource
        {
            [TranslaterDescription("Camera.TriggerSource.Line1")]

            Line1 = 0,

            [TranslaterDescription("Camera.TriggerSource.Line2")]
            Line2 = 1,

            [TranslaterDescription("Camera.TriggerSource.Line3")]
            Line3 = 2,

            [TranslaterDescription("Camera.TriggerSource.Line4")]
            Line4 = 3,

            /// <summary>
            /// Timer1End and rotaryEncoder1 are the two sources that are not input lines; they
            /// follow the four lines as 4 and 5.
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Timer1")]
            Timer1End = 4,

            [TranslaterDescription("Camera.TriggerSource.RotaryEncoder1")]
            rotaryEncoder1 = 5
        }
    }
}
