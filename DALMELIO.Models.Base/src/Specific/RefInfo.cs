using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// One reference of a setting: the item (ItemId) takes its data from the source (SourceId);
    /// Info is the text shown for the link.
    /// </summary>
    public class RefInfo : ISerialize
    {
        public const string SegRefInfo = "RefInfo";
        private const string SegSourceId = "SourceId";
        private const string SegItemId = "ItemId";
        private const string SegInfo = "Info";

        public string SourceId { get; set; }

        public string ItemId { get; set; }

        public string Info { get; set; }

        public XElement Serialize()
        {
            var ele = new XElement(SegRefInfo);
            ele.SetAttributeValue(SegSourceId, SourceId);
            ele.SetAttributeValue(SegItemId, ItemId);
            ele.SetAttributeValue(SegInfo, Info);
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            SourceId = XmlHelper.GetAttributeValue(ele, SegSourceId, (string)null);
            ItemId = XmlHelper.GetAttributeValue(ele, SegItemId, (string)null);
            Info = XmlHelper.GetAttributeValue(ele, SegInfo, (string)null);
        }
    }
}
