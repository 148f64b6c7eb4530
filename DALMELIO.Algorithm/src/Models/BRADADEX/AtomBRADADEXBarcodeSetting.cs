/*
 * Holds the decoder options (code type, code count, polarity and sort order), the search ROI and
 * the result-display switches that AtomBRADADEXBarcode reads on each run and when drawing its
 * records. The options round-trip through XML: DoSerialize writes the ROI as a child element and
 * each option as an attribute, and DoDeserialize reads them back, using defaults for missing
 * attributes.
 */
using BelreTra.Recognition.BarCode.Params;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.BRADADEX
{
    /// <summary>
    /// Decoder and display options for AtomBRADADEXBarcode, saved as XML attributes.
    /// </summary>
    public class AtomBRADADEXBarcodeSetting : AtomAlgoSettingSpecBase
    {
        public int CodeType { get; set; } = 12259;
        /// <summary>
        /// Sent to the decoder as both the total code limit and the 1D code limit.
        /// </summary>
        public int Num { get; set; } = 1;
        public EBcPolarType PolarType { get; set; } = EBcPolarType.BRADADEX_BC_POLAR_DARK_ON_LIGHT;

        public bool ShowCodeRect { get; set; } = true;

        public AtomBRADADEXBarcodeSetting(IAtom atom) : base(atom)
        {
            this.ROISetting = new AlgoROISetting(atom);
            // New settings search the whole image until a region is chosen.
            this.ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }

        public AlgoROISetting ROISetting { get; private set; }
        public EBcSortType SortType { get; set; }
        public bool ShowCodeCenter { get; set; } = false;
        public bool ShowCodeContent { get; set; } = false;
        public bool ShowSearchRegion { get; set; } = false;

        protected override XElement DoSerialize()
        {
            var element = base.DoSerialize();
            element.Add(this.ROISetting.Serialize());
            element.SetAttributeValue(nameof(CodeType), CodeType);
            // The attribute is named Polarity, not PolarType, and DoDeserialize reads it under
            // that same name.
            element.SetAttributeValue("Polarity", PolarType);
            element.SetAttributeValue(nameof(SortType), SortType);
            element.SetAttributeValue(nameof(Num), Num);
            element.SetAttributeValue(nameof(ShowCodeRect), ShowCodeRect);
            element.SetAttributeValue(nameof(ShowCodeCenter), ShowCodeCenter);
            element.SetAttributeValue(nameof(ShowCodeContent), ShowCodeContent);
            element.SetAttributeValue(nameof(ShowSearchRegion), ShowSearchRegion);
            return element;

        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var roiSettingEle = ele.Element("ROISetting");
            this.ROISetting.Deserialize(roiSettingEle);
            // Missing attributes fall back to the defaults given here; for CodeType the default is
            // 1.
            CodeType = XmlHelper.GetAttributeValue(ele, nameof(CodeType), 1);
            PolarType = XmlHelper.GetAttributeValue(ele, "Polarity", EBcPolarType.BRADADEX_BC_POLAR_DARK_ON_LIGHT);
            SortType = XmlHelper.GetAttributeValue(ele, nameof(SortType), default(EBcSortType));
            Num = XmlHelper.GetAttributeValue(ele, nameof(Num), 1);
            ShowCodeRect = XmlHelper.GetAttributeValue(ele, nameof(ShowCodeRect), true);
            ShowCodeCenter = XmlHelper.GetAttributeValue(ele, nameof(ShowCodeCenter), false);
            ShowCodeContent = XmlHelper.GetAttributeValue(ele, nameof(ShowCodeContent), false);
            ShowSearchRegion = XmlHelper.GetAttributeValue(ele, nameof(ShowSearchRegion), false);
        }
    }
}
