/*
 * Holds three string identifiers for a recipe entry. It writes them to, and reads them from, an
 * MPARecipeItem XML element as attributes of the same names.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPARecipeItem : ISerialize
    {
        public const string SegMPARecipeItem = "MPARecipeItem";
        public string TemplateID { get; set; } = string.Empty;
        public string InstancesID { get; set; } =string.Empty;
        public string ItemID { get; set; } = string.Empty;
        public void Deserialize(XElement ele)
        {
            // Empty strings are the fallbacks, matching the initial values, so a missing attribute
            // does not leave a property null.
            this.TemplateID = XmlHelper.GetAttributeValue<string>(ele, "TemplateID", string.Empty);
            this.InstancesID = XmlHelper.GetAttributeValue<string>(ele, "InstancesID", string.Empty);
            this.ItemID = XmlHelper.GetAttributeValue<string>(ele, "ItemID", string.Empty);
        }
        public XElement Serialize()
        {
            // Deserialize does not check the element name, so it accepts the attributes from any
            // element.
            XElement xElement = new XElement(SegMPARecipeItem);
            xElement.SetAttributeValue("TemplateID", TemplateID);
            xElement.SetAttributeValue("InstancesID", InstancesID);
            xElement.SetAttributeValue("ItemID", ItemID);
            return xElement;
        }
    }
}
