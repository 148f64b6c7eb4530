/*
 * Stores one region's match outcome: position, name, score, mode, color text, and three RGB plus
 * three HSI channel values. It converts this to and from a flat MatchRegionResult XML element with
 * one attribute per value. ColorMatchTool fills it from native region data, and
 * ColorMatchRegionParameter nests it inside its own serialized element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch
{
    public class ColorMatchRegionResult
    {
        /// <summary>
        /// This is public because ColorMatchRegionParameter.Deserialize uses it to find this
        /// element inside its RegionResult wrapper.
        /// </summary>
        public const string SegMatchRegionResult = "MatchRegionResult";
        private const string SegIndex = "Index";
        private const string SegName = "Name";
        private const string SegScore = "Score";
        private const string SegColor = "Color";
        private const string SegColorMode = "ColorMode";
        /// <summary>
        /// ColorMatchTool.Extract sets Index to the region's position in the native result array;
        /// GetAllRegionParams leaves it at zero.
        /// </summary>
        public int Index { get; set; }
        public string Name { get; set; } = string.Empty;
        public float Score { get; set; }
        public float RGB0 { get; set; }
        public float RGB1 { get; set; }
        public float RGB2 { get; set; }
        public float HSI0 { get; set; }
        public float HSI1 { get; set; }
        public float HSI2 { get; set; }
        public string Color { get; set; } = string.Empty;
        public ColorMode ColorMode { get; set; } = ColorMode.RGB;

        #region 保存数据
        private const string SegRGB0 = "RGB0";
        private const string SegRGB1 = "RGB1";
        private const string SegRGB2 = "RGB2";
        private const string SegHSI0 = "HSI0";
        private const string SegHSI1 = "HSI1";
        private const string SegHSI2 = "HSI2";
        public XElement Serialize()
        {
            // Both the RGB and the HSI triples are written whatever ColorMode says, so a save and
            // load keeps all six values.
            XElement xElement = new XElement(SegMatchRegionResult);
            xElement.SetAttributeValue(SegIndex, Index);
            xElement.SetAttributeValue(SegName, Name);
            xElement.SetAttributeValue(SegScore, Score);
            xElement.SetAttributeValue(SegColor, Color);
            xElement.SetAttributeValue(SegColorMode, ColorMode);
            xElement.SetAttributeValue(SegRGB0, RGB0);
            xElement.SetAttributeValue(SegRGB1, RGB1);
            xElement.SetAttributeValue(SegRGB2, RGB2);
            xElement.SetAttributeValue(SegHSI0, HSI0);
            xElement.SetAttributeValue(SegHSI1, HSI1);
            xElement.SetAttributeValue(SegHSI2, HSI2);
            return xElement;
        }

        public void Deserialize(XElement ele)
        {
            Index = XmlHelper.GetAttributeValue(ele, SegIndex, 0);
            // The fallback passed for Name is null, unlike the empty string the property starts
            // with. The index, score and six channel values fall back to zero.
            Name = XmlHelper.GetAttributeValue<string>(ele, SegName, null);
            Score = XmlHelper.GetAttributeValue(ele, SegScore, 0f);
            Color = XmlHelper.GetAttributeValue(ele, SegColor, string.Empty);
            ColorMode = XmlHelper.GetAttributeValue(ele, SegColorMode, ColorMode.RGB);
            RGB0 = XmlHelper.GetAttributeValue(ele, SegRGB0, 0f);
            RGB1 = XmlHelper.GetAttributeValue(ele, SegRGB1, 0f);
            RGB2 = XmlHelper.GetAttributeValue(ele, SegRGB2, 0f);
            HSI0 = XmlHelper.GetAttributeValue(ele, SegHSI0, 0f);
            HSI1 = XmlHelper.GetAttributeValue(ele, SegHSI1, 0f);
            HSI2 = XmlHelper.GetAttributeValue(ele, SegHSI2, 0f);
        }
        #endregion
    }
}
