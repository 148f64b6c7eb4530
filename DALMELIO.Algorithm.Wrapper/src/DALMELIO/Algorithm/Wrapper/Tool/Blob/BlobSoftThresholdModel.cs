/*
 * Holds two parameter sets for soft thresholding, each written to and read from one XML element
 * with one attribute per value. BlobSoftFixedParameter keeps absolute low and high thresholds, and
 * BlobSoftRelativeParameter keeps tail and threshold percentages; both also carry a step count.
 * Each Deserialize passes the current value as the default argument, so values missing from the
 * XML fall back to the current values, such as the initializers.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    /// <summary>
    /// Attribute names come from nameof, so renaming a property also renames its XML attribute and
    /// stops older XML from matching.
    /// </summary>
    public class BlobSoftFixedParameter : ISerialize
    {
        public const string SegBlobSoftFixedParameter = "BlobSoftFixedParameter";
        /// <summary>
        /// Has no initializer, so it starts at 0, unlike the two thresholds.
        /// </summary>
        public int Steps { get; set; }
        /// <summary>
        /// For example, a new instance reading an element that holds only Steps="4" passes 128 and
        /// 150 as the defaults for the two thresholds.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            LowThreshold = XmlHelper.GetAttributeValue(xml, nameof(LowThreshold), LowThreshold);
            HighThreshold = XmlHelper.GetAttributeValue(xml, nameof(HighThreshold), HighThreshold);
            Steps = XmlHelper.GetAttributeValue(xml, nameof(Steps), Steps);
        }
        public XElement Serialize()
        {
            XElement element = new XElement(SegBlobSoftFixedParameter);
            element.SetAttributeValue(nameof(LowThreshold), LowThreshold);
            element.SetAttributeValue(nameof(HighThreshold), HighThreshold);
            element.SetAttributeValue(nameof(Steps), Steps);
            return element;
        }
        /// <summary>
        /// 软阈值低阈值
        /// </summary>
        public int LowThreshold { get; set; } = 128;
        /// <summary>
        /// 软阈值高阈值
        /// </summary>
        public int HighThreshold { get; set; } = 150;
    }

    /// <summary>
    /// Unlike the fixed set, it uses explicit name constants, so renaming a property leaves the XML
    /// format unchanged.
    /// </summary>
    public class BlobSoftRelativeParameter : ISerialize
    {
        public const string SegBlobSoftRelativeParameter = "BlobSoftRelativeParameter";
        public const string SegLowTailPercent = "LowTailPercent";
        public const string SegHighTailPercent = "HighTailPercent";
        public const string SegLowThresholdPercent = "LowThresholdPercent";
        public const string SegHighThresholdPercent = "HighThresholdPercent";
        public const string SegSteps = "Steps";
        /// <summary>
        /// A public field, not a property, starting at 0; it is still written and read through
        /// SegSteps.
        /// </summary>
        public int Steps;
        /// <summary>
        /// Each read passes the current value as its default, so an attribute that is absent falls
        /// back to the value already held (initially 5, 5, 40, 60 and 0).
        /// </summary>
        public void Deserialize(XElement xml)
        {
            LowTailPercent = XmlHelper.GetAttributeValue(xml, SegLowTailPercent, LowTailPercent);
            HighTailPercent = XmlHelper.GetAttributeValue(xml, SegHighTailPercent, HighTailPercent);
            LowThresholdPercent = XmlHelper.GetAttributeValue(xml, SegLowThresholdPercent, LowThresholdPercent);
            HighThresholdPercent = XmlHelper.GetAttributeValue(xml, SegHighThresholdPercent, HighThresholdPercent);
            Steps = XmlHelper.GetAttributeValue(xml, SegSteps, Steps);
        }
        public XElement Serialize()
        {
            XElement element = new XElement(SegBlobSoftRelativeParameter);
            element.SetAttributeValue(SegLowTailPercent, LowTailPercent);
            element.SetAttributeValue(SegHighTailPercent, HighTailPercent);
            element.SetAttributeValue(SegLowThresholdPercent, LowThresholdPercent);
            element.SetAttributeValue(SegHighThresholdPercent, HighThresholdPercent);
            element.SetAttributeValue(SegSteps, Steps);
            return element;
        }
        /// <summary>
        /// 低端百分比
        /// </summary>
        public int LowTailPercent { get; set; } = 5;
        /// <summary>
        /// 高端百分比
        /// </summary>
        public int HighTailPercent { get; set; } = 5;
        /// <summary>
        /// 低阈值百分比
        /// </summary>
        public int LowThresholdPercent { get; set; } = 40;
        /// <summary>
        /// 高阈值百分比
        /// </summary>
        public int HighThresholdPercent { get; set; } = 60;
    }
}
