/*
 * Creates and configures the HslCommunication client for Omron PLCs. Create maps eight protocol
 * values to client classes and registers "D" 100 as the check-link address. Config converts the
 * data format and string-reversal setting once, then applies them to whichever Omron client type
 * Device is. HostLink over TCP and serial HostLink also take Slot as their unit number. FINS TCP
 * and UDP instead take a source node that GetLocalNode computes from the PLC IP.
 */
using System;
using System.Net.Sockets;
using HslCommunication;
using HslCommunication.Core;
using HslCommunication.Core.Net;
using HslCommunication.Profinet.Omron;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Ormron
{
    class PLCOrmronConnector : PlcConnetorBase
    {
        public PLCOrmronConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
            : base(model, protocol)
        {
        }

        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {

            SetCheckLinkDefaultPlcAddr("D", "100");

            // An unmatched protocol leaves this null; the debug log still runs and null is
            // returned.
            IReadWriteDevice readWriteNet = null;

            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.OmronCip:
                    readWriteNet = new OmronCipNet();
                    break;
                case PLCCommunicationProtocolEnum.OmronConnectedCip:
                    readWriteNet = new OmronConnectedCipNet();
                    break;
                case PLCCommunicationProtocolEnum.OmronFinsTcp:
                    readWriteNet = new OmronFinsNet();
                    break;
                case PLCCommunicationProtocolEnum.OmronFinsUdp:
                    readWriteNet = new OmronFinsUdp();
                    break;
                case PLCCommunicationProtocolEnum.OmronHostLink:
                    readWriteNet = new OmronHostLink();
                    break;
                case PLCCommunicationProtocolEnum.OmronHostLinkOverTcp:
                    readWriteNet = new OmronHostLinkOverTcp();
                    break;
                case PLCCommunicationProtocolEnum.OmronHostLinkCMode:
                    readWriteNet = new OmronHostLinkCMode();
                    break;
                case PLCCommunicationProtocolEnum.OmronHostLinkCModeOverTcp:
                    readWriteNet = new OmronHostLinkCModeOverTcp();
                    break;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.SECS, nameof(PLCOrmronConnector), $"Create readWriteNet={protocol}.");
            }

            return readWriteNet;
        }

        /// <summary>
        /// The FINS source node is this machine's node: the last octet of its own address on the
        /// route to the PLC. The PLC's last octet is the destination node, so it cannot be used.
        /// </summary>
        private static byte GetLocalNode(string ip)
        {
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // A UDP connect sends nothing; it only picks the local address.
                socket.Connect(System.Net.IPAddress.Parse(ip), 9600);
                return ((System.Net.IPEndPoint)socket.LocalEndPoint).Address.GetAddressBytes()[3];
            }
        }

        protected override void Config()
        {
            base.Config();
            // These are computed once before the type checks, so every branch applies the same
            // converted format and reversal flag.
            var dataFormat = HslHelper.ToHslDataFormat(PlcDataFormat);
            var IsStringReverseByteWord = IsStringSeversal;

            // The chain is first-match: only the branch for the first matching type runs, so order
            // matters if one of these types derives from another. A Device of none of these types
            // gets no Omron-specific settings here.
            if (Device is OmronHostLinkOverTcp omronHostLinkOverTcp)
            {
                // Slot is cast to byte as the HostLink unit number, so it must fit in 0–255.
                omronHostLinkOverTcp.UnitNumber = (byte)Slot;
                omronHostLinkOverTcp.ByteTransform.DataFormat = dataFormat;
                omronHostLinkOverTcp.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
            }
            else if (Device is OmronFinsNet omronFinsTcp)
            {
                omronFinsTcp.ByteTransform.DataFormat = dataFormat;
                omronFinsTcp.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
                // SA1 comes from the local address on the route to Ip, not from Slot. GetLocalNode
                // opens and disposes a UDP socket each time Config runs.
                omronFinsTcp.SA1 = GetLocalNode(Ip);
            }
            else if (Device is OmronFinsUdp omronFinsUdp)
            {
                omronFinsUdp.ByteTransform.DataFormat = dataFormat;
                omronFinsUdp.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
                // Uses the same source-node rule as FINS TCP; Slot is not used here either.
                omronFinsUdp.SA1 = GetLocalNode(Ip);
            }
            else if (Device is OmronHostLink omronHostLink)
            {
                omronHostLink.ByteTransform.DataFormat = dataFormat;
                omronHostLink.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
                omronHostLink.UnitNumber = (byte)Slot;
            }
            else if (Device is OmronCipNet omronCipNet)
            {
                // CIP clients take only the byte order and string settings; Slot is not applied.
                omronCipNet.ByteTransform.DataFormat = dataFormat;
                omronCipNet.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
            }
            else if (Device is OmronConnectedCipNet omronConnectedCipNet)
            {
                omronConnectedCipNet.ByteTransform.DataFormat = dataFormat;
                omronConnectedCipNet.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
            }
            else if (Device is OmronHostLinkCMode omronHostLinkCMode)
            {
                // The two C-mode HostLink branches set no UnitNumber, unlike the other two
                // HostLink branches.
                omronHostLinkCMode.ByteTransform.DataFormat = dataFormat;
                omronHostLinkCMode.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
            }
            else if (Device is OmronHostLinkCModeOverTcp omronHostLinkCModeOverTcp)
            {
                omronHostLinkCModeOverTcp.ByteTransform.DataFormat = dataFormat;
                omronHostLinkCModeOverTcp.ByteTransform.IsStringReverseByteWord = IsStringReverseByteWord;
            }
        }
    }
}
