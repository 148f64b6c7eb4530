using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using WelmeFen;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ConvertImage
{
    /// <summary>
    /// Settings of the ConvertImage tool: the conversion and, for WeightedRGB, the weight of each
    /// channel (by default the usual luma weights).
    /// </summary>
    public class ConvertImageParameter : VPToolParameterBase
    {
        public DalreNo_Enum_ConvertImageType ConvertImageType { get; set; } = DalreNo_Enum_ConvertImageType.Grey;

        public float RWeight { get; set; } = 0.299f;

        public float GWeight { get; set; } = 0.587f;

        public float BWeight { get; set; } = 0.114f;

        public const string SegConvertImageType = "ConvertImageType";
        public const string SegRWeight = "RWeight";
        public const string SegGWeight = "GWeight";
        public const string SegBWeight = "BWeight";

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegConvertImageType, ConvertImageType);
            element.SetAttributeValue(SegRWeight, RWeight);
            element.SetAttributeValue(SegGWeight, GWeight);
            element.SetAttributeValue(SegBWeight, BWeight);
        }

        protected override void DoDeserialize(XElement element)
        {
            ConvertImageType = XmlHelper.GetAttributeValue(element, SegConvertImageType, DalreNo_Enum_ConvertImageType.Grey);
            RWeight = XmlHelper.GetAttributeValue(element, SegRWeight, 0.299f);
            GWeight = XmlHelper.GetAttributeValue(element, SegGWeight, 0.587f);
            BWeight = XmlHelper.GetAttributeValue(element, SegBWeight, 0.114f);
        }
    }
}
