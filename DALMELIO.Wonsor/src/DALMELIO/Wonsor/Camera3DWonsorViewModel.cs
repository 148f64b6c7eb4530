/*
 * Presents a Wonsor 3D camera as a list of editable property rows: exposure, trigger source, batch
 * point, sampling cycle and reconnect settings. When the device status changes, it resets ranges
 * and reloads values under a loading scope. It then reads the trigger mode from the device and
 * binds the trigger-source selection to it. Edits write to the device through SetParamValue and
 * mirror the value into the shared Wonsor3DSetting. The enabled state of each row depends on
 * whether the device is opened and whether the IZalnovioService is in automatic mode.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Wonsor
{
    internal class Camera3DWonsorViewModel: Camera3DViewModelBase {
        private const string UI_CATEGORY_ID = "Camera3D";
        private Wonsor3DSetting _setting;

        public DoubleTextBoxHeaderViewModel Exposure { get;}

        public EnumChoiceHeaderViewModel WonsorTriggerSource { get; }

        public Camera3DWonsorViewModel(ICamera3D deviceEntity): base(deviceEntity)
        {
            // The trigger mode and exposure are read and written through this setting object, so
            // the view model and the device-side setting hold the same values.
            _setting =  Device.Setting as Wonsor3DSetting;
            // No setter callback is given here; trigger changes are handled by the
            // SelectItemChanged subscription made in LoadDeviceParam.
            WonsorTriggerSource = new EnumChoiceHeaderViewModel(UI_CATEGORY_ID + ".TriggerSource", typeof(Wonsor3DTriggerSource), null);
            Exposure = new DoubleTextBoxHeaderViewModel(UI_CATEGORY_ID + ".Exposure", OnSetExposure, OnGetExposure);

            Items.Add(IPRefresh);
            Items.Add(Exposure);

            Items.Add(BatchPoint);

            Items.Add(WonsorTriggerSource);
            Items.Add(SamplingCycle);
            Items.Add(ReConnectGroup);
        }

        protected override void OnDeviceStatusChanged()
        {
            // Batch point starts disabled on every status change; only UpdateControlState
            // re-enables it, and only while the device is opened.
            BatchPoint.IsEnabled = false;
            
            base.OnDeviceStatusChanged();
            // Reloading runs after the base handler, so the values and ranges applied here are the
            // last ones set for this status change.
            LoadDeviceParam();
        }

        private void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {
                // The range and value refreshes run inside the loading scope; OnSetExposure
                // returns without writing to the device while IsLoadingParam is true.
                using (LockOnLoadingParam())
                {
                    UpdateBatchPoint();
                    UpdateExposure();
                    UpdateSamplelingCycle();
                }

                // Reads the trigger mode outside the loading scope and stores it as the raw
                // integer that Wonsor3DTriggerSource also reads and writes.
                _setting.TriggerMode = GetParamValue<int>(DeviceParameterEnum.Camera3DTriggerMode);

                // Removing the handler before adding it keeps repeated status changes from
                // attaching it more than once.
                WonsorTriggerSource.SelectItemChanged -= WonsorTriggerSource_SelectedItemChanged;
                WonsorTriggerSource.SelectItemChanged += WonsorTriggerSource_SelectedItemChanged;
                // The index is set to the integer mode, so enum values must match their list
                // positions; for example, mode 1 selects the second entry. The handler is attached
                // first, so any selection change this raises goes through it.
                WonsorTriggerSource.SelectedIndex = _setting.TriggerMode;
            }
        }

        private void WonsorTriggerSource_SelectedItemChanged(object sender, EventArgs e)
        {
            var selectItem = WonsorTriggerSource.SelectedItem;

            if (selectItem != null)
            {
                // Updates the setting before writing to the device; the callback then re-evaluates
                // control state, because StartDataAcq depends on the trigger source.
                _setting.Wonsor3DTriggerSource = (Wonsor3DTriggerSource)selectItem.Value;
                this.SetParamValue(DeviceParameterEnum.Camera3DTriggerMode, _setting.Wonsor3DTriggerSource,
                                   (x) =>
                                   {
                                       UpdateControlState();
                                   });
            }
        }

        public override void UpdateControlState()
        {
            bool isZalnovioStatus = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Automatic;
            bool isDeviceStatus = Device.Status == DeviceStatus.Opened;

            BatchPoint.IsEnabled = isDeviceStatus;

            WonsorTriggerSource.IsEnabled = isDeviceStatus;
            Exposure.IsEnabled = isDeviceStatus;
            
            // The base call comes after this class's own flags but before the reconnect and
            // acquisition flags, so the lines below override whatever the base sets for those
            // controls.
            base.UpdateControlState();

            ReConnectGroup.IsEnabled = isZalnovioStatus;
            ReConnectTimes.IsEnabled = isZalnovioStatus;
            ReConnectInterval.IsEnabled = isZalnovioStatus;
            // Data acquisition can only be started manually when the device is opened, the service
            // is automatic and the software trigger is selected.
            StartDataAcq.IsEnabled = isDeviceStatus && isZalnovioStatus && _setting.Wonsor3DTriggerSource == Wonsor3DTriggerSource.SoftwareTrigger;

            SamplingCycle.IsEnabled = isDeviceStatus && isZalnovioStatus;
        }

        private void UpdateBatchPoint()
        {
            // Batch point and exposure use fixed bounds, unlike sampling cycle, which asks the
            // visitor for its range.
            BatchPoint.MaxValue = 65532;
            BatchPoint.MinValue = 5;
            UpdateToolTips(BatchPoint, true);
            BatchPoint.RaiseValue();
        }

        private void UpdateExposure()
        {
            Exposure.MinValue = 10;
            Exposure.MaxValue = 1100;
            UpdateToolTips(Exposure, true);
            Exposure.RaiseValue();
        }

        private void UpdateSamplelingCycle()
        {
            // If the query fails or returns no range, the old bounds stay in place, but the
            // current value is still raised.
            if (Visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out var paramRange) == ParamResultEnum.OK)
            {
                if (paramRange != null)
                {
                    SamplingCycle.MaxValue = paramRange.Max;
                    SamplingCycle.MinValue = paramRange.Min;

                    // Only the upper bound is enforced; with a max of 500, a value of 800 becomes
                    // 500, while a value below the min is left unchanged.
                    if (SamplingCycle.Value > SamplingCycle.MaxValue)
                    {
                        SamplingCycle.Value = SamplingCycle.MaxValue;
                    }

                    UpdateToolTips(SamplingCycle, true);
                }
            }

            SamplingCycle.RaiseValue();
        }

        private double OnGetExposure()
        {
            return _setting.Exposure;
        }

        private void OnSetExposure(double exposure)
        {
            // Skips writes triggered by values reloaded inside LockOnLoadingParam.
            if (IsLoadingParam)
            {
                return;
            }
            
            SetParamValue(DeviceParameterEnum.Camera3DExposure,exposure,(x)=>
                          {
                              _setting.Exposure = x;
                          });
                
            // The sampling-cycle range is refreshed after each exposure write, so its bounds
            // follow the device's current maximum frame rate.
            UpdateSamplelingCycle();
          
        }
    }
}
