/*
 * View model for the LVM 3D camera that lists exposure, trigger source and control mode next to
 * the inherited batch point, sampling cycle and reconnect controls. On each device status change
 * it enables the batch point and runs the base handler. If the device is Opened, it then refreshes
 * value ranges under the loading lock, reads trigger and capture mode from the device and
 * re-attaches the selection handlers. User edits go to the device through SetParamValue, with
 * callbacks that update the cached LVM3DSetting and the enabled state of the controls.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.LVM
{
    public class Camera3DLVMViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// Cached setting that exposure, trigger mode and control mode are read from and written
        /// to. It is taken with an as cast, so it is null when the device setting is of another
        /// type.
        /// </summary>
        private LVM3DSetting _setting;

        public DoubleTextBoxHeaderViewModel Exposure { get; set; }
        public EnumChoiceHeaderViewModel LvmTriggerSource { get; set; }
        public EnumChoiceHeaderViewModel LvmControlMode { get; set; }

        public Camera3DLVMViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            this._setting = deviceEntity.Setting as LVM3DSetting;

            // The getter shows the cached exposure, and the setter goes through OnSetExposure,
            // which writes to the device.
            this.Exposure = new DoubleTextBoxHeaderViewModel(
                "Camera3D.LVM.Exposure",
                new Action<double>(this.OnSetExposure),
                new Func<double>(this.OnGetExposure));

            // SelectedIndex is later set straight from the device's integer value, so choice i
            // must stand for enum value i.
            this.LvmTriggerSource = new EnumChoiceHeaderViewModel("Camera3D.LVM.TriggerSource", typeof(LVM3DTriggerSource));
            this.LvmControlMode = new EnumChoiceHeaderViewModel("Camera3D.LVM.ControlMode", typeof(LVM3DControlMode));

            this.Items.Add(this.IPRefresh);
            this.Items.Add(this.BatchPoint);
            this.Items.Add(this.Exposure);
            this.Items.Add(this.LvmTriggerSource);
            this.Items.Add(this.LvmControlMode);
            this.Items.Add(this.SamplingCycle);
            this.Items.Add(this.ReConnectGroup);
        }

        /// <summary>
        /// BatchPoint is enabled before the base handler runs, then parameters are reloaded
        /// whenever the device status changes.
        /// </summary>
        protected override void OnDeviceStatusChanged()
        {
            this.BatchPoint.IsEnabled = true;
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }

        void LoadDeviceParam()
        {
            // Parameters are loaded only when the device is Opened; in any other state the controls
            // keep their last values.
            if (this.Device.Status == DeviceStatus.Opened)
            {
                // Setters return early while the loading lock is held, so refreshing ranges does
                // not write values back to the camera.
                using (this.LockOnLoadingParam())
                {
                    this.UpdateBatchPoint();
                    this.UpdateExposure();
                    this.UpdateSamplingCycle();
                }

                this._setting.TriggerMode = this.GetParamValue<int>(DeviceParameterEnum.Camera3DTriggerMode);
                // The handler is removed before it is added, so repeated status changes never
                // attach it twice.
                this.LvmTriggerSource.SelectItemChanged -= LvmTriggerSource_SelectItemChanged;
                this.LvmTriggerSource.SelectItemChanged += LvmTriggerSource_SelectItemChanged;
                // Setting the index after subscribing fires the handler, which writes the current
                // value back to the device.
                this.LvmTriggerSource.SelectedIndex = this._setting.TriggerMode;

                // Capture mode follows the same order as trigger mode: read the device value,
                // re-subscribe the handler, then set the index, which fires the handler.
                this._setting.LVMControlMode = this.GetParamValue<int>(DeviceParameterEnum.Camera3DCaptureMode);
                this.LvmControlMode.SelectItemChanged -= LvmControlMode_SelectItemChanged;
                this.LvmControlMode.SelectItemChanged += LvmControlMode_SelectItemChanged;
                this.LvmControlMode.SelectedIndex = this._setting.LVMControlMode;
            }
        }

        /// <summary>
        /// A null selection is ignored. The completion callback only refreshes control state;
        /// unlike the trigger source handler, it does not store the new mode in the cached setting.
        /// </summary>
        private void LvmControlMode_SelectItemChanged(object sender, EventArgs e)
        {
            var selectedItem = this.LvmControlMode.SelectedItem;
            if (selectedItem != null)
            {
                var newState = (LVM3DControlMode)selectedItem.Value;
                this.SetParamValue<LVM3DControlMode>(
                    DeviceParameterEnum.Camera3DCaptureMode,
                    newState,
                    new Action<LVM3DControlMode>(d => { this.UpdateControlState(); }));
            }
        }

        /// <summary>
        /// The callback stores the new source in the cached setting before refreshing state. For
        /// example, choosing TimeTrigger then enables SamplingCycle.
        /// </summary>
        private void LvmTriggerSource_SelectItemChanged(object sender, EventArgs e)
        {
            var selectedItem = this.LvmTriggerSource.SelectedItem;
            if (selectedItem != null)
            {
                var newState = (LVM3DTriggerSource)selectedItem.Value;
                this.SetParamValue<LVM3DTriggerSource>(
                    DeviceParameterEnum.Camera3DTriggerMode,
                    newState,
                    new Action<LVM3DTriggerSource>(d => { this._setting.TriggerMode = (int)d; this.UpdateControlState(); }));
            }
        }

        /// <summary>
        /// d is true only in the Opened state. These flags are set before base.UpdateControlState
        /// runs, so the base method can still change them.
        /// </summary>
        public override void UpdateControlState()
        {
            bool d = this.Device.Status == DeviceStatus.Opened;

            this.LvmTriggerSource.IsEnabled = d;
            this.LvmControlMode.IsEnabled = d;
            this.Exposure.IsEnabled = d;
            // The sampling cycle can be edited only under time trigger, whatever the device
            // status.
            this.SamplingCycle.IsEnabled = (LVM3DTriggerSource)_setting.TriggerMode == LVM3DTriggerSource.TimeTrigger;
            this.BatchPoint.IsEnabled = d;

            base.UpdateControlState();
        }

        void UpdateBatchPoint()
        {
            // The batch point range is fixed at 5 to 50000 rather than queried from the device.
            // RaiseValue refreshes the shown value against the new range.
            this.BatchPoint.MaxValue = 50000;
            this.BatchPoint.MinValue = 5;

            this.UpdateToolTips(this.BatchPoint, true);
            this.BatchPoint.RaiseValue();
        }

        void UpdateExposure()
        {
            // Exposure has a fixed 10 to 1000 range, while the sampling cycle range is asked from
            // the visitor.
            this.Exposure.MinValue = 10;
            this.Exposure.MaxValue = 1000;

            this.UpdateToolTips(this.Exposure, true);
            this.Exposure.RaiseValue();
        }


        void UpdateSamplingCycle()
        {
            ParamResultEnum r;
            // If the query does not return OK, or returns a null range, the old limits are kept
            // and only RaiseValue runs. For a range of 10 to 500 with a current value of 800, the
            // value is clamped to 500.
            if ((r = this.Visitor.GetParamRange(
                DeviceParameterEnum.Camera3DSamplingCycle,
                out var range)) == ParamResultEnum.OK && range != null)
            {
                this.SamplingCycle.MaxValue = range.Max;
                this.SamplingCycle.MinValue = range.Min;
                // Only the upper bound is enforced here; a value below the new minimum is left as
                // it is.
                if (this.SamplingCycle.Value > this.SamplingCycle.MaxValue)
                {
                    this.SamplingCycle.Value = this.SamplingCycle.MaxValue;
                }

                this.UpdateToolTips(this.SamplingCycle, true);
            }

            this.SamplingCycle.RaiseValue();
        }

        double OnGetExposure()
        {
            return _setting.Exposure;
        }

        void OnSetExposure(double value)
        {
            // Edits are ignored while parameters load. After a successful write, the callback
            // caches the exposure and queries the sampling cycle range again.
            if (this.IsLoadingParam)
                return;
            this.SetParamValue(
                                DeviceParameterEnum.Camera3DExposure,
                                value,
                                (x) => { this._setting.Exposure = x; this.UpdateSamplingCycle(); });
        }
    }
}
