using DALMELIO.Core.Utilities;
 
namespace DALMELIO.Ikap.Camera
{
    /// <summary>
    /// 枚举量
    /// </summary>
    public class IKapEnum
    {
        /// <summary>
        /// Holds the option values for the camera settings screen. Enum members get their numbers
        /// from declaration order (for example Off = 0 and On = 1, or LineStart = 0 and FrameStart
        /// = 1), so inserting or reordering members changes the number each name maps to. Each
        /// TranslaterDescription key labels its member and should stay unique. The constructor does
        /// nothing; every member is a nested static list or enum.
        /// </summary>
        public IKapEnum()
        {
        }

        /// <summary>
        /// 枚举值参数
        /// </summary>
        public static class IKapParams
        {
            #region PER-226 [面扫描相机] 相机设置界面，触发源可选择软件
            /// <summary>
            /// self-enum: AreaScanTriggerSource_Software
            /// </summary>
            public static System.Collections.Generic.List<string> AreaScanTriggerSourceList = new System.Collections.Generic.List<string>()
                                       {
                                            "IO",
                                            "Software",
                                       };
            #endregion (PER-226)
        }

        /// <summary>
        /// 枚举值: EncoderInputA
        /// </summary>
        public enum IKapEnumEncoderInputA
        {
            /// <summary>
            /// Line1
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputA.Line1")]
            Line1,
            /// <summary>
            /// Line3
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputA.Line3")]
            Line3,
        }

        /// <summary>
        /// 枚举值: EncoderInputB
        /// </summary>
        public enum IKapEnumEncoderInputB
        {
            /// <summary>
            /// Line2
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputB.Line2")]
            Line2,
            /// <summary>
            /// Line4
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputB.Line4")]
            Line4,
        }

        /// <summary>
        /// 枚举值：EncoderSourceActivation
        /// </summary>
        public enum IKapEnumEncoderSourceActivation
        {
            /// <summary>
            /// RisingEdge
            /// </summary>
            [TranslaterDescription("Camera.EncoderSourceActivation.RisingEdge")]
            RisingEdge,
            /// <summary>
            /// AnyEdge
            /// </summary>
            [TranslaterDescription("Camera.EncoderSourceActivation.AnyEdge")]
            AnyEdge,
        }

        /// <summary>
        /// 枚举值: LineSelector
        /// </summary>
        public enum IKapEnumLineSelector
        {
            /// <summary>
            /// Line1
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line1")]
            Line1,
            /// <summary>
            /// Line2
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line2")]
            Line2,
            /// <summary>
            /// Line3
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line3")]
            Line3,
            /// <summary>
            /// Line4
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line4")]
            Line4,
            /// <summary>
            /// Line5
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line5")]
            Line5,
            /// <summary>
            /// Line6
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line6")]
            Line6,
        }


        /// <summary>
        /// 枚举值：TriggerMode
        /// </summary>
        public enum IKapEnumTriggerMode
        {
            /// <summary>
            /// Off
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.Off")]
            Off,
            /// <summary>
            /// On
            /// </summary>
            [TranslaterDescription("Camera.TriggerMode.On")]
            On,
        }

        /// <summary>
        /// 枚举值: TriggerSelector
        /// </summary>
        public enum IKapEnumTriggerSelector
        {
            /// <summary>
            /// LineStart
            /// </summary>
            [TranslaterDescription("Camera.TriggerSelector.LineStart")]
            LineStart,
            /// <summary>
            /// FrameStart
            /// </summary>
            [TranslaterDescription("Camera.TriggerSelector.FrameStart")]
            FrameStart,
        }

        /// <summary>
        /// 枚举值: TriggerSource
        /// </summary>
        public enum IKapEnumTriggerSource
        {
            /// <summary>
            /// Line1
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Line1")]
            Line1,
            /// <summary>
            /// Line2
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Line2")]
            Line2,
            /// <summary>
            /// Line3
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Line3")]
            Line3,
            /// <summary>
            /// Line4
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Line4")]
            Line4,
            /// <summary>
            /// Timer1End
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Timer1")]
            Timer1End,
            /// <summary>
            /// rotaryEncoder1
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.RotaryEncoder1")]
            rotaryEncoder1,
        }
    }
}
