/*
 * Holds the persisted settings for the LeadShine IO card: the model, the card number as an
 * attribute, and a nested LeadShineSetting element carrying the input and output reverse flags.
 * Serialization extends the base element, deserialization reads the values back with defaults of 0
 * and false, and a reset restores the model, card 0 and both flags false.
 */
using System.Xml.Linq;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.LeadShine.IOCard
{
    class LeadShineIOCardSetting : IOCardSettingBase
    {
        private const string SegCardNo = "CardNo";
        public int CardNo { get; set; }
        /// <summary>
        /// This object is created once and never replaced. Deserialize and Reset change it in
        /// place, so references held elsewhere stay current.
        /// </summary>
        public LeadShineSetting leadShineSetting { get; }
        public LeadShineIOCardSetting()
        {
            Model = IOCardModelEnum.LeadShineIOC0640;
            leadShineSetting = new LeadShineSetting();
            CardNo = 0;
        }

        protected override XElement DoSerialize()
        {
            XElement xe = base.DoSerialize();
            // The nested element is named "LeadShineSetting", which equals
            // nameof(LeadShineSetting) used when reading it back.
            xe.Add(leadShineSetting.Serialize());
            xe.SetAttributeValue(SegCardNo, CardNo);
            return xe;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            leadShineSetting.Deserialize(ele.Element(nameof(LeadShineSetting)));
            // A missing CardNo attribute gives card 0.
            CardNo = XmlHelper.GetAttributeValue(ele, SegCardNo, 0);
        }

        protected override void OnReset()
        {
            base.OnReset();
            Model = IOCardModelEnum.LeadShineIOC0640;
            // The null-conditional skips the nested reset if this runs before the constructor has
            // assigned leadShineSetting.
            leadShineSetting?.Reset();
            CardNo = 0;
        }
    }
    /// <summary>
    /// Any subclass must round-trip itself through an XElement and provide a Reset that restores
    /// its defaults.
    /// </summary>
    public abstract class LeadShineSettingBase : ISerialize
    {
        public abstract void Deserialize(XElement ele);

        public abstract XElement Serialize();

        public abstract void Reset();
    }
    public class LeadShineSetting : LeadShineSettingBase
    {
        public const string SegSetring = "LeadShineSetting";

        public bool IsInputReverse { get; set; }
        public bool IsOutputReverse { get; set; }
        public int CardNo { get; set; }

        public override void Deserialize(XElement ele)
        {
            // Missing attributes default to false, the same values Reset uses.
            IsInputReverse = XmlHelper.GetAttributeValue(ele, nameof(IsInputReverse), false);
            IsOutputReverse = XmlHelper.GetAttributeValue(ele, nameof(IsOutputReverse), false);
        }

        public override XElement Serialize()
        {
            // The element name must stay equal to the class name, because LeadShineIOCardSetting
            // looks the element up by nameof(LeadShineSetting).
            var element = new XElement(SegSetring);
            element.SetAttributeValue(nameof(IsInputReverse), IsInputReverse);
            element.SetAttributeValue(nameof(IsOutputReverse), IsOutputReverse);
            return element;
        }
        public override void Reset()
        {
            IsInputReverse = false;
            IsOutputReverse = false;
        }
    }
}
