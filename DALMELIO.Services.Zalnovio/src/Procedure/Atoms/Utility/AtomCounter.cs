/*
 * Counts procedure runs from a referenced start value up to a maximum, then wraps and raises an
 * overflow flag when the maximum is reached. _currentCount and _startValueLast carry state from
 * one run to the next, and ManualResetOutputCount can reseed the count between runs.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomCounter : AtomBase
    {
        private const string SegOutputCount = "Count";
        private const string SegOutputOverFlow = "OverFlow";

        private const string SegOutputCountDisplayName = "Count";
        private const string SegOutputOverFlowDisplayName = "Over Flow";

        /// <summary>
        /// Null until the first run or a manual reset; the next run then seeds it from the start
        /// value.
        /// </summary>
        public int? _currentCount;
        /// <summary>
        /// Start value read on the previous run; a change restarts counting at the new start plus
        /// one.
        /// </summary>
        private int _startValueLast;

        public override IAtom Clone()
        {
            AtomCounter atom = new AtomCounter();
            DoClone(atom);
            return atom;
        }

        public void ManualResetOutputCount()
        {
            var setting = Setting as AtomCounterSetting;
            var startValue = setting.GetReferencedData<int>(setting.StartValue);
            _currentCount = startValue;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomCounterSetting();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputCount, true, typeof(int), SegOutputCountDisplayName, false);
            AddOutputItem(SegOutputOverFlow, true, typeof(bool), SegOutputOverFlowDisplayName, false);
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomCounterSetting;

            var startValue = setting.GetReferencedData<int>(setting.StartValue);
            var maxValue = setting.GetReferencedData<int>(setting.MaxValue);
            // With AutoReset on, the count is reseeded on every run, so each run outputs start
            // plus one.
            if (setting.GetReferencedData<bool>(setting.AutoReset))
            {
                _currentCount = startValue;
            }

            if (_currentCount == null)
            {
                _currentCount = startValue;
            }
            // Example with start 0 and max 3: the runs output 1, 2 and 3 with OverFlow false. On
            // the fourth run 3 is not below 3, so it outputs 1 with OverFlow true.
            if (_currentCount.Value < maxValue)
            {
                if (_startValueLast == startValue)
                {
                    _currentCount++;
                }
                else
                {
                    _currentCount = startValue + 1;
                }

                OutputItems.SetValueByName(SegOutputOverFlow, false);
            }
            else
            {
                // The wrap restarts at start plus one because this run itself is counted.
                _currentCount = startValue + 1;
                OutputItems.SetValueByName(SegOutputOverFlow, true);
            }
            _startValueLast = startValue;
            OutputItems.SetValueByName(SegOutputCount, _currentCount.Value);
            return AtomStatus.OK;
        }
    }
}
