/*
 * Stores the blob tool's clear settings, an operation type and a minimum area, as two attributes
 * on a BlobClearParameter element.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    using System.Xml.Linq;

    using WelmeFen;

    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;

    public class BlobClearParameter : ISerialize
    {
        public const string SegBlobClearParameter = "BlobClearParameter";
        public const string SegClearType = "ClearType";
        public const string SegMinAreaThreshold = "MinAreaThreshold";

        public DalreNo_Enum_BlobTool_ClearOperation ClearType { get; set; } = DalreNo_Enum_BlobTool_ClearOperation.Pruning;
        
        public double MinAreaThreshold { get; set; }
        
        public XElement Serialize()
        {
            var element = new XElement(SegBlobClearParameter);
            // ClearType is written as its enum name and MinAreaThreshold as a double string, for
            // example "12.5".
            element.SetAttributeValue(SegClearType, ClearType);
            element.SetAttributeValue(SegMinAreaThreshold, MinAreaThreshold);
            return element;
        }

        public void Deserialize(XElement xml)
        {
            // Absent attributes reset the values to Pruning and 0.0 instead of keeping the current
            // ones.
            ClearType = XmlHelper.GetAttributeValue(xml, SegClearType, DalreNo_Enum_BlobTool_ClearOperation.Pruning);
            MinAreaThreshold = XmlHelper.GetAttributeValue(xml, SegMinAreaThreshold, 0.0);
        }
    }
}
