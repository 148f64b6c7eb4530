/*
 * Collects the matches of one search and stores them as child elements of a single Items element,
 * one per match. Reading walks those children in document order, builds a single result from each
 * and appends it to Items.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern {
    public class EdgePatternResult : VPToolResultBase {
        public List<EdgePatternSingleResult> Items { get; set; } = new List<EdgePatternSingleResult>();

        public const string SegItems = nameof(Items);

        protected override void DoSerialize(XElement element) {
            var xItems = new XElement(SegItems);
            foreach (var item in Items) {
                xItems.Add(item.Serialize());
            }

            element.Add(xItems);
        }

        /// <summary>
        /// New entries are appended to whatever Items already holds. If there is no Items element,
        /// the list is left as it is.
        /// </summary>
        protected override void DoDeserialize(XElement element) {
            var xItems = element.Element(SegItems);
            if (xItems != null) {
                // Every child is read as a single result, whatever its element name.
                foreach (var item in xItems.Elements()) {
                    var result = new EdgePatternSingleResult();
                    result.Deserialize(item);
                    Items.Add(result);
                }
            }
        }
    }
}
