/*
 * Extends the pin-status settings with an InfoId string kept as one extra XML attribute. Both
 * overrides run the base first and then read or add InfoId on the same element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// PLC类型的Pin状态显示控件
    /// </summary>
    public class HMIPLCPinStatusInputSetting : HMIPinStatusInputSetting
    {
        // 常量
        private const string SegInfoId = "InfoId";

        public string InfoId { get; set; }

        // ctor
        public HMIPLCPinStatusInputSetting()
        {
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            InfoId = ele.GetAttributeValue<string>(SegInfoId);
        }

        protected override XElement DoSerialize()
        {
            var senum = base.DoSerialize();
            // A null InfoId leaves the attribute out, because SetAttributeValue with null removes
            // it.
            senum.SetAttributeValue(SegInfoId, InfoId);
            return senum;
        }
    }
}
