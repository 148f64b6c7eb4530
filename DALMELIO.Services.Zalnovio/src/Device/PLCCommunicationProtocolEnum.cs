/*
 * Lists the protocols a PLC connection can use. Each member has an explicit number, so its value
 * does not depend on where it is declared. The numbers come in blocks: generic transports use 0–3,
 * each vendor has its own hundreds range, and user-defined protocols start at 10001 in serial, TCP
 * and UDP blocks of ten.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// PLC支持的通讯协议
    /// </summary>
    public enum PLCCommunicationProtocolEnum
    {
        /// <summary>
        /// Vendor-neutral transports and OPC UA have the lowest values, below every vendor block.
        /// </summary>
        TCP = 0,
        UDP = 1,
        SerialPort = 2,
        OPCUA = 3,

        #region Siemens
        /// <summary>
        /// Siemens uses the 3xx block even though it is declared before the 1xx Keyence block;
        /// declaration order has no effect on the values.
        /// </summary>
        SiemensS7 = 301,
        SiemensFetchWrite = 302,
        SiemensMPI = 303,
        SiemensPPI = 304,
        SiemensPPIOverTcp = 305,
        #endregion

        #region Keyence
        /// <summary>
        /// 基恩士Keyence Serial Communication ASCII通讯方式
        /// </summary>
        KeyenceMcAscii = 101,
        /// <summary>
        /// 基恩士Keyence Serial Communication Binary通讯方式
        /// </summary>
        KeyenceMcBinary = 102,
        KeyenceNanoSerialOverTcp = 103,
        KeyenceNanoSerialPort = 104,
        #endregion

        #region Inovance
        /// <summary>
        /// Inovance has the 2xx block.
        /// </summary>
        InovanceTcp = 201,
        InovanceSerialOverTcp = 202,
        InovanceSerialPort = 203,
        #endregion

        #region Melsec
        /// <summary>
        /// 三菱A1E的通讯协议
        /// </summary>
        MelsecA1EAsciiTcp = 401,
        MelsecA1EBinaryTcp = 402,
        MelsecA3COverTcp = 403,
        /// <summary>
        /// 三菱CIP通讯方式
        /// </summary>
        MelsecCip = 404,
        MelsecFxLinksOverTcp = 405,
        MelsecFxSerialOverTcp = 406,
        MelsecMcAsciiTcp = 407,
        MelsecMcBinaryTcp = 408,
        MelsecMcRTcp = 409,
        MelsecMcAsciiUdp = 410,
        MelsecMcBinaryUdp = 411,
        MelsecFxLinksSerialPort = 412,
        MelsecFxSerialPort = 413,
        MelsecA3CSerialPort = 414,
        #endregion

        #region Omron
        /// <summary>
        /// Omron values run from 501 to 508 with no gaps.
        /// </summary>
        OmronCip = 501,
        OmronConnectedCip = 502,
        OmronFinsTcp = 503,
        OmronFinsUdp = 504,
        OmronHostLink = 505,
        OmronHostLinkOverTcp = 506,
        OmronHostLinkCMode = 507,
        OmronHostLinkCModeOverTcp = 508,
        #endregion

        #region Beeckhoff
        BeckhoffAds = 601,
        #endregion

        #region AllenBradley
        /// <summary>
        /// Allen-Bradley has the 7xx block, while the Beckhoff block above holds only 601.
        /// </summary>
        AllenBradleyDF1SerialPort = 701,
        AllenBradleyMicroCip = 702,
        AllenBradleyNet = 703,
        AllenBradleyPccc = 704,
        AllenBradleySLC = 705,
        #endregion

        #region Modbus
        /// <summary>
        /// Modbus has the 8xx block, the last vendor block.
        /// </summary>
        ModBusTcp = 801,
        ModBusUdp = 802,
        ModBusRtuOverTcp = 803,
        ModBusRtu = 804,
        ModBusAsciiOverTcp = 805,
        ModBusAscii = 806,
        #endregion
        #region 用户自定义协议，串口方式
        /// <summary>
        /// Serial user slots follow 10000 + n: slot 1 is 10001 and slot 10 is 10010.
        /// </summary>
        UserCustomSerialPort1 = 10001,
        UserCustomSerialPort2 = 10002,
        UserCustomSerialPort3 = 10003,
        UserCustomSerialPort4 = 10004,
        UserCustomSerialPort5 = 10005,
        UserCustomSerialPort6 = 10006,
        UserCustomSerialPort7 = 10007,
        UserCustomSerialPort8 = 10008,
        UserCustomSerialPort9 = 10009,
        UserCustomSerialPort10 = 10010,
        #endregion
        #region 用户自定义协议, TCP方式
        /// <summary>
        /// TCP user slots follow 10099 + n: slot 1 is 10100 and slot 10 is 10109, so they never
        /// collide with the serial slots.
        /// </summary>
        UserCustomTCP1 = 10100,
        UserCustomTCP2 = 10101,
        UserCustomTCP3 = 10102,
        UserCustomTCP4 = 10103,
        UserCustomTCP5 = 10104,
        UserCustomTCP6 = 10105,
        UserCustomTCP7 = 10106,
        UserCustomTCP8 = 10107,
        UserCustomTCP9 = 10108,
        UserCustomTCP10 = 10109,
        #endregion
        #region 用户自定义协议, UDP方式
        /// <summary>
        /// UDP slots follow the TCP layout 1000 higher: UDPn is 11099 + n, so UDP1 is 11100.
        /// </summary>
        UserCustomUDP1 = 11100,
        UserCustomUDP2 = 11101,
        UserCustomUDP3 = 11102,
        UserCustomUDP4 = 11103,
        UserCustomUDP5 = 11104,
        UserCustomUDP6 = 11105,
        UserCustomUDP7 = 11106,
        UserCustomUDP8 = 11107,
        UserCustomUDP9 = 11108,
        UserCustomUDP10 = 11109,
        #endregion

    }
}
