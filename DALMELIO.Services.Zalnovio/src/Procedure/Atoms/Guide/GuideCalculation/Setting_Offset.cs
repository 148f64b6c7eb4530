/*
 * Wraps one Coordinate used as the guide-calculation offset. Validation is passed on to the
 * Coordinate along with the translated Offset label, the stored setting and the atom; Serialize
 * places the Coordinate's element under a setting-step element, and Deserialize reads it back from
 * the child named by SegCoordinate.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
	public class Setting_Offset : ISerialize, IValidate
    {
        private Coordinate _offset;
        private AtomInputSettingBase _setting;

        public Setting_Offset(AtomInputSettingBase set)
        {
            _setting = set;
            _offset = new Coordinate(set);
        }

        public Coordinate Offset
        {
            get => _offset;
            set => _offset = value;
        }



        public bool ValidateRefItems(AtomBase atom)
        {
            return _offset.ValidateRefItems(TranslateHelper.GetTranslation("Atom.GuideCalculation.Offset"), _setting, atom);
        }

        public void Deserialize(XElement ele)
        {
            _offset.Deserialize(ele.Element(AtomGuideCalculationSetting.SegCoordinate));
        }

        public XElement Serialize()
        {
            var result = new XElement(AtomGuideCalculationSetting.SegSettingStep);
            result.Add(_offset.Serialize());
            return result;
        }


    }
}
