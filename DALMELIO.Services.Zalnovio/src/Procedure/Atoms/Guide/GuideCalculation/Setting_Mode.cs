/*
 * Holds the mode choices and on/off flags for the guide calculation and stores them as attributes
 * on one setting-step element. Defaults on a new object differ from the fallbacks Deserialize uses
 * for absent attributes.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    public class Setting_Mode : ISerialize
    {
        private const string SegGuidMode = "GuidMode";
        private const string SegShaftMode = "ShaftMode";
        private const string SegGantryMode = "GantryMode";
        private const string SegEnableOffset = "EnableOffset";
        private const string SegEnableLimit = "EnableLimit";
        private const string SegEnableDecimalDigit= "EnableDecimalDigit";
        private const string SegDecimalDigit= "DecimalDigit";

        /// <summary>
        /// New objects start with Grab, Machinery, X, all three flags on and three decimal digits.
        /// </summary>
        private GuideMode _guideMode = GuideMode.Grab;
        private ShaftMode _shaftMode = ShaftMode.Machinery;
        private GantryMode _gantryMode = GantryMode.X;
        private bool _enableOffset = true;
        private bool _enableLimit = true;
        private bool _enableDecimalDigit = true;
        private int _decimalDigit = 3;
        public GuideMode GuidMode
        {
            get => _guideMode;
            set => _guideMode = value;
        }

        public ShaftMode ShaftMode
        {
            get => _shaftMode;
            set => _shaftMode = value;
        }
        public GantryMode GantryMode
        {
            get => _gantryMode;
            set => _gantryMode = value;
        }

        public bool EnableOffset
        {
            get => _enableOffset;
            set => _enableOffset = value;
        }

        public bool EnableLimit
        {
            get => _enableLimit;
            set => _enableLimit = value;
        }

        public bool EnableDecimalDigit
        {
            get => _enableDecimalDigit;
            set => _enableDecimalDigit = value;
        }

        public int DecimalDigit
        {
            get => _decimalDigit;
            set => _decimalDigit = value;
        }

        /// <summary>
        /// Each absent attribute falls back to None, false or 0 rather than the field defaults
        /// above, so loading an element with no attributes switches the limit, offset and digit
        /// flags off and sets DecimalDigit to 0.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _guideMode = XmlHelper.GetAttributeValue(ele, SegGuidMode, GuideMode.None);
            _shaftMode = XmlHelper.GetAttributeValue(ele, SegShaftMode, ShaftMode.None);
            _gantryMode = XmlHelper.GetAttributeValue(ele, SegGantryMode, GantryMode.None);
            _enableOffset= XmlHelper.GetAttributeValue(ele, SegEnableOffset, false);
            _enableLimit= XmlHelper.GetAttributeValue(ele, SegEnableLimit, false);
            _enableDecimalDigit = XmlHelper.GetAttributeValue(ele, SegEnableDecimalDigit, false);
            _decimalDigit = XmlHelper.GetAttributeValue(ele, SegDecimalDigit, 0);
        }

        /// <summary>
        /// EnableLimit is written before EnableOffset; attributes are read back by name, so the
        /// order has no effect on Deserialize.
        /// </summary>
        public XElement Serialize()
        {
            var result = new XElement(AtomGuideCalculationSetting.SegSettingStep);
            result.SetAttributeValue(SegGuidMode, _guideMode);
            result.SetAttributeValue(SegShaftMode, _shaftMode);
            result.SetAttributeValue(SegGantryMode, _gantryMode);
            result.SetAttributeValue(SegEnableLimit, _enableLimit);
            result.SetAttributeValue(SegEnableOffset, _enableOffset);
            result.SetAttributeValue(SegEnableDecimalDigit, _enableDecimalDigit);
            result.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            return result;
        }
    }
}
