/*
 * Holds the delay length as an int reference item, defaulting to 100, which AtomDelay uses as
 * milliseconds, and writes it to and reads it from a Timeout XML element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomDelaySetting : AtomInputSettingBase
    {
        private RefItem<int> _timeout;
        private const string SegTimeout = "Timeout";

        public AtomDelaySetting()
            : base()
        {
            _timeout = CreateRefItem<int>();
            _timeout.CustomValue = 100;
            // Registers the item for validation under this key, alongside any items the base class
            // checks.
            AddValidateRefItem("Atom.Delay.Timeout", _timeout);
        }

        public RefItem<int> Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Loads into the existing item in place rather than replacing it; it expects a Timeout
            // element holding a RefItem child.
            _timeout.Deserialize(ele.Element(SegTimeout).Element("RefItem"));
        }

        protected override XElement DoSerialize()
        {
            XElement setting = new XElement(SegSetting);
            setting.Add(new XElement(SegTimeout, this._timeout.Serialize()));
            return setting;
        }
    }
}
