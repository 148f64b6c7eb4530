/*
 * Extends the pin-status settings with a BitIndex number stored as one extra XML attribute. Both
 * overrides call the base first, so the base values are handled before BitIndex, which is then
 * added to the element the base returns.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIIOCardPinStatusInputSetting : HMIPinStatusInputSetting
    {
        private const string SegBitIndex = "BitIndex";
        public int BitIndex { get; set; }

        public HMIIOCardPinStatusInputSetting()
        {

        }


        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            BitIndex = ele.GetAttributeValue(SegBitIndex, 0);
        }

        protected override XElement DoSerialize()
        {
            var senum = base.DoSerialize();

            senum.SetAttributeValue(SegBitIndex, BitIndex);

            return senum;
        }
    }
}
