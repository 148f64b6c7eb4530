/*
 * Triggers a signal atom at a set time of day. DoStart resets the trigger count and starts a named
 * worker thread that runs ExecuteTimer. Each loop pass waits on an AutoResetEvent with a timeout
 * from GetTriggerInterval and calls Trigger only when the timeout expires. DoStop sets the event,
 * which wakes a waiting worker so it checks IsRunning again. The first wait runs until the next
 * Hour:Minute:Second, and each later wait is a full 24 hours. In IntervalType.Day mode the loop
 * ends after Period triggers.
 */
using DALMELIO.Core.Enums;
using System;
using System.Threading;
using DALMELIO.Core.Threads;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomSchedule : SignalAtomBase
    {
        private AutoResetEvent _autoReset = new AutoResetEvent(false);
        /// <summary>
        /// Counts triggers since the last start; GetTriggerInterval uses it to choose between the
        /// first wait and the 24-hour wait.
        /// </summary>
        private int _triggerCount = 0;

        public override IAtom Clone()
        {
            AtomSchedule scheduleTrigger = new AtomSchedule();
            DoClone(scheduleTrigger);
            return scheduleTrigger;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomScheduleSettings();
        }

        protected override bool DoStart()
        {
            base.DoStart();
            _triggerCount = 0;
            // The Id in the thread name tells apart the workers of separate schedule atoms.
            ThreadManager.Create("ExecuteAtomSchedule:" + Id, ExecuteTimer);
            return true;
        }

        protected override bool DoStop()
        {
            base.DoStop();
            _triggerCount = 0;
            // Wakes a worker blocked in WaitOne, so stopping does not have to wait for up to a
            // day.
            _autoReset.Set();
            return true;
        }

        private uint ExecuteTimer(object args)
        {
            try
            {
                var settings = Setting as AtomScheduleSettings;

                while (IsRunning)
                {
                    // Example: Day mode with Period 3 stops after the third trigger, while other
                    // modes run until stopped.
                    if (settings.IntervalType == IntervalType.Day && _triggerCount >= settings.Period)
                    {
                        break;
                    }

                    // WaitOne returns false on timeout, which means it is time to fire; true means
                    // DoStop set the event, so no trigger happens.
                    if (!_autoReset.WaitOne(GetTriggerInterval()))
                    {
                        Trigger();
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName,
                                $"ExecuteTimer triggerred count={_triggerCount}.");
                        }

                        _triggerCount++;
                    }
                }
            }
            catch
            {
                // ignored
            }

            // Any exception in the loop is swallowed and ends this worker without notice.
            return 0;
        }

        private int GetTriggerInterval()
        {
            var settings = this.Setting as AtomScheduleSettings;

            // Only the first wait after a start is aligned to the clock.
            if (_triggerCount <= 0)
            {
                DateTime startDateTime = Convert.ToDateTime(DateTime.Now.ToString("D").ToString());
                DateTime nowDateTime = DateTime.Now;

                // Times are milliseconds since midnight; example: at 8:30:00 start is 30,600,000
                // and at 9:00:00.000 now is 32,400,000, so real is -1,800,000 and the wait is
                // 84,600,000 ms (23.5 h).
                int start = settings.Hour * 60 * 60 * 1000 + settings.Minute * 60 * 1000 + settings.Second * 1000;
                int now = nowDateTime.Hour * 60 * 60 * 1000 + nowDateTime.Minute * 60 * 1000 +
                          nowDateTime.Second * 1000 + nowDateTime.Millisecond;

                int real = start - now;
                if (real > 0)
                {
                    return real;
                }
                else
                {
                    // A target equal to the current time gives real = 0, so the first trigger
                    // comes 24 hours later.
                    return real + 24 * 60 * 60 * 1000;
                }
            }
            // Later waits count 24 hours from the previous trigger; they are not re-aligned to the
            // clock.
            return 24 * 60 * 60 * 1000;
        }
    }

    public class AtomScheduleSettings : AtomInputSettingBase
    {
        private const string SegScheduleMode = "ScheduleMode";
        private const string SegPeriod = "Period";
        private const string SegHour = "Hour";
        private const string SegMinute = "Minute";
        private const string SegSecond = "Second";

        /// <summary>
        /// These initial values apply only to a new instance; DoDeserialize falls back to EveryDay
        /// and 0 for missing attributes instead.
        /// </summary>
        private IntervalType _intervalType = IntervalType.EveryDay;
        private int _period = 90;
        private int _hour = 0;
        private int _minute = 0;
        private int _second = 1;

        public IntervalType IntervalType
        {
            get
            {
                return _intervalType;
            }
            set
            {
                _intervalType = value;
            }
        }

        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }

        public int Hour
        {
            get
            {
                return _hour;
            }
            set
            {
                _hour = value;
            }
        }

        public int Minute
        {
            get
            {
                return _minute;
            }
            set
            {
                _minute = value;
            }
        }

        public int Second
        {
            get
            {
                return _second;
            }
            set
            {
                _second = value;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The mode is stored under the name "ScheduleMode", not "IntervalType".
            _intervalType = ele.GetAttributeValue(SegScheduleMode, IntervalType.EveryDay);
            _period = ele.GetAttributeValue(SegPeriod, 0);
            _hour = ele.GetAttributeValue(SegHour, 0);
            _minute = ele.GetAttributeValue(SegMinute, 0);
            _second = ele.GetAttributeValue(SegSecond, 0);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegScheduleMode, _intervalType);
            ele.SetAttributeValue(SegPeriod, _period);
            ele.SetAttributeValue(SegHour, _hour);
            ele.SetAttributeValue(SegMinute, _minute);
            ele.SetAttributeValue(SegSecond, _second);
            return ele;
        }
    }
}
