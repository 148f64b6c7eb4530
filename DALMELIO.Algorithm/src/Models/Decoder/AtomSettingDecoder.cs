/*
 * Holds the decoder options, the display toggles and an ROI setting. These are written as XML
 * attributes on the setting element after the base fields, with the ROI saved as a child element.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Decoder
{
    public class AtomSettingDecoder : AtomAlgoSettingSpecBase
    {
        public IDDecodeType DecoderIDType { get; set; }

        public bool ShowSearchRegion { get; set; } = true;

        public bool ShowCodeRect { get; set; } = true;

        public bool ShowCodeContent { get; set; } = true ;
        public bool ShowCodeCenter { get; set; } = true;

        /// <summary>
        /// MaxTime and MaxCount are passed straight to the decoder; deserialization falls back to
        /// the same values, 2000 and 1.
        /// </summary>
        public int MaxTime { get; set; } = 2000;

        public int MaxCount { get; set; } = 1;
        public DecodeMirroType IsMirror { get; set; }

        public DecodePolarityType Polarity { get; set; }

        public bool EnableDLLocation { get; set; }

        public bool EnableDLEnhancement { get; set; }
        public AtomSettingDecoder(IAtom atom) : base(atom)
        {
            // The ROI setting is created in the constructor so CreateROI and DoDeserialize always
            // have an object to work on.
            this.ROISetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting ROISetting { get; private set; }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            var roiSettingEle = ele.Element("ROISetting");
            this.ROISetting.Deserialize(roiSettingEle);
            // A missing display attribute reads as false, while a freshly constructed setting
            // starts with true.
            ShowSearchRegion = ele.GetAttributeValue<bool>("ShowSearchRegion", false);
            ShowCodeRect = ele.GetAttributeValue<bool>("ShowCodeRect", false);
            ShowCodeContent = ele.GetAttributeValue<bool>("ShowCodeContent", false);
            ShowCodeCenter = ele.GetAttributeValue<bool>("ShowCodeCenter", false);
            DecoderIDType = ele.GetAttributeValue<IDDecodeType>("DecoderIDType", default(IDDecodeType));
            MaxTime = ele.GetAttributeValue<int>("MaxTime", 2000);
            MaxCount = ele.GetAttributeValue<int>("MaxCount", 1);
            // Missing mirror and polarity attributes fall back to MirroOff and BlackObject; a
            // missing type falls back to the enum default.
            IsMirror = ele.GetAttributeValue<DecodeMirroType>("IsMirror", DecodeMirroType.MirroOff);
            Polarity = ele.GetAttributeValue<DecodePolarityType>("Polarity", DecodePolarityType.BlackObject);
            EnableDLLocation = ele.GetAttributeValue<bool>("EnableDLLocation", false);
            EnableDLEnhancement = ele.GetAttributeValue<bool>("EnableDLEnhancement", false);
        }

        protected override XElement DoSerialize()
        {
            var result = base.DoSerialize();
            
            result.Add(this.ROISetting.Serialize());
            result.SetAttributeValue("ShowSearchRegion", this.ShowSearchRegion);
            result.SetAttributeValue("ShowCodeRect", this.ShowCodeRect);
            result.SetAttributeValue("ShowCodeContent", this.ShowCodeContent);
            result.SetAttributeValue("ShowCodeCenter", this.ShowCodeCenter);
            result.SetAttributeValue("DecoderIDType", this.DecoderIDType);
            result.SetAttributeValue("MaxTime", this.MaxTime);
            result.SetAttributeValue("MaxCount", this.MaxCount);
            result.SetAttributeValue("IsMirror", this.IsMirror);
            result.SetAttributeValue("Polarity", this.Polarity);
            result.SetAttributeValue("EnableDLLocation", this.EnableDLLocation);
            result.SetAttributeValue("EnableDLEnhancement", this.EnableDLEnhancement);
            return result;
        }

        /// <summary>
        /// Called from AtomDecoder.CreateSetting to start in whole-image mode.
        /// </summary>
        public void CreateROI()
        {
            this.ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }
    }
}
