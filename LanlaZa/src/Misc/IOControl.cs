/*
 * Pulses one external output bit for a set time whenever the combined pass/fail verdict of a set
 * of measure results matches the expected verdict. The set is either every system measure result
 * or the module's own list, chosen by JudgeAllResults. SetSourceUpdateMonitor re-registers
 * monitors on whichever set is active and then calls FigureOut at once; construction, a toggle, a
 * change to the own list and some system events all lead to it. FigureOut drives the bit high and
 * starts a one-shot timer that drives it low again on a timer thread. Both pin writes share a lock
 * around a read-modify-write of the sensor's output byte.
 */
using LanlaZa.Framework;
using BraveTro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;

namespace LanlaZa.Misc
{
    /// <summary>
    /// Creates a new IOControl on each Create call, under a translated title.
    /// </summary>
    public class IOControlFactory : IModuleFactory
    {
        public string Title => Language.Translate("LanlaZa.Misc.IOControl");

        public ModuleBase Create()
        {
            return new IOControl();
        }
    }

    public class IOControl : ModuleBase
    {
        private ObservableCollection<MeasureResult> mMeasureResults;
        private bool mMeasureResultsVisible;
        private int mOutputPort;

        private MSystem mSystem;

        //===================
        //===Parameters===
        //===================
        private bool mJudgeAllResults = true;
        [Setting(DisplayTitle = "LanlaZa.JudgeAllResults")]
        public bool JudgeAllResults
        {
            get { return mJudgeAllResults; }
            set
            {
                // Reacts only when Set reports a change. SetSourceUpdateMonitor runs FigureOut
                // under the new setting before the visibility flag is updated.
                if (Set(ref mJudgeAllResults, value))
                {
                    SetSourceUpdateMonitor();
                    MeasureResultsVisible = !JudgeAllResults;
                }
            }
        }

        private bool mJudgePass = true;
        [Setting(DisplayTitle = "LanlaZa.JudgePass")]
        public bool JudgePass
        {
            get { return mJudgePass; }
            set { Set(ref mJudgePass, value); }
        }

        /// <summary>
        /// Appears in the settings only while MeasureResultsVisible is true, which means while the
        /// module judges its own list.
        /// </summary>
        [Setting(Type = SettingType.MeasureResult, IsCollection = true, DisplayTitle = "LanlaZa.MeasureResults",
            BindingVisible = true, VisibleProperty = nameof(MeasureResultsVisible))]
        public ObservableCollection<MeasureResult> MeasureResults
        {
            get { return mMeasureResults; }
            set { Set(ref mMeasureResults, value); }
        }

        /// <summary>
        /// Starts false, which matches JudgeAllResults starting true. After that it is kept as the
        /// negation of JudgeAllResults only through that property's setter.
        /// </summary>
        public bool MeasureResultsVisible
        {
            get { return mMeasureResultsVisible; }
            set { Set(ref mMeasureResultsVisible, value); }
        }

        /// <summary>
        /// Used as a bit index in WriteSinglePin, so port 0 drives mask 0x01 and port 1 drives mask
        /// 0x02.
        /// </summary>
        [Setting(Type = SettingType.SelectFromList, ListProperty = nameof(IOControl.OutputPorts), DisplayTitle = "LanlaZa.OutputPort")]
        public int OutputPort
        {
            get { return mOutputPort; }
            set { Set(ref mOutputPort, value); }
        }
        public ObservableCollection<int> OutputPorts { get; private set; }

        /// <summary>
        /// Becomes the timer interval, so it must be positive, because System.Timers.Timer rejects
        /// an interval of zero or less.
        /// </summary>
        private int mPulseDurationMs = 200;
        [Setting(DisplayTitle = "LanlaZa.PulseDurationMs")]
        public int PulseDurationMs
        {
            get { return mPulseDurationMs; }
            set { Set(ref mPulseDurationMs, value); }
        }

        private bool mPass = true;
        /// <summary>
        /// Not saved. It holds whether the last verdict matched JudgePass, not the raw verdict.
        /// </summary>
        [Setting(Type = SettingType.PassIndicator, Save = SaveType.No)]
        public bool Pass
        {
            get { return mPass; }
            set { Set(ref mPass, value); }
        }


        public IOControl()
        {
            Name = Language.Translate("LanlaZa.Misc.IOControl") + " " + Id;

            // mSystem must be set before SetSourceUpdateMonitor, which reads its collection and
            // runs FigureOut. The first pulse can therefore fire during construction: an empty
            // list gives pass true, which matches the default JudgePass.
            mSystem = MSystem.GetInstance();

            MeasureResults = new ObservableCollection<MeasureResult>();
            OutputPorts = new ObservableCollection<int> { 0, 1 };

            SetSourceUpdateMonitor();

            MeasureResults.CollectionChanged += MeasureResults_CollectionChanged;
        }

        public override bool FigureOut()
        {
            var measureResults = JudgeAllResults ? mSystem.MeasureResults : MeasureResults;

            // The verdict is true only if no result fails. An empty set gives true, and one
            // failing result gives false and stops the loop.
            bool pass = true;
            foreach (var measureResult in measureResults)
            {
                if (!measureResult.Pass)
                {
                    pass = false;
                    break;
                }
            }

            // With JudgePass true the pulse fires when everything passes; with it false the pulse
            // fires when anything fails. FigureOut returns true on every path.
            if (JudgePass == pass)
            {
                Pass = true;
                OutputPulse();
            }
            else
            {
                Pass = false;
            }

            return true;
        }

        public override ModuleBase Clone()
        {
            IOControl module = new IOControl();
            module.CopyFrom(this);
            return module;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);

            var ioControl = from as IOControl;

            if (ioControl != null)
            {
                var c = ioControl as IOControl;

                // Copies the item references one by one. Each Add raises CollectionChanged, so
                // monitors are rebuilt and FigureOut runs once per item.
                MeasureResults.Clear();
                foreach (var item in c.MeasureResults)
                {
                    MeasureResults.Add(item);
                }

                JudgeAllResults = c.JudgeAllResults;
                JudgePass = c.JudgePass;
                OutputPort = c.OutputPort;
                PulseDurationMs = c.PulseDurationMs;
            }
        }

        private void OutputPulse()
        {
            // A new timer is made for each pulse. AutoReset false makes Elapsed fire once, on a
            // thread-pool thread, which is why pin writes take a lock.
            Timer timer = new Timer();
            timer.Elapsed += TimeTrigger_Elapsed;
            timer.Interval = PulseDurationMs;
            timer.AutoReset = false;

            // The bit is raised before the timer starts, so the high time covers at least the
            // interval.
            WriteSinglePin((byte)(OutputPort), true);
            timer.Start();
        }

        object locker = new object();
        private void WriteSinglePin(byte id, bool value)
        {
            ObvoToS sensor = mSystem.Sensor;
            // With no sensor, or a disconnected one, the write is skipped; the later low write is
            // skipped the same way.
            if (sensor == null || sensor.DeviceState == DeviceStateType.Disconnected)
            {
                return;
            }

            // The byte is read back first so other bits survive. With id 1 and output 0b0101,
            // setting gives 0b0111 and clearing gives 0b0101.
            lock (locker)
            {
                byte output = 0;
                //read before write
                output = sensor.EXTIOOutput;
                byte mask = (byte)(1 << id);
                if (value) output |= mask;
                else output &= (byte)(~mask);
                sensor.EXTIOOutput = output;
            }
        }

        protected void TimeTrigger_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Reads OutputPort when the timer fires, not when the pulse started.
            WriteSinglePin((byte)(OutputPort), false);
        }

        public override void OnSystemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnSystemPropertyChanged(sender, e);

            // list of measure results is changed, we should update monitor source
            if ((JudgeAllResults && (e.PropertyName == "MeasureAddedEvent" || e.PropertyName == "MeasureRemovedEvent"))
                || e.PropertyName == "ConfigurationLoadedEvent")
            {
                SetSourceUpdateMonitor();
            }
        }

        private void MeasureResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
        }

        private void SetSourceUpdateMonitor()
        {
            // Clearing first keeps monitors from piling up across repeated calls.
            RemoveAllSourceUpdateMonitor();

            ObservableCollection<MeasureResult> measureResults;

            System.Linq.Expressions.Expression<Func<object>> extraMeasureResult;
            if (JudgeAllResults)
            {
                measureResults = mSystem.MeasureResults;
                extraMeasureResult = null;
            }
            else
            {
                measureResults = MeasureResults;
                // The extra expression naming MeasureResults is passed only for the module's own
                // list. For the system list it stays null.
                extraMeasureResult = () => MeasureResults;
            }

            foreach (var measureResult in measureResults)
            {
                MonitorSourceUpdate(measureResult, extraMeasureResult, true);
            }

            FigureOut();
        }
    }
}
