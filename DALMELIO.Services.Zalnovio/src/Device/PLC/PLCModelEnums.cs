/*
 * Lists the supported PLC models. Each vendor region of the enum takes its own hundred block from
 * 100 to 800, with models counting up from x01 in declaration order. OPC UA stands alone at 5001,
 * and 24 user-defined models fill 10001–10024.
 */
namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// PLC枚举
    /// </summary>
    public enum PLCModelEnums
    {
        /// <summary>
        /// None is 0 and therefore the enum's default value.
        /// </summary>
        None = 0,

        #region 基恩士

        KeyenceKV8000 = 101,
        KeyenceKV7000 = 102,
        KeyenceKV5000_3000 = 103,
        KeyenceKVNano = 104,

        #endregion 基恩士

        #region 汇川

        /// <summary>
        /// Values in a block follow declaration order, so the seven entries here run from 201 to
        /// 207.
        /// </summary>
        InovanceAM400 = 201,
        InovanceAM600 = 202,
        InovanceAC800 = 203,
        InovanceH5U = 204,
        InovanceH3U = 205,
        InovanceH3S = 206,
        InovanceH2UXP = 207,

        #endregion 汇川

        #region 西门子

        SiemensS1200 = 301,
        SiemensS300 = 302,
        SiemensS400 = 303,
        SiemensS1500 = 304,
        SiemensS200Smart = 305,
        SiemensS200 = 306,

        #endregion 西门子

        #region 三菱

        MitsubishiQ61P = 401,
        MitsubishiFX3U = 402,

        #endregion 三菱

        #region OMRON

        OrmronNX1P = 501,

        #endregion OMRON

        #region BECKHOFF

        BeckhoffCAT3 = 601,

        BeckhoffCAT2 = 602,

        #endregion BECKHOFF

        #region AllenBradley

        /// <summary>
        /// This block holds five variants, 701–705.
        /// </summary>
        AllenBradley = 701,

        AllenBradleyMicroCip = 702,

        AllenBradleyPccc = 703,

        AllenBradleySLC = 704,

        AllenBradleyDF1 = 705,

        #endregion AllenBradley

        #region ModBus

        ModBus = 801,

        #endregion ModBus

        #region OpcUa

        /// <summary>
        /// Sits at 5001, outside the hundred blocks and below the user range.
        /// </summary>
        OpcUa = 5001,

        #endregion OpcUa

        #region 用户自定义型号

        /// <summary>
        /// UserCustomModelN = 10000 + N. This is the same numeric range as the user models in
        /// LightModelEnum, but the two enums are separate types.
        /// </summary>
        UserCustomModel1 = 10001,
        UserCustomModel2 = 10002,
        UserCustomModel3 = 10003,
        UserCustomModel4 = 10004,
        UserCustomModel5 = 10005,
        UserCustomModel6 = 10006,
        UserCustomModel7 = 10007,
        UserCustomModel8 = 10008,
        UserCustomModel9 = 10009,
        UserCustomModel10 = 10010,
        UserCustomModel11 = 10011,
        UserCustomModel12 = 10012,
        UserCustomModel13 = 10013,
        UserCustomModel14 = 10014,
        UserCustomModel15 = 10015,
        UserCustomModel16 = 10016,
        UserCustomModel17 = 10017,
        UserCustomModel18 = 10018,
        UserCustomModel19 = 10019,
        UserCustomModel20 = 10020,
        UserCustomModel21 = 10021,
        UserCustomModel22 = 10022,
        UserCustomModel23 = 10023,
        UserCustomModel24 = 10024,

        #endregion 用户自定义型号
    }
}
