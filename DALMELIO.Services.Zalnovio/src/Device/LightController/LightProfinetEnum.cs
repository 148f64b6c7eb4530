/*
 * Identifies light-controller brands in hundred blocks from 100 to 700, plus twelve user-defined
 * brands spaced 1000 apart. No member is 0, so default(LightProfinetEnum) matches no named brand.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    /// <summary>
    /// 光源品牌枚举
    /// </summary>
    public enum LightProfinetEnum
    {
        Ellevel = 100,
        OPT = 200,
        CST = 300,
        LinkHou = 400,
        JiaLi = 500,
        VisionLight = 600,
        Lux = 700,

        #region 用户自定义光源

        /// <summary>
        /// UserCustomN = 9000 + 1000·N, so UserCustom12 = 21000.
        /// </summary>
        UserCustom1 = 10000,
        UserCustom2 = 11000,
        UserCustom3 = 12000,
        UserCustom4 = 13000,
        UserCustom5 = 14000,
        UserCustom6 = 15000,
        UserCustom7 = 16000,
        UserCustom8 = 17000,
        UserCustom9 = 18000,
        UserCustom10 = 19000,
        UserCustom11 = 20000,
        UserCustom12 = 21000,

        #endregion 用户自定义光源
    }
}
