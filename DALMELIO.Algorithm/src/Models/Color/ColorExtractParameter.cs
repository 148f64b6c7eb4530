/*
 * Holds one colour region of the extract step: a stable ID, the region's tool parameters and the
 * ROI used to train it, saved to and restored from XML. AtomColorExtract copies this ID onto tool
 * entries with the same region name, sends RegionParameter to the tool once it has a mask and ROI
 * image, and shows ROISetting's ROI when building this region's record.
 */
using System;
using System.Xml.Linq;

using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    public class ColorExtractParameter : VPToolParameterBase
    {
        private const string SegID = "ID";
        private const string SegROISetting = "ROISetting";
        private const string SegRegionParameter = "RegionParameter";

        private IAtom _atom;

        /// <summary>
        /// Set only by the constructors and DoDeserialize, so it stays fixed across renames and is
        /// what links tool entries back to this setting.
        /// </summary>
        public string ID { get; private set; }

        public ColorExtractRegionParameter RegionParameter { get; set; }

        public AlgoROISetting ROISetting { get; set; }

        /// <summary>
        /// New region defaults to a rectangle ROI, and the region's RectROI is taken from that
        /// ROI's geometry.
        /// </summary>
        public ColorExtractParameter(string name, IAtom atom)
        {
            ID = Guid.NewGuid().ToString();
            RegionParameter = new ColorExtractRegionParameter()
            {
                Name = name,
                DisplayName = name
            };
            ROISetting = new AlgoROISetting(atom);
            ROISetting.ChangeMatchRegion(MatchRegion.Rect);
            RegionParameter.RegionType = WelmeFen.DalreNo_Enum_RegionType.Rectangle;
            // The `as` cast yields null instead of throwing if the ROI geometry is not a
            // VPRectAffine.
            RegionParameter.RectROI = ROISetting.ROI.ToGeometry() as DALMELIO.Core.Geometry.VPRectAffine;

            _atom = atom;
        }

        public ColorExtractParameter(XElement element, IAtom atom)
        {
            // Placeholder ID; DoDeserialize replaces it with the saved ID.
            ID = Guid.NewGuid().ToString();
            RegionParameter = new ColorExtractRegionParameter();
            ROISetting = new AlgoROISetting(atom);

            // Called last because DoDeserialize fills the existing RegionParameter and ROISetting
            // objects rather than creating new ones.
            Deserialize(element);
        }

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegID, ID);

            // Each value is wrapped in an extra element, so reading back goes two levels deep:
            // ROISetting/ROISetting and RegionParameter/ExtractParameter.
            element.Add(new XElement("ROISetting", ROISetting.Serialize()));
            element.Add(new XElement(SegRegionParameter, RegionParameter.Serialize()));
        }

        protected override void DoDeserialize(XElement element)
        {
            ID = element.GetAttributeValue<string>(SegID);
            ROISetting.Deserialize(element.Element("ROISetting").Element("ROISetting"));
            RegionParameter.Deserialize(element.Element(SegRegionParameter).Element("ExtractParameter"));
        }
    }
}
