/*
 * Converts camera feature values between their string names in CameraFeatureNames and the matching
 * enums, with one From/To pair per camera feature. The FromString methods compare with ==, which
 * is ordinal and case-sensitive, and map any unknown, null or empty string to a default member.
 * The ToString methods return the matching name; for trigger source and trigger selector, the Soft
 * or Off member and any value outside the switch give an empty string instead. Strings therefore
 * round-trip only for names known here: an unrecognised trigger source string becomes Soft and
 * then string.Empty.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Camera
{
    public static class CameraHelper
    {
        /// <summary>
        /// Checks the known source names in order and returns the first match. Anything else,
        /// including null, falls back to Soft, which has no feature name of its own.
        /// </summary>
        public static CameraTriggerSourceEnum ConvertTriggerSourceFromString(string str)
        {
            if (str == CameraFeatureNames.TriggerSource.Line0)
                return CameraTriggerSourceEnum.Line0;
            if (str == CameraFeatureNames.TriggerSource.Line1)
                return CameraTriggerSourceEnum.Line1;
            if (str == CameraFeatureNames.TriggerSource.Line2)
                return CameraTriggerSourceEnum.Line2;
            if (str == CameraFeatureNames.TriggerSource.Line3)
                return CameraTriggerSourceEnum.Line3;
            if (str == CameraFeatureNames.TriggerSource.Line4)
                return CameraTriggerSourceEnum.Line4;
            if (str == CameraFeatureNames.TriggerSource.Software)
                return CameraTriggerSourceEnum.Software;
            if (str == CameraFeatureNames.TriggerSource.FrequencyConverter)
                return CameraTriggerSourceEnum.FrequencyConverter;
            return CameraTriggerSourceEnum.Soft;
        }

        /// <summary>
        /// Maps each named source back to its feature string. Soft gives string.Empty, and so does
        /// any unlisted value, such as an integer cast to the enum.
        /// </summary>
        public static string ConvertTriggerSourceToString(CameraTriggerSourceEnum triggerSource)
        {
            switch (triggerSource)
            {
                case CameraTriggerSourceEnum.Line0:
                    return CameraFeatureNames.TriggerSource.Line0;
                case CameraTriggerSourceEnum.Line1:
                    return CameraFeatureNames.TriggerSource.Line1;
                case CameraTriggerSourceEnum.Line2:
                    return CameraFeatureNames.TriggerSource.Line2;
                case CameraTriggerSourceEnum.Line3:
                    return CameraFeatureNames.TriggerSource.Line3;
                case CameraTriggerSourceEnum.Line4:
                    return CameraFeatureNames.TriggerSource.Line4;
                case CameraTriggerSourceEnum.Software:
                    return CameraFeatureNames.TriggerSource.Software;
                case CameraTriggerSourceEnum.FrequencyConverter:
                    return CameraFeatureNames.TriggerSource.FrequencyConverter;
                case CameraTriggerSourceEnum.Soft:
                    return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only Continuous and MultiFrame are recognised. Every other input, including the
        /// SingleFrame name itself, an empty string or null, returns SingleFrame.
        /// </summary>
        public static CameraAcquisitionModeEnum ConvertAcquisitionModeFromString(string str)
        {
            if (str == CameraFeatureNames.AcquisitionMode.Continuous)
                return CameraAcquisitionModeEnum.Continuous;
            if (str == CameraFeatureNames.AcquisitionMode.MultiFrame)
                return CameraAcquisitionModeEnum.MultiFrame;
            return CameraAcquisitionModeEnum.SingleFrame;
        }

        /// <summary>
        /// Any value other than Continuous or MultiFrame, including an out-of-range cast, is
        /// written as the SingleFrame name.
        /// </summary>
        public static string ConvertAcquisitionModeToString(CameraAcquisitionModeEnum acquisitionMode)
        {
            if (acquisitionMode == CameraAcquisitionModeEnum.Continuous)
                return CameraFeatureNames.AcquisitionMode.Continuous;
            if (acquisitionMode == CameraAcquisitionModeEnum.MultiFrame)
                return CameraFeatureNames.AcquisitionMode.MultiFrame;
            return CameraFeatureNames.AcquisitionMode.SingleFrame;
        }

        /// <summary>
        /// Unrecognised or null strings give Off, so auto exposure reads as disabled for any name
        /// not listed here.
        /// </summary>
        public static CameraExposureAutoEnum ConvertExposureAutoFromString(string str)
        {
            if (str == CameraFeatureNames.ExposureAuto.Once)
                return CameraExposureAutoEnum.Once;
            if (str == CameraFeatureNames.ExposureAuto.Continuous)
                return CameraExposureAutoEnum.Continuous;
            return CameraExposureAutoEnum.Off;
        }

        /// <summary>
        /// Off is the fallback for every enum value other than Once and Continuous.
        /// </summary>
        public static string ConvertExposureAutoToString(CameraExposureAutoEnum exposureAuto)
        {
            if (exposureAuto == CameraExposureAutoEnum.Once)
                return CameraFeatureNames.ExposureAuto.Once;
            if (exposureAuto == CameraExposureAutoEnum.Continuous)
                return CameraFeatureNames.ExposureAuto.Continuous;
            return CameraFeatureNames.ExposureAuto.Off;
        }

        /// <summary>
        /// An explicit RisingEdge name and any unrecognised string both return RisingEdge, so only
        /// the exact FallingEdge name selects a falling edge.
        /// </summary>
        public static CameraTriggerActivationEnum ConvertTriggerActivationFromString(string triggerActivation)
        {
            if (triggerActivation == CameraFeatureNames.TriggerActivation.RisingEdge)
                return CameraTriggerActivationEnum.RisingEdge;
            if (triggerActivation == CameraFeatureNames.TriggerActivation.FallingEdge)
                return CameraTriggerActivationEnum.FallingEdge;
            return CameraTriggerActivationEnum.RisingEdge;
        }

        /// <summary>
        /// Only FallingEdge has its own branch; every other value, including an out-of-range cast,
        /// writes the RisingEdge name.
        /// </summary>
        public static string ConvertTriggerActivationToString(CameraTriggerActivationEnum triggerActivation)
        {
            if (triggerActivation == CameraTriggerActivationEnum.FallingEdge)
                return CameraFeatureNames.TriggerActivation.FallingEdge;
            return CameraFeatureNames.TriggerActivation.RisingEdge;
        }

        /// <summary>
        /// Only the exact On name turns trigger mode on; the Off name, null or any other text reads
        /// as Off.
        /// </summary>
        public static CameraTriggerModeEnum ConvertTriggerModeFromString(string triggerMode)
        {
            if (triggerMode == CameraFeatureNames.TriggerMode.On)
                return CameraTriggerModeEnum.On;
            return CameraTriggerModeEnum.Off;
        }

        public static string ConvertTriggerModeToString(CameraTriggerModeEnum triggerMode)
        {
            if (triggerMode == CameraTriggerModeEnum.On)
                return CameraFeatureNames.TriggerMode.On;
            return CameraFeatureNames.TriggerMode.Off;
        }

        /// <summary>
        /// Four selector names are recognised and anything else gives Off. Because
        /// ConvertTriggerSelectorToString turns Off into string.Empty, unrecognised text is not
        /// preserved through a round trip.
        /// </summary>
        public static CameraTiggerSelectorEnum ConvertTriggerSelectorFromString(string triggerSelector)
        {
            if (triggerSelector == CameraFeatureNames.TriggerSelector.FrameStart)
                return CameraTiggerSelectorEnum.FrameStart;
            if (triggerSelector == CameraFeatureNames.TriggerSelector.AcquisitionStart)
                return CameraTiggerSelectorEnum.AcquisitionStart;
            if (triggerSelector == CameraFeatureNames.TriggerSelector.LineStart)
                return CameraTiggerSelectorEnum.LineStart;
            if (triggerSelector == CameraFeatureNames.TriggerSelector.FrameBurstStart)
                return CameraTiggerSelectorEnum.FrameBurstStart;
            return CameraTiggerSelectorEnum.Off;
        }

        /// <summary>
        /// Off and any value not listed in the switch give string.Empty rather than a feature name.
        /// </summary>
        public static string ConvertTriggerSelectorToString(CameraTiggerSelectorEnum triggerSelector)
        {
            switch (triggerSelector)
            {
                case CameraTiggerSelectorEnum.FrameStart:
                    return CameraFeatureNames.TriggerSelector.FrameStart;
                case CameraTiggerSelectorEnum.AcquisitionStart:
                    return CameraFeatureNames.TriggerSelector.AcquisitionStart;
                case CameraTiggerSelectorEnum.LineStart:
                    return CameraFeatureNames.TriggerSelector.LineStart;
                case CameraTiggerSelectorEnum.FrameBurstStart:
                    return CameraFeatureNames.TriggerSelector.FrameBurstStart;
                case CameraTiggerSelectorEnum.Off:
                    return string.Empty;
            }

            return string.Empty;
        }
    }
}
