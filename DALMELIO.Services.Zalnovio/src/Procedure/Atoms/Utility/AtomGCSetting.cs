/*
 * Holds the collection interval that AtomGC reads, as an int reference item, and saves and loads
 * it under a Frequency XML element.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomGCSetting : AtomInputSettingBase
    {
        private RefItem<int> _frequency;
        private const string SegFrequency = "Frequency";

        public AtomGCSetting() : base()
        {
            // No CustomValue is assigned here, unlike the delay setting, which gives its item a
            // default.
            _frequency = CreateRefItem<int>();
            AddValidateRefItem("Atom.GC.Frequency", _frequency);
        }

        public RefItem<int> Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Fills the existing item in place from the RefItem child of Frequency, so that
            // element is expected to be present.
            _frequency.Deserialize(ele.Element(SegFrequency).Element("RefItem"));
        }

        protected override XElement DoSerialize()
        {
            XElement setting = new XElement(SegSetting);
            setting.Add(new XElement(SegFrequency, _frequency.Serialize()));
            return setting;
        }
    }
}
