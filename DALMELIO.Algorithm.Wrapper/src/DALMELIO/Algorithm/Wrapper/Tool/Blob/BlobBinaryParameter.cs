/*
 * Holds the blob tool's binarization settings and maps them to and from XML. Serialize writes
 * BinaryType as an integer and WhiteObject as its enum name. It then nests each of the five
 * sub-parameter sets in a wrapper element, whose child is the element that set writes. Deserialize
 * reads each wrapper and then its inner element by name, so both methods must agree on both names.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    using System.Xml.Linq;

    using WelmeFen;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;

    public class BlobBinaryParameter : ISerialize
    {
        public const string SegBlobBinaryParameter = "BlobBinaryParameter";
        public const string SegBinaryType = "BinaryType";
        public const string SegWhiteObject = "WhiteObject";
        public const string SegHardFixedParam = "HardFixedParam";
        public const string SegHardRelateParam = "HardRelateParam";
        public const string SegHardDynamicParam = "HardDynamicParam";
        public const string SegSoftFixedParam = "SoftFixedParam";
        public const string SegSoftRelateParam = "SoftRelateParam";

        public DalreNo_Enum_BlobTool_ImageBinaryMethod BinaryType { get; set; }

        /// <summary>
        /// Defaults to BlackObject, the same fallback Deserialize uses when the attribute is
        /// absent.
        /// </summary>
        public BlobPolarity WhiteObject { get; set; } = BlobPolarity.BlackObject;
        public BlobHardFixedParameter HardFixedParam { get; set; } = new BlobHardFixedParameter();
        public BlobHardRelativeParameter HardRelateParam { get; set; } = new BlobHardRelativeParameter();
        public BlobHardDynamicParameter HardDynamicParam { get; set; } = new BlobHardDynamicParameter();
        public BlobSoftFixedParameter SoftFixedParam { get; set; } = new BlobSoftFixedParameter();
        public BlobSoftRelativeParameter SoftRelateParam { get; set; } = new BlobSoftRelativeParameter();

        public XElement Serialize()
        {
            var element = new XElement(SegBlobBinaryParameter);
            // The cast writes the enum's numeric value rather than its name, so saved files stay
            // readable only while the enum's member numbers stay fixed.
            element.SetAttributeValue(SegBinaryType, (int)BinaryType);
            element.SetAttributeValue(SegWhiteObject, WhiteObject);
            element.Add(new XElement(SegHardFixedParam, HardFixedParam.Serialize()));
            element.Add(new XElement(SegHardRelateParam, HardRelateParam.Serialize()));
            element.Add(new XElement(SegHardDynamicParam, HardDynamicParam.Serialize()));
            element.Add(new XElement(SegSoftFixedParam, SoftFixedParam.Serialize()));
            element.Add(new XElement(SegSoftRelateParam, SoftRelateParam.Serialize()));
            return element;
        }

        public void Deserialize(XElement xml)
        {
            // A missing BinaryType attribute falls back to HardFixed.
            this.BinaryType = XmlHelper.GetAttributeValue(xml, SegBinaryType, DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed);
            WhiteObject = XmlHelper.GetAttributeValue(xml, SegWhiteObject, BlobPolarity.BlackObject);

            // Each set is replaced by a fresh instance before reading, so attributes missing from
            // the XML take that instance's defaults rather than earlier values. If a wrapper
            // element is absent, xml.Element returns null and the chained Element call throws
            // NullReferenceException.
            HardFixedParam = new BlobHardFixedParameter();
            HardFixedParam.Deserialize(xml.Element(SegHardFixedParam).Element(BlobHardFixedParameter.SegBlobHardFixedParameter));

            HardRelateParam = new BlobHardRelativeParameter();
            HardRelateParam.Deserialize(xml.Element(SegHardRelateParam).Element(BlobHardRelativeParameter.SegBlobHardRelativeParameter));

            HardDynamicParam = new BlobHardDynamicParameter();
            HardDynamicParam.Deserialize(xml.Element(SegHardDynamicParam).Element(BlobHardDynamicParameter.SegBlobHardDynamicParameter));

            SoftFixedParam = new BlobSoftFixedParameter();
            // The inner names here are literals. If they differ from the root name the soft
            // parameter class writes, Element returns null and that null is handed to Deserialize.
            SoftFixedParam.Deserialize(xml.Element(SegSoftFixedParam).Element("BlobSoftFixedParameter"));

            SoftRelateParam = new BlobSoftRelativeParameter();
            SoftRelateParam.Deserialize(xml.Element(SegSoftRelateParam).Element("BlobSoftRelativeParameter"));
        }
    }
}
