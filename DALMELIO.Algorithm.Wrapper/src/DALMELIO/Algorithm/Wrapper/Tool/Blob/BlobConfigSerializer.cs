/*
 * Three binarization setting sets for the blob tool, each serialized as one element with one
 * attribute per value: a fixed threshold, a pair of tail percentages, and that pair plus a
 * threshold percentage. Every Deserialize passes the property's current value as the fallback, so
 * an absent attribute keeps what the object already held. BlobBinaryParameter calls them on fresh
 * instances, which turns that into the defaults set here.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    using System.Xml.Linq;
    
    using WelmeFen;
    
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;

    /// <summary>
    /// With the defaults, Serialize writes &lt;BlobHardDynamicParameter LowTailPercent="5"
    /// HighTailPercent="5" /&gt;.
    /// </summary>
    public class BlobHardDynamicParameter : ISerialize
    {
        public const string SegBlobHardDynamicParameter = "BlobHardDynamicParameter";
        public const string SegLowTailPercent = "LowTailPercent";
        public const string SegHighTailPercent = "HighTailPercent";

        public int LowTailPercent { get; set; } = 5;

        public int HighTailPercent { get; set; } = 5;

        public void Deserialize(XElement xml)
        {
            LowTailPercent = XmlHelper.GetAttributeValue(xml, SegLowTailPercent, LowTailPercent);
            HighTailPercent = XmlHelper.GetAttributeValue(xml, SegHighTailPercent, HighTailPercent);
        }

        public XElement Serialize()
        {
            var element = new XElement(SegBlobHardDynamicParameter);
            element.SetAttributeValue(SegLowTailPercent, LowTailPercent);
            element.SetAttributeValue(SegHighTailPercent, HighTailPercent);
            return element;
        }
    }

    public class BlobHardFixedParameter : ISerialize
    {
        public const string SegBlobHardFixedParameter = "BlobHardFixedParameter";
        public const string SegThreshold = "Threshold";

        /// <summary>
        /// With the default, Serialize writes &lt;BlobHardFixedParameter Threshold="128" /&gt;.
        /// </summary>
        public int Threshold { get; set; } = 128;
        
        public XElement Serialize()
        {
            var element = new XElement(SegBlobHardFixedParameter);
            element.SetAttributeValue(SegThreshold, Threshold);
            return element;
        }

        public void Deserialize(XElement xml)
        {
            Threshold = XmlHelper.GetAttributeValue(xml, SegThreshold, Threshold);
        }
    }

    /// <summary>
    /// Uses the same LowTailPercent and HighTailPercent attribute names as
    /// BlobHardDynamicParameter, told apart only by the element name, and adds ThresholdPercent.
    /// </summary>
    public class BlobHardRelativeParameter : ISerialize
    {
        public const string SegBlobHardRelativeParameter = "BlobHardRelativeParameter";
        public const string SegLowTailPercent = "LowTailPercent";
        public const string SegHighTailPercent = "HighTailPercent";
        public const string SegThresholdPercent = "ThresholdPercent";

        public int LowTailPercent { get; set; } = 5;

        public int HighTailPercent { get; set; } = 5;

        public int ThresholdPercent { get; set; } = 50;

        /// <summary>
        /// An element with none of the three attributes leaves the object unchanged, for example 5,
        /// 5 and 50 on a new instance.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            LowTailPercent = XmlHelper.GetAttributeValue(xml, SegLowTailPercent, LowTailPercent);
            HighTailPercent = XmlHelper.GetAttributeValue(xml, SegHighTailPercent, HighTailPercent);
            ThresholdPercent = XmlHelper.GetAttributeValue(xml, SegThresholdPercent, ThresholdPercent);
        }

        public XElement Serialize()
        {
            var element = new XElement(SegBlobHardRelativeParameter);
            element.SetAttributeValue(SegLowTailPercent, LowTailPercent);
            element.SetAttributeValue(SegHighTailPercent, HighTailPercent);
            element.SetAttributeValue(SegThresholdPercent, ThresholdPercent);
            return element;
        }
    }
}
