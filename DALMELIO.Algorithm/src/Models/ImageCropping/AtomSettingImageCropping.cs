/*
 * Holds the cropping atom's settings: an ROI setting built from the owning atom and an image
 * filter setting that starts with MulConstantScale 1. Serialization extends the base element with
 * the ROI setting only, and deserialization reads it back from the child named ROISetting.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Algorithm.Models.ImageFilter;

namespace DALMELIO.Algorithm.Models.ImageCropping
{
    public class AtomSettingImageCropping : AtomAlgoSettingBase
    {
        #region Constructor
        public AtomSettingImageCropping(IAtom atom) : base(atom)
        {
            this.ROISetting = new AlgoROISetting(atom);
            this.FilterSetting = new ImageFilterSetting(1)
            {
                MulConstantScale = 1
            };
        }
        #endregion
        #region Property     
        public AlgoROISetting ROISetting { get; private set; }
        public ImageFilterSetting FilterSetting { get; set; }
        #endregion

        #region method   
       protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var roiSetting = ele.Element("ROISetting");
            ROISetting.Deserialize(roiSetting);
        }
        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();            
            ele.Add(ROISetting.Serialize());
            return ele;
        }
        #region rois
        /// <summary>
        /// 生成ROI
        /// </summary>
        public void CreateROI()
        {
            // Called from the atom's CreateSetting, this starts the setting with a rectangle
            // region, the only region the cropping run accepts.
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }
        #endregion
        #endregion
    }
}
