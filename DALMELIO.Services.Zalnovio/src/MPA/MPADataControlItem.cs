/*
 * Holds one named data value with an optional upper/lower limit check and round-trips it through
 * an Item XML element. CopyFrom overwrites all seven properties from another item. Deserialize
 * reads the attributes that Serialize writes, but parses ID on its own as a Guid rather than
 * through XmlHelper.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPADataControlItem : ISerialize
    {
        public const string SegItem = "Item";
        public string DisplayName { get; set; } = string.Empty;
        public string No { get; set; } = string.Empty;
        public Guid ID { get; set; } = Guid.Empty;
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// The argument must be non-null, because its properties are read directly. After the call,
        /// this item matches the source in every property.
        /// </summary>
        public void CopyFrom(MPADataControlItem data)
        {
            this.DisplayName = data.DisplayName;
            this.No = data.No;
            this.ID = data.ID;
            this.Value = data.Value;
            this.ControlValid = data.ControlValid;
            this.Upper = data.Upper;
            this.Lower = data.Lower;
        }

        /// <summary>
        /// 是否启动检查
        /// </summary>
        public bool ControlValid { get; set; }

        /// <summary>
        /// 上限值
        /// </summary>
        public double Upper { get; set; }
        
        /// <summary>
        /// 下限值
        /// </summary>
        public double Lower { get; set; }

        public void Deserialize(XElement ele)
        {
            // There is no null check here, unlike MPAChannelInfo. The element must be non-null,
            // because element.Attribute below would fail on null.
            var element = ele;
            this.DisplayName = XmlHelper.GetAttributeValue<string>(element, "DisplayName", string.Empty);
            this.No = XmlHelper.GetAttributeValue<string>(element, "No", string.Empty);
            this.Value = XmlHelper.GetAttributeValue<string>(element, "Value", string.Empty);
            // The fallback is false, so limit checking stays off unless the XML turns it on. Upper
            // and Lower fall back to 0.0.
            this.ControlValid = XmlHelper.GetAttributeValue<bool>(element, "ControlValid", false);
            this.Upper = XmlHelper.GetAttributeValue<double>(element, "Upper", 0.0);
            this.Lower = XmlHelper.GetAttributeValue<double>(element, "Lower", 0.0);
            // A missing, empty or unparsable ID ends up as Guid.Empty. For example, ID="abc" gives
            // Guid.Empty, while a standard 36-character Guid string parses to that Guid.
            XAttribute attribute = element.Attribute("ID");
            if (attribute != null && !string.IsNullOrEmpty(attribute.Value) && Guid.TryParse(attribute.Value, out Guid t))
            {
                ID = t;
            }
            else
            {
                ID = Guid.Empty;
            }
        }
        public XElement Serialize()
        {
            XElement xElement = new XElement(SegItem);
            xElement.SetAttributeValue("DisplayName", DisplayName);
            xElement.SetAttributeValue("No", No);
            xElement.SetAttributeValue("Value", Value);
            xElement.SetAttributeValue("ControlValid", ControlValid);
            xElement.SetAttributeValue("Upper", Upper);
            xElement.SetAttributeValue("Lower", Lower);
            // XAttribute writes the Guid in its standard string form, which Guid.TryParse in
            // Deserialize accepts, so an ID survives a round trip.
            xElement.SetAttributeValue("ID", ID);
            return xElement;
        }
    }
}
