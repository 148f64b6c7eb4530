// Stand-in for HslCommunication: the PLC drivers that DALMELIO.Services.Zalnovio's connectors create. Each only picks
// its transport and byte order; with no device behind it, connecting and all I/O fail. Drivers
// that the connectors tell apart by type do not derive from one another.
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Serial;

namespace HslCommunication.ModBus
{
    /// <summary>Settings shared by the Modbus drivers.</summary>
    public interface IModbus
    {
        byte Station { get; set; }
        DataFormat DataFormat { get; set; }
        bool IsStringReverse { get; set; }
        IByteTransform ByteTransform { get; }
    }

    public class ModbusTcpNet : NetworkDeviceBase, IModbus
    {
        public ModbusTcpNet() : base(new ReverseWordTransform(DataFormat.ABCD)) { }
        public byte Station { get; set; } = 1;
        public DataFormat DataFormat { get => ByteTransform.DataFormat; set => ByteTransform.DataFormat = value; }
        public bool IsStringReverse { get => ByteTransform.IsStringReverseByteWord; set => ByteTransform.IsStringReverseByteWord = value; }
    }

    public class ModbusRtuOverTcp : ModbusTcpNet { }

    public class ModbusAsciiOverTcp : ModbusTcpNet { }

    public class ModbusUdpNet : NetworkUdpDeviceBase, IModbus
    {
        public ModbusUdpNet() : base(new ReverseWordTransform(DataFormat.ABCD)) { }
        public byte Station { get; set; } = 1;
        public DataFormat DataFormat { get => ByteTransform.DataFormat; set => ByteTransform.DataFormat = value; }
        public bool IsStringReverse { get => ByteTransform.IsStringReverseByteWord; set => ByteTransform.IsStringReverseByteWord = value; }
    }

    public class ModbusRtu : SerialDeviceBase, IModbus
    {
        public ModbusRtu() : base(new ReverseWordTransform(DataFormat.ABCD)) { }
        public byte Station { get; set; } = 1;
        public DataFormat DataFormat { get => ByteTransform.DataFormat; set => ByteTransform.DataFormat = value; }
        public bool IsStringReverse { get => ByteTransform.IsStringReverseByteWord; set => ByteTransform.IsStringReverseByteWord = value; }
    }

    public class ModbusAscii : ModbusRtu { }
}

namespace HslCommunication.Profinet.Inovance
{
    using HslCommunication.ModBus;

    public enum InovanceSeries
    {
        AM,
        H3U,
        H5U,
    }

    public class InovanceTcpNet : ModbusTcpNet { public InovanceSeries Series { get; set; } }

    public class InovanceSerialOverTcp : ModbusRtuOverTcp { public InovanceSeries Series { get; set; } }

    public class InovanceSerial : ModbusRtu { public InovanceSeries Series { get; set; } }
}

namespace HslCommunication.Profinet.Siemens
{
    public enum SiemensPLCS
    {
        S1200,
        S300,
        S400,
        S1500,
        S200Smart,
        S200,
    }

    public class SiemensS7Net : NetworkDeviceBase
    {
        public SiemensS7Net(SiemensPLCS siemens) : base(new ReverseBytesTransform())
        {
            CurrentPlc = siemens;
        }
        public SiemensPLCS CurrentPlc { get; }
        public byte Rack { get; set; }
        public byte Slot { get; set; }
    }

    public class SiemensFetchWriteNet : NetworkDeviceBase { public SiemensFetchWriteNet() : base(new ReverseBytesTransform()) { } }

    public class SiemensPPIOverTcp : NetworkDeviceBase { public SiemensPPIOverTcp() : base(new ReverseBytesTransform()) { } }

    public class SiemensPPI : SerialDeviceBase { public SiemensPPI() : base(new ReverseBytesTransform()) { } }

    public class SiemensMPI : SerialDeviceBase { public SiemensMPI() : base(new ReverseBytesTransform()) { } }
}

namespace HslCommunication.Profinet.Keyence
{
    public class KeyenceMcNet : NetworkDeviceBase { public KeyenceMcNet() : base(new RegularByteTransform()) { } }

    public class KeyenceMcAsciiNet : KeyenceMcNet { }

    public class KeyenceNanoSerialOverTcp : KeyenceMcNet { }

    public class KeyenceNanoSerial : SerialDeviceBase { public KeyenceNanoSerial() : base(new RegularByteTransform()) { } }
}

namespace HslCommunication.Profinet.Melsec
{
    public class MelsecMcNet : NetworkDeviceBase { public MelsecMcNet() : base(new RegularByteTransform()) { } }

    public class MelsecMcAsciiNet : MelsecMcNet { }

    public class MelsecMcRNet : MelsecMcNet { }

    public class MelsecA1ENet : MelsecMcNet { }

    public class MelsecA1EAsciiNet : MelsecMcNet { }

    public class MelsecA3CNetOverTcp : MelsecMcNet { }

    public class MelsecCipNet : MelsecMcNet { }

    public class MelsecFxLinksOverTcp : MelsecMcNet { }

    public class MelsecFxSerialOverTcp : MelsecMcNet { }

    public class MelsecMcUdp : NetworkUdpDeviceBase { public MelsecMcUdp() : base(new RegularByteTransform()) { } }

    public class MelsecMcAsciiUdp : MelsecMcUdp { }

    public class MelsecFxSerial : SerialDeviceBase { public MelsecFxSerial() : base(new RegularByteTransform()) { } }

    public class MelsecFxLinks : MelsecFxSerial { }

    public class MelsecA3CNet : MelsecFxSerial { }
}

namespace HslCommunication.Profinet.Omron
{
    public class OmronFinsNet : NetworkDeviceBase
    {
        public OmronFinsNet() : base(new ReverseWordTransform(DataFormat.CDAB)) { }
        /// <summary>Source node address.</summary>
        public byte SA1 { get; set; }
    }

    public class OmronFinsUdp : NetworkUdpDeviceBase
    {
        public OmronFinsUdp() : base(new ReverseWordTransform(DataFormat.CDAB)) { }
        public byte SA1 { get; set; }
    }

    public class OmronHostLinkOverTcp : NetworkDeviceBase
    {
        public OmronHostLinkOverTcp() : base(new ReverseWordTransform(DataFormat.CDAB)) { }
        public byte UnitNumber { get; set; }
    }

    public class OmronHostLinkCModeOverTcp : NetworkDeviceBase { public OmronHostLinkCModeOverTcp() : base(new ReverseWordTransform(DataFormat.CDAB)) { } }

    public class OmronHostLink : SerialDeviceBase
    {
        public OmronHostLink() : base(new ReverseWordTransform(DataFormat.CDAB)) { }
        public byte UnitNumber { get; set; }
    }

    public class OmronHostLinkCMode : SerialDeviceBase { public OmronHostLinkCMode() : base(new ReverseWordTransform(DataFormat.CDAB)) { } }

    public class OmronCipNet : NetworkDeviceBase { public OmronCipNet() : base(new RegularByteTransform()) { } }

    public class OmronConnectedCipNet : NetworkDeviceBase { public OmronConnectedCipNet() : base(new RegularByteTransform()) { } }
}

namespace HslCommunication.Profinet.AllenBradley
{
    public class AllenBradleyNet : NetworkDeviceBase
    {
        public AllenBradleyNet() : base(new RegularByteTransform()) { }

        /// <summary>Writes length elements of the given CIP type code; fails with no device.</summary>
        public OperateResult WriteTag(string address, ushort typeCode, byte[] value, int length = 1) => NotConnected<bool>();
    }

    public class AllenBradleyMicroCip : NetworkDeviceBase { public AllenBradleyMicroCip() : base(new RegularByteTransform()) { } }

    public class AllenBradleyPcccNet : NetworkDeviceBase { public AllenBradleyPcccNet() : base(new RegularByteTransform()) { } }

    public class AllenBradleySLCNet : NetworkDeviceBase { public AllenBradleySLCNet() : base(new RegularByteTransform()) { } }

    public class AllenBradleyDF1Serial : SerialDeviceBase { public AllenBradleyDF1Serial() : base(new RegularByteTransform()) { } }
}

namespace HslCommunication.Profinet.Beckhoff
{
    public class BeckhoffAdsNet : NetworkDeviceBase { public BeckhoffAdsNet() : base(new RegularByteTransform()) { } }
}
