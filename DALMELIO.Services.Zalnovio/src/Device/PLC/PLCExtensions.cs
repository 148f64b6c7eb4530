/*
 * Sorts communication protocol values into transport groups: TCP, serial port, UDP, network (TCP
 * or UDP) and OPC UA. Each test is a fixed switch or comparison, and any value not listed returns
 * false. A value can therefore fall into no group. It also answers whether a PLC model supports
 * struct data by looking the model up in the shared configuration catalogue. Finally, it defines
 * the allowed slot range.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public static class PLCExtensions
    {
        /// <summary>
        /// True for plain TCP, vendor Ethernet protocols, serial protocols tunnelled over TCP (the
        /// OverTcp variants) and the ten user TCP slots.
        /// </summary>
        public static bool IsTcpProtocol(this PLCCommunicationProtocolEnum protocol)
        {
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.TCP:
                case PLCCommunicationProtocolEnum.KeyenceMcAscii:
                case PLCCommunicationProtocolEnum.KeyenceMcBinary:
                case PLCCommunicationProtocolEnum.KeyenceNanoSerialOverTcp:
                case PLCCommunicationProtocolEnum.InovanceTcp:
                case PLCCommunicationProtocolEnum.InovanceSerialOverTcp:
                case PLCCommunicationProtocolEnum.SiemensS7:
                case PLCCommunicationProtocolEnum.SiemensFetchWrite:
                case PLCCommunicationProtocolEnum.SiemensPPIOverTcp:
                case PLCCommunicationProtocolEnum.MelsecA1EAsciiTcp:
                case PLCCommunicationProtocolEnum.MelsecA1EBinaryTcp:
                case PLCCommunicationProtocolEnum.MelsecA3COverTcp:
                case PLCCommunicationProtocolEnum.MelsecCip:
                case PLCCommunicationProtocolEnum.MelsecFxLinksOverTcp:
                case PLCCommunicationProtocolEnum.MelsecFxSerialOverTcp:
                case PLCCommunicationProtocolEnum.MelsecMcAsciiTcp:
                case PLCCommunicationProtocolEnum.MelsecMcBinaryTcp:
                case PLCCommunicationProtocolEnum.MelsecMcRTcp:
                case PLCCommunicationProtocolEnum.OmronCip:
                case PLCCommunicationProtocolEnum.OmronConnectedCip:
                case PLCCommunicationProtocolEnum.OmronFinsTcp:
                case PLCCommunicationProtocolEnum.OmronHostLinkOverTcp:
                case PLCCommunicationProtocolEnum.OmronHostLinkCModeOverTcp:
                case PLCCommunicationProtocolEnum.BeckhoffAds:
                case PLCCommunicationProtocolEnum.AllenBradleyMicroCip:
                case PLCCommunicationProtocolEnum.AllenBradleyNet:
                case PLCCommunicationProtocolEnum.AllenBradleyPccc:
                case PLCCommunicationProtocolEnum.AllenBradleySLC:
                case PLCCommunicationProtocolEnum.ModBusTcp:
                case PLCCommunicationProtocolEnum.ModBusRtuOverTcp:
                case PLCCommunicationProtocolEnum.ModBusAsciiOverTcp:
                case PLCCommunicationProtocolEnum.UserCustomTCP1:
                case PLCCommunicationProtocolEnum.UserCustomTCP2:
                case PLCCommunicationProtocolEnum.UserCustomTCP3:
                case PLCCommunicationProtocolEnum.UserCustomTCP4:
                case PLCCommunicationProtocolEnum.UserCustomTCP5:
                case PLCCommunicationProtocolEnum.UserCustomTCP6:
                case PLCCommunicationProtocolEnum.UserCustomTCP7:
                case PLCCommunicationProtocolEnum.UserCustomTCP8:
                case PLCCommunicationProtocolEnum.UserCustomTCP9:
                case PLCCommunicationProtocolEnum.UserCustomTCP10:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only protocols driven directly over a serial port. Their OverTcp counterparts count as
        /// TCP instead.
        /// </summary>
        public static bool IsSerialPortProtocol(this PLCCommunicationProtocolEnum protocol)
        {
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.SerialPort:
                case PLCCommunicationProtocolEnum.KeyenceNanoSerialPort:
                case PLCCommunicationProtocolEnum.InovanceSerialPort:
                case PLCCommunicationProtocolEnum.SiemensMPI:
                case PLCCommunicationProtocolEnum.SiemensPPI:
                case PLCCommunicationProtocolEnum.MelsecFxLinksSerialPort:
                case PLCCommunicationProtocolEnum.MelsecFxSerialPort:
                case PLCCommunicationProtocolEnum.MelsecA3CSerialPort:
                case PLCCommunicationProtocolEnum.OmronHostLink:
                case PLCCommunicationProtocolEnum.OmronHostLinkCMode:
                case PLCCommunicationProtocolEnum.AllenBradleyDF1SerialPort:
                case PLCCommunicationProtocolEnum.ModBusRtu:
                case PLCCommunicationProtocolEnum.ModBusAscii:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort1:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort2:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort3:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort4:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort5:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort6:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort7:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort8:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort9:
                case PLCCommunicationProtocolEnum.UserCustomSerialPort10:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Only the datagram variants listed here and the ten user UDP slots.
        /// </summary>
        public static bool IsUdpProtocol(this PLCCommunicationProtocolEnum protocol)
        {
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.UDP:
                case PLCCommunicationProtocolEnum.MelsecMcAsciiUdp:
                case PLCCommunicationProtocolEnum.MelsecMcBinaryUdp:
                case PLCCommunicationProtocolEnum.OmronFinsUdp:
                case PLCCommunicationProtocolEnum.ModBusUdp:
                case PLCCommunicationProtocolEnum.UserCustomUDP1:
                case PLCCommunicationProtocolEnum.UserCustomUDP2:
                case PLCCommunicationProtocolEnum.UserCustomUDP3:
                case PLCCommunicationProtocolEnum.UserCustomUDP4:
                case PLCCommunicationProtocolEnum.UserCustomUDP5:
                case PLCCommunicationProtocolEnum.UserCustomUDP6:
                case PLCCommunicationProtocolEnum.UserCustomUDP7:
                case PLCCommunicationProtocolEnum.UserCustomUDP8:
                case PLCCommunicationProtocolEnum.UserCustomUDP9:
                case PLCCommunicationProtocolEnum.UserCustomUDP10:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsNetProtocol(this PLCCommunicationProtocolEnum protocol)
        {
            // Serial and OPC UA protocols are not network protocols under this test.
            return IsTcpProtocol(protocol) || IsUdpProtocol(protocol);
        }
        public static bool IsOpcUaProtocol(this PLCCommunicationProtocolEnum protocol)
        {
            return protocol == PLCCommunicationProtocolEnum.OPCUA;
        }

        /// <summary>
        /// None short-circuits to false. Any other model triggers the configuration singleton's
        /// load on first use. A model missing from the catalogue returns false.
        /// </summary>
        public static bool IsSupportStructData(this PLCModelEnums model)
        {
            if(model== PLCModelEnums.None)
                return false;
            if (PLCConfig.Instance.Models.TryGetValue(model, out PlcItemInfo itemInfo))
            {
                return itemInfo != null && itemInfo.IsSupportStructData;
            }
            return false;
        }

        public const int MinSlot = 0;
        /// <summary>
        /// Slots span 0 to 65535, the full unsigned 16-bit range.
        /// </summary>
        public const int MaxSlot = ushort.MaxValue;
    }
}
