using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.PlcAddress
{
    /// <summary>
    /// Plc地址验证规则基类
    /// </summary>
    public abstract class PlcAddressRuleBase : IPlcAddressRule
    {
        /// <summary>
        /// 验证地址
        /// </summary>
        /// <param name="model">PLC型号</param>
        /// <param name="area">地址区域（若无，则为空）</param>
        /// <param name="dataAddress">具体数据地址</param>
        protected abstract PlcAddressValidateResultEnum ValidateDataAddress(PLCModelEnums model, string area, string dataAddress);

        /// <summary>
        /// 得到数据的实际地址
        ///
        /// 数据+地址的原因是AB有些协议数据地址格式不同
        /// </summary>
        /// <param name="model">PLC型号</param>
        /// <param name="area">地址区域（若无，则为空）</param>
        /// <param name="address">地址</param>
        /// <returns></returns>
        protected virtual string GetDataAddress(PLCModelEnums model, string area, string address)
        {
            // The default joins the mapped area and the address with no separator; subclasses
            // override this for other formats.
            return GetDataArea(model, area) + address;
        }

        /// <summary>
        /// 得到数据区
        ///
        /// 数据+地址的原因是AB有些协议数据地址格式不同
        /// </summary>
        /// <param name="model">PLC型号</param>
        /// <param name="area">地址区域（若无，则为空）</param>
        /// <returns></returns>
        protected virtual string GetDataArea(PLCModelEnums model, string area)
        {
            return PLCHelper.GetArea(area);
        }

        /// <summary>
        /// 区域数据地址验证
        /// </summary>
        /// <param name="model">PLC型号</param>
        /// <param name="area">区域</param>
        /// <param name="address">地址</param>
        /// <returns>验证结果</returns>
        public virtual PlcAddressValidateResultEnum Validate(PLCModelEnums model, string area, string address)
        {
            // An empty address is rejected before mapping, so ValidateDataAddress never sees an
            // empty input address.
            if (String.IsNullOrEmpty(address))
            {
                return PlcAddressValidateResultEnum.CannotBeEmpty;
            }

            // Validation runs on the combined area-plus-address string, not on the raw address.
            string dataAddress = GetDataAddress(model, area, address);
            return ValidateDataAddress(model, area, dataAddress);
        }
    }
}
