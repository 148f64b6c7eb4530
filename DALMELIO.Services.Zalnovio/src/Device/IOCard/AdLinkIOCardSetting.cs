/*
 * Settings for the ADLink card: adds a card number, kept as an XML attribute beside the base IO
 * card fields, and sets Model to AdLinkPci7230 on construction and on reset.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    public class AdLinkIOCardSetting : IOCardSettingBase
    {
        private const string SegCardNo = "CardNo";

        public int CardNo { get; set; }

        public AdLinkIOCardSetting()
        {
            this.Model = IOCardModelEnum.AdLinkPci7230;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Read after the base fields, with 0 passed as the default argument.
            this.CardNo = XmlHelper.GetAttributeValue(ele, SegCardNo, 0);
        }
        protected override XElement DoSerialize()
        {
            var item = base.DoSerialize();

            item.SetAttributeValue(SegCardNo, this.CardNo);

            return item;
        }
        protected override void OnReset()
        {
            base.OnReset();

            // Reset restores the same model the constructor sets, and card number 0.
            this.Model = IOCardModelEnum.AdLinkPci7230;
            this.CardNo = 0;
        }
    }
}
