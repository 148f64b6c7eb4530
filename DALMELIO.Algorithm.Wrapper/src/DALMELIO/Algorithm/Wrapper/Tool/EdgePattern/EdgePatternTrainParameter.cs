/*
 * Holds the two edge extraction settings for training and keeps them as XML attributes on one
 * element. EdgePatternTool.ConvertTrainParameter copies them into the native train structure,
 * sending AutoEdgeThreshold as byte 1 or 0.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern {
    /// <summary>
    /// Settings for edge extraction during training.
    /// </summary>
    public class EdgePatternTrainParameter : VPToolParameterBase {
        public bool AutoEdgeThreshold { get; set; } = true;
        public int EdgeThreshold { get; set; } = 180;

        public const string SegAutoEdgeThreshold = nameof(AutoEdgeThreshold);
        public const string SegEdgeThreshold = nameof(EdgeThreshold);

        protected override void DoSerialize(XElement element) {
            element.SetAttributeValue(SegAutoEdgeThreshold, AutoEdgeThreshold);
            element.SetAttributeValue(SegEdgeThreshold, EdgeThreshold);
        }

        protected override void DoDeserialize(XElement element) {
            // A missing attribute loads as true instead of keeping the current value, so
            // deserializing over an instance set to false turns it back on.
            AutoEdgeThreshold = XmlHelper.GetAttributeValue(element, SegAutoEdgeThreshold, true);
            // A missing EdgeThreshold attribute loads as 30, while a new instance starts at 180.
            EdgeThreshold = XmlHelper.GetAttributeValue(element, SegEdgeThreshold, 30);
        }
    }
}
