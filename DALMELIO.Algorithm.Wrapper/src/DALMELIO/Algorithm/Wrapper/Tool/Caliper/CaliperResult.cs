/*
 * Holds the caliper edge results and stores them as children of a single Items element inside the
 * result element.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Caliper
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class CaliperResult : VPToolResultBase
    {
        public const string SegItems = "Items";

        public List<CaliperSingleResult> Items { get; set; } = new List<CaliperSingleResult>();

        protected override void DoSerialize(XElement element)
        {
            var elementItems = new XElement(SegItems);
            foreach (var item in Items)
            {
                elementItems.Add(item.Serialize());
            }

            element.Add(elementItems);
        }

        protected override void DoDeserialize(XElement element)
        {
            var elementItems = element.Element(SegItems);
            // With no Items element the list is left as it was, not cleared; otherwise it is
            // cleared and refilled in document order.
            if (elementItems != null)
            {
                Items.Clear();
                foreach (var elementItem in elementItems.Elements())
                {
                    var item = new CaliperSingleResult();
                    item.Deserialize(elementItem);
                    Items.Add(item);
                }
            }
        }
    }
}
