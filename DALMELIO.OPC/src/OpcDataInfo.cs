/*
 * Adds a subscription flag to the PLC data-point record and carries it as an XML attribute, so it
 * is saved and loaded along with the base fields.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.OPC
{
    public class OpcDataInfo : PLCInfo, IOpcDataInfo
    {
        private const string SegIsSubscribed = "IsSubscribed";

        public bool IsSubscribed { get; set; }

        protected override void OnDeSerialize(XElement ele)
        {
            base.OnDeSerialize(ele);

            // The base fields are read first, then the flag, with false passed as the default
            // value.
            IsSubscribed = ele.GetAttributeValue(SegIsSubscribed, false);
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);

            ele.SetAttributeValue(SegIsSubscribed, IsSubscribed);
        }
    }
}
