/*
 * Holds the counter's three referenced inputs: the start value, the maximum and the auto-reset
 * flag. The constructor registers each one for validation under its translation key. In the XML
 * form, each reference is wrapped in its own named element.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomCounterSetting : AtomInputSettingBase
    {
        private const string SegStartValue = "StartValue";
        private const string SegMaxValue = "MaxValue";
        private const string SegAutoReset = "AutoReset";
        private RefItem<int> _startValue;
        private RefItem<int> _maxValue;
        private RefItem<bool> _autoReset;
        /// <summary>
        /// The references are created through the base class and registered so that validation can
        /// report any that are not set.
        /// </summary>
        public AtomCounterSetting()
            : base()
        {
            _startValue = CreateRefItem<int>();
            _maxValue = CreateRefItem<int>();
            _autoReset = CreateRefItem<bool>();
            AddValidateRefItem("Atom.Counter.StartValue", _startValue);
            AddValidateRefItem("Atom.Counter.MaxValue", _maxValue);
            AddValidateRefItem("Atom.Counter.AutoReset", _autoReset);
        }

        public RefItem<int> StartValue
        {
            get { return _startValue; }
            set { _startValue = value; }
        }
        public RefItem<int> MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }
        public RefItem<bool> AutoReset
        {
            get { return _autoReset; }
            set { _autoReset = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // All three named elements must be present, each with a RefItem child; a missing
            // element gives null and the chained Element call throws.
            _startValue.Deserialize(ele.Element(SegStartValue).Element("RefItem"));
            _maxValue.Deserialize(ele.Element(SegMaxValue).Element("RefItem"));
            _autoReset.Deserialize(ele.Element(SegAutoReset).Element("RefItem"));

        }
        protected override XElement DoSerialize()
        {
            // A null reference is left out of the XML, and the element names match the ones
            // DoDeserialize reads.
            var root = new XElement(SegSetting);
            if (_startValue != null)
            {
                root.Add(new XElement(SegStartValue, _startValue.Serialize()));
            }
            if (_maxValue != null)
            {
                root.Add(new XElement(SegMaxValue, _maxValue.Serialize()));
            }
            if (_autoReset != null)
            {
                root.Add(new XElement(SegAutoReset, _autoReset.Serialize()));
            }

            return root;
        }
    }
}
