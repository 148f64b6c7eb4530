/*
 * Builds the settings panel for a 3D profile camera. The constructor creates four controls whose
 * getter lambdas read the Dorderix3DSetting taken from the device and whose setter lambdas call
 * the private On… handlers, then adds them with the base-class controls to Items. Each handler
 * returns early while IsLoadingParam is set; otherwise it sends the value through SetParamValue
 * with a callback that updates the setting. When the device reaches Opened, OnDeviceStatusChanged
 * refreshes ranges and values inside LockOnLoadingParam, so the resulting value raises are not
 * sent back to the device. UpdateControlState ties enablement to the Opened status and ties
 * visibility to the setting.
 */
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.DorderixRobot3D
{
    /// <summary>
    /// Settings panel for the 3D profile camera; controls read from and write to the shared
    /// Dorderix3DSetting held by the device.
    /// </summary>
    public class Camera3DDorderixRobotViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// The same object as the device's Setting, reached through an `as` cast. Every control
        /// getter reads it at call time, so a refresh shows whatever the setting currently holds.
        /// </summary>
        private Dorderix3DSetting _setting;

        public EnumSettableChoiceHeaderViewModel PhotosenSitivity { get; }
        public EnumSettableChoiceHeaderViewModel TriggerMode { get; }
        public DoubleTextBoxHeaderViewModel Exposure { get; }
        public CheckBoxHeaderViewModel AcquisitionFrameRateEnable { get; }

        public Camera3DDorderixRobotViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _setting = deviceEntity.Setting as Dorderix3DSetting;
            // Each control gets a resource key, a setter that routes to a handler, and a getter
            // that reads _setting at the moment it is called.
            PhotosenSitivity = new EnumSettableChoiceHeaderViewModel("Camera3D.DorderixRobot3D.PhotosenSitivity", typeof(Mv3dLpPhotosenSitivity), (option) => OnSetPhotosenSitivity(option), () => _setting.PhotosenSitivity);
            TriggerMode = new EnumSettableChoiceHeaderViewModel("Camera3D.IOTriggerMode", typeof(Dorderix3DTriggerModeEnum), (option) => OnSetTriggerMode(option), () => _setting.Dorderix3DTriggerMode);
            Exposure = new DoubleTextBoxHeaderViewModel("Camera3D.Exposure", (v) => OnSetExposure(v), () => OnGetExposure());
            AcquisitionFrameRateEnable = new CheckBoxHeaderViewModel("Camera3D.DorderixRobot3D.AcquisitionFrameRateEnable", (v) => OnAcquisitionFrameRateEnable(v), () => OnGetAcquisitionFrameRateEnable());
            // SamplingCycle comes from the base class and is only relabelled here, to show the
            // acquisition frame rate.
            SamplingCycle.Description = "Camera3D.DorderixRobot3D.AcquisitionFrameRate";

            // The order of these calls is the order of the controls in Items.
            Items.Add(IPRefresh);
            Items.Add(PhotosenSitivity);
            Items.Add(Exposure);
            Items.Add(BatchPoint);
            Items.Add(AcquisitionFrameRateEnable);
            Items.Add(SamplingCycle);
            Items.Add(TriggerMode);
            Items.Add(ReConnectGroup);
        }

        private bool OnGetAcquisitionFrameRateEnable()
        {
            return _setting.AcquisitionFrameRateEnable;
        }

        private void OnAcquisitionFrameRateEnable(bool value)
        {
            // This guard keeps value pushes made under LockOnLoadingParam from being written back
            // to the device.
            if (IsLoadingParam) return;
            // The callback reads the flag back with GetParamValue instead of storing the requested
            // value.
            SetParamValue(DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable, value, x => { _setting.AcquisitionFrameRateEnable = GetParamValue<bool>(DeviceParameterEnum.CameraDorderix3DAcquisitionFrameRateEnable); });
            // Once the frame rate is enabled, the sampling cycle becomes visible, so its current
            // value and range are reloaded. This runs inside the lock so the raise does not reach
            // the SamplingCycle setter.
            if (_setting.AcquisitionFrameRateEnable)
            {
                using (LockOnLoadingParam())
                {
                    _setting.SamplingCycle = GetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle);
                    UpdateSamplingCycle();
                }
            }
            // The visibility of SamplingCycle depends on the flag just stored.
            UpdateControlState();
        }

        private void OnSetExposure(double value)
        {
            if (IsLoadingParam) return;
            // Unlike the other handlers, this callback stores its argument x directly.
            SetParamValue(DeviceParameterEnum.Camera3DExposure, value, x => { _setting.Exposure = x; });
        }

        private double OnGetExposure()
        {
            return _setting.Exposure;
        }

        private void OnSetPhotosenSitivity(Enum enumValue)
        {
            if (IsLoadingParam) return;
            SetParamValue(DeviceParameterEnum.CameraDorderix3DPhotosenSitivity, (Mv3dLpPhotosenSitivity)enumValue, x => { _setting.PhotosenSitivity = GetParamValue<Mv3dLpPhotosenSitivity>(DeviceParameterEnum.CameraDorderix3DPhotosenSitivity); });
            // CustomMode makes Exposure visible, so the current exposure and its range are fetched
            // under the lock before the control is shown.
            if (_setting.PhotosenSitivity == Mv3dLpPhotosenSitivity.CustomMode)
            {
                using (LockOnLoadingParam())
                {
                    _setting.Exposure = GetParamValue<double>(DeviceParameterEnum.Camera3DExposure);
                    UpdateExposure();
                }
            }
            UpdateControlState();
        }

        private void OnSetTriggerMode(Enum enumValue)
        {
            if (IsLoadingParam) return;
            SetParamValue(DeviceParameterEnum.CameraDorderix3DTriggerMode, (Dorderix3DTriggerModeEnum)enumValue, x => { _setting.Dorderix3DTriggerMode = GetParamValue<Dorderix3DTriggerModeEnum>(DeviceParameterEnum.CameraDorderix3DTriggerMode); });
        }

        public override void UpdateControlState()
        {
            // Every editable control is enabled only while the device status is Opened.
            var isEditable = Device.Status == DeviceStatus.Opened;
            PhotosenSitivity.IsEnabled = isEditable;
            TriggerMode.IsEnabled = isEditable;
            Exposure.IsEnabled = isEditable;
            // Exposure is shown only in CustomMode, and SamplingCycle only when the frame-rate
            // flag is set.
            Exposure.IsVisible = _setting.PhotosenSitivity == Mv3dLpPhotosenSitivity.CustomMode;
            SamplingCycle.IsVisible = _setting.AcquisitionFrameRateEnable;
            AcquisitionFrameRateEnable.IsEnabled = isEditable;

            // The reconnect settings stay locked while IsRuntime is true.
            ReConnectTimes.IsEnabled = !IsRuntime;
            ReConnectInterval.IsEnabled = !IsRuntime;
            base.UpdateControlState(); //调用基类指令状态更新            
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();  //调用基类设备状态更改
            if (Device.Status == DeviceStatus.Opened)
            {
                // The lock keeps the raises and selections below from reaching the setters, which
                // would otherwise write back to the device.
                using (LockOnLoadingParam())
                {
                    UpdateExposure();
                    UpdateSamplingCycle();
                    UpdateBatchPoint();
                    LoadParamFromDevice();
                }
            }
        }

        private void UpdateExposure()
        {
            // New bounds are applied only when the range call returns OK, the mode is CustomMode
            // and range is not null. Otherwise the old bounds stay, but the value is still raised.
            if (Visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure, out var range) == ParamResultEnum.OK)
            {
                if (_setting.PhotosenSitivity == Mv3dLpPhotosenSitivity.CustomMode && range != null)
                {
                    Exposure.MaxValue = range.Max;
                    Exposure.MinValue = range.Min;
                    Exposure.Increasement = range.Inc;
                    UpdateToolTips(Exposure);
                }
            }
            Exposure.RaiseValue();
        }

        private void UpdateSamplingCycle()
        {
            // Here the return code is ignored, and only a null range skips the bounds update.
            Visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out var range);
            if (range != null)
            {
                SamplingCycle.MaxValue = range.Max;
                SamplingCycle.MinValue = range.Min;
                SamplingCycle.Increasement = range.Inc;
                UpdateToolTips(SamplingCycle);
            }
            SamplingCycle.RaiseValue();
        }

        private void UpdateBatchPoint()
        {
            Visitor.GetParamRange(DeviceParameterEnum.Camera3DBatchPoint, out var range);
            if (range != null)
            {
                // BatchPoint takes integer bounds, so each range value is cast to int.
                BatchPoint.MaxValue = (int)range.Max;
                BatchPoint.MinValue = (int)range.Min;
                BatchPoint.Increasement = (int)range.Inc;
                UpdateToolTips(BatchPoint);
            }
            BatchPoint.RaiseValue();
        }

        private void LoadParamFromDevice()
        {
            // Pushes the values held in _setting into the controls. It is only called inside
            // LockOnLoadingParam, so these selections do not reach the setters.
            PhotosenSitivity.SetSelectedItem(_setting.PhotosenSitivity);
            TriggerMode.SetSelectedItem(_setting.Dorderix3DTriggerMode);
            AcquisitionFrameRateEnable.RaiseValue();
            Exposure.RaiseValue();
            SamplingCycle.RaiseValue();
            BatchPoint.RaiseValue();
        }
    }
}
