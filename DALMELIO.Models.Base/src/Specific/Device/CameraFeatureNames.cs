/*
 * Gathers camera feature names in FeatureNames and, in the other nested classes, string values
 * that some of those features take. FeatureNames uses const fields, whose strings are copied into
 * each assembly that uses them at compile time, so changing one needs those assemblies rebuilt;
 * the value classes use static readonly fields, which are read at run time and cannot serve as
 * case labels or attribute arguments. Most value classes share their name with a FeatureNames
 * constant, so code names the feature as FeatureNames.TriggerMode and its value as TriggerMode.On.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public static class CameraFeatureNames
    {
        public class FeatureNames
        {
            public const string DeviceScanType = "DeviceScanType";
            public const string PixelFormat = "PixelFormat";
            public const string ExposureTime = "ExposureTime";
            public const string ExposureTimeAbs = "ExposureTimeAbs";
            public const string Gain = "Gain";
            public const string Gamma = "Gamma";
            public const string GammaEnable = "GammaEnable";
            public const string PreampGain = "PreampGain";
            public const string AcquisitionMode = "AcquisitionMode";
            public const string TriggerMode = "TriggerMode";
            public const string TriggerActivation = "TriggerActivation";
            public const string TriggerSource = "TriggerSource";
            public const string TriggerDelay = "TriggerDelay";
            public const string TriggerDelayAbs = "TriggerDelayAbs";
            /// <summary>
            /// The two rotary encoder names, FrameCount's value and LineDebouncingPeriod's value
            /// start with a lower-case letter, unlike the rest; the strings are kept exactly as
            /// written.
            /// </summary>
            public const string RotaryEncoderInputASource = "rotaryEncoderInputASource";
            public const string RotaryEncoderInputBSource = "rotaryEncoderInputBSource";
            public const string RotaryEncoderSrcActivation = "rotaryEncoderSrcActivation";
            /// <summary>
            /// The member name and its string differ: FrameCount holds "triggerFrameCount".
            /// </summary>
            public const string FrameCount = "triggerFrameCount";
            public const string WidthMax = "WidthMax";
            public const string HeightMax = "HeightMax";
            public const string Width = "Width";
            public const string Height = "Height";
            public const string OffsetX = "OffsetX";
            public const string OffsetY = "OffsetY";
            public const string LineSelector = "LineSelector";
            public const string LineMode = "LineMode";
            public const string LineStatus = "LineStatus";
            public const string LineInverter = "LineInverter";
            public const string LineDebouncerTime = "LineDebouncerTime";
            public const string LineDebouncerTimeAbs = "LineDebouncerTimeAbs";
            public const string LineSource = "LineSource";
            public const string LineDebouncingPeriod = "lineDebouncingPeriod";
            public const string ImageTimeout = "ImageTimeout";
            public const string StrobeEnable = "StrobeEnable";
            /// <summary>
            /// AcquisitionStart here is the same string as TriggerSelector.AcquisitionStart, and
            /// TriggerSoftware is the same as TriggerSource.TriggerSoftware, so the text alone does
            /// not say whether a feature name or a value is meant.
            /// </summary>
            public const string AcquisitionStart = "AcquisitionStart";
            public const string TriggerSoftware = "TriggerSoftware";
            public const string CounterCurrentValue = "CounterCurrentValue";
            public const string CounterSelector = "CounterSelector";
            public const string CounterReset = "CounterReset";
            public const string TriggerSelector = "TriggerSelector";
            public const string PayloadSize = "PayloadSize ";
            public const string ExposureAuto = "ExposureAuto";
            public const string AutoFunctionAOISelector = "AutoFunctionAOISelector";
            public const string AutoFunctionAOIWidth = "AutoFunctionAOIWidth";
            public const string AutoFunctionAOIHeight = "AutoFunctionAOIHeight";
            public const string AutoFunctionAOIOffsetX = "AutoFunctionAOIOffsetX";
            public const string AutoFunctionAOIOffsetY = "AutoFunctionAOIOffsetY";
            public const string AutoTargetValue = "AutoTargetValue";
            public const string AutoFunctionAOIUsageWhiteBalance = "AutoFunctionAOIUsageWhiteBalance";
        }
        /// <summary>
        /// This class and TriggerSelector, TriggerMode, TriggerSource, TriggerActivation,
        /// ExposureAuto, AutoFunctionAOISelector, LineSelector, LineMode, DeviceScanType and
        /// LineSource each share their name with a FeatureNames constant.
        /// </summary>
        public class AcquisitionMode
        {
            /// <summary>
            /// Continuous has the same text here as in ExposureAuto and GainAuto.
            /// </summary>
            public static readonly string SingleFrame = "SingleFrame";
            public static readonly string MultiFrame = "MultiFrame";
            public static readonly string Continuous = "Continuous";
        }
        public class TriggerSelector
        {
            public static readonly string AcquisitionStart = "AcquisitionStart";
            public static readonly string AcquisitionEnd = "AcquisitionEnd";
            public static readonly string AcquisitionActive = "AcquisitionActive";
            public static readonly string FrameStart = "FrameStart";
            public static readonly string FrameEnd = "FrameEnd";
            public static readonly string FrameActive = "FrameActive";
            public static readonly string FrameBurstStart = "FrameBurstStart";
            public static readonly string FrameBurstEnd = "FrameBurstEnd";
            public static readonly string FrameBurstActive = "FrameBurstActive";
            public static readonly string LineStart = "LineStart";
            public static readonly string ExposureStart = "ExposureStart";
            public static readonly string ExposureEnd = "ExposureEnd";
            public static readonly string ExposureActive = "ExposureActive"; 
        }
        public class TriggerMode
        {
            /// <summary>
            /// Off is the same string in TriggerMode, ExposureAuto, GainAuto, TestPattern and
            /// LineSource, so a bare "Off" cannot show which class it came from.
            /// </summary>
            public static readonly string Off = "Off";
            public static readonly string On = "On";
        }
        public class TriggerSource
        {
            /// <summary>
            /// Line0 to Line4 are the same strings as LineSelector.Line0 to Line4.
            /// </summary>
            public static readonly string Line0 = "Line0";
            public static readonly string Line1 = "Line1";
            public static readonly string Line2 = "Line2";
            public static readonly string Line3 = "Line3";
            public static readonly string Line4 = "Line4";
            /// <summary>
            /// There are two separate software entries: TriggerSoftware, equal to
            /// FeatureNames.TriggerSoftware, and the plain Software.
            /// </summary>
            public static readonly string TriggerSoftware = "TriggerSoftware";
            public static readonly string FrequencyConverter = "FrequencyConverter";
            public static readonly string Software = "Software";
        }
        public class TriggerActivation
        {
            public static readonly string RisingEdge = "RisingEdge";
            public static readonly string FallingEdge = "FallingEdge";
            public static readonly string LevelHigh = "LevelHigh";
            public static readonly string LevelLow = "LevelLow";
        }
        /// <summary>
        /// ExposureMode, GainAuto, TestPattern and FrameSpecInfoSelector have no FeatureNames
        /// constant of the same name.
        /// </summary>
        public class ExposureMode
        {
            public static readonly string Timed = "Timed";
            public static readonly string TriggerWidth = "TriggerWidth";
        }
        public class ExposureAuto 
        {
            public static readonly string Off = "Off";
            public static readonly string Once = "Once";
            public static readonly string Continuous = "Continuous";
        }
        public class GainAuto
        {
            public static readonly string Off = "Off";
            public static readonly string Once = "Once";
            public static readonly string Continuous = "Continuous";
        }
        public class AutoFunctionAOISelector
        {
            public static readonly string AOI1 = "AOI1";
            public static readonly string AOI2 = "AOI2";
        }
        public class LineSelector
        {
            public static readonly string Line0 = "Line0";
            public static readonly string Line1 = "Line1";
            public static readonly string Line2 = "Line2";
            public static readonly string Line3 = "Line3";
            public static readonly string Line4 = "Line4";
            public static readonly string Out1 = "Out1";
        }
        public class LineMode
        {
            public static readonly string Input = "Input";
            public static readonly string Output = "Output";
            public static readonly string Trigger = "Trigger";
            public static readonly string Strobe = "Strobe";
        }
        public class DeviceScanType
        {
            public static readonly string Areascan = "Areascan";
            public static readonly string Linescan = "Linescan";
        }
        public class TestPattern
        {
            public static readonly string Off = "Off";
            public static readonly string Black = "Black";
            public static readonly string White = "White";
            public static readonly string GreyHorizontalRamp = "GreyHorizontalRamp";
            public static readonly string GreyVerticalRamp = "GreyVerticalRamp";
            public static readonly string GreyHorizontalRampMoving = "GreyHorizontalRampMoving";
            public static readonly string GreyVerticalRampMoving = "GreyVerticalRampMoving";
            public static readonly string HorizontalLineMoving = "HorizontalLineMoving";
            public static readonly string VerticalLineMoving = "VerticalLineMoving";
            public static readonly string ColorBar = "ColorBar";
            public static readonly string FrameCounter = "FrameCounter";
            public static readonly string MonoBar = "MonoBar";
            public static readonly string TestImage12 = "TestImage12";
            public static readonly string TestImage13 = "TestImage13";
            public static readonly string ObliqueMonoBar = "ObliqueMonoBar";
            public static readonly string ObliqueColorBar = "ObliqueColorBar";
            public static readonly string GradualMonoBar = "GradualMonoBar";

        }
        public class FrameSpecInfoSelector
        {
            public static readonly string Timestamp = "Timestamp";
            /// <summary>
            /// Gain holds the same string as FeatureNames.Gain.
            /// </summary>
            public static readonly string Gain = "Gain";
            public static readonly string Exposure = "Exposure";
            public static readonly string BrightnessInfo = "BrightnessInfo";
            public static readonly string WhiteBalance = "WhiteBalance";
            public static readonly string Framecounter = "Framecounter";
            public static readonly string ExtTriggerCount = "ExtTriggerCount";
            public static readonly string LineInputOutput = "LineInputOutput";
            public static readonly string ROIPosition = "ROIPosition";
        }
        public class LineSource
        {
            public static readonly string UserOutput = "UserOutput";
            public static readonly string Off = "Off";
            /// <summary>
            /// ExposureActive and AcquisitionActive repeat TriggerSelector's strings of the same
            /// names.
            /// </summary>
            public static readonly string ExposureActive = "ExposureActive";
            public static readonly string AcquisitionActive = "AcquisitionActive";
        }
    }
}
