using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Services.Zalnovio.Device.PLC;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Device/Communication and the PLC settings: TCP line framing, PLC write values and addresses.
    /// </summary>
    public class DevicePlcTests
    {
        [Fact]
        public void TcpServer_ReceivesAClientsLines_JoinedWithTheSeparator()
        {
            Assert.Equal(new[] { "T1,OK,T2,NG" }, SendOverLoopback("T1,OK\r\nT2,NG\r\n", server => { }, 1));
        }

        [Fact]
        public void TcpServer_WithMultiLineOff_ReceivesEachLineAsItsOwnMessage()
        {
            Assert.Equal(new[] { "T1,OK\r\n", "T2,NG\r\n" }, SendOverLoopback("T1,OK\r\nT2,NG\r\n", server => server.UpdateMultiLineData(false), 2));
        }

        [Fact]
        public void TcpServer_WithMultiLineOff_DeliversTheTextAfterTheLastLineOnceThePeerPauses()
        {
            Assert.Equal(new[] { "T1,OK\r\n", "T2" }, SendOverLoopback("T1,OK\r\nT2", server => server.UpdateMultiLineData(false), 2));
        }

        [Fact]
        public void TcpStreamServer_ReceivesTheSliceAClientSendsFromAnOffset()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new ServerStream { IP = "127.0.0.1", Port = port };
            var received = new BlockingCollection<byte[]>();
            server.DataReceivedDataStream += (sender, data) => received.Add(data);
            server.Start();
            var client = new ClientStream("127.0.0.1", port);
            try
            {
                client.Send(new byte[] { 1, 2, 3, 4, 5, 6 }, 2, 3, 1000);
                Assert.True(received.TryTake(out var payload, 5000));
                Assert.Equal(new byte[] { 3, 4, 5 }, payload);
            }
            finally
            {
                client.Stop();
                server.Stop();
            }
        }

        private static string[] SendOverLoopback(string text, Action<ServerBase> configure, int count)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new ServerBase { IP = "127.0.0.1", Port = port };
            configure(server);
            var received = new BlockingCollection<string>();
            server.DataReceived += (sender, data) => received.Add(data);
            server.Start();
            var client = new ClientBase("127.0.0.1", port);
            try
            {
                client.Start();
                client.Send(text);
                var messages = new string[count];
                for (int i = 0; i < count; i++)
                {
                    Assert.True(received.TryTake(out messages[i], 5000));
                }
                return messages;
            }
            finally
            {
                client.Stop();
                server.Stop();
            }
        }

        /// <summary>
        /// A failed connect that throws (no address: the FINS node is read from it) and then one
        /// that fails without an exception (a closed port of this machine): the second reports its
        /// own failure, not the first one's exception.
        /// </summary>
        [Fact]
        public void OmronPlc_AFailedConnectAfterOneThatThrew_DoesNotReportTheEarlierException()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The device's scanner follows the engine's status.
            if (ServiceManager.Instance.GetService<IZalnovioService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
            var visitor = new PLCOrmron().Visitor;
            visitor.SetParamValue(DeviceParameterEnum.PLCCommunicationType, PLCCommunicationProtocolEnum.OmronFinsTcp);
            visitor.SetParamValue(DeviceParameterEnum.TcpIp, "");

            Assert.Equal(ParamResultEnum.Failure, visitor.SetParamValue(DeviceParameterEnum.PLCStart, true));
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out string first);
            Assert.False(string.IsNullOrEmpty(first));

            visitor.SetParamValue(DeviceParameterEnum.TcpIp, "127.0.0.1");
            visitor.SetParamValue(DeviceParameterEnum.TcpPort, closedPort);
            Assert.Equal(ParamResultEnum.Failure, visitor.SetParamValue(DeviceParameterEnum.PLCStart, true));
            visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out string second);
            Assert.NotEqual(first, second);
        }

        /// <summary>
        /// A TCP pipe (the link of the TCP light controllers) closed and opened again, as a
        /// reconnect does, connects again.
        /// </summary>
        [Fact]
        public void TcpPipe_OpenedAgainAfterClose_Connects()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var pipe = new TcpPipe();
                pipe.NetInni("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                Assert.True(pipe.Open());
                pipe.Close();
                Assert.True(pipe.Open());
                pipe.Close();
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// A reply shorter than the length asked for comes back with its own length, not padded.
        /// </summary>
        [Fact]
        public void TcpPipe_ShortReply_IsReturnedWithItsOwnLength()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var pipe = new TcpPipe();
                pipe.NetInni("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                Assert.True(pipe.Open());
                using (var device = listener.AcceptTcpClient())
                {
                    device.GetStream().Write(new byte[] { 0xFF, 0x11 }, 0, 2);
                    var (result, data) = pipe.Read(6);
                    Assert.Equal(SpResult.Success, result);
                    Assert.Equal(new byte[] { 0xFF, 0x11 }, data);
                }
                pipe.Close();
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// A read-only block whose items fill it exactly: the block data a scan delivers decodes
        /// every item, the last one too.
        /// </summary>
        [Fact]
        public void PlcStructBlock_ItemsFillingTheBlock_AllDecodeFromTheScannedData()
        {
            if (ServiceManager.Instance.GetService<IZalnovioService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
            var block = new PlcStructDataInfo(PlcDataReadWriteModeEnum.ReadOnly) { DataType = PLCDataTypeEnum.Byte, Length = 2 };
            var first = new PlcStructItemInfo { Name = "RAddr_1", DataType = PLCDataTypeEnum.Byte, Length = 1 };
            var last = new PlcStructItemInfo { Name = "RAddr_2", DataType = PLCDataTypeEnum.Byte, Length = 1 };
            block.AddRange(new IPlcStructItemInfo[] { first, last });
            var data = new PlcStructData(new PLCOrmron(), block);
            // The connectors' resolver (internal), over the byte order of the PC.
            var resolverType = typeof(PlcStructData).Assembly.GetType("DALMELIO.Services.Zalnovio.Device.PLC.Hsl.HslStructDataResolver");
            data.SetStructDataResolver((IPlcStructDataResolver)Activator.CreateInstance(resolverType, new HslCommunication.Core.RegularByteTransform()));

            data.SetStructData(new byte[] { 7, 9 });
            Assert.Equal((byte)7, data.GetReadValue(first));
            Assert.Equal((byte)9, data.GetReadValue(last));
        }

        [Fact]
        public void PlcWriteValue_ParsesCommaSeparatedValuesIntoTheTypedValue()
        {
            Assert.Equal(PlcWriteValueParseResultEnum.Success, PLCInputSettingBase.ParseWriteValue("1,2,-3", PLCDataTypeEnum.Int16, 3, PLCCodeEnum.UTF8, out var values));
            Assert.Equal(new short[] { 1, 2, -3 }, values);
            Assert.Equal(PlcWriteValueParseResultEnum.Success, PLCInputSettingBase.ParseWriteValue("7", PLCDataTypeEnum.Int32, 1, PLCCodeEnum.UTF8, out var single));
            Assert.Equal(7, single);
        }

        [Fact]
        public void PlcWriteValue_RejectsWrongCountTypeAndLength()
        {
            Assert.Equal(PlcWriteValueParseResultEnum.InputLengthError, PLCInputSettingBase.ParseWriteValue("1,2", PLCDataTypeEnum.Int16, 3, PLCCodeEnum.UTF8, out _));
            Assert.Equal(PlcWriteValueParseResultEnum.DataTypeError, PLCInputSettingBase.ParseWriteValue("1,x", PLCDataTypeEnum.Int16, 2, PLCCodeEnum.UTF8, out _));
            Assert.Equal(PlcWriteValueParseResultEnum.InputLengthError, PLCInputSettingBase.ParseWriteValue("abc", PLCDataTypeEnum.Char, 2, PLCCodeEnum.ASCII, out _));
            Assert.Equal(PlcWriteValueParseResultEnum.CannotBeEmpty, PLCInputSettingBase.ParseWriteValue("", PLCDataTypeEnum.Int16, 1, PLCCodeEnum.UTF8, out _));
            Assert.Equal(PlcWriteValueParseResultEnum.CannotBeEmptyType, PLCInputSettingBase.ParseWriteValue("1", PLCDataTypeEnum.None, 1, PLCCodeEnum.UTF8, out _));
        }

        [Fact]
        public void PlcAddress_AcceptsDigitsAndDots_RejectsOtherForms()
        {
            Assert.Equal(PlcAddressValidateResultEnum.Success, PLCInputSettingBase.ValidatePlcAddress("100.2"));
            Assert.Equal(PlcAddressValidateResultEnum.CannotBeEmpty, PLCInputSettingBase.ValidatePlcAddress("  "));
            Assert.Equal(PlcAddressValidateResultEnum.IllegalFormat, PLCInputSettingBase.ValidatePlcAddress(".5"));
            Assert.Equal(PlcAddressValidateResultEnum.IllegalFormat, PLCInputSettingBase.ValidatePlcAddress("1.2.3.4"));
            Assert.Equal(PlcAddressValidateResultEnum.IllegalCharacter, PLCInputSettingBase.ValidatePlcAddress("D100"));
        }
    }
}
