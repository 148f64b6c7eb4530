/*
 * Drives a serial port through a SerialPortVisitor, where every hardware action is a visitor
 * parameter get or set keyed by DeviceParameterEnum. OnInitialize pushes the SerialPortSetting
 * values, requests a start and marks the device Opened only if the read-back start state confirms
 * it. OnUnInitialize does the reverse. Reads and writes first check Status and, when
 * _tryConneteDevice allows it, call EnsureDeviceConnected once before giving up. Data is read only
 * as strings, and every write raises DataSended with its outcome.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.DeviceEntities;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class SerialPortDevice : CommunicationBase
    {
        public SerialPortDevice() : base("SerialPort")
        {
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CommunicationSerialPort;

        public override void ClearCache(int port = 0)
        {
            // The port argument is sent as the ClearCache value, and the result of the set is not
            // checked.
            TrySetParamValueToVisitor(DeviceParameterEnum.ClearCache, port, "CleanCache");
        }

        /// <summary>
        /// 串口按字符串收数据，不支持按字节读取
        /// </summary>
        public override IDeviceRunResult ReadData(int timeOut, int port, out byte[] datas)
        {
            // Always fails without touching the port, leaving datas null.
            datas = null;
            return new DeviceRunResultBase(false, "Not Supported");
        }

        public override IDeviceRunResult ReadData(int timeOut, int port, out string datas)
        {
            datas = null;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"ReadData start, port={port}, datas={datas}");
            }

            // If reconnecting is allowed, EnsureDeviceConnected is tried once and Status is
            // checked again below; otherwise the call fails at once.
            if (Status != DeviceStatus.Opened)// 检查设备工作状态
            {
                if (!_tryConneteDevice)
                {
                    RunningLog.WriteError(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), Name, "0x0070001D", " "+ TranslateHelper.Translate("Device.NotConnected"));
                    return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
                }
                else
                {
                    EnsureDeviceConnected();
                }
            }

            if (Status == DeviceStatus.Opened)
            {
                // Success needs both a successful visitor read and a non-empty string, so an empty
                // reply reports failure with "Not Available". timeOut and port travel together as
                // a two-element int array.
                return new DeviceRunResultBase(TryGetParamValueFromVisitor(DeviceParameterEnum.ReadData, new[] { timeOut, port }, out datas, "Serial ReadData") && !string.IsNullOrEmpty(datas), "Not Available");
            }
            else
            {
                RunningLog.WriteError(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), Name, "0x0070001D", " "+ TranslateHelper.Translate("Device.NotConnected"));
                return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
            }
        }

        public override IDeviceRunResult WriteData(string datas, int port = 0)
        {
            var runRes = InnerWriteData(datas);
            // DataSended is raised for failed writes too, carrying IsSuccess false, and it fires
            // before the debug log.
            RaiseDataSended(new DataSendedEventArgs(datas, runRes.IsSuccess));

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"WriteData start, port={port}, datas={datas}");
            }

            return runRes;
        }

        public override IDeviceRunResult WriteData(byte[] datas, int port = 0)
        {
            var runRes = InnerWriteData(datas);
            RaiseDataSended(new DataSendedEventArgs(datas, runRes.IsSuccess));

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"WriteData start, port={port}, datas length={datas.Length}");
            }

            return runRes;
        }

        /// <summary>
        /// Shared by both WriteData overloads, so the string or byte array reaches the visitor as
        /// the same WriteData value.
        /// </summary>
        private IDeviceRunResult InnerWriteData(object data)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"InnerWriteData start, Status={Status}");
            }

            if (Status != DeviceStatus.Opened)
            {
                if (!_tryConneteDevice)
                {
                    RunningLog.WriteError(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), Name, "0x0070001E", " "+ TranslateHelper.Translate("Device.NotConnected"));
                    return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
                }
                else
                {
                    EnsureDeviceConnected();
                }
            }

            if (Status == DeviceStatus.Opened)
            {
                // Success here is only the return value of the visitor set; nothing is read back
                // to confirm delivery.
                return new DeviceRunResultBase(TrySetParamValueToVisitor(DeviceParameterEnum.WriteData, data, "Serial WriteData"), TranslateHelper.Translate("Data.NotAvailable"));
            }
            else
            {
                RunningLog.WriteError(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), Name, "0x0070001E", " "+ TranslateHelper.Translate("Device.NotConnected"));
                return new DeviceRunResultBase(false, TranslateHelper.Translate("Device.NotConnected"));
            }
        }

        protected override IDeviceInputSetting CreateSetting()
        {
            return new SerialPortSetting();
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new SerialPortVisitor(this);
        }

        protected override DeviceResultEnum OnInitialize()
        {
            var setting = Setting as SerialPortSetting;
            // When the device is already Opened, settings are not reapplied and Success is
            // returned.
            if (Status != DeviceStatus.Opened)// 每次都要重新连接新建Device
            {
                // Port name, baud rate, data bits, parity, stop bits and DTR are all set before
                // the start request, and none of these results are checked; only the start
                // read-back below decides the outcome.
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortName, setting.PortName, "Initialize Set SerialPortName");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialBaudRate, setting.BaudRate, "Initialize Set SerialBaudRate");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialDataBits, setting.DataBits, "Initialize Set SerialDataBits");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialParity, setting.Parity, "Initialize Set SerialParity");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialStopBits, setting.StopBits, "Initialize Set SerialStopBits");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialDTR, setting.Dtr, "Initialize Set SerialDTR");

                // SyncRead is copied from the setting on each initialization that actually opens
                // the port.
                SyncRead = setting.SyncRead;

                TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortStart, true, "Initialize Start SerialPort");

                bool opened = false;
                // The open state is read back rather than taken from the set call; if it reads
                // false, Status is left as it was and Failed is returned.
                TryGetParamValueFromVisitor(DeviceParameterEnum.SerialPortStart, null, out opened, "Initialize Get SerialPortStart");

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"OnInitialize done, Status={opened}");
                }

                if (!opened)
                {
                    return DeviceResultEnum.Failed;
                }

                Status = DeviceStatus.Opened;
            }

            return DeviceResultEnum.Success;
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            if (Status == DeviceStatus.Opened)
            {
                // Stopping is confirmed the same way: the port must read back as not started
                // before Status becomes Closed.
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortStart, false, "Initialize Stop SerialPort");

                bool opened = false;
                TryGetParamValueFromVisitor(DeviceParameterEnum.SerialPortStart, null, out opened, "UnInitialize Get SerialPortStart");

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Services, DeviceTypeEnum.CommunicationSerialPort.ToString(), $"OnUnInitialize done, Status={opened}");
                }

                if (!opened)
                {
                    Status = DeviceStatus.Closed;
                    return DeviceResultEnum.Success;
                }
                else
                {
                    // The port still reads as started after the stop request, so the result is
                    // Failed and Status stays Opened.
                    return DeviceResultEnum.Failed;
                }
            }
            else
            {
               // A device that is not Opened already counts as closed, so no visitor calls are
               // made.
               return DeviceResultEnum.Success;
            }
        }
    }
}
