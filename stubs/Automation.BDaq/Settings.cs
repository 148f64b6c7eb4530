// Stand-in for the DAQ vendor's Automation.BDaq runtime: the settings and channel objects that the
// controls hold and that the designer reads and writes.
namespace Automation.BDaq
{
    /// <summary>A supported value range of a device; only passed along by its callers.</summary>
    public struct MathInterval { }

    public struct PulseWidth
    {
        public PulseWidth(double hiPeriod, double loPeriod)
        {
            HiPeriod = hiPeriod;
            LoPeriod = loPeriod;
        }

        public double HiPeriod { get; set; }
        public double LoPeriod { get; set; }
    }

    public class Trigger
    {
        public SignalDrop Source { get; set; }
        public TriggerAction Action { get; set; }
        public ActiveSignal Edge { get; set; }
        public double Level { get; set; }
        public int DelayCount { get; set; }
    }

    public class ScanChannel
    {
        public int ChannelStart { get; set; }
        public int ChannelCount { get; set; }
        public int Samples { get; set; }
        public int IntervalCount { get; set; }
    }

    public class ConvertClock
    {
        public SignalDrop Source { get; set; }
        public double Rate { get; set; }
    }

    public class ScanClock
    {
        public SignalDrop Source { get; set; }
        public double Rate { get; set; }
        public int ScanCount { get; set; }
    }

    public class Conversion
    {
        public int ChannelStart { get; set; }
        public int ChannelCount { get; set; }
        public SignalDrop ClockSource { get; set; }
        public double ClockRate { get; set; }
        public byte[] ChannelMap { get; set; }
    }

    public class Record
    {
        public int SectionLength { get; set; }
        public int SectionCount { get; set; }
        public int Cycles { get; set; }
    }

    public class ScanPort
    {
        public int PortStart { get; set; }
        public int PortCount { get; set; }
        public int SectionLength { get; set; }
        public int SectionCount { get; set; }
        public int Cycles { get; set; }
        public byte[] PortMap { get; set; }
    }

    public class AiChannel { }

    public class AnalogInputChannel : AiChannel
    {
        public ValueRange ValueRange { get; set; }
        public AiSignalType SignalType { get; set; }
        public string SensorDescription { get; set; }
    }

    public class AoChannel
    {
        public ValueRange ValueRange { get; set; }
    }

    public class PortDirection
    {
        public byte DirectionMask { get; set; }
    }

    public class DiintChannel
    {
        public int Channel { get; set; }
        public bool Enabled { get; set; }
        public bool Gated { get; set; }
        public ActiveSignal TrigEdge { get; set; }
    }

    public class DiCosintPort
    {
        public int Port { get; set; }
        public byte Mask { get; set; }
    }

    public class DiPmintPort
    {
        public int Port { get; set; }
        public byte Mask { get; set; }
        public byte Pattern { get; set; }
    }

    public class UdChannel
    {
        public CountingType CountingType { get; set; }
        public int InitialValue { get; set; }
        public int ResetTimesByIndex { get; set; }
        public PulseWidth PulseWidth { get; set; }
    }

    public class PoChannel
    {
        public PulseWidth PulseWidth { get; set; }
        public SignalDrop TriggerSource { get; set; }
        public TriggerAction TriggerAction { get; set; }
        public ActiveSignal TriggerEdge { get; set; }
        public double TriggerDelayCount { get; set; }
    }

    public class FmChannel
    {
        public double CollectionPeriod { get; set; }
        public FreqMeasureMethod FmMethod { get; set; }
        public double Timeup { get; set; }
    }

    public class OsChannel
    {
        public int DelayCount { get; set; }
    }

    public class TmrChannel
    {
        public double Frequency { get; set; }
    }

    public class PiChannel
    {
        public double Timeup { get; set; }
    }
}
