/*
 * Presents a TCP stream connection as a device of the TcpBase model. ReadData fetches the last
 * received data from the visitor that CreateVisitor builds, connecting first when
 * _tryConneteDevice allows it. Both WriteData overloads send through InnerWriteData. They then
 * raise a DataSended event carrying either a length summary or the sent bytes.
 */
using System;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using LogBase = DALMELIO.Core.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class TcpStream : TcpBase, ITcpDataStream
    {
        private static readonly int SendStreamBufferSize;
        /// <summary>
        /// Scratch array for the ASCII text of short sends. It is resized to validLength when the
        /// lengths differ and reused across calls.
        /// </summary>
        private byte[] _actualData;

        static TcpStream()
        {
            SendStreamBufferSize = ResourceManager.GetValue("TCP", "SendStreamBufferSize", 10485760);
        }

        public TcpStream() : base(nameof(TcpStream))
        {
            _actualData = new byte[4];
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CommunicationTcpStream;

        /// <summary>
        ///     read data from stream interface
        /// </summary>
        /// <param name="timeOut"></param>
        /// <param name="port"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public override IDeviceRunResult ReadData(int timeOut, int port, out byte[] datas)
        {
            // Success needs an opened device, a true visitor result and non-empty data. timeOut
            // and port are passed to the visitor as its two arguments.
            datas = null;

            if (this.Status != DeviceStatus.Opened)
            {
                // Without _tryConneteDevice a closed device fails at once. With it, one connect
                // attempt is made and Status is checked again below.
                if (!_tryConneteDevice)
                    return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
                this.EnsureDeviceConnected();
            }

            if (LogBase.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, nameof(TcpStream),
                    $"ReadData Status={this.Status}.");

            if (this.Status == DeviceStatus.Opened)
                return new DeviceRunResultBase(
                    this.TryGetParamValueFromVisitor(DeviceParameterEnum.LastData, new[] { timeOut, port }, out datas,
                        "ReadData") &&
                    datas != null && datas.Length > 0, TranslateHelper.Translate("Data.NotAvailable"));
            // The device is still not opened after the connect attempt.
            datas = null;
            return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
        }

        /// <summary>
        ///     write data to base stream interface
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="clients"></param>
        /// <returns></returns>
        public override IDeviceRunResult WriteData(byte[] datas, ClientsInfo clients)
        {
            // DataSended is raised after the send whatever its outcome and carries res.IsSuccess.
            IDeviceRunResult res = InnerWriteData(new WriteDataInfo(datas, clients, datas.Length));

            // Above 32 bytes only the length is reported. 32 bytes or fewer are decoded as ASCII,
            // where bytes above 127 show as '?'.
            if (datas.Length > 32)

                RaiseDataSended(new DataSendedEventArgs($"Send data stream, length={datas.Length}", res.IsSuccess));
            else
            {
                var strData = Encoding.ASCII.GetString(datas);
                RaiseDataSended(new DataSendedEventArgs(strData, res.IsSuccess));
            }

            if (LogBase.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, nameof(TcpStream),
                    $"Write datas length={datas.Length},r={res}.");

            return res;
        }

        public override IDeviceRunResult WriteData(byte[] datas, int timeout, int port = 0, int validLength = -1)
        {
            // validLength is the count of meaningful bytes at the start of datas.
            IDeviceRunResult res = InnerWriteData(new WriteDataInfo(datas, port, timeout, validLength));

            // The summary is used only when both lengths exceed 32. A 100-byte array with
            // validLength 5 takes the next branch and reports its first 5 bytes as text.
            if (datas.Length > 32 && validLength > 32)

                RaiseDataSended(
                    new DataSendedEventArgs($"Send data stream, length={validLength}",
                        res.IsSuccess));
            else if (validLength > 0)
            {
                if (validLength != _actualData.Length) Array.Resize(ref _actualData, validLength);

                Array.Copy(datas, _actualData, validLength);
                var strData = Encoding.ASCII.GetString(_actualData);
                RaiseDataSended(new DataSendedEventArgs(strData, res.IsSuccess));
            }
            else
            {
                // With no positive validLength, the raw array is passed to the event.
                RaiseDataSended(new DataSendedEventArgs(datas, res.IsSuccess));
            }

            if (LogBase.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, nameof(TcpBase),
                    $"WriteData datas length={validLength} done r={res}.");

            return res;
        }

        /// <summary>
        /// The visitor built here answers the LastData query made by ReadData.
        /// </summary>
        protected override IDeviceVisitor CreateVisitor()
        {
            return new TcpStreamVisitor(this);
        }
    }
}
