namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    /// <summary>
    /// 光源控制器型号枚举
    /// </summary>
    public enum LightModelEnum
    {
        /// <summary>
        /// None is zero, so an unset or default-initialised field reads as no controller model.
        /// </summary>
        None = 0,

        #region ELLEVEL

        /// <summary>
        /// Model values are grouped in hundreds per brand: 1xx ELLEVEL, 2xx OPT, 3xx CST, 4xx LinkHou,
        /// 5xx JiaLi, 6xx VisionLight, 7xx Lux. These hundreds line up with the brand values in
        /// LightProfinetEnum, so a model value of 403 sits in the 400 brand block.
        /// </summary>
        Ellevel = 101,
        Ellevel_2 = 102,
        Ellevel_6 = 103,
        Ellevel_8 = 104,
        Ellevel_12 = 105,
        Ellevel_16 = 106,

        #endregion ELLEVEL

        #region OPT

        OPT_4 = 201,
        OPT_8 = 202,
        OPT_16 = 203,

        #endregion OPT

        #region CST

        CST = 301,
        CST_8 = 302,

        #endregion CST

        #region Lux

        /// <summary>
        /// Lux uses the 700 block even though it is declared before the 4xx to 6xx blocks;
        /// declaration order does not follow numeric order.
        /// </summary>
        Lux = 701,
        Lux_8 = 702,
        Lux_16 = 703,

        #endregion Lux

        #region 士兰光源

        LH_LC_24 = 401,

        LH_DCP2460_2 = 402,

        LH_LMD_8_V2 = 403,

        LH_IDC_4 = 404,

        /// <summary>
        /// 士兰DPS24120-4
        /// </summary>
        LH_DPS24120_4 = 405,

        /// <summary>
        /// 士兰DPS24120-8
        /// </summary>
        LH_DPS24120_8 = 406,

        #endregion 士兰光源

        #region 嘉莉光源

        /// <summary>
        /// JK_APS_4 carries a different prefix from the JL_APS members in the same 5xx block.
        /// </summary>
        JK_APS_4 = 501,
        JL_APS_6 = 502,
        JL_APS_8 = 503,
        JL_APS_16 = 504,

        #endregion 嘉莉光源

        #region 视乐光源

        /// <summary>
        /// 视乐ME2404
        /// </summary>
        VLE2404 = 601,

        /// <summary>
        /// 视乐HLCO4路
        /// </summary>
        VL_HLCO_4CH_RO = 602,

        /// <summary>
        /// 视乐DDYW402
        /// </summary>
        VLDDYW_402CT24V_FAW = 603,

        /// <summary>
        /// 视乐RT2402
        /// </summary>
        VLRT2402 = 604,

        /// <summary>
        /// 视乐RT2404
        /// </summary>
        VLRT2404 = 605,

        /// <summary>
        /// 视乐RT2408
        /// </summary>
        VLRT2408 = 606,

        #endregion 视乐光源

        #region 用户自定义光源

        /// <summary>
        /// User-defined models start at 10001 and run to 10024; stored values must stay fixed
        /// because saved settings keep the number.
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

        #endregion 用户自定义光源
    }
}
