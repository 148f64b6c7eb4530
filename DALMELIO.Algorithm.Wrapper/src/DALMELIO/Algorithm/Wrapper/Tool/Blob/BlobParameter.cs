/*
 * Gathers all blob tool settings and maps them to XML inside the element passed to the DoSerialize
 * and DoDeserialize overrides. The settings are the binarization and clear sets, a list of result
 * filters, an ordered list of morphology operations and a refine flag. Child sets sit in wrapper
 * elements; filters go under Filters and morphology steps go as Morph elements under Morphs, each
 * holding an enum name.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using WelmeFen;

    using DALMELIO.Core.Serialization;

    public class BlobParameter : VPToolParameterBase
    {
        public const string SegBinaryParam = "BinaryParam";
        public const string SegClearParameter = "ClearParameter";
        public const string SegFilters = "Filters";
        public const string SegMorphs = "Morphs";
        public const string SegMorph = "Morph";
        public const string SegRefineBinaryImage = "RefineBinaryImage";

        public bool RefineBinaryImage { get; set; }

        public BlobBinaryParameter BinaryParam { get; set; } = new BlobBinaryParameter();

        public BlobClearParameter ClearParameter { get; set; } = new BlobClearParameter();

        public List<BlobResultFilter> ResultFilters { get; set; } = new List<BlobResultFilter>();

        public List<DalreNo_Enum_BlobTool_MorphologyOperatorType> Morphs { get; set; } = new List<DalreNo_Enum_BlobTool_MorphologyOperatorType>();

        protected override void DoSerialize(XElement xml)
        {
            xml.Add(new XElement(SegBinaryParam, this.BinaryParam.Serialize()));
            xml.Add(new XElement(SegClearParameter, this.ClearParameter.Serialize()));

            // Filters and Morphs are written even when their lists are empty, and Deserialize
            // reads both without a null check.
            var elementFilters = new XElement(SegFilters);
            xml.Add(elementFilters);

            foreach (var item in ResultFilters)
            {
                elementFilters.Add(item.Serialize());
            }

            var elementMorphs = new XElement(SegMorphs);
            xml.Add(elementMorphs);
            foreach (var item in Morphs)
            {
                elementMorphs.Add(new XElement(SegMorph, item));
            }

            xml.SetAttributeValue(SegRefineBinaryImage, RefineBinaryImage);
        }

        protected override void DoDeserialize(XElement xml)
        {
            BinaryParam = new BlobBinaryParameter();
            // An absent BinaryParam or ClearParameter wrapper makes the chained Element call throw
            // NullReferenceException.
            BinaryParam.Deserialize(xml.Element(SegBinaryParam).Element(BlobBinaryParameter.SegBlobBinaryParameter));

            ClearParameter = new BlobClearParameter();
            ClearParameter.Deserialize(xml.Element(SegClearParameter).Element(BlobClearParameter.SegBlobClearParameter));

            var elementFilters = xml.Element(SegFilters);
            // The lists are cleared and refilled in place, so holders of the same list instance
            // see the new contents. BinaryParam and ClearParameter are instead replaced with new
            // objects.
            this.ResultFilters.Clear();
            foreach (var elementResult in elementFilters.Elements())
            {
                // Builds a filter from each child element in document order, so the list order
                // matches what was written.
                var filterResult = BlobResultFilter.CreateFilter(elementResult);
                this.ResultFilters.Add(filterResult);
            }

            var elementMorphs = xml.Element(SegMorphs);
            this.Morphs.Clear();
            foreach (var item in elementMorphs.Elements())
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not a member, so one bad Morph entry stops the whole load.
                this.Morphs.Add((DalreNo_Enum_BlobTool_MorphologyOperatorType)System.Enum.Parse(typeof(DalreNo_Enum_BlobTool_MorphologyOperatorType), item.Value));
            }

            this.RefineBinaryImage = XmlHelper.GetAttributeValue(xml, SegRefineBinaryImage, false);
        }
    }
}
