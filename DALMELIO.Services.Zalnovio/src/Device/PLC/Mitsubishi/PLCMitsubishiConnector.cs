/*
 * Creates the HslCommunication client for Mitsubishi Melsec PLCs and decides whether the link to
 * it is alive. Create maps each of fourteen protocol values to its client class and registers "M"
 * 100 as the check-link address. CheckLinkState tests network clients with a ping to their IP
 * address and other clients with a bool read at the default data area and address. Either probe
 * restarts the shared stopwatch when it succeeds.
 */
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Melsec;
using System.Net.NetworkInformation;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Mitsubishi
{
    class PLCMitsubishiConnector : PlcConnetorBase
    {
        /// <summary>
        /// One Ping instance per connector, created in the constructor and reused by every
        /// CheckLinkState call.
        /// </summary>
        Ping _pingSender;
        public PLCMitsubishiConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol) : base(model, protocol)
        {
            _pingSender = new Ping();
        }

        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {
            SetCheckLinkDefaultPlcAddr("M", "100");

            IReadWriteNet readWriteNet = null;

            // A protocol with no case here leaves readWriteNet null; the debug log still runs and
            // null is returned.
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.MelsecA1EAsciiTcp:
                    readWriteNet = new MelsecA1EAsciiNet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecA1EBinaryTcp:
                    readWriteNet = new MelsecA1ENet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecA3COverTcp:
                    readWriteNet = new MelsecA3CNetOverTcp();
                    break;
                case PLCCommunicationProtocolEnum.MelsecCip:
                    readWriteNet = new MelsecCipNet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecFxLinksOverTcp:
                    readWriteNet = new MelsecFxLinksOverTcp();
                    break;
                case PLCCommunicationProtocolEnum.MelsecFxSerialOverTcp:
                    readWriteNet = new MelsecFxSerialOverTcp();
                    break;
                case PLCCommunicationProtocolEnum.MelsecMcAsciiTcp:
                    readWriteNet = new MelsecMcAsciiNet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecMcBinaryTcp:
                    readWriteNet = new MelsecMcNet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecMcRTcp:
                    readWriteNet = new MelsecMcRNet();
                    break;
                case PLCCommunicationProtocolEnum.MelsecMcAsciiUdp:
                    readWriteNet = new MelsecMcAsciiUdp();
                    break;
                case PLCCommunicationProtocolEnum.MelsecMcBinaryUdp:
                    readWriteNet = new MelsecMcUdp();
                    break;
                case PLCCommunicationProtocolEnum.MelsecFxLinksSerialPort:
                    readWriteNet = new MelsecFxLinks();
                    break;
                case PLCCommunicationProtocolEnum.MelsecFxSerialPort:
                    readWriteNet = new MelsecFxSerial();
                    break;
                case PLCCommunicationProtocolEnum.MelsecA3CSerialPort:
                    readWriteNet = new MelsecA3CNet();
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.SECS, nameof(PLCMitsubishiConnector), $"Create readWriteNet={protocol}.");
            }
            return readWriteNet;
        }

        /// <summary>
        /// Returns true at once when the reconnect check is disabled, so a disabled check reports
        /// the link as up. Otherwise it returns true only when a probe succeeds, and false when
        /// _deviceNet is null or the probe fails.
        /// </summary>
        public override bool CheckLinkState()
        {
            if (!_enablePLCReConnectCheck)
                return true;

            if (_deviceNet != null && _enablePLCReConnectCheck)
            {
                // For network clients, a ping that reaches the IP address counts as a live link;
                // no PLC read is made on this path.
                if (_deviceNet is NetworkDeviceBase networkDeviceBase)
                {
                    PingReply pingReply = _pingSender.Send(networkDeviceBase.IpAddress);
                    // Any status other than Success falls through to false without restarting the
                    // stopwatch.
                    if (pingReply.Status == IPStatus.Success)
                    {
                        // Restart sets the stopwatch's elapsed time back to zero, so it measures
                        // time since the last good check; failures leave it running.
                        _stopwatch.Restart();
                        return true;
                    }
                }
                else
                {
                    // Clients that are not NetworkDeviceBase are probed by reading one bool at the
                    // default area and address; an ErrorCode of zero or more counts as success.
                    var dataArea = GetDataAddress(_defaultDataArea, _defaultAddr);
                    if (_deviceNet.ReadBool(dataArea).ErrorCode >= 0)
                    {
                        _stopwatch.Restart();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
