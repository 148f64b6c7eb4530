// Stand-in for the camera maker's .NET SDK (Basler.Pylon): typed parameter names, the camera's
// parameter list and the parameter views, written from DALMELIO.Basler's calls. The parameter
// list of a camera is filled when the device opens; none opens here, so every lookup finds none.
using System.Collections.Generic;

namespace Basler.Pylon
{
    /// <summary>Name of a camera parameter, typed by the kind of value it holds.</summary>
    public abstract class ParameterName
    {
        protected ParameterName(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    public class EnumName : ParameterName
    {
        public EnumName(string name) : base(name) { }
    }

    public class FloatName : ParameterName
    {
        public FloatName(string name) : base(name) { }
    }

    public class IntegerName : ParameterName
    {
        public IntegerName(string name) : base(name) { }
    }

    public class BooleanName : ParameterName
    {
        public BooleanName(string name) : base(name) { }
    }

    public interface IParameter
    {
        bool IsReadable { get; }

        bool IsWritable { get; }
    }

    public interface IEnumParameter : IParameter
    {
        string GetValue();

        void SetValue(string value);

        bool CanSetValue(string value);

        IEnumerable<string> GetAllValues();
    }

    public interface IFloatParameter : IParameter
    {
        double GetValue();

        void SetValue(double value);

        double GetMinimum();

        double GetMaximum();

        /// <summary>Step between values, or null where the value is continuous.</summary>
        double? GetIncrement();
    }

    public interface IIntegerParameter : IParameter
    {
        long GetValue();

        void SetValue(long value);

        long GetMinimum();

        long GetMaximum();

        long GetIncrement();
    }

    public interface IBooleanParameter : IParameter
    {
        bool GetValue();

        void SetValue(bool value);
    }

    /// <summary>
    /// The parameters a camera offers, looked up by name; null where the camera has none of that
    /// name. A camera's parameters come from the device once it is open; none opens here.
    /// </summary>
    public class ParameterCollection
    {
        internal ParameterCollection() { }

        public IEnumParameter this[EnumName name] => null;

        public IFloatParameter this[FloatName name] => null;

        public IIntegerParameter this[IntegerName name] => null;

        public IBooleanParameter this[BooleanName name] => null;
    }

    /// <summary>Names of the camera's own parameters.</summary>
    public static class PLCamera
    {
        public static readonly EnumName AcquisitionMode = new EnumName("AcquisitionMode");
        public static readonly EnumName ExposureAuto = new EnumName("ExposureAuto");
        public static readonly EnumName LineSelector = new EnumName("LineSelector");
        public static readonly EnumName PixelFormat = new EnumName("PixelFormat");
        public static readonly EnumName TriggerActivation = new EnumName("TriggerActivation");
        public static readonly EnumName TriggerMode = new EnumName("TriggerMode");
        public static readonly EnumName TriggerSelector = new EnumName("TriggerSelector");
        public static readonly EnumName TriggerSource = new EnumName("TriggerSource");
        public static readonly AutoFunctionAOISelectorName AutoFunctionAOISelector = new AutoFunctionAOISelectorName();
        public static readonly GainSelectorName GainSelector = new GainSelectorName();
        public static readonly LineModeName LineMode = new LineModeName();
        public static readonly LineSourceName LineSource = new LineSourceName();

        public static readonly FloatName AcquisitionLineRateAbs = new FloatName("AcquisitionLineRateAbs");
        public static readonly FloatName ExposureTime = new FloatName("ExposureTime");
        public static readonly FloatName ExposureTimeAbs = new FloatName("ExposureTimeAbs");
        public static readonly FloatName Gain = new FloatName("Gain");
        public static readonly FloatName Gamma = new FloatName("Gamma");
        public static readonly FloatName LineDebouncerTime = new FloatName("LineDebouncerTime");
        public static readonly FloatName LineDebouncerTimeAbs = new FloatName("LineDebouncerTimeAbs");
        public static readonly FloatName TriggerDelay = new FloatName("TriggerDelay");
        public static readonly FloatName TriggerDelayAbs = new FloatName("TriggerDelayAbs");

        public static readonly IntegerName AutoFunctionAOIHeight = new IntegerName("AutoFunctionAOIHeight");
        public static readonly IntegerName AutoFunctionAOIOffsetX = new IntegerName("AutoFunctionAOIOffsetX");
        public static readonly IntegerName AutoFunctionAOIOffsetY = new IntegerName("AutoFunctionAOIOffsetY");
        public static readonly IntegerName AutoFunctionAOIWidth = new IntegerName("AutoFunctionAOIWidth");
        public static readonly IntegerName AutoTargetValue = new IntegerName("AutoTargetValue");
        public static readonly IntegerName GainRaw = new IntegerName("GainRaw");
        public static readonly IntegerName Height = new IntegerName("Height");
        public static readonly IntegerName OffsetX = new IntegerName("OffsetX");
        public static readonly IntegerName OffsetY = new IntegerName("OffsetY");
        public static readonly IntegerName Width = new IntegerName("Width");

        public static readonly BooleanName AutoFunctionAOIUsageWhiteBalance = new BooleanName("AutoFunctionAOIUsageWhiteBalance");
        public static readonly BooleanName AutoFunctionAOIUseWhiteBalance = new BooleanName("AutoFunctionAOIUseWhiteBalance");
        public static readonly BooleanName GammaEnable = new BooleanName("GammaEnable");

        public sealed class AutoFunctionAOISelectorName : EnumName
        {
            internal AutoFunctionAOISelectorName() : base("AutoFunctionAOISelector") { }

            public string AOI1 => "AOI1";
        }

        public sealed class GainSelectorName : EnumName
        {
            internal GainSelectorName() : base("GainSelector") { }

            public string All => "All";
        }

        public sealed class LineModeName : EnumName
        {
            internal LineModeName() : base("LineMode") { }

            public string Output => "Output";
        }

        public sealed class LineSourceName : EnumName
        {
            internal LineSourceName() : base("LineSource") { }

            public string ExposureActive => "ExposureActive";
        }
    }

    /// <summary>Names of the transport layer's parameters.</summary>
    public static class PLTransportLayer
    {
        public static readonly IntegerName HeartbeatTimeout = new IntegerName("HeartbeatTimeout");
    }
}
