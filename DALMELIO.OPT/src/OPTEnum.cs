/*
 * Groups the option lists for OPT camera I/O line, encoder and trigger settings as nested
 * enumerations. Each member carries a translation description key, and members take implicit
 * values starting at 0 in declaration order, so reordering them changes their numeric values.
 */
using System;
using DALMELIO.Core.Utilities;

namespace DALMELIO.OPT
{
    public class OPTEnum
    {
        // LineSelector Enum implement
        public enum OPTEnumLineSelector
        {
            /// <summary>
            /// Line1 through Line6 map to the values 0 through 5.
            /// </summary>
            [TranslaterDescription("Camera.LineSelector.Line1")]
            Line1,
            [TranslaterDescription("Camera.LineSelector.Line2")]
            Line2,
            [TranslaterDescription("Camera.LineSelector.Line3")]
            Line3,
            [TranslaterDescription("Camera.LineSelector.Line4")]
            Line4,
            [TranslaterDescription("Camera.LineSelector.Line5")]
            Line5,
            [TranslaterDescription("Camera.LineSelector.Line6")]
            Line6
        }

        // EncoderSourceActivation Enum implement
        public enum OPTEnumEncoderSourceActivation
        {
            [TranslaterDescription("Camera.EncoderSourceActivation.RisingEdge")]
            RisingEdge,
            [TranslaterDescription("Camera.EncoderSourceActivation.AnyEdge")]
            AnyEdge
        }

        // EncoderInputA Enum implement
        public enum OPTEnumEncoderInputA
        {
            /// <summary>
            /// Input A offers only the odd lines and input B only the even lines, so the two
            /// encoder inputs never share a line option.
            /// </summary>
            [TranslaterDescription("Camera.EncoderInputA.Line1")]
            Line1,
            [TranslaterDescription("Camera.EncoderInputA.Line3")]
            Line3
        }

        // EncoderInputB Enum implement
        public enum OPTEnumEncoderInputB
        {
            [TranslaterDescription("Camera.EncoderInputB.Line2")]
            Line2,
            [TranslaterDescription("Camera.EncoderInputB.Line4")]
            Line4
        }

        // TriggerMode Enum implement
        public enum OPTEnumTriggerMode
        {
            [TranslaterDescription("Camera.TriggerMode.Off")]
            Off,
            [TranslaterDescription("Camera.TriggerMode.On")]
            On
        }

        // TriggerSelector Enum implement
        public enum OPTEnumTriggerSelector
        {
            /// <summary>
            /// FrameStart is the only member, so it holds value 0 and is also the default value of
            /// this type.
            /// </summary>
            [TranslaterDescription("Camera.TriggerSelector.FrameStart")]
            FrameStart
        }

        // TriggerSource Enum implement
        public enum OPTEnumTriggerSource
        {
            /// <summary>
            /// Line1 is the only listed source here; the soft trigger manager uses
            /// CameraTriggerSourceEnum to select software triggering instead.
            /// </summary>
            [TranslaterDescription("Camera.TriggerSource.Line1")]
            Line1
        }
    }

}
