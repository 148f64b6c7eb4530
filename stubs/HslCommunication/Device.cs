// Stand-in for HslCommunication: the device base classes behind every PLC driver. There is no
// device to reach: opening a link fails and every read or write returns a failed result with a
// negative ErrorCode.
using System.IO.Ports;
using System.Text;
using HslCommunication.Core;
using HslCommunication.LogNet;

namespace HslCommunication.Core
{
    /// <summary>Typed reads and writes at a PLC address.</summary>
    public interface IReadWriteNet
    {
        ILogNet LogNet { get; set; }

        OperateResult<byte[]> Read(string address, ushort length);
        OperateResult<bool> ReadBool(string address);
        OperateResult<bool[]> ReadBool(string address, ushort length);
        OperateResult<short> ReadInt16(string address);
        OperateResult<short[]> ReadInt16(string address, ushort length);
        OperateResult<ushort> ReadUInt16(string address);
        OperateResult<ushort[]> ReadUInt16(string address, ushort length);
        OperateResult<int> ReadInt32(string address);
        OperateResult<int[]> ReadInt32(string address, ushort length);
        OperateResult<uint> ReadUInt32(string address);
        OperateResult<uint[]> ReadUInt32(string address, ushort length);
        OperateResult<long> ReadInt64(string address);
        OperateResult<long[]> ReadInt64(string address, ushort length);
        OperateResult<ulong> ReadUInt64(string address);
        OperateResult<ulong[]> ReadUInt64(string address, ushort length);
        OperateResult<float> ReadFloat(string address);
        OperateResult<float[]> ReadFloat(string address, ushort length);
        OperateResult<double> ReadDouble(string address);
        OperateResult<double[]> ReadDouble(string address, ushort length);
        OperateResult<string> ReadString(string address, ushort length, Encoding encoding);

        OperateResult Write(string address, byte[] value);
        OperateResult Write(string address, bool value);
        OperateResult Write(string address, bool[] value);
        OperateResult Write(string address, short value);
        OperateResult Write(string address, short[] values);
        OperateResult Write(string address, ushort value);
        OperateResult Write(string address, ushort[] values);
        OperateResult Write(string address, int value);
        OperateResult Write(string address, int[] values);
        OperateResult Write(string address, uint value);
        OperateResult Write(string address, uint[] values);
        OperateResult Write(string address, long value);
        OperateResult Write(string address, long[] values);
        OperateResult Write(string address, ulong value);
        OperateResult Write(string address, ulong[] values);
        OperateResult Write(string address, float value);
        OperateResult Write(string address, float[] values);
        OperateResult Write(string address, double value);
        OperateResult Write(string address, double[] values);
        OperateResult Write(string address, string value, int length, Encoding encoding);
    }

    /// <summary>A driver with its own byte order.</summary>
    public interface IReadWriteDevice : IReadWriteNet
    {
        IByteTransform ByteTransform { get; }
    }

    /// <summary>Root of the stand-in drivers: every read and write fails, as no link is ever open.</summary>
    public abstract class DeviceCommunication : IReadWriteDevice
    {
        protected DeviceCommunication(IByteTransform byteTransform)
        {
            ByteTransform = byteTransform;
        }

        public ILogNet LogNet { get; set; }
        public IByteTransform ByteTransform { get; }

        /// <summary>The failed result of an operation on a device that is not connected.</summary>
        protected OperateResult<T> NotConnected<T>()
        {
            return new OperateResult<T> { IsSuccess = false, ErrorCode = -1, Message = $"{this}: no device connected (HslCommunication stand-in)" };
        }

        /// <summary>The failed result of opening the link, which is also logged.</summary>
        protected OperateResult ConnectFailed()
        {
            var result = NotConnected<bool>();
            LogNet?.WriteDebug(GetType().Name, result.Message);
            return result;
        }

        public OperateResult<byte[]> Read(string address, ushort length) => NotConnected<byte[]>();
        public OperateResult<bool> ReadBool(string address) => NotConnected<bool>();
        public OperateResult<bool[]> ReadBool(string address, ushort length) => NotConnected<bool[]>();
        public OperateResult<short> ReadInt16(string address) => NotConnected<short>();
        public OperateResult<short[]> ReadInt16(string address, ushort length) => NotConnected<short[]>();
        public OperateResult<ushort> ReadUInt16(string address) => NotConnected<ushort>();
        public OperateResult<ushort[]> ReadUInt16(string address, ushort length) => NotConnected<ushort[]>();
        public OperateResult<int> ReadInt32(string address) => NotConnected<int>();
        public OperateResult<int[]> ReadInt32(string address, ushort length) => NotConnected<int[]>();
        public OperateResult<uint> ReadUInt32(string address) => NotConnected<uint>();
        public OperateResult<uint[]> ReadUInt32(string address, ushort length) => NotConnected<uint[]>();
        public OperateResult<long> ReadInt64(string address) => NotConnected<long>();
        public OperateResult<long[]> ReadInt64(string address, ushort length) => NotConnected<long[]>();
        public OperateResult<ulong> ReadUInt64(string address) => NotConnected<ulong>();
        public OperateResult<ulong[]> ReadUInt64(string address, ushort length) => NotConnected<ulong[]>();
        public OperateResult<float> ReadFloat(string address) => NotConnected<float>();
        public OperateResult<float[]> ReadFloat(string address, ushort length) => NotConnected<float[]>();
        public OperateResult<double> ReadDouble(string address) => NotConnected<double>();
        public OperateResult<double[]> ReadDouble(string address, ushort length) => NotConnected<double[]>();
        public OperateResult<string> ReadString(string address, ushort length, Encoding encoding) => NotConnected<string>();

        public OperateResult Write(string address, byte[] value) => NotConnected<bool>();
        public OperateResult Write(string address, bool value) => NotConnected<bool>();
        public OperateResult Write(string address, bool[] value) => NotConnected<bool>();
        public OperateResult Write(string address, short value) => NotConnected<bool>();
        public OperateResult Write(string address, short[] values) => NotConnected<bool>();
        public OperateResult Write(string address, ushort value) => NotConnected<bool>();
        public OperateResult Write(string address, ushort[] values) => NotConnected<bool>();
        public OperateResult Write(string address, int value) => NotConnected<bool>();
        public OperateResult Write(string address, int[] values) => NotConnected<bool>();
        public OperateResult Write(string address, uint value) => NotConnected<bool>();
        public OperateResult Write(string address, uint[] values) => NotConnected<bool>();
        public OperateResult Write(string address, long value) => NotConnected<bool>();
        public OperateResult Write(string address, long[] values) => NotConnected<bool>();
        public OperateResult Write(string address, ulong value) => NotConnected<bool>();
        public OperateResult Write(string address, ulong[] values) => NotConnected<bool>();
        public OperateResult Write(string address, float value) => NotConnected<bool>();
        public OperateResult Write(string address, float[] values) => NotConnected<bool>();
        public OperateResult Write(string address, double value) => NotConnected<bool>();
        public OperateResult Write(string address, double[] values) => NotConnected<bool>();
        public OperateResult Write(string address, string value, int length, Encoding encoding) => NotConnected<bool>();
    }
}

namespace HslCommunication.Core.Net
{
    /// <summary>A driver over a TCP session.</summary>
    public abstract class NetworkDoubleBase : DeviceCommunication
    {
        protected NetworkDoubleBase(IByteTransform byteTransform) : base(byteTransform) { }

        public string IpAddress { get; set; }
        public int Port { get; set; }
        public int ConnectTimeOut { get; set; }
        public int ReceiveTimeOut { get; set; }

        /// <summary>Always fails: the stand-in has no device behind the address.</summary>
        public OperateResult ConnectServer() => ConnectFailed();

        public OperateResult ConnectClose() => new OperateResult { IsSuccess = true };

        public override string ToString() => $"{GetType().Name}[{IpAddress}:{Port}]";
    }

    public abstract class NetworkDeviceBase : NetworkDoubleBase
    {
        protected NetworkDeviceBase(IByteTransform byteTransform) : base(byteTransform) { }
    }

    /// <summary>A driver over UDP, which opens no session.</summary>
    public abstract class NetworkUdpBase : DeviceCommunication
    {
        protected NetworkUdpBase(IByteTransform byteTransform) : base(byteTransform) { }

        public string IpAddress { get; set; }
        public int Port { get; set; }

        public override string ToString() => $"{GetType().Name}[{IpAddress}:{Port}]";
    }

    public abstract class NetworkUdpDeviceBase : NetworkUdpBase
    {
        protected NetworkUdpDeviceBase(IByteTransform byteTransform) : base(byteTransform) { }
    }
}

namespace HslCommunication.Serial
{
    /// <summary>A driver over a serial port.</summary>
    public abstract class SerialDeviceBase : DeviceCommunication
    {
        protected SerialDeviceBase(IByteTransform byteTransform) : base(byteTransform) { }

        public string PortName { get; private set; }
        public int BaudRate { get; private set; }
        public int DataBits { get; private set; }
        public StopBits StopBits { get; private set; }
        public Parity Parity { get; private set; }

        public void SerialPortInni(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            PortName = portName;
            BaudRate = baudRate;
            DataBits = dataBits;
            StopBits = stopBits;
            Parity = parity;
        }

        /// <summary>Always fails: the stand-in opens no port.</summary>
        public OperateResult Open() => ConnectFailed();

        public void Close() { }

        public override string ToString() => $"{GetType().Name}[{PortName}]";
    }
}
