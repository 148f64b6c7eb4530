/*
 * View model for an IKap camera that reshapes the base camera settings panel. Area-scan cameras
 * get a string list of trigger sources in place of the generic hard-trigger source, and line-scan
 * cameras get enum choices for trigger selector, mode and source. Each choice handler writes the
 * value to the device with SetParamValue, then in its callback reads it back with GetParamValue,
 * stores it in the shared IKapSetting and calls UpdateControlState to refresh enabled and visible
 * flags. On every device status change, LoadDeviceParam reads the scan type and either rebuilds
 * the area-scan source list or copies the device's line-scan trigger values into the setting and
 * the choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Ikap.Camera;
using static DALMELIO.Ikap.Camera.IKapEnum;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.IKap
{
    public class IKapCameraViewModel : CameraViewModelBase
    {
        /// <summary>
        /// Cast with as, and the constructor reads it with no null check, so the device's Setting
        /// must be an IKapSetting.
        /// </summary>
        private IKapSetting _setting;

        public EnumSettableChoiceHeaderViewModel IKapTriggerSelector { get; set; }
        public EnumSettableChoiceHeaderViewModel IKapTriggerMode { get; set; }
        public EnumSettableChoiceHeaderViewModel IKapTriggerSource { get; set; }
        public StringChoiceHeaderViewModel IKapAreaScanTriggerSource { get; set; }

        /// <summary>
        /// The sources offered by IKapTriggerSource after a selector change: Line1 to Line4 and
        /// Timer1End, added in the constructor.
        /// </summary>
        private List<Enum> _frameStartList = new List<Enum>();
        public IKapCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            _setting = deviceEntity.Setting as IKapSetting;
            // Each enum choice gets a setter that writes to the device and a getter that returns
            // the value held in _setting.
            IKapTriggerSelector = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSelector", typeof(IKapEnumTriggerSelector), OnSetIKapTriggerSelector, OnGetIKapTriggerSelector, null);
            IKapTriggerMode = new EnumSettableChoiceHeaderViewModel("Camera.TriggerMode", typeof(IKapEnumTriggerMode), OnSetIKapTriggerMode, OnGetIKapTriggerMode, null);
            IKapTriggerSource = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSource", typeof(IKapEnumTriggerSource), OnSetIKapTriggerSource, OnGetIKapTriggerSource, null);
            IKapAreaScanTriggerSource = new StringChoiceHeaderViewModel("Camera.TriggerSource");

            // Zero digits shows the delay and debouncer values as whole numbers.
            HardTriggerDelay.NumberOfDigits = 0;
            LineDebouncerTime.NumberOfDigits = 0;

            // Inserting at the old source's index before removing it keeps the string choice in
            // the same slot. The three enum choices are appended at the end of the group.
            var hardPos = HardTriggerGroup.Items.IndexOf(HardTriggerSource);
            HardTriggerGroup.Items.Insert(hardPos, IKapAreaScanTriggerSource);
            HardTriggerGroup.Remove(HardTriggerSource);
            HardTriggerGroup.Add(IKapTriggerSelector);
            HardTriggerGroup.Add(IKapTriggerMode);
            HardTriggerGroup.Add(IKapTriggerSource);

            // The group leaves the panel, but UpdateControlState still sets its IsEnabled.
            Items.Remove(ReConnectGroup);

            _frameStartList.Add(IKapEnumTriggerSource.Line1);
            _frameStartList.Add(IKapEnumTriggerSource.Line2);
            _frameStartList.Add(IKapEnumTriggerSource.Line3);
            _frameStartList.Add(IKapEnumTriggerSource.Line4);
            _frameStartList.Add(IKapEnumTriggerSource.Timer1End);
            // Callbacks here are empty, so these writes update only the device, not _setting or
            // the choices. For a LineStart or FrameStart selector, that selector's stored mode is
            // sent first. The general selector and IKapTriggerMode are then written last, so the
            // device ends with IKapTriggerMode whenever the two stored modes differ.
            if (_setting.IKapTriggerSelector == IKapEnumTriggerSelector.LineStart)
            {
                this.SetParamValue<IKapEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector, IKapEnumTriggerSelector.LineStart, x =>
                {
                    ;
                });
                this.SetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode, _setting.IKapLineStartTriggerMode, x =>
                {
                    ;
                });
            }
            if (_setting.IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
            {
                this.SetParamValue<IKapEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector, IKapEnumTriggerSelector.FrameStart, x =>
                {
                    ;
                });
                this.SetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode, _setting.IKapFrameStartTriggerMode, x =>
                {
                    ;
                });
            }
            this.SetParamValue<IKapEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector, _setting.IKapTriggerSelector, x =>
            {
                ;
            });
            this.SetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode, _setting.IKapTriggerMode, x =>
            {
                ;
            });
            // The line selector callback copies the read-back value into _setting and calls
            // UpdateControlState.
            OnSetIKapLineSelector(_setting.IKapLineSelector);
        }

        /// <summary>
        /// The callback reads the selector back from the device rather than trusting val, so
        /// _setting holds what the device accepted. The mode is re-read only when the selector
        /// changed. Under either LineStart or FrameStart, the current selector's stored mode gets
        /// that value and the other gets the opposite. For example, switching to LineStart with
        /// mode Off stores FrameStart as On. One of the two ends On, so IsHardTrigger comes out
        /// true.
        /// </summary>
        private void OnSetIKapTriggerSelector(Enum enumValue)
        {
            var val = (IKapEnumTriggerSelector)enumValue;

            this.SetParamValue(DeviceParameterEnum.TriggerSelector, val, x => {
                var selector = this.GetParamValue<IKapEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector);
                if (selector != _setting.IKapTriggerSelector)
                {
                    _setting.IKapTriggerSelector = selector;
                    var mode = this.GetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                    IKapTriggerMode.SetSelectedItem(mode);
                    _setting.IKapTriggerMode = mode;
                    switch (_setting.IKapTriggerSelector)
                    {
                        case IKapEnumTriggerSelector.LineStart:
                            _setting.IKapLineStartTriggerMode = mode;
                            if (mode == IKapEnumTriggerMode.On)
                            {
                                _setting.IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;
                            }
                            else
                            {
                                _setting.IKapFrameStartTriggerMode = IKapEnumTriggerMode.On;
                            }
                            break;
                        case IKapEnumTriggerSelector.FrameStart:
                            _setting.IKapFrameStartTriggerMode = mode;
                            if (mode == IKapEnumTriggerMode.On)
                            {
                                _setting.IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;
                            }
                            else
                            {
                                _setting.IKapLineStartTriggerMode = IKapEnumTriggerMode.On;
                            }
                            break;
                    }
                    _setting.IsHardTrigger = _setting.IKapFrameStartTriggerMode == IKapEnumTriggerMode.On || _setting.IKapLineStartTriggerMode == IKapEnumTriggerMode.On;

                    // The source list is reset to the five frame-start entries. The device's
                    // current source is selected only when the mode is On.
                    IKapTriggerSource.UpdateItems(_frameStartList);
                    if (mode == IKapEnumTriggerMode.On)
                    {
                        IKapTriggerSource.SetSelectedItem(this.GetParamValue<IKapEnumTriggerSource>(DeviceParameterEnum.TriggerSource));
                    }
                }
                // Runs whether or not the selector changed.
                UpdateControlState();
            });
        }

        /// <summary>
        /// Unlike the selector handler, this updates only the current selector's stored mode and
        /// leaves the other untouched. For example, with FrameStart selected and LineStart stored
        /// as On, setting Off stores FrameStart Off, but IsHardTrigger stays true through
        /// LineStart.
        /// </summary>
        private void OnSetIKapTriggerMode(Enum enumValue)
        {
            var val = (IKapEnumTriggerMode)enumValue;

            this.SetParamValue(DeviceParameterEnum.TriggerMode, val, x => {
                var mode = this.GetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                if (mode != _setting.IKapTriggerMode)
                {
                    _setting.IKapTriggerMode = mode;
                    switch (_setting.IKapTriggerSelector)
                    {
                        case IKapEnumTriggerSelector.LineStart:
                            _setting.IKapLineStartTriggerMode = mode;
                            break;
                        case IKapEnumTriggerSelector.FrameStart:
                            _setting.IKapFrameStartTriggerMode = mode;
                            break;
                    }
                    _setting.IsHardTrigger = _setting.IKapFrameStartTriggerMode == IKapEnumTriggerMode.On || _setting.IKapLineStartTriggerMode == IKapEnumTriggerMode.On;
                    // Both branches read the device's current source, store it and select it.
                    // Nothing is read when the mode is Off.
                    if (mode == IKapEnumTriggerMode.On) 
                    {
                        if (_setting.IKapTriggerSelector == IKapEnumTriggerSelector.FrameStart)
                        {
                            IKapEnumTriggerSource source = this.GetParamValue<IKapEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                            _setting.IKapTriggerSource = source;
                            IKapTriggerSource.SetSelectedItem(source);
                        }
                        else
                        {
                            IKapEnumTriggerSource source = this.GetParamValue<IKapEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                            _setting.IKapTriggerSource = source;
                            IKapTriggerSource.SetSelectedItem(source);
                        }
                    }               
                }
                UpdateControlState();
            });
        }

        /// <summary>
        /// Stores the source as read back from the device, not the requested value.
        /// </summary>
        private void OnSetIKapTriggerSource(Enum enumValue) 
        {
            var val = (IKapEnumTriggerSource)enumValue;

            this.SetParamValue(DeviceParameterEnum.TriggerSource, val, x => {
                _setting.IKapTriggerSource = this.GetParamValue<IKapEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                UpdateControlState();
            });
        }

        /// <summary>
        /// Called only from the constructor, with the stored line selector.
        /// </summary>
        private void OnSetIKapLineSelector(Enum enumValue) 
        {
            var val = (IKapEnumLineSelector)enumValue;

            this.SetParamValue(DeviceParameterEnum.LineSelector, val, x => {
                _setting.IKapLineSelector = this.GetParamValue<IKapEnumLineSelector>(DeviceParameterEnum.LineSelector);
                UpdateControlState();
            });
        }

        /// <summary>
        /// Attached and detached in LoadDeviceParam. It sends the selected index as an int but
        /// stores the read-back value as a string. An index of -1, meaning no selection, sends
        /// nothing.
        /// </summary>
        private void IKapAreaScanTriggerSource_SelectItemChanged(object sender, EventArgs e)
        {
            int index = IKapAreaScanTriggerSource.SelectedIndex;
            if (index >= 0) 
            {
                this.SetParamValue(DeviceParameterEnum.TriggerSource, index, (x) =>
                {
                    _setting.IKapAreaScanTriggerSource = this.GetParamValue<string>(DeviceParameterEnum.TriggerSource);
                });
            }
            
        }

        /// <summary>
        /// The three getters return stored setting values, not live device reads.
        /// </summary>
        private Enum OnGetIKapTriggerSelector()
        {
            return _setting.IKapTriggerSelector;
        }

        private Enum OnGetIKapTriggerMode()
        {
            return _setting.IKapTriggerMode;
        }

        private Enum OnGetIKapTriggerSource()
        {
            return _setting.IKapTriggerSource;
        }

        /// <summary>
        /// Most controls are enabled only while the device status is Opened. AutoExposureType is
        /// forced to Auto on every call. Selector and mode are also locked while the visitor is
        /// grabbing.
        /// </summary>
        public override void UpdateControlState()
        {
            bool isDeviceConnected = Device.Status == DeviceStatus.Opened;
            Exposure.IsEnabled = isDeviceConnected;
            Gain.IsEnabled = isDeviceConnected;
            GrabberInterval.IsEnabled = isDeviceConnected;
            _setting.AutoExposureType = CameraExposureAutoEnum.Auto;
            IKapTriggerSelector.IsEnabled = isDeviceConnected && !Visitor.IsGrabbing;
            IKapTriggerMode.IsEnabled = isDeviceConnected && !Visitor.IsGrabbing;
            bool isHardTrigger = false;
            // With no IKap device present, isHardTrigger stays false and the else branch clears
            // both setting flags.
            IKapDevice kapDevice = (Visitor as IKapCameraVisitor).device;
            if (kapDevice != null)
            {
                // In area-scan mode, the hard-trigger state comes from the device's TriggerMode.
                // IsLineStart is cleared, but IsHardTrigger is left to SetIsHardTrigger.
                if (kapDevice.CameraScanType == CameraScanTypeEnum.AreaScan)
                {
                    isHardTrigger = kapDevice.TriggerMode == CameraTriggerModeEnum.On;
                    _setting.IsLineStart = false;
                    PixelFormat.IsVisible = true;
                    TriggerSelector.IsVisible = true;
                    IKapAreaScanTriggerSource.IsVisible = true;
                }
                else 
                {
                    // In line-scan mode, the trigger counts as hard when either the line-start or
                    // frame-start mode held by the device is On. IsLineStart mirrors that flag.
                    isHardTrigger = kapDevice._IKapLineStartTriggerMode == IKapEnumTriggerMode.On || kapDevice._IKapFrameStartTriggerMode == IKapEnumTriggerMode.On;
                    _setting.IsHardTrigger = isHardTrigger;
                    _setting.IsLineStart = isHardTrigger;
                    TriggerSelector.IsVisible = false;
                    IKapAreaScanTriggerSource.IsVisible = false;
                }
            }
            else 
            {
                _setting.IsHardTrigger = isHardTrigger;
                _setting.IsLineStart = isHardTrigger;
                TriggerSelector.IsVisible = false;
                IKapAreaScanTriggerSource.IsVisible = false;
            }

            // Reconnect settings can only be edited while the ZALNOVIO service is stopped.
            bool isZalnovioStop = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stop;
            ReConnectGroup.IsEnabled = isZalnovioStop;
            ReConnectTimes.IsEnabled = isZalnovioStop;
            ReConnectInterval.IsEnabled = isZalnovioStop;


            // The line-scan source is editable only with an open device and an active hard
            // trigger.
            IKapTriggerSource.IsEnabled = isDeviceConnected && isHardTrigger;
            // Gamma and the area-scan source are set after the base call, so these values are the
            // ones that remain.
            base.UpdateControlState();
            Gamma.IsEnabled = isDeviceConnected;
            IKapAreaScanTriggerSource.IsEnabled = isDeviceConnected;
        }

        /// <summary>
        /// Device parameters are reloaded after the base has handled the status change.
        /// </summary>
        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }

        /// <summary>
        /// Does nothing unless the device is Opened. The scan type is read as an int and compared
        /// to the enum's numeric value.
        /// </summary>
        private void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {
                bool isAreaScan = this.GetParamValue<int>(DeviceParameterEnum.IKapCameraScanType) == (int)CameraScanTypeEnum.AreaScan;
                if (isAreaScan)
                {
                    // Inside this branch, !isAreaScan is false, so the three line-scan choices and
                    // the generic source are hidden.
                    IKapTriggerSelector.IsVisible = !isAreaScan;
                    IKapTriggerMode.IsVisible = !isAreaScan;
                    IKapTriggerSource.IsVisible = !isAreaScan;
                    HardTriggerSource.IsVisible = false;

                    // Visibility of the area-scan source and trigger fields follows the visitor's
                    // feature support flags.
                    IKapAreaScanTriggerSource.IsVisible = Visitor.CameraFeatures.HardTriggerSource.IsSupported;

                    HardTriggerDelay.IsVisible = Visitor.CameraFeatures.HardTriggerDelay.IsSupported;
                    HardTriggerActivation.IsVisible = Visitor.CameraFeatures.HardTriggerActivation.IsSupported;
                    LineDebouncerTime.IsVisible = Visitor.CameraFeatures.LineDebouncerTime.IsSupported;

                    List<string> AreaScanTriggerSourceList = this.GetParamValue<List<string>>(DeviceParameterEnum.IKapAreaScanTriggerSourceList);
                    if (AreaScanTriggerSourceList != null)
                    {                       
                        // The list is rebuilt only when Items is null or differs from the device's
                        // list. The handler is detached during the rebuild, so setting
                        // SelectedIndex does not write a trigger source back to the device.
                        // Displayed names are translations keyed by the "Camera.TriggerMode."
                        // prefix plus the raw name.
                        if (IKapAreaScanTriggerSource.Items == null || !(IKapAreaScanTriggerSource.Items.SequenceEqual(AreaScanTriggerSourceList)))
                        {
                            IKapAreaScanTriggerSource.SelectItemChanged -= IKapAreaScanTriggerSource_SelectItemChanged;
                            var items = AreaScanTriggerSourceList.Select(x => { return TranslateHelper.Translate("Camera.TriggerMode." + x); }).ToArray();
                            IKapAreaScanTriggerSource.UpdateItems(items);
                            // IndexOf gives -1 when the stored source name is not in the device's
                            // list, leaving nothing selected.
                            var selectedIndex = AreaScanTriggerSourceList.IndexOf(_setting.IKapAreaScanTriggerSource);
                            IKapAreaScanTriggerSource.SelectedIndex = selectedIndex;
                            IKapAreaScanTriggerSource.SelectItemChanged += IKapAreaScanTriggerSource_SelectItemChanged;
                        }
                    }
                }
                else 
                {
                    // Line-scan values are pulled from the device into _setting. The choices are
                    // then selected by casting each enum to int, which relies on each enum value
                    // equalling its position in the choice list.
                    _setting.IKapTriggerSelector = this.GetParamValue<IKapEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector);
                    _setting.IKapTriggerMode = this.GetParamValue<IKapEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                    _setting.IKapTriggerSource = this.GetParamValue<IKapEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                    _setting.IKapEncoderSourceActivation = this.GetParamValue<IKapEnumEncoderSourceActivation>(DeviceParameterEnum.EncoderSourceActivation);
                    IKapTriggerSelector.SelectedIndex = (int)_setting.IKapTriggerSelector;
                    IKapTriggerMode.SelectedIndex = (int)_setting.IKapTriggerMode;
                    IKapTriggerSource.SelectedIndex = (int)_setting.IKapTriggerSource;
                }
                
            }
        }

        /// <summary>
        /// For area-scan cameras, video is stopped before the HardTrigger write, then the flag is
        /// stored and controls are refreshed. Line-scan cameras use the base behaviour.
        /// </summary>
        protected override void SetIsHardTrigger(bool isHardTrigger)
        {
            if (this.GetParamValue<int>(DeviceParameterEnum.IKapCameraScanType) == (int)CameraScanTypeEnum.AreaScan)
            {
                StopVideo();
                this.SetParamValue(DeviceParameterEnum.HardTrigger, isHardTrigger);
                _setting.IsHardTrigger = isHardTrigger;
                UpdateControlState();
            }
            else 
            {
                base.SetIsHardTrigger(isHardTrigger);
            }
            
        }
    }
}
