// Stand-in for the DAQ vendor's Automation.BDaq runtime: the AI, AO, DIO and counter controls.
// With no device found they hold no channels or ports, report no features, and device I/O fails.
namespace Automation.BDaq
{
    public class AiFeatures
    {
        public int ChannelCountMax { get; }
        public bool BurstScanSupported { get; }
        public bool TriggerSupported { get; }
        public bool Trigger1Supported { get; }
        public int ScanCountMax { get; }
        public MathInterval ConvertClockRange { get; }
        public MathInterval ScanClockRange { get; }
        public MathInterval TriggerDelayRange { get; }
    }

    public class AoFeatures
    {
        public int ChannelCountMax { get; }
        public bool TriggerSupported { get; }
        public bool Trigger1Supported { get; }
        public MathInterval ConvertClockRange { get; }
        public MathInterval TriggerDelayRange { get; }
    }

    public class DioFeatures
    {
        public int PortCount { get; }
        public bool PortProgrammable { get; }
        public bool DiintSupported { get; }
        public bool DiintGateSupported { get; }
        public bool DiCosintSupported { get; }
        public bool DiPmintSupported { get; }
        public int DiTriggerCount { get; }
        public int DoTriggerCount { get; }
        public MathInterval DiConvertClockRange { get; }
        public MathInterval DoConvertClockRange { get; }
        public MathInterval DiTriggerDelayRange { get; }
        public MathInterval DoTriggerDelayRange { get; }
    }

    public class CounterFeatures
    {
        public int ChannelCountMax { get; }
        public MathInterval CcpHiPeriodRange { get; }
        public MathInterval CcpLoPeriodRange { get; }
        public MathInterval OsDelayCountRange { get; }
        public MathInterval PoHiPeriodRange { get; }
        public MathInterval PoLoPeriodRange { get; }
        public MathInterval TmrFrequencyRange { get; }
    }

    public abstract class AiCtrlBase : DaqCtrlBase
    {
        public AiChannel[] Channels { get; } = new AiChannel[0];
        public AiFeatures Features { get; } = new AiFeatures();
    }

    public class InstantAiCtrl : AiCtrlBase { }

    public class BufferedAiCtrl : AiCtrlBase
    {
        public bool Streaming { get; set; }
        public ScanChannel ScanChannel { get; } = new ScanChannel();
        public ConvertClock ConvertClock { get; } = new ConvertClock();
        public ScanClock ScanClock { get; } = new ScanClock();
        public Trigger Trigger { get; } = new Trigger();
        public Trigger Trigger1 { get; } = new Trigger();
    }

    public class WaveformAiCtrl : AiCtrlBase
    {
        public Conversion Conversion { get; } = new Conversion();
        public Record Record { get; } = new Record();
        public Trigger Trigger { get; } = new Trigger();
        public Trigger Trigger1 { get; } = new Trigger();
    }

    public abstract class AoCtrlBase : DaqCtrlBase
    {
        public AoChannel[] Channels { get; } = new AoChannel[0];
        public AoFeatures Features { get; } = new AoFeatures();
    }

    public class InstantAoCtrl : AoCtrlBase { }

    public class BufferedAoCtrl : AoCtrlBase
    {
        public bool Streaming { get; set; }
        public ScanChannel ScanChannel { get; } = new ScanChannel();
        public ConvertClock ConvertClock { get; } = new ConvertClock();
        public Trigger Trigger { get; } = new Trigger();
        public Trigger Trigger1 { get; } = new Trigger();
    }

    public abstract class DioCtrlBase : DaqCtrlBase
    {
        public PortDirection[] Ports { get; } = new PortDirection[0];
        public DioFeatures Features { get; } = new DioFeatures();

        /// <summary>Reads one port; there is no device to read.</summary>
        public ErrorCode Read(int port, out byte data)
        {
            data = 0;
            return ErrorCode.ErrorDeviceNotExist;
        }

        public ErrorCode ReadBit(int port, int bit, out byte data)
        {
            data = 0;
            return ErrorCode.ErrorDeviceNotExist;
        }
    }

    public class InstantDiCtrl : DioCtrlBase
    {
        public DiintChannel[] DiintChannels { get; } = new DiintChannel[0];
        public DiCosintPort[] DiCosintPorts { get; } = new DiCosintPort[0];
        public DiPmintPort[] DiPmintPorts { get; } = new DiPmintPort[0];
    }

    public class InstantDoCtrl : DioCtrlBase
    {
        public ErrorCode WriteBit(int port, int bit, byte data)
        {
            return ErrorCode.ErrorDeviceNotExist;
        }
    }

    public class BufferedDiCtrl : DioCtrlBase
    {
        public ConvertClock ConvertClock { get; } = new ConvertClock();
        public ScanPort ScanPort { get; } = new ScanPort();
        public Trigger Trigger { get; } = new Trigger();
        public Trigger Trigger1 { get; } = new Trigger();
    }

    public class BufferedDoCtrl : DioCtrlBase
    {
        public ConvertClock ConvertClock { get; } = new ConvertClock();
        public ScanPort ScanPort { get; } = new ScanPort();
        public Trigger Trigger { get; } = new Trigger();
        public Trigger Trigger1 { get; } = new Trigger();
    }

    public abstract class CntrCtrlBase : DaqCtrlBase
    {
        public int ChannelStart { get; set; }
        public int ChannelCount { get; set; }
        public CounterFeatures Features { get; } = new CounterFeatures();
    }

    public class EventCounterCtrl : CntrCtrlBase { }

    public class FreqMeterCtrl : CntrCtrlBase
    {
        public FmChannel[] Channels { get; } = new FmChannel[0];
    }

    public class OneShotCtrl : CntrCtrlBase
    {
        public OsChannel[] Channels { get; } = new OsChannel[0];
    }

    public class TimerPulseCtrl : CntrCtrlBase
    {
        public TmrChannel[] Channels { get; } = new TmrChannel[0];
    }

    public class PwMeterCtrl : CntrCtrlBase
    {
        public PiChannel[] Channels { get; } = new PiChannel[0];
    }

    public class PwModulatorCtrl : CntrCtrlBase
    {
        public PoChannel[] Channels { get; } = new PoChannel[0];
    }

    public class UdCounterCtrl : CntrCtrlBase
    {
        public UdChannel[] Channels { get; } = new UdChannel[0];
    }

    public class BufferedEventCounterCtrl : CntrCtrlBase
    {
        public byte[] ChannelMap { get; set; }
        public SignalDrop SampleClkSrc { get; set; }
        public Record Record { get; } = new Record();
        public Trigger Trigger { get; } = new Trigger();
    }

    public class BufferedPwMeterCtrl : CntrCtrlBase
    {
        public byte[] ChannelMap { get; set; }
        public SignalDrop SampleClkSrc { get; set; }
        public Record Record { get; } = new Record();
        public Trigger Trigger { get; } = new Trigger();
    }

    public class BufferedPwModulatorCtrl : CntrCtrlBase
    {
        public byte[] ChannelMap { get; set; }
        public SignalDrop SampleClkSrc { get; set; }
        public int Samples { get; set; }
        public int IntervalCount { get; set; }
        public Trigger Trigger { get; } = new Trigger();
    }

    public class BufferedUdCounterCtrl : CntrCtrlBase
    {
        public byte[] ChannelMap { get; set; }
        public SignalDrop SampleClkSrc { get; set; }
        public UdChannel[] Channels { get; } = new UdChannel[0];
        public Record Record { get; } = new Record();
        public Trigger Trigger { get; } = new Trigger();
    }
}
