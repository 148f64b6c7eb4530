/*
 * Maps a referenced item's boolean value to display text. The mapping round-trips through an XML
 * element named SpecialFormat with RefItemID, TrueFormat and FalseFormat attributes.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base
{
    public class SpecialFormatConfigItem
    {
        public const string SegSpecialFormat = "SpecialFormat";
        public string RefItemID;
        /// <summary>
        /// New items default to "OK" and "NG", but DeSerialize falls back to "True" and "False"
        /// when an attribute is missing. An element without these attributes therefore reloads with
        /// different text.
        /// </summary>
        public string TrueFormat = "OK";
        public string FalseFormat = "NG";

        public SpecialFormatConfigItem(RefItemBase item)
        {
            // Only the item's Id is taken; both formats keep their field defaults.
            this.RefItemID = item.Id;
        }

        public SpecialFormatConfigItem(System.Xml.Linq.XElement node)
        {
            this.DeSerialize(node);
        }
        public System.Xml.Linq.XElement Serialize()
        {
            XElement xe = new System.Xml.Linq.XElement(SegSpecialFormat);
            xe.SetAttributeValue("RefItemID", this.RefItemID);
            xe.SetAttributeValue("TrueFormat", this.TrueFormat);
            xe.SetAttributeValue("FalseFormat", this.FalseFormat);
            return xe;
        }
        public void DeSerialize(XElement ele)
        {

            this.RefItemID = XmlHelper.GetAttributeValue<string>(ele, "RefItemID", null);
            this.TrueFormat = XmlHelper.GetAttributeValue<string>(ele, "TrueFormat", "True");
            this.FalseFormat = XmlHelper.GetAttributeValue<string>(ele, "FalseFormat", "False");

        }

        public string Format(object value)
        {
            // A boolean maps to the configured text, so false gives FalseFormat. Any other value
            // uses ToString, and a null value throws NullReferenceException.
            if(value is bool)
            {
                bool vl =(bool)value;
                if (!vl)
                {
                    return FalseFormat;
                }
                else
                {
                    return TrueFormat;
                }
            }
            else
            {
                return value.ToString();
            }
        }

    }
}
