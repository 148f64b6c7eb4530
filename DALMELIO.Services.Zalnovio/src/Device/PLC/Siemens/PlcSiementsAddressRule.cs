/*
 * Siemens address rule that accepts whatever the base Validate lets through: empty addresses are
 * still rejected there, and ValidateDataAddress always returns Success.
 */
using DALMELIO.Services.Zalnovio.Device.PLC.PlcAddress;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Siemens
{

    /// <summary>
    /// 西门子数据地址检验规则
    /// </summary>
    internal class PlcSiementsAddressRule : PlcAddressRuleBase
    {
        protected override PlcAddressValidateResultEnum ValidateDataAddress(PLCModelEnums model, string area, string dataAddress)
        {
            return PlcAddressValidateResultEnum.Success;
        }
    }
}
