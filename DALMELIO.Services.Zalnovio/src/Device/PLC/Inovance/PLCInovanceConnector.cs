/*
 * Builds and configures the HslCommunication client for Inovance PLCs. Create picks one of three
 * client classes from the protocol and gives it the series derived from the model. Config then
 * sets the Modbus station, byte order and string reversal on Device when it implements IModbus.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.ModBus;
using HslCommunication.Profinet.Inovance;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Inovance
{
    class PLCInovanceConnector : PlcConnetorBase
    {
        public PLCInovanceConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol) : base(model, protocol)
        {
        }

        protected override void Config()
        {
            base.Config();
            // Only a Device that implements IModbus gets these settings; any other Device is left
            // as base.Config() set it.
            if (Device is IModbus modbus)
            {
                // Slot becomes the station number through a byte cast, so it must lie in 0–255;
                // the setting default of 1 gives station 1.
                modbus.Station = (byte)Slot;
                modbus.DataFormat = HslHelper.ToHslDataFormat(PlcDataFormat);
                modbus.IsStringReverse = IsStringSeversal;
            }
        }

        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {

            // The check-link area and address are registered before the switch, so they are set
            // even when the protocol matches no case.
            SetCheckLinkDefaultPlcAddr("M", "100");

            IReadWriteNet readWriteNet = null;

            var inovanceSeries = HslHelper.ToHslInovanceSeries(Model);
            // A protocol outside the three Inovance cases leaves readWriteNet null; the debug log
            // still runs and null is returned.
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.InovanceTcp:
                    readWriteNet = new InovanceTcpNet() { Series = inovanceSeries };
                    break;
                case PLCCommunicationProtocolEnum.InovanceSerialOverTcp:
                    readWriteNet = new InovanceSerialOverTcp() { Series = inovanceSeries };
                    break;
                case PLCCommunicationProtocolEnum.InovanceSerialPort:
                    readWriteNet = new InovanceSerial() { Series = inovanceSeries };
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.SECS, nameof(PLCInovanceConnector), $"Create readWriteNet={protocol}.");
            }

            return readWriteNet;
        }
    }
}
