/*
 * Presents Phoskey 3D camera parameters as an ordered list of editable items bound to the device's
 * Phoskey3DSetting. When the device status changes to Closed, values and limits are reloaded under
 * the loading lock. The exposure and trigger selections are then applied with their change
 * handlers detached. User edits go through SetParamValue, whose callbacks refresh the controls and
 * copy the chosen value into the setting. Exposure, trigger mode and image type can be edited only
 * while the device is Closed.
 */
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Phoskey
{
    public class Camera3DPhoskeyViewModel : Camera3DViewModelBase
    {
        private Phoskey3DSetting _setting;
        private EnumChoiceHeaderViewModel ExposureEnum { get; set; }
        private EnumChoiceHeaderViewModel TriggerMode { get; set; }
        public EnumSettableChoiceHeaderViewModel ImageType { get; }
        public Camera3DPhoskeyViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            // The as-cast gives null for any other setting type, and every later member that
            // touches _setting depends on it being a Phoskey3DSetting.
            _setting = this.Device.Setting as Phoskey3DSetting;
            ExposureEnum = new EnumChoiceHeaderViewModel("Camera3D.Phoskey.Exposure", typeof(PhoskeyExposureEnum), null);
            TriggerMode = new EnumChoiceHeaderViewModel("Camera3D.Phoskey.TriggerMode", typeof(PhoskeyTriggerModeEnum), null);
            ImageType = new EnumSettableChoiceHeaderViewModel("Camera3D.ImageType", typeof(PhoskeyImageTypeEnum), OnSetImageType, OnGetImageType, null);

            Items.Add(IP);
            Items.Add(ExposureEnum);
            Items.Add(BatchPoint);
            Items.Add(SamplingCycle);
            Items.Add(TriggerMode);
            Items.Add(ImageType);

            Items.Add(ReConnectGroup);
            // Reconnect options stay visible, but they are disabled and carry a translated note
            // saying they are not supported.
            ReConnectGroup.IsEnabled = false;
            ReConnectGroup.Description = TranslateHelper.Translate("Camera.ReConnectGroupNotSupport", true);
        }
        public override void UpdateControlState()
        {
            // Only the three Phoskey-specific selectors are gated here; the base call updates the
            // shared controls.
            bool isClosed = this.Device.Status == DeviceStatus.Closed;
            this.ExposureEnum.IsEnabled = isClosed;
            TriggerMode.IsEnabled = isClosed;
            ImageType.IsEnabled = isClosed;
            base.UpdateControlState();
        }
        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            // Reloading follows the base handling, so values are read for the status that is now
            // current.
            LoadDeviceParam();
        }
        private void LoadDeviceParam()
        {
            // When the status is anything but Closed, nothing is loaded and the selection handlers
            // are not re-attached.
            if (this.Device.Status == DeviceStatus.Closed)
            {
                using (this.LockOnLoadingParam())
                {
                    UpdateBatchPoint();
                    ExposureEnum.RaiseValue();
                    // The bounds are set before the tooltip update and the value refresh, so both
                    // use the 10 to 21000 range.
                    SamplingCycle.MaxValue = 21000;
                    SamplingCycle.MinValue = 10;
                    UpdateToolTips(SamplingCycle, true);
                    SamplingCycle.RaiseValue();
                    TriggerMode.RaiseValue();
                }
                // Runs outside the loading lock, so this assignment can raise change events. The
                // handler from an earlier load is detached first and attached only afterwards, so
                // loading the device value does not write it back to the device.
                ExposureEnum.SelectItemChanged -= Exposure_SelectItemChanged;
                ExposureEnum.SelectedIndex = GetParamValue<int>(DeviceParameterEnum.Camera3DExposureEnum/*6033*/);
                ExposureEnum.SelectItemChanged += Exposure_SelectItemChanged;

                TriggerMode.SelectItemChanged -= TriggerMode_SelectItemChanged;
                // Only device value 2 maps to the second entry (index 1). Any other value, such as
                // 0 or 1, selects index 0.
                if (GetParamValue<int>(DeviceParameterEnum.Camera3DTriggerMode/*6006*/) == 2)
                {
                    TriggerMode.SelectedIndex = 1;
                }
                else
                {
                    TriggerMode.SelectedIndex = 0;
                }

                TriggerMode.SelectItemChanged += TriggerMode_SelectItemChanged;
            }
        }

        private void TriggerMode_SelectItemChanged(object sender, EventArgs e)
        {
            var select = TriggerMode.SelectedIndex;
            // An index of -1 means nothing is selected, so no parameter is sent.
            if (select > -1)
            {
                // The callback re-applies the index, refreshes enabled states and stores the index
                // itself in _setting.TriggerMode.
                SetParamValue(DeviceParameterEnum.Camera3DTriggerMode/*6006*/, select, x =>
                {
                    TriggerMode.SelectedIndex = select;
                    this.UpdateControlState();
                    _setting.TriggerMode = select;
                });
            }
        }

        private void Exposure_SelectItemChanged(object sender, EventArgs e)
        {
            var select = ExposureEnum.SelectedIndex;
            if (select > -1)
            {
                SetParamValue(DeviceParameterEnum.Camera3DExposureEnum/*6033*/, select, x =>
                {
                    ExposureEnum.SelectedIndex = select;
                    // After an exposure change, the sampling cycle shown is re-read from the
                    // device, but only while it is Closed.
                    this.UpdateSamplingCycle();
                    this.UpdateControlState();
                    // The cast keeps the index as the underlying enum value, so index 2 becomes
                    // the enum member whose value is 2.
                    _setting.ExposurePhoskey = (PhoskeyExposureEnum)select;
                });
            }
        }
        private void UpdateSamplingCycle()
        {
            if (this.Device.Status == DeviceStatus.Closed)
            {
                SamplingCycle.Value = (double)GetParamValue<int>(DeviceParameterEnum.Camera3DSamplingCycle/*6009*/);
            }
        }

        private void UpdateBatchPoint()
        {
            // The batch point is limited to 2 through 30000, and the limits are set before the
            // tooltip and the value are refreshed.
            BatchPoint.MaxValue = 30000;
            BatchPoint.MinValue = 2;
            UpdateToolTips(BatchPoint, true);
            BatchPoint.RaiseValue();
        }

        private void UpdateExposure()
        {
            ExposureEnum.RaiseValue();
        }

        protected override string OnGetIP()
        {
            return _setting.NetSettings.IP;
        }
        protected override void OnSetIP(string ip)
        {
            // The setting is updated at once, before the device parameter; the callback is empty,
            // so nothing follows the device write.
            _setting.NetSettings.IP = ip;
            SetParamValue(DeviceParameterEnum.Camera3DIP/*6032*/, ip, x =>
            {
            });
            base.OnSetIP(ip);
        }
        private Enum OnGetImageType()
        {
            return _setting.PhoskeyImageType;
        }

        private void OnSetImageType(Enum enumValue)
        {
            // The setting changes only inside the callback, using the callback's value, so
            // OnGetImageType reports the new type only after the callback runs.
            SetParamValue(DeviceParameterEnum.Camera3DImageType/*6012*/, enumValue, x =>
            {
                _setting.PhoskeyImageType = (PhoskeyImageTypeEnum)x;
            });
        }
    }
}
