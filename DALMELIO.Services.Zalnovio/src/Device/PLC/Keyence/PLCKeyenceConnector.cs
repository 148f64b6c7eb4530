/*
 * Creates and configures the HslCommunication client for Keyence PLCs. Create maps the protocol to
 * one of four client classes and picks the check-link area by model. Config then gives network
 * clients the connector's IP, port and fixed timeouts.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Keyence;
using System.Net.Sockets;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Keyence
{
    class PLCKeyenceConnector : PlcConnetorBase
    {
        public PLCKeyenceConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol) : base(model, protocol)
        {

        }

        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {

            // KV Nano models use area "MR" for the link check; every other model uses "M", both at
            // address 100.
            SetCheckLinkDefaultPlcAddr(Model == PLCModelEnums.KeyenceKVNano ? "MR" : "M", "100");

            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.KeyenceMcAscii:
                    return new KeyenceMcAsciiNet();
                case PLCCommunicationProtocolEnum.KeyenceMcBinary:
                    return new KeyenceMcNet();
                case PLCCommunicationProtocolEnum.KeyenceNanoSerialOverTcp:
                    return new KeyenceNanoSerialOverTcp();
                case PLCCommunicationProtocolEnum.KeyenceNanoSerialPort:
                    return new KeyenceNanoSerial();
                // Only an unmatched protocol reaches this debug log, because every other case
                // returns directly; the caller receives null.
                default:
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(Core.Enums.VPModule.SECS, nameof(PLCKeyenceConnector), $"Create readWriteNet={protocol}.");
                        }
                        return null;
                    }
            }
        }

        protected override void Config()
        {
            base.Config();
            // A Device that is not NetworkDeviceBase skips this block. For the rest, Ip and Port
            // overwrite anything base.Config() set, and the timeouts are fixed at 500 and 1000
            // whatever the settings hold.
            if (Device is NetworkDeviceBase deviceNetworkDeviceBase)
            {
                deviceNetworkDeviceBase.IpAddress = Ip;
                deviceNetworkDeviceBase.Port = Port;
                deviceNetworkDeviceBase.ConnectTimeOut = 500;
                deviceNetworkDeviceBase.ReceiveTimeOut = 1000;
            }
        }
    }
}
