using DALMELIO.Services.Zalnovio.Device.PLC.PlcAddress;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// PLC地址校验接口
    /// </summary>
    public interface IPlcAddressValidator
    {
        /// <summary>
        /// PLC地址校验
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        PlcAddressValidateResultEnum Validate(string address);
    }
}
