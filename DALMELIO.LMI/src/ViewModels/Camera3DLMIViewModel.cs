/*
 * Builds the settings panel for an LMI 3D camera on top of the shared 3D camera view model, adding
 * an exposure box and a trigger-source choice to the inherited IP, batch point, sampling cycle and
 * reconnect items. Values are cached in the device's LMI3DSetting, which the getters read and the
 * setters update once the device accepts a write. When the device status changes to Opened,
 * LoadDeviceParam pulls the current values, the allowed ranges and the supported trigger sources
 * from the camera. Changing the trigger source writes it to the device, reads it back, reloads the
 * batch point and refreshes which controls are shown.
 */
using System;
using System.Linq;
using System.Text;
using DALMELIO.LMI.Models.Device;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.LMI.ViewModels
{
    public class Camera3DLMIViewModel : Camera3DViewModelBase
    {
        private LMI3DSetting _setting;

        public EnumChoiceHeaderViewModel LmiTriggerSource { get; }

        public DoubleTextBoxHeaderViewModel Exposure { get; }

        public Camera3DLMIViewModel(ICamera3D deviceEntity)
            : base(deviceEntity)
        {
            // The `as` cast gives null when the device's setting is of another type, and every
            // getter and setter below goes through this field.
            this._setting = deviceEntity.Setting as LMI3DSetting;

            // LMI TriggerSource
            this.LmiTriggerSource = new EnumChoiceHeaderViewModel("Camera3D.IOTriggerMode", typeof(LMITriggerSource), null);

            // The bounds 0 and int.MaxValue only apply until LoadDeviceParam replaces them with
            // the range the device reports.
            this.Exposure = new DoubleTextBoxHeaderViewModel("Camera3D.Exposure", this.OnSetExposure, this.OnGetExposure) { MinValue = 0, MaxValue = 2147483647, NumberOfDigits = 3 };

            this.SamplingCycle.NumberOfDigits = 3;

            // The order of these additions is the order of the items in the panel.
            this.Items.Add(IP);
            this.Items.Add(Exposure);
            this.Items.Add(BatchPoint);
            this.Items.Add(LmiTriggerSource);
            this.Items.Add(SamplingCycle);
            this.Items.Add(ReConnectGroup);
        }

        private void OnSetExposure(double exposure)
        {
            // While IsLoadingParam is set, the value is not sent to the device.
            if (this.IsLoadingParam)
                return;

            // The cached exposure is only updated through the callback passed to SetParamValue.
            this.SetParamValue(DeviceParameterEnum.Camera3DExposure, exposure, x => this._setting.Exposure = x );
        }

        private double OnGetExposure()
        {
            return this._setting.Exposure;
        }

        protected override void OnDeviceStatusChanged()
        {
            this.LoadDeviceParam();
            base.OnDeviceStatusChanged();
        }

        /// <summary>
        /// load device param form camera
        /// </summary>
        private void LoadDeviceParam()
        {
            // 检查设备状态状态
            if (this.Device.Status == DeviceStatus.Opened)
            {
                // The trigger source is read first because LoadBatchPoint and the selection at the
                // end of this method both depend on it.
                this._setting.LMITriggerSource = this.GetParamValue<LMITriggerSource>(DeviceParameterEnum.CameraLmi3DTriggerSource);

                using (this.LockOnLoadingParam())
                {
                    this._setting.SamplingCycle = this.GetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle);
                    this.SamplingCycle.RaiseValue();

                    this._setting.Exposure = this.GetParamValue<double>(DeviceParameterEnum.Camera3DExposure);
                    this.Exposure.RaiseValue();

                    ParameterRange exposureParamRange;
                    // If the range query fails or returns null, the previous bounds stay, which on
                    // first load are 0 to int.MaxValue.
                    if (this.Visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure, out exposureParamRange) == ParamResultEnum.Success && exposureParamRange != null)
                    {
                        this.Exposure.MaxValue = exposureParamRange.Max;
                        this.Exposure.MinValue = exposureParamRange.Min;
                    }

                    ParameterRange samplingCycleParamRange;
                    if (this.Visitor.GetParamRange(DeviceParameterEnum.Camera3DSamplingCycle, out samplingCycleParamRange) == ParamResultEnum.Success && samplingCycleParamRange != null)
                    {
                        this.SamplingCycle.MinValue = samplingCycleParamRange.Min;
                        this.SamplingCycle.MaxValue = samplingCycleParamRange.Max;
                    }

                    // The values are raised again after the bounds may have changed.
                    this.SamplingCycle.RaiseValue();
                    this.Exposure.RaiseValue();
                }

                LMITriggerSource[] lmiTriggerSource;
                // The list of choices is rebuilt only when the device reports its supported
                // trigger modes; otherwise the list built in the constructor from the whole enum
                // stays.
                if (this.Visitor.GetParamValue<LMITriggerSource[]>((DeviceParameterEnum.Camera3DSupportTriggerModes), out lmiTriggerSource) == ParamResultEnum.Success
                       && lmiTriggerSource != null)
                {
                    // Detaching the handler while the items are rebuilt keeps any selection change
                    // raised during the rebuild from sending a trigger-source write to the device.
                    this.LmiTriggerSource.SelectItemChanged -= LmiTriggerSource_SelectItemChanged;

                    this.LmiTriggerSource.UpdateItems(lmiTriggerSource.OfType<Enum>());

                    this.LmiTriggerSource.SelectItemChanged += LmiTriggerSource_SelectItemChanged;
                }

                this.LoadBatchPoint();
                // The cached trigger source is selected only after the handler is attached again.
                this.LmiTriggerSource.SetSelectedItem(this._setting.LMITriggerSource);

                this.UpdateToolTips(this.Exposure);
                this.UpdateToolTips(this.SamplingCycle);
            }
        }

        private void LoadBatchPoint()
        {
            using (this.LockOnLoadingParam())
            {
                // The batch point is read only when the trigger source is Encoder or the enum's
                // zero value; for other sources the cached value and bounds stay unchanged.
                if (this._setting.LMITriggerSource == LMITriggerSource.Encoder || this._setting.LMITriggerSource == 0)
                {
                    this._setting.BatchPoint = this.GetParamValue<int>(DeviceParameterEnum.Camera3DBatchPoint);
                    this.BatchPoint.RaiseValue();

                    ParameterRange BatchPointParamRange;
                    if (this.Visitor.GetParamRange(DeviceParameterEnum.Camera3DBatchPoint, out BatchPointParamRange) == ParamResultEnum.Success && BatchPointParamRange != null)
                    {
                        // The range is reported as double and truncated to int, so a reported
                        // range of 1.9 to 100.7 gives bounds of 1 to 100.
                        this.BatchPoint.MinValue = (int)BatchPointParamRange.Min;
                        this.BatchPoint.MaxValue = (int)BatchPointParamRange.Max;
                    }

                    this.UpdateToolTips(this.BatchPoint);
                    this.BatchPoint.RaiseValue();
                }
            }
        }

        private void LmiTriggerSource_SelectItemChanged(object sender, EventArgs e)
        {
            var selectItem = this.LmiTriggerSource.SelectedItem;
            // With no selection there is nothing to write.
            if (selectItem == null)
                return;

            var sel = (LMITriggerSource)selectItem.Value;
            // The callback runs after SetParamValue and reads the trigger source back from the
            // device instead of trusting the requested value.
            this.SetParamValue(DeviceParameterEnum.CameraLmi3DTriggerSource, sel, x =>
            {
                // 设置成功
                this._setting.LMITriggerSource = this.GetParamValue<LMITriggerSource>(DeviceParameterEnum.CameraLmi3DTriggerSource);
                this.LoadBatchPoint();
                // Visibility of the sampling cycle and batch point depends on the new trigger
                // source.
                this.UpdateControlState();
            });
        }

        public override void UpdateControlState()
        {
            bool isIdle = this.Device.Status == DeviceStatus.Opened;

            this.LmiTriggerSource.IsEnabled = isIdle;
            this.Exposure.IsEnabled = isIdle;
            // The sampling cycle is visible only for Time, while the batch point is visible for
            // both Encoder and Time.
            this.SamplingCycle.IsVisible = this._setting.LMITriggerSource == LMITriggerSource.Time;
            this.BatchPoint.IsVisible = this._setting.LMITriggerSource == LMITriggerSource.Encoder || this._setting.LMITriggerSource == LMITriggerSource.Time;

            base.UpdateControlState();
        }

        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();
            // 重置默认缺省参数
            this.LmiTriggerSource.SetSelectedItem(this._setting.LMITriggerSource);
        }
    }
}
