/*
 * Begins a while loop that repeats either a set number of times or while a bool condition holds.
 * Each DoRun reads IsMatched, advances or resets its counters, and publishes Current Times and
 * Current Index, plus Total Times in count mode, before returning the base run's status. The
 * counters carry over between runs until the loop exits or DoResetStatus clears them.
 * _currentTimes also gates the common start and end time updates, so they are applied only while
 * it is 0. Validate re-adds missing outputs and checks the End link set by the end atom and the
 * reference for the active mode.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    [LicenseFlag(VPFeature.FeatureFlow)]
    public class AtomWhileStart : AtomBase, IAtomWhileStart
    {
        #region Consts
        public const string SegOutputCurrentTimes = "CurrentTimes";
        public const string SegOutputCurrentTimesName = "Current Times";

        public const string SegOutputCurrentIndex = "CurrentIndex";
        public const string SegOutputCurrentIndexName = "Current Index";

        public const string SegOutputTotalTimes = "TotalTimes";
        public const string SegSegOutputTotalTimesName = "Total Times";
        #endregion

        /// <summary>
        /// _times drives the count test in IsMatched; _currentTimes counts the current pass for the
        /// outputs and the time gating.
        /// </summary>
        private int _times;
        private volatile bool _isMatched;
        private int _currentTimes;

        private const string SegEndID = "EndID";

        #region Properties

        private IAtomWhileEnd _end;
        public IAtomWhileEnd End
        {
            get { return _end; }
            set
            {
                _end = value;
                EndID = _end?.Id ?? string.Empty;
            }
        }

        public string EndID { get; private set; }

        /// <summary>
        /// Each read re-evaluates the setting and stores the result. If reading throws, the
        /// previous _isMatched value is returned unchanged.
        /// </summary>
        public bool IsMatched
        {
            get
            {
                AtomWhileStartSetting s = Setting as AtomWhileStartSetting;

                if (IsBool)
                {
                    try
                    {
                        _isMatched = s.GetReferencedData<bool>(s.BoolCondition);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        // Count mode matches while the runs so far are fewer than Times. With
                        // Times 3, _times values 0, 1 and 2 match and 3 does not.
                        _isMatched = _times < s.GetReferencedData<int>(s.Times);
                    }
                    catch
                    {
                    }
                }
                return _isMatched;
            }
        }

        public bool IsBool
        {
            get
            {
                return ((AtomWhileStartSetting)Setting).WhileType == WhileTypeEnum.Bool;
            }
        }

        /// <summary>
        /// 0 is returned in Bool mode or when reading Times throws.
        /// </summary>
        public int Times
        {
            get
            {
                try
                {
                    AtomWhileStartSetting s = Setting as AtomWhileStartSetting;
                    if (!IsBool)
                    {
                        return s.GetReferencedData<int>(s.Times);
                    }
                }
                catch
                {
                }

                return 0;
            }
        }

        #endregion

        #region Function
        protected override void DoResetStatus()
        {
            base.DoResetStatus();
            _times = 0;
            _currentTimes = 0;
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputCurrentTimes, true, typeof(int), SegOutputCurrentTimesName);
            AddOutputItem(SegOutputTotalTimes, true, typeof(int), SegSegOutputTotalTimesName);
            AddOutputItem(SegOutputCurrentIndex, false, typeof(int), SegOutputCurrentIndexName);
        }

        protected override AtomStatus DoRun()
        {
            var settings = Setting as AtomWhileStartSetting;

            switch (settings.WhileType)
            {
                case WhileTypeEnum.Times:
                    {
                        // Total Times is published on every run in count mode, matched or not.
                        var totalTimes = settings.GetReferencedData(settings.Times);
                        OutputItems.SetValueByName(SegOutputTotalTimes, totalTimes);

                        // With Times 3, runs 1 to 3 publish Current Times 1, 2, 3 and Index 0, 1,
                        // 2. Run 4 does not match, publishes 3 and 2 again, then resets both
                        // counters so the next entry starts fresh.
                        if (IsMatched)
                        {
                            _times++;
                            _currentTimes++;
                            OutputItems.SetValueByName(SegOutputCurrentTimes, _currentTimes);
                            OutputItems.SetValueByName(SegOutputCurrentIndex, _currentTimes - 1);
                        }
                        else
                        {
                            _times = 0;
                            OutputItems.SetValueByName(SegOutputCurrentTimes, _currentTimes);
                            OutputItems.SetValueByName(SegOutputCurrentIndex, _currentTimes - 1);
                            _currentTimes = 0;
                        }
                        break;
                    }
                // Bool mode uses only _currentTimes; _times is left as it is.
                case WhileTypeEnum.Bool:
                    if (IsMatched)
                    {
                        _currentTimes++;
                        OutputItems.SetValueByName(SegOutputCurrentTimes, _currentTimes);
                        OutputItems.SetValueByName(SegOutputCurrentIndex, _currentTimes - 1);
                    }
                    else
                    {
                        // If the condition is false on the first run, Current Times is 0 and
                        // Current Index is -1.
                        OutputItems.SetValueByName(SegOutputCurrentTimes, _currentTimes);
                        OutputItems.SetValueByName(SegOutputCurrentIndex, _currentTimes - 1);
                        _currentTimes = 0;
                    }
                    break;
            }

            return base.DoRun();
        }

        public override IAtom Clone()
        {
            var atom = new AtomWhileStart();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            var setting = new AtomWhileStartSetting();
            Setting = setting;
        }

        /// <summary>
        /// Nothing is resolved here; End is set when the end atom's Refresh links back to this
        /// start.
        /// </summary>
        public void Refresh()
        {
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Only the ID is restored; End stays null until the end atom refreshes.
            EndID = XmlHelper.GetAttributeValue(ele, SegEndID, string.Empty);
        }

        protected override void DoSerialize(XElement ele)
        {
            ele.SetAttributeValue(SegEndID, EndID);
        }

        public override bool Validate()
        {
            Refresh();

            AtomWhileStartSetting ps = (AtomWhileStartSetting)Setting;

            // Outputs missing from a loaded atom are re-added through MainDispatcher.Invoke before
            // base validation runs.
            if (OutputItems.GetItemByName(SegOutputCurrentTimes) == null)
            {
                ServiceManager.MainDispatcher.Invoke(new Action(() =>
                {
                    AddOutputItem(SegOutputCurrentTimes, true, typeof(int), SegOutputCurrentTimesName);
                }));
            }

            // Total Times is restored only in count mode.
            if (OutputItems.GetItemByName(SegOutputTotalTimes) == null && ps.WhileType == WhileTypeEnum.Times)
            {
                ServiceManager.MainDispatcher.Invoke(new Action(() =>
                {
                    AddOutputItem(SegOutputTotalTimes, true, typeof(int), SegSegOutputTotalTimesName);
                }));
            }

            if (OutputItems.GetItemByName(SegOutputCurrentIndex) == null)
            {
                ServiceManager.MainDispatcher.Invoke(new Action(() =>
                {
                    AddOutputItem(SegOutputCurrentIndex, true, typeof(int), SegOutputCurrentIndexName);
                }));
            }

            var result = base.Validate();

            // A missing end atom fails validation, but the mode check below still runs and adds
            // its own messages.
            if (End == null)
            {
                AppendBuildMessage("0x0045009A", string.Empty, InfoType.Error);
                result = false;
            }

            // Only the reference for the active mode is checked.
            switch (ps.WhileType)
            {
                case WhileTypeEnum.Times:
                    if (!Setting.ValidateRefItem(ps.Times))
                    {
                        var msg = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, Translate("Times"));
                        AppendBuildMessage("0x0045009B", msg, InfoType.Error);
                        result = false;
                    }
                    break;
                case WhileTypeEnum.Bool:
                    if (!Setting.ValidateRefItem(ps.BoolCondition))
                    {
                        var msg = string.Format(TranslateHelper.Translate("ErrorList.Build.AtomError"), DisplayName, Translate("Bool"));
                        AppendBuildMessage("0x0045009B", msg, InfoType.Error);
                        result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// The start time is stamped only on loop entry, not on each iteration.
        /// </summary>
        protected override void UpdateStartTimeAsDefault()
        {
            if (_currentTimes == 0)
            {
                _commonResultItems.SetValueByName(SegStartTime, DateTime.Now);
            }
        }

        protected override void UpdateCommonStartEndTimeStatus(DateTime startTime, DateTime endTime)
        {
            if (_currentTimes == 0)
            {
                _commonResultItems.SetValueByName(SegStartTime, startTime);
                _commonResultItems.SetValueByName(SegEndTime, endTime);
                // Ticks divided by 10000 gives milliseconds, so 15,000,000 ticks is 1500, and a
                // negative span is stored as 0.
                var timeUsed = (double)(endTime.Ticks - startTime.Ticks) / 10000;
                _commonResultItems.SetValueByName(SegTimeUsed, timeUsed < 0 ? 0 : timeUsed);
            }
        }
        #endregion
    }
}
