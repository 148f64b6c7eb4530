/*
 * Watches one digital input of an IIO device on its own thread and calls the atom's Trigger when
 * the input matches the configured edge or level. DoStart starts ExecuteIOCScan. That method first
 * sets _lastBol from a few startup reads. Then, each Interval, it reads the input, publishes the
 * value as the "Data" output and compares it with _lastBol according to the trigger type.
 * UserTrigger skips the device and publishes the setting's ManualData on the main dispatcher
 * instead. _lastBol is the only state carried from one scan pass to the next.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    /// <summary>
    /// IO变化监控原子
    /// </summary>
    public class AtomIOScan : SignalAtomBase
    {
        private AtomIOScanSetting _setting;
        private AutoResetEvent _autoReset = new AutoResetEvent(false);
        /// <summary>
        /// Input level from the previous pass or from the startup reads. Rising, Falling and Any
        /// compare against it, so it stays false until a read succeeds.
        /// </summary>
        private bool _lastBol;
        /// <summary>
        /// Read once per type from the "IOCard" resource section, with a default of 3. A value of 0
        /// or below skips the startup reads entirely.
        /// </summary>
        private static readonly int IOScanReadOriginalValueTimes;// 启动时异常时重试读值次数
        
        static AtomIOScan()
        {
            IOScanReadOriginalValueTimes = ResourceManager.GetValue("IOCard", "IOScanReadOriginalValueTimes", 3);
        }

        protected override void CreateSetting()
        {
            _setting = new AtomIOScanSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem("Data", true, typeof(string), "Data");
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// The body runs synchronously on the main dispatcher, so the "Data" output is written
        /// before base.UserTrigger is called.
        /// </summary>
        public override void UserTrigger()
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                // With the question dialog enabled, ManualData is published only when the dialog
                // returns true. base.UserTrigger still runs when the dialog is cancelled.
                if (_setting.ShowQuestionMessageBox)
                {
                    var rst = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.AtomIOScanManualData, _setting);
                    if (rst == true)
                    {
                        OutputItems.SetValueByName("Data", _setting.ManualData);
                        if (Core.Log.InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.Process, DisplayName, $"UserTrigger ManualData={_setting.ManualData}");
                        }
                    }
                }
                else
                {
                    OutputItems.SetValueByName("Data", _setting.ManualData);
                    if (Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.Process, DisplayName, $"UserTrigger ManualData={_setting.ManualData}");
                    }
                }
            });
            base.UserTrigger();
        }

        public override void Trigger()
        {
            base.Trigger();
        }

        protected override bool DoStart()
        {
            base.DoStart();

            // DoStart returns true whether or not the device resolves. With no IIO device the
            // thread ends at once.
            ThreadManager.Create($"ExecutePLCScan:{Id}", ExecuteIOCScan, null);
            return true;
        }

        private uint ExecuteIOCScan(object args)
        {
            // The device is resolved from the setting once per thread start. If it is not an IIO,
            // the method returns 0 without scanning.
            var setting = Setting as AtomIOScanSetting;
            var plc = setting.Device as IIO;
            if (plc != null)
            {
                if (Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} scan.");
                }

                // Sets _lastBol to the current level before scanning, so an input that is already
                // high at start does not count as a rising edge or a change on the first pass.
                // Example: 3 reads 20 ms apart take about 60 ms and keep the last value.
                if (IOScanReadOriginalValueTimes > 0)
                {
                    var plcDataInfo = plc.Inputs.Where(x => x.BitIndex.ToString() == setting.IO).FirstOrDefault();
                    if (plcDataInfo != null)
                    {
                        // A failed read ends this startup loop early and leaves _lastBol at its
                        // last good value, or false if none succeeded. Scanning starts anyway.
                        try
                        {
                            for (int i = 0; i < IOScanReadOriginalValueTimes; i++)
                            {
                                _lastBol = plc.ReadIO(plcDataInfo);
                                Thread.Sleep(20);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                while (IsRunning)
                {
                    try
                    {
                        // Each pass waits up to Interval ms on _autoReset, which sets the scan
                        // period. An Interval of 0 makes the loop read again at once.
                        _autoReset.WaitOne(setting.Interval);
                        // The input is looked up again on every pass by comparing BitIndex as text
                        // with the IO setting. An IO value that matches no input reads as false
                        // instead of failing.
                        var plcDataInfo = plc.Inputs.Where(x => x.BitIndex.ToString() == setting.IO).FirstOrDefault();
                        bool readBol = false;
                        if (plcDataInfo != null)
                        {
                            readBol = plc.ReadIO(plcDataInfo);
                        }

                        // The "Data" output gets the bool on every pass, whether or not a trigger
                        // fires.
                        OutputItems.SetValueByName("Data", readBol);
                        // Example with _lastBol false and readBol true: Rising, On and Any fire,
                        // while Falling and Off do not. On and Off fire on every pass while the
                        // level holds; Rising, Falling and Any fire only on a change.
                        switch (_setting.TriggerType)
                        {
                            case IOTriggerType.Rising:
                                if (!_lastBol && readBol)
                                {
                                    Trigger();
                                }

                                if (Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} Rising triggered.");
                                }
                                break;

                            case IOTriggerType.Falling:
                                if (_lastBol && !readBol)
                                {
                                    Trigger();
                                }

                                if (Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} Falling triggered.");
                                }
                                break;

                            case IOTriggerType.On:
                                if (readBol)
                                {
                                    Trigger();
                                }

                                if (Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} On triggered.");
                                }
                                break;

                            case IOTriggerType.Off:
                                if (!readBol)
                                {
                                    Trigger();
                                }

                                if (Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} Off triggered.");
                                }
                                break;

                            case IOTriggerType.Any:
                                if (_lastBol != readBol)
                                {
                                    Trigger();
                                }

                                if (Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.Process, DisplayName, $"ExecuteIOCScan DeviceID={plc.Id} DeviceName={plc.DisplayName} Any triggered.");
                                }
                                break;
                        }

                        // Updated only after a pass completes. A pass that throws keeps the
                        // previous level for the next comparison.
                        _lastBol = readBol;
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and the loop goes on with the next pass.
                        RunningLog.WriteError(VPModule.Module, SegAtom, DisplayName, "0x00400038", $"DeviceID={plc.Id} DeviceName={plc.DisplayName}, ex={ex.ToString()}");
                    }
                }
            }

            return 0;
        }

        public override IAtom Clone()
        {
            var atom = new AtomIOScan();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Fails the build when the setting's DeviceID resolves to no device, or to a device that
        /// is not an IIO.
        /// </summary>
        public override bool Validate()
        {
            var res = base.Validate();
            var setting = Setting as AtomIOScanSetting;

            //设备校验
            if ((setting.Device == null) || !(setting.Device is IIO))
            {
                string NoDeviceInfo = string.Format(TranslateHelper.Translate("ErrorList.Build.NoDevice"), DisplayName);
                AppendBuildMessage("0x0046000D");
                res = false;
            }
            return res;
        }
    }
}
