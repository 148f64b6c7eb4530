/*
 * Holds the start-time reference for the elapsed-time step and persists it inside a StartTime
 * element that wraps a RefItem. The reference is registered for validation when the setting is
 * constructed.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomTimeCountorSetting : AtomInputSettingBase
    {
        private const string SegStartTime = "StartTime";

        private RefItem<DateTime> _startTime;


        public AtomTimeCountorSetting() : base()
        {
            // Typed as DateTime so that the atom can resolve it directly as a DateTime.
            _startTime = CreateRefItem(typeof(DateTime)) as RefItem<DateTime>;
            AddValidateRefItem("Atom.TimeCountor.StartTime", _startTime);
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Expects the StartTime element with its RefItem child, which DoSerialize writes
            // whenever the reference is set.
            _startTime.Deserialize(ele.Element(SegStartTime).Element("RefItem"));

        }
        protected override XElement DoSerialize()
        {
            XElement element = new XElement(SegSetting);
            if (_startTime != null)
            {
                element.Add(new XElement(SegStartTime, _startTime.Serialize()));

            }
            return element;
        }

        public RefItem<DateTime> StartTime
        {
            get { return _startTime; }

            set { _startTime = value; }
        }
    }
}
