/*
 * Turns data pushed by a device into procedure triggers, and lets the user fire the same trigger
 * by hand with stored manual data. Validate and DoStart resolve the device from the setting's
 * DeviceID, and DoStart subscribes OnDataReceivedEvent to it. The handler sets the outputs and
 * calls Trigger only when the payload matches the rule for the device kind: index for a 2D camera,
 * command for a 3D camera or command payload, or the TriggerType rule for string payloads. DoStop
 * unsubscribes the same handler. The ReceiveData output can be toggled, and its type is changed to
 * follow the device whenever the device or file changes.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    /// <summary>
    /// Fires when the chosen device raises DataReceivedEvent and the payload passes the configured
    /// match rule.
    /// </summary>
    public class AtomDataReceived : SignalAtomBase
    {
        #region Private Fields
        /// <summary>
        /// The same object as the base Setting, kept with its concrete type so the match fields can
        /// be read without casts.
        /// </summary>
        private AtomDataReceivedSetting _setting;
        /// <summary>
        /// Set by both Validate and DoStart, and read by the event handler and DoStop.
        /// </summary>
        private IDeviceDataReceivedEvent _device;
        #endregion
        #region Protected Methods

        private const string SegReceiveData = "ReceiveData";
        private const string SegReceiveDataDisplayName = "Receive Data";

        /// <summary>
        /// Assigns both references from one instance, so _setting and Setting never diverge.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomDataReceivedSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            // "Data" holds the value that satisfied the match; the ReceiveData item carries the
            // raw payload and can be added or removed later.
            AddOutputItem("Data", true, typeof(string), "Data");
            AddOutputItem(SegReceiveData, false, typeof(string), SegReceiveDataDisplayName);
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// Adds or removes the ReceiveData output item only when its presence differs from the
        /// request, so repeated calls change nothing.
        /// </summary>
        public void UpdateOutputItems(bool add)
        {
            // Checking by name first keeps the item list free of a duplicate ReceiveData entry.
            if (add && !OutputItems.ContainsByName(SegReceiveData))
            {
                AddOutputItem(SegReceiveData, false, typeof(string), SegReceiveDataDisplayName);
            }
            else if (!add && OutputItems.ContainsByName(SegReceiveData))
            {
                // After removal, UpdateReceiveDataType and the SetValueByName calls still run
                // against this name, so they must tolerate its absence.
                RemoveOutputItemByName(SegReceiveData);
            }
        }

        public override void UserTrigger()
        {
            // The dialog and the ReceiveData update are passed to the main dispatcher before
            // base.UserTrigger is called.
            ServiceManager.MainDispatcher.Invoke(() =>
             {
                 if (_setting.ShowQuestionMessageBox)
                 {
                     // _setting is passed to the dialog, and ManualData is read from it only when
                     // the dialog returns true.
                     bool? result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(Models.Base.Specific.Enums.WindowType.AtomDataReceivedManualInputBox, _setting);
                     // A cancelled or closed dialog leaves ReceiveData unchanged, yet the base
                     // trigger still runs below.
                     if (result == true)
                     {
                         OutputItems.SetValueByName(SegReceiveData, _setting.ManualData);
                         if (InstanceLogBase.IsDebugEnable)
                         {
                             RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"UserTrigger ManualData={_setting.ManualData}");
                         }

                     }

                 }
                 else
                 {
                     // Without the dialog, the stored ManualData, "None" unless changed or loaded,
                     // becomes ReceiveData directly.
                     OutputItems.SetValueByName(SegReceiveData, _setting.ManualData);
                     if (InstanceLogBase.IsDebugEnable)
                     {
                         RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"UserTrigger ManualData={_setting.ManualData}");
                     }


                 }

             });

            base.UserTrigger();
        }

        /// <summary>
        /// Adds nothing to the base trigger; every path in the event handler ends here.
        /// </summary>
        public override void Trigger()
        {
            base.Trigger();
        }

        private void OnDataReceivedEvent(object sender, DataReceivedEventArgs e)
        {
            // Serialises device callbacks against other triggers on the shared lock so outputs and
            // Trigger are not interleaved.
            lock (_triggerLock)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceived Command={e.Command},Data={e.Data},Index={e.Index},DataType={e.DataType}");
                }
                // A 2D camera matches on the integer index alone; Command and Data are ignored on
                // this path.
                if (_device is ICamera camera)
                {
                    // The settings load SnapEnd as 255, so a camera reporting index 255 matches
                    // that setting.
                    int index = e.Index;

                    if (index == _setting.CameraTriggerData)
                    {
                        // Only Data is set here; ReceiveData keeps whatever value it held before.
                        OutputItems.SetValueByName("Data", index);
                        Trigger();

                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={camera.Id} DeviceName={camera.DisplayName}, ReceivedIndex-{index}, SettingIndex={_setting.CameraTriggerData}.");
                        }
                    }
                }
                else if (_device is ICamera3D || !string.IsNullOrEmpty(e.Command)) // camera3d也有可能传入command
                {
                    // Exact, case-sensitive string equality; a null command matches only a null
                    // MatchDataStr.
                    if (e.Command == _setting.MatchDataStr)
                    {
                        // Data gets the matched command, while ReceiveData gets the raw payload,
                        // whose item type UpdateReceiveDataType has set from the device's
                        // ReceiveDataType.
                        OutputItems.SetValueByName("Data", e.Command);
                        OutputItems.SetValueByName(SegReceiveData, e.Data);
                        Trigger();
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            if (_device is ICamera3D deivce)
                            {
                                RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={deivce.Id} DeviceName={deivce.DisplayName}.");
                            }
                        }
                    }
                }
                else
                {
                    // Any other device must deliver a string payload here, as the cast throws for
                    // other types.
                    var data = (string)e.Data;

                    // This reference is used only in the debug log lines of the switch below.
                    var device = _device as ICommunication;

                    switch (_setting.TriggerType)
                    {
                        // Every string payload fires, including an empty one, with Data and
                        // ReceiveData holding the same value.
                        case TriggerType.AnyData:

                            OutputItems.SetValueByName(SegReceiveData, data);
                            OutputItems.SetValueByName("Data", data);
                            Trigger();
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} any data.");
                            }

                            break;

                        case TriggerType.MatchData:

                            // Exact, case-sensitive comparison of the whole payload.
                            if (data == _setting.MatchDataStr)
                            {
                                OutputItems.SetValueByName(SegReceiveData, data);
                                OutputItems.SetValueByName("Data", data);
                                Trigger();
                                if (InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} match data.");
                                }
                            }

                            break;

                        case TriggerType.IncludeData:

                            // A MatchDataStr that is null, as it can be after loading a file
                            // without MatchData, makes Contains throw.
                            if (data.Contains(_setting.MatchDataStr))
                            {
                                OutputItems.SetValueByName(SegReceiveData, data);
                                OutputItems.SetValueByName("Data", data);
                                Trigger();
                                if (InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} include data.");
                                }
                            }

                            break;

                        case TriggerType.MatchHeader:
                            {
                                // The header is the text before the first occurrence of any
                                // separator character. Example: data "HDR,123", separator ",",
                                // header "HDR" gives "HDR" as the first part, so this branch is
                                // taken.
                                if (data.Split(_setting.MatchSplitStr.ToCharArray())[0].Equals(_setting.MatchHeaderStr))
                                {
                                    var splitIndex = data.IndexOf(_setting.MatchSplitStr);
                                    OutputItems.SetValueByName(SegReceiveData, data);
                                    // Continuing the example: IndexOf returns 3, so Substring(4, 7
                                    // - 1 - 3) gives "123". If the payload equals the header and
                                    // contains no separator, IndexOf returns -1 and Data receives
                                    // the whole string.
                                    OutputItems.SetValueByName("Data", data.Substring(splitIndex + 1, data.Length - 1 - splitIndex));
                                    Trigger();
                                    if (InstanceLogBase.IsDebugEnable)
                                    {
                                        RunningLog.WriteDebug(VPModule.ProcedureAtom, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} match header.");
                                    }
                                }

                                break;
                            }
                    }
                }
            }
        }

        protected override bool DoStart()
        {
            // The device is resolved again at start, so a DeviceID changed since validation is
            // honoured.
            _device = _setting.Device as IDeviceDataReceivedEvent;
            // With no matching device nothing is subscribed; the atom still starts but never fires
            // from data.
            if (_device != null)
            {
                // The handler runs on whatever thread the device raises its event on, hence the
                // lock inside it.
                _device.DataReceivedEvent += OnDataReceivedEvent;
            }

            return base.DoStart();
        }

        protected override bool DoStop()
        {
            if (_device != null)
            {
                // Removes the handler added in DoStart, so a stopped atom receives no further
                // device callbacks.
                _device.DataReceivedEvent -= OnDataReceivedEvent;
            }

            return base.DoStop();
        }

        public override IAtom Clone()
        {
            AtomDataReceived atom = new AtomDataReceived();
            // DoClone fills the new instance from this one.
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            // The base result is kept; each failed check below can only turn it to false.
            bool result = base.Validate();
            // Validation also caches the device, and is reassigned on start.
            _device = _setting.Device as IDeviceDataReceivedEvent;
            if (_device == null)
            {
                var message = string.Format(TranslateHelper.Translate($"ErrorList.Build.NoDevice", true, false), DisplayName);
                // An error build message is added for the missing device.
                AppendBuildMessage("0x00410D00", null, DALMELIO.Models.Base.Specific.InfoType.Error);
                result = false;
            }

            // Only an empty separator is flagged; a null MatchSplitStr passes this check.
            if (_setting.TriggerType == TriggerType.MatchHeader && _setting.MatchSplitStr == string.Empty)
            {
                var message = string.Format(TranslateHelper.Translate($"ErrorList.Build.NoSplitStr", true, false), DisplayName);
                // An error build message is added for an empty separator in MatchHeader mode.
                AppendBuildMessage("0x00410D01", null, DALMELIO.Models.Base.Specific.InfoType.Error);
                result = false;
            }

            return result;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Runs after the base has loaded the setting, so the lookup uses the loaded DeviceID.
            UpdateReceiveDataType();
        }

        public void UpdateDevice(string id)
        {
            // Device is looked up by this ID on each access, so the new device takes effect on the
            // next Validate or DoStart.
            _setting.DeviceID = id;
            UpdateReceiveDataType();
        }

        /// <summary>
        /// The null-conditional calls make this a no-op while the ReceiveData item is removed.
        /// </summary>
        private void UpdateReceiveDataType()
        {
            if (_setting.Device is IDeviceDataReceivedEvent device)
            {
                OutputItems.GetItemByName(SegReceiveData)?.ChangeType(device.ReceiveDataType);
            }
            else
            {
                // An unknown ID, such as the initial "-1", or a device without the event
                // interface, resets ReceiveData to string.
                OutputItems.GetItemByName(SegReceiveData)?.ChangeType(typeof(string));
            }
        }
        #endregion
    }
}
