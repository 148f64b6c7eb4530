/*
 * Adds a unit position and a bit position to the base data info and stores both as XML attributes
 * beside the base fields, reading a missing attribute back as 0.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class PlcStructItemInfo : PlcDataInfoBase, IPlcStructItemInfo
    {
        public const string SegStructItemInfo = "StructItemInfo";
        public int Index { get; set; }
        public int BitIndex { get; set; }

        protected override void OnDeSerialize(XElement ele)
        {
            base.OnDeSerialize(ele);
            Index = XmlHelper.GetAttributeValue(ele, nameof(Index), 0);
            BitIndex = XmlHelper.GetAttributeValue(ele, nameof(BitIndex), 0);
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue(nameof(Index), Index);
            ele.SetAttributeValue(nameof(BitIndex), BitIndex);
        }
    }
}
