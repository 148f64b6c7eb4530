namespace DALMELIO.Services.Zalnovio.Device.PLC.PlcAddress
{
    /// <summary>
    /// PLC地址校验接口
    /// </summary>
    public interface IPlcAddressRule
    {
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="model"></param>
        /// <param name="area"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        PlcAddressValidateResultEnum Validate(PLCModelEnums model, string area, string address);
    }
}
