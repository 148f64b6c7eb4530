/*
 * Holds the settings of one color-match extraction region (name, display name, identifier, region
 * shape, enabled flag, color mode and color text), together with a rectangle geometry, a circle
 * geometry and the last match result. It converts all of this to and from an ExtractParameter XML
 * element. Scalar settings become attributes, while the two geometries and the result are nested
 * under wrapper child elements. ColorMatchTool builds these objects from native region data and
 * reads their names and geometry when adding regions.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using WelmeFen;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch
{
    public class ColorMatchRegionParameter
    {
        public const string SegExtractParameter = "ExtractParameter";
        private const string SegName = "Name";
        private const string SegDisplayName = "DisplayName";
        private const string SegID = "ID";
        /// <summary>
        /// The setter is private, so after construction ID changes only through Deserialize or
        /// ChangeID.
        /// </summary>
        public string ID { get; private set; }
        private const string SegRegionType = "RegionType";
        private const string SegUsed = "Used";
        private const string SegRectROI = "RectROI";
        private const string SegCircleROI = "CircleROI";
        private const string SegColorMode = "ColorMode";
        private const string SegColor = "Color";
        public string Name { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        /// <summary>
        /// Both geometries are kept whatever RegionType says. ColorMatchTool.AddRegionParameter
        /// sends RectROI for RotRectangle and CircleROI for every other type.
        /// </summary>
        public VPRectAffine RectROI { get; set; } = new VPRectAffine();
        public VPCircle CircleROI { get; set; } = new VPCircle();
        public ColorMode ColorMode { get; set; } = ColorMode.RGB;
        public DalreNo_Enum_RegionType RegionType { get; set; } = DalreNo_Enum_RegionType.RotRectangle;
        public bool Used { get; set; } = true;
        public string Color { get; set; } = string.Empty;
        private const string SegRegionResult = "RegionResult";
        public ColorMatchRegionResult RegionResult { get; set; } = new ColorMatchRegionResult();
        public ColorMatchRegionParameter()
        {
            // Each new instance gets its own GUID string. Instances built from XML take the ID
            // stored there instead, and the fallback when the ID attribute is missing is an empty
            // string.
            ID = Guid.NewGuid().ToString();
        }

        public ColorMatchRegionParameter(XElement element)
        {
            Deserialize(element);
        }
        public XElement Serialize()
        {
            XElement xElement = new XElement(SegExtractParameter);
            xElement.SetAttributeValue(SegName, Name);
            xElement.SetAttributeValue(SegDisplayName, DisplayName);
            xElement.SetAttributeValue(SegID, ID);
            xElement.SetAttributeValue(SegRegionType, RegionType);
            xElement.SetAttributeValue(SegUsed, Used);
            xElement.SetAttributeValue(SegColorMode, ColorMode);
            xElement.SetAttributeValue(SegColor, Color);
            xElement.Add(new XElement(SegRectROI, RectROI.Serialize()));
            xElement.Add(new XElement(SegCircleROI, CircleROI.Serialize()));
            xElement.Add(new XElement(SegRegionResult, RegionResult.Serialize()));
            return xElement;
        }
        public void Deserialize(XElement ele)
        {
            Name = XmlHelper.GetAttributeValue(ele, SegName, string.Empty);
            // Name is read first because it is the fallback for DisplayName. For example, Name
            // "Red" with no DisplayName attribute gives DisplayName "Red".
            DisplayName = XmlHelper.GetAttributeValue(ele, SegDisplayName, Name);
            ID = XmlHelper.GetAttributeValue(ele, SegID, string.Empty);
            RegionType = XmlHelper.GetAttributeValue(ele, SegRegionType, DalreNo_Enum_RegionType.RotRectangle);
            Used = XmlHelper.GetAttributeValue(ele, SegUsed, true);
            ColorMode = XmlHelper.GetAttributeValue(ele, SegColorMode, ColorMode.RGB);
            Color = XmlHelper.GetAttributeValue(ele, SegColor, string.Empty);
            // All three wrapper children must exist, because Element returns null for a missing
            // child and the chained call would then throw. The geometries are read from a nested
            // VPGeometry element, and the result from the element named by SegMatchRegionResult.
            RectROI.Deserialize(ele.Element(SegRectROI).Element("VPGeometry"));
            CircleROI.Deserialize(ele.Element(SegCircleROI).Element("VPGeometry"));
            RegionResult.Deserialize(ele.Element(SegRegionResult).Element(ColorMatchRegionResult.SegMatchRegionResult));
        }
        public void ChangeID(string id)
        {
            ID = id;
        }
    }
}
