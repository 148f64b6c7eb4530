/*
 * Triggers a signal atom repeatedly at a fixed interval. DoStart starts a worker named with the
 * atom's Id that runs ExecuteTimer. Each loop pass recomputes the interval from AtomTimerSetting,
 * waits on an AutoResetEvent for that long and calls Trigger when the wait times out. DoStop sets
 * the event so a waiting worker wakes at once. Validate reports a build error when the computed
 * interval is not positive.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Core.Log;
using System.Threading;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomTimer : SignalAtomBase, IAtomTimer
    {
        private AutoResetEvent _autoReset = new AutoResetEvent(false);


        protected override void CreateSetting()
        {
            Setting = new AtomTimerSetting();
        }

        protected override bool DoStart()
        {
            base.DoStart();
            ThreadManager.Create("ExecuteAtomTimer:" + Id, ExecuteTimer);
            return true;
        }

        protected override bool DoStop()
        {
            var result = base.DoStop();
            // Setting the event releases ExecuteTimer's wait, so stopping does not have to sit out
            // the rest of a long interval.
            _autoReset.Set();
            return result;
        }

        public override IAtom Clone()
        {
            AtomTimer atom = new AtomTimer();
            DoClone(atom);
            return atom;
        }

        private uint ExecuteTimer(object args)
        {
            var settings = Setting as AtomTimerSetting;

            try
            {
                while (IsRunning)
                {
                    // Recomputed on every pass, so a changed interval or unit applies from the
                    // next wait.
                    int interval = GetInterval();

                    // A timeout means the interval has passed, so it triggers; a signal from
                    // DoStop skips the trigger.
                    if (!_autoReset.WaitOne(interval))
                    {
                        Trigger();

                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"ExecuteTimer ({interval}) triggerred.");
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            return 0;
        }

        /// <summary>
        /// Converts Interval to milliseconds by unit; example: Interval 5 with Minute gives 5 *
        /// 1000 * 60 = 300,000. In the default unchecked context, products beyond int range wrap:
        /// Day with 25 gives 2,160,000,000, which wraps to a negative value.
        /// </summary>
        private int GetInterval()
        {
            int interval = 0;
            var timerSetting = Setting as AtomTimerSetting;
            switch (timerSetting.UnitType)
            {
                case TimerUnitType.MiniSecond:
                    interval = timerSetting.Interval;
                    break;
                case TimerUnitType.Second:
                    interval = timerSetting.Interval * 1000;
                    break;
                case TimerUnitType.Minute:
                    interval = timerSetting.Interval * 1000 * 60;
                    break;
                case TimerUnitType.Hour:
                    interval = timerSetting.Interval * 1000 * 60 * 60;
                    break;
                case TimerUnitType.Day:
                    interval = timerSetting.Interval * 1000 * 60 * 60 * 24;
                    break;
                default:
                    // An unrecognized unit gives 0, which Validate rejects.
                    interval = 0;
                    break;
            }

            return interval;
        }

        public override bool Validate()
        {
            // Base validation runs first and its result is kept; this check can only turn it to
            // false.
            bool result = base.Validate();
            // Rejects a zero interval (Interval 0 or an unknown unit) and any negative value,
            // whether wrapped or entered.
            if (GetInterval() <= 0)
            {
                var message = string.Format(TranslateHelper.Translate($"ErrorList.Build.InvalidInterval", true, false), DisplayName);
                // Records the error under the fixed code "0x00410E00" so the build reports this
                // atom.
                AppendBuildMessage("0x00410E00", null, DALMELIO.Models.Base.Specific.InfoType.Error);
                result = false;
            }

            return result;
        }
    }

    /// <summary>
    /// 时间间隔触发类Atom的设置
    /// </summary>
    public class AtomTimerSetting : AtomInputSettingBase
    {
        private const string SegInterval = "Interval";
        private const string SegTimeUnit = "Unit";

        /// <summary>
        /// 时间间隔触发类小单位
        /// </summary>
        public TimerUnitType UnitType { get; set; }

        /// <summary>
        /// The 100 applies only to a new instance; DoDeserialize falls back to 0 when the attribute
        /// is missing, and Validate then rejects the atom.
        /// </summary>
        private int _interval = 100;

        public int Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                _interval = value;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            _interval = ele.GetAttributeValue(SegInterval, 0);
            // The unit is stored under the name "Unit" and defaults to MiniSecond when missing.
            UnitType = ele.GetAttributeValue(SegTimeUnit, TimerUnitType.MiniSecond);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegInterval, _interval);
            ele.SetAttributeValue(SegTimeUnit, UnitType);
            return ele;
        }
    }
}
