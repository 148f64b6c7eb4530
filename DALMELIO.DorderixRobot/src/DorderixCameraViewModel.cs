using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.DorderixRobot
{
    //
    // Summary:
    //The view model of dorderixCamera.
    public class DorderixCameraViewModel : CameraViewModelBase
    {
        //
        // Summary:
        //The view model for dorderixRobot camera trigger source, wether is line0 or other line.
        public EnumSettableChoiceHeaderViewModel DorderixTriggerSource { get; }

        //
        // Summary:
        //Construct with device.
        //
        // Parameters:
        //deviceEntity:
        //The device with is the dorderixCamera
        public DorderixCameraViewModel(ICamera deviceEntity)
            : base(deviceEntity)
        {
            // The settings screen works with this Dorderix-specific enum choice instead of the generic
            // hardware trigger source.
            DorderixTriggerSource = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSource", typeof(DorderixCameraTriggerSourceEnum), SetTriggerSource, GetTriggerSource, null);
            // The generic trigger control is removed first so the group does not show two
            // trigger-source controls.
            HardTriggerGroup.Remove(HardTriggerSource);
            // Index 2 assumes the group still holds at least two items once the generic control is
            // removed.
            HardTriggerGroup.Items.Insert(2, DorderixTriggerSource);
        }

        //
        // Summary:
        //To set triggerSource to dorderixRobot camera.
        //
        // Parameters:
        //triggerSourceEnum:
        //The trigger source.
        protected override void SetTriggerSource(Enum triggerSourceEnum)
        {
            // This cast throws if a different enum type is passed. The choice view model is built
            // on DorderixCameraTriggerSourceEnum.
            DorderixCameraTriggerSourceEnum dorderixCameraTriggerSource = (DorderixCameraTriggerSourceEnum)(object)triggerSourceEnum;
            // The callback reads the value back from the device before storing it in the setting,
            // so the saved value matches what the camera holds.
            SetParamValue(DeviceParameterEnum.TriggerSource, dorderixCameraTriggerSource, delegate {
                (_setting as DorderixCameraSetting).DorderixTriggerSource = GetParamValue<DorderixCameraTriggerSourceEnum>(DeviceParameterEnum.TriggerSource);
            });
        }

        //
        // Summary:
        //Get the dorderixRobot camera trigger source.
        //
        // Returns:
        protected override Enum GetTriggerSource()
        {
            // The setting is assumed to be a DorderixCameraSetting. Any other type makes this throw a
            // null reference.
            return (_setting as DorderixCameraSetting).DorderixTriggerSource;
        }

        //
        // Summary:
        //Raise the value.
        protected override void RaiseAllValues()
        {
            base.RaiseAllValues();
            DorderixTriggerSource.RaiseValue();
        }

        //
        // Summary:
        //To update the visibility of the feature controls.
        protected override void UpdateCameraFeatureControlVisible()
        {
            base.UpdateCameraFeatureControlVisible();
            CameraFeatures features = base.Visitor.CameraFeatures;
            // The Dorderix control is shown only when the camera reports hardware trigger source
            // support.
            UpdateFetureControlVisible(DorderixTriggerSource, features.HardTriggerSource, null);
        }

        //
        // Summary:
        //To update the controlState by device is up or not.
        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // The control is editable only outside runtime and while the camera is connected.
            DorderixTriggerSource.IsEnabled = !base.IsRuntime && base.Visitor.IsConnected;
        }
    }
}
