/*
 * Camera settings panel for this device. It adds a preamp-gain choice and replaces the base
 * hard-trigger-source control with one that lists DorderixCameraPCIeTriggerSourceEnum. Each
 * control has a setter and a getter. A setter sends the value to the device through SetParamValue,
 * and its callback stores the value read back from the device in the DorderixCameraPCIeSetting. A
 * getter reads that setting. Refresh, visibility and enabled state are extended to cover the two
 * controls.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;
using System;
using System.Collections.Generic;

namespace DALMELIO.DorderixRobotPCIe
{
    public class DorderixCameraPCIeViewModel : CameraViewModelBase
    {

        public EnumSettableChoiceHeaderViewModel PreampGain { get; }

        public EnumSettableChoiceHeaderViewModel DorderixCameraPCIeTriggerSource { get; }
        
       
        public DorderixCameraPCIeViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            PreampGain = new EnumSettableChoiceHeaderViewModel("Camera.PreampGain",
                 typeof(DorderixCameraPCIePreampGainEnum),
                SetPreampGain,
                GetPreampGain
                );
            // Position 5 here, and position 2 below, count among the items the base class has
            // already put in the group.
            GeneralGroup.Items.Insert(5, PreampGain);

            DorderixCameraPCIeTriggerSource = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSource",
                typeof(DorderixCameraPCIeTriggerSourceEnum),
                SetTriggerSource,
                GetTriggerSource);
            // The base source control is removed before the device-specific one is inserted, so
            // only one source choice shows.
            HardTriggerGroup.Remove(HardTriggerSource);
            HardTriggerGroup.Items.Insert(2, DorderixCameraPCIeTriggerSource);

        }
        protected void SetPreampGain(Enum gain)
        {
            // The control was built with typeof(DorderixCameraPCIePreampGainEnum), so it passes
            // this type. Any other enum would throw InvalidCastException here.
            DorderixCameraPCIePreampGainEnum dorderixGain = (DorderixCameraPCIePreampGainEnum)gain;
            // The setting stores the value read back with GetParamValue, not the requested one.
            // The callback argument x is not used.
            SetParamValue(DeviceParameterEnum.PreampGain, dorderixGain, (x) =>
            {  
                ((DorderixCameraPCIeSetting)_setting).DorderixCameraPCIePreampGain = GetParamValue<DorderixCameraPCIePreampGainEnum>(DeviceParameterEnum.PreampGain);
            });

        }
        protected Enum GetPreampGain()
        {
            // Assumes _setting is a DorderixCameraPCIeSetting; any other type throws
            // InvalidCastException.
            return ((DorderixCameraPCIeSetting)_setting).DorderixCameraPCIePreampGain;
        }

        protected override void SetTriggerSource(Enum triggerSourceEnum)
        {
            DorderixCameraPCIeTriggerSourceEnum dorderixTriggerSource = (DorderixCameraPCIeTriggerSourceEnum)triggerSourceEnum;

            SetParamValue(DeviceParameterEnum.TriggerSource, dorderixTriggerSource, (x) =>
            {
                ((DorderixCameraPCIeSetting)_setting).DorderixCameraPCIeTriggerSource = GetParamValue<DorderixCameraPCIeTriggerSourceEnum>(DeviceParameterEnum.TriggerSource);
            });
        }

        protected override Enum GetTriggerSource()
        {
            return ((DorderixCameraPCIeSetting)_setting).DorderixCameraPCIeTriggerSource;
        }

        protected override void RaiseAllValues()
        {
            base.RaiseAllValues();
            PreampGain.RaiseValue();
            DorderixCameraPCIeTriggerSource.RaiseValue();
        }

        protected override void UpdateCameraFeatureControlVisible()
        {
            base.UpdateCameraFeatureControlVisible();
            var type = Visitor.CameraFeatures;          

            UpdateFetureControlVisible(PreampGain, type.PreampGain);
            // The device-specific source control follows the same HardTriggerSource feature flag
            // as the base control it replaced.
            UpdateFetureControlVisible(DorderixCameraPCIeTriggerSource, type.HardTriggerSource);

        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();

            // Both controls can be edited only when not in runtime and the camera is connected.
            PreampGain.IsEnabled = !IsRuntime && Visitor.IsConnected;
            DorderixCameraPCIeTriggerSource.IsEnabled = !IsRuntime && Visitor.IsConnected;
        }
    }
}
