/*
 * Holds the search settings for the edge pattern tool with their starting values, and stores each
 * one as an XML attribute named after its property. Reading them back hands each setter the
 * property's current value as the default for that attribute. EdgePatternTool.ConvertParameter
 * narrows the double settings to float for the native engine. It sends MaxSearchTime only when
 * NeedTimeout is true and sends 0 otherwise.
 */
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern {
    public class EdgePatternParameter : VPToolParameterBase {
        public double AngleLow { get; set; } = -45d;
        public double AngleHigh { get; set; } = 45d;
        public double ScaleLow { get; set; } = 0.8;
        public double ScaleHigh { get; set; } = 1.2;
        /// <summary>
        /// Passed unchanged as the native MaxSearchNumber field.
        /// </summary>
        public int MaxSearchNumber { get; set; } = 1;
        public double ScoreThreshold { get; set; } = 0.8;
        public bool UsePolarity { get; set; } = false;
        public double OverlapRatio { get; set; } = 0.5;
        /// <summary>
        /// Takes effect only while NeedTimeout is true. With NeedTimeout false, ConvertParameter
        /// sends 0 whatever this holds: for example, 2000 becomes 0.
        /// </summary>
        public int MaxSearchTime { get; set; } = 2000;
        public bool NeedTimeout { get; set; } = true;

        /// <summary>
        /// Each key is the property's own name through nameof, so renaming a property also renames
        /// its XML attribute. Stored settings written under the old name would then no longer be
        /// matched when read.
        /// </summary>
        public const string SegAngleLow = nameof(AngleLow);
        public const string SegAngleHigh = nameof(AngleHigh);
        public const string SegScaleLow = nameof(ScaleLow);
        public const string SegScaleHigh = nameof(ScaleHigh);
        public const string SegMaxSearchNumber = nameof(MaxSearchNumber);
        public const string SegScoreThreshold = nameof(ScoreThreshold);
        public const string SegUsePolarity = nameof(UsePolarity);
        public const string SegOverlapRatio = nameof(OverlapRatio);
        public const string SegMaxSearchTime = nameof(MaxSearchTime);
        public const string SegNeedTimeout = nameof(NeedTimeout);

        /// <summary>
        /// All ten settings go out as attributes on the given element. They come back in
        /// DoDeserialize under the same keys.
        /// </summary>
        protected override void DoSerialize(System.Xml.Linq.XElement element) {
            element.SetAttributeValue(SegAngleLow, AngleLow);
            element.SetAttributeValue(SegAngleHigh, AngleHigh);
            element.SetAttributeValue(SegScaleLow, ScaleLow);
            element.SetAttributeValue(SegScaleHigh, ScaleHigh);
            element.SetAttributeValue(SegMaxSearchNumber, MaxSearchNumber);
            element.SetAttributeValue(SegScoreThreshold, ScoreThreshold);
            element.SetAttributeValue(SegUsePolarity, UsePolarity);
            element.SetAttributeValue(SegOverlapRatio, OverlapRatio);
            element.SetAttributeValue(SegMaxSearchTime, MaxSearchTime);
            element.SetAttributeValue(SegNeedTimeout, NeedTimeout);
        }

        /// <summary>
        /// Every read passes the property's current value as the last argument, the default for
        /// that attribute, so the values held before the read serve as the fallbacks.
        /// </summary>
        protected override void DoDeserialize(System.Xml.Linq.XElement element) {
            AngleLow = XmlHelper.GetAttributeValue(element, SegAngleLow, AngleLow);
            AngleHigh = XmlHelper.GetAttributeValue(element, SegAngleHigh, AngleHigh);
            ScaleLow = XmlHelper.GetAttributeValue(element, SegScaleLow, ScaleLow);
            ScaleHigh = XmlHelper.GetAttributeValue(element, SegScaleHigh, ScaleHigh);
            MaxSearchNumber = XmlHelper.GetAttributeValue(element, SegMaxSearchNumber, MaxSearchNumber);
            ScoreThreshold = XmlHelper.GetAttributeValue(element, SegScoreThreshold, ScoreThreshold);
            UsePolarity = XmlHelper.GetAttributeValue(element, SegUsePolarity, UsePolarity);
            OverlapRatio = XmlHelper.GetAttributeValue(element, SegOverlapRatio, OverlapRatio);
            MaxSearchTime = XmlHelper.GetAttributeValue(element, SegMaxSearchTime, MaxSearchTime);
            NeedTimeout = XmlHelper.GetAttributeValue(element, SegNeedTimeout, NeedTimeout);
        }
    }
}
