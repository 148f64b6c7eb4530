/*
 * Lists the ways a light controller can be reached. Generic serial and TCP sit at 0 and 1,
 * brand-specific serial variants take the 100 and 200 blocks, and ten user-defined slots each
 * exist for serial (1000–1009) and TCP (2000–2009). Every value is explicit, so adding a member
 * elsewhere does not shift any existing number.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    /// <summary>
    /// 光源通信协议枚举
    /// </summary>
    public enum LightCommunicationProtocolEnum
    {
        /// <summary>
        /// Generic serial link; as value 0 it is also default(LightCommunicationProtocolEnum).
        /// </summary>
        SerialPort = 0,

        /// <summary>
        /// Generic TCP link, value 1.
        /// </summary>
        TCP = 1,

        #region 士兰光源

        /// <summary>
        /// 士兰APS3004H
        /// </summary>
        LHLMDSerialPort = 100,

        /// <summary>
        /// 士兰IDC-4A
        /// </summary>
        LHIDCSerialPort = 101,

        /// <summary>
        /// 士兰LCD1100-8-T2
        /// </summary>
        LHLIDCSerialPort = 102,

        /// <summary>
        /// 士兰DPS24120-4
        /// </summary>
        LHDPSSerialPort = 103,

        #endregion 士兰光源

        #region 视乐光源

        /// <summary>
        /// 视乐ME2404
        /// </summary>
        VLESerialPort = 200,

        /// <summary>
        /// 视乐HLCO4路
        /// </summary>
        VLHLCOSerialPort = 201,

        /// <summary>
        /// 视乐DDYW402
        /// </summary>
        VLDDYWSerialPort = 202,

        /// <summary>
        /// 视乐RT2402
        /// </summary>
        VLRTSerialPort = 203,

        #endregion 视乐光源

        #region 用户自定义光源-SerialPort

        /// <summary>
        /// User serial slots run consecutively, so UserCustomSerialPortN equals 999 + N; for
        /// example UserCustomSerialPort10 = 999 + 10 = 1009.
        /// </summary>
        UserCustomSerialPort1 = 1000,
        UserCustomSerialPort2 = 1001,
        UserCustomSerialPort3 = 1002,
        UserCustomSerialPort4 = 1003,
        UserCustomSerialPort5 = 1004,
        UserCustomSerialPort6 = 1005,
        UserCustomSerialPort7 = 1006,
        UserCustomSerialPort8 = 1007,
        UserCustomSerialPort9 = 1008,
        UserCustomSerialPort10 = 1009,

        #endregion 用户自定义光源-SerialPort

        #region 用户自定义光源-TCP

        /// <summary>
        /// Each user TCP slot sits exactly 1000 above the serial slot with the same number, for
        /// example UserCustomTCP3 = 2002 against UserCustomSerialPort3 = 1002.
        /// </summary>
        UserCustomTCP1 = 2000,
        UserCustomTCP2 = 2001,
        UserCustomTCP3 = 2002,
        UserCustomTCP4 = 2003,
        UserCustomTCP5 = 2004,
        UserCustomTCP6 = 2005,
        UserCustomTCP7 = 2006,
        UserCustomTCP8 = 2007,
        UserCustomTCP9 = 2008,
        UserCustomTCP10 = 2009,

        #endregion 用户自定义光源-TCP
    }
}
