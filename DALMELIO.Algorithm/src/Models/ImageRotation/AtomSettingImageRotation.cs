/*
 * Holds the rotation atom's settings (scale, crop mode, fill values for gray and three channels,
 * and an ROI setting) and stores them as XML attributes plus an ROISetting child element.
 */
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.ImageRotation
{
    
    public class AtomSettingImageRotation : AtomAlgoSettingBase
    {
        /// <summary>
        /// Defaults to 1, and deserialization also falls back to 1 when the attribute is absent.
        /// </summary>
        public double Scale { get; set; } = 1;

        public AtomSettingImageRotation(IAtom atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
        }

        public DalreNo_Enum_ImageRotation_cropMode CropMode { get; set; }

        public byte FillGray { get; set; }

        public byte FillChannel0 { get; set; }

        public byte FillChannel1 { get; set; }

        public byte FillChannel2 { get; set; }

        public AlgoROISetting ROISetting { get; private set; }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var xEle = ele.Element("ROISetting");
            ROISetting.Deserialize(xEle);
            // Missing attributes fall back to the enum's default value, 0 for each fill byte and 1
            // for Scale.
            CropMode = XmlHelper.GetAttributeValue(ele, "CropMode", default(DalreNo_Enum_ImageRotation_cropMode));
            FillGray = XmlHelper.GetAttributeValue(ele, "FillGray", (byte)0);
            FillChannel0 = XmlHelper.GetAttributeValue(ele, "FillChannel0", (byte)0);
            FillChannel1 = XmlHelper.GetAttributeValue(ele, "FillChannel1", (byte)0);
            FillChannel2 = XmlHelper.GetAttributeValue(ele, "FillChannel2", (byte)0);
            Scale = XmlHelper.GetAttributeValue(ele, "Scale", 1d);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.Add(ROISetting.Serialize());
            // CropMode is written as its integer value.
            ele.SetAttributeValue("CropMode", (int)CropMode);
            ele.SetAttributeValue("FillGray", FillGray);
            ele.SetAttributeValue("FillChannel0", FillChannel0);
            ele.SetAttributeValue("FillChannel1", FillChannel1);
            ele.SetAttributeValue("FillChannel2", FillChannel2);
            ele.SetAttributeValue("Scale", Scale);
            return ele;
        }
        public void CreateROI()
        {
            // Rect mode here, while the filter settings start in All.
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }
    }
}
