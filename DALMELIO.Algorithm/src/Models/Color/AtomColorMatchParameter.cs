/*
 * Describes one color-match region with XML serialization: an ID, a color mode, an ROI setting and
 * the region parameters passed to the color tool.
 */
using System;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Color;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomColorMatchParameter : VPToolParameterBase
    {
        private const string SegID = "ID";
        private const string SegColorMode = "ColorMode";
        private const string SegROISetting = "ROISetting";
        private const string SegRegionParameter = "RegionParameter";
        public string ID { get; private set; }

        public ColorMode ColorMode { get; set; } = ColorMode.HSI;

        public ColorMatchRegionParameter RegionParameter { get; set; }

        public AlgoROISetting ROISetting { get; set; }

        /// <summary>
        /// A new region starts as a rectangle. The ROI setting is switched to Rect, its geometry is
        /// assigned to RegionParameter as the rectangle ROI, and the given name is used as both
        /// Name and DisplayName.
        /// </summary>
        public AtomColorMatchParameter(string name, IAtom atom)
        {
            ID = Guid.NewGuid().ToString();

            RegionParameter = new ColorMatchRegionParameter()
            {
                Name = name,
                DisplayName = name,
            };

            ROISetting = new AlgoROISetting(atom);
            ROISetting.ChangeMatchRegion(MatchRegion.Rect,false);

            RegionParameter.RegionType = DalreNo_Enum_RegionType.Rectangle;
            RegionParameter.RectROI = ROISetting.ROI.ToGeometry() as Core.Geometry.VPRectAffine;
        }



        public AtomColorMatchParameter(XElement element, IAtom atom)
        {
            // The fresh ID set here is replaced in DoDeserialize by the stored ID attribute, or by
            // null when that attribute is absent.
            this.ID = Guid.NewGuid().ToString();
            RegionParameter = new ColorMatchRegionParameter();
            ROISetting = new AlgoROISetting(atom);
            Deserialize(element);
        }
        protected override void DoDeserialize(XElement element)
        {
            this.ID = element.GetAttributeValue<string>(SegID, null);
            // A missing ColorMode attribute falls back to RGB, while a region built by the other
            // constructor starts as HSI.
            ColorMode = element.GetAttributeValue<ColorMode>(SegColorMode,ColorMode.RGB);
            ROISetting.Deserialize(element.Element(SegROISetting).Element(SegROISetting));
            // Region parameters are read from the ExtractParameter child of the RegionParameter
            // element.
            RegionParameter.Deserialize(element.Element(SegRegionParameter).Element("ExtractParameter"));
        }

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegID, this.ID);
            element.SetAttributeValue(SegColorMode, this.ColorMode);
            element.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            element.Add(new XElement(SegRegionParameter, RegionParameter.Serialize()));
        }
    }
}
