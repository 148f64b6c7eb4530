/*
 * Exposes a camera's settings to the UI, adding brightness and resolution editors to the shared
 * general group and hiding controls this camera type does not use, such as crop, pixel format and
 * hard trigger. The two editors start hidden with no resolution choices. Once the device reports
 * Opened, the supported resolutions are loaded, the saved resolution is pushed to the camera, and
 * brightness limits and the current value are read from it. Edits go through SetParamValue, and
 * the value read back from the camera is then stored in the UVCCameraSetting, which the editors
 * read from.
 */
using System;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Device.Camera;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.UVC
{
    public class UVCCameraViewModel : CameraViewModelBase
    {
        #region Member
        private UVCCameraSetting _uvcSetting;
        #endregion

        #region Properties
        public IntTextBoxHeaderViewModel Brightness
        {
            get;
            set;
        }

        public StringSettableChoiceHeaderViewModel Resolution
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public UVCCameraViewModel(ICamera deviceEntity) :
            base(deviceEntity)
        {
            // The later handlers read and write _uvcSetting without a null check, so the device's
            // Setting is expected to be a UVCCameraSetting.
            _uvcSetting = deviceEntity.Setting as UVCCameraSetting;

            Brightness = new IntTextBoxHeaderViewModel("Camera.Brightness", OnSetBrightness, OnGetBrightness);

            // The choice list starts empty because supported resolutions are only known after the
            // device opens.
            Resolution = new StringSettableChoiceHeaderViewModel("Camera.Resolution", Array.Empty<string>(), OnSetResolution, OnGetResolution);

            // 添加到附加参数列表
            GeneralGroup.Add(Brightness);
            GeneralGroup.Add(Resolution);

            Brightness.IsVisible = false;
            Resolution.IsVisible = false;

            Exposure.Description = TranslateHelper.Translate("Camera.ExposureWithOutUS", true, false);
            Exposure.NumberOfDigits = 0;
            Brightness.NumberOfDigits = 0;

            CropX.IsVisible = false;
            CropY.IsVisible = false;
            CropWidth.IsVisible = false;
            CropHeight.IsVisible = false;
            HardTriggerGroup.IsEnabled = false;
            HardTriggerGroup.IsVisible = false;
            PixelFormat.IsVisible = false;
            PixelFormat.IsEnabled = false;

            ReConnectGroup.IsEnabled = true;
        }
        #endregion

        #region Private method
        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            // Other status changes leave both editors in their last state.
            if (Device.Status == DeviceStatus.Opened)
            {
                var supportedResolutions = Visitor.CameraFeatures.Resolution;
                // Items are updated before SelectedItem is set, so the saved value can be found
                // among them. A saved value that is empty or unsupported is still sent to the
                // camera but is not selected.
                Resolution.UpdateItems(supportedResolutions.Values);
                OnSetResolution(_uvcSetting.Resolution);
                if (!string.IsNullOrEmpty(_uvcSetting.Resolution) && supportedResolutions.Values.Contains(_uvcSetting.Resolution))
                {
                    Resolution.SelectedItem = _uvcSetting.Resolution;
                }

                Brightness.IsVisible = true;
                Resolution.IsVisible = true;

                ReConnectTimes.IsEnabled = true;
                ReConnectInterval.IsEnabled = true;

                // Brightness goes the other way from resolution: the camera's current value
                // replaces the saved one.
                _uvcSetting.Brightness = GetParamValue<int>(DeviceParameterEnum.Brightness);

                Brightness.MaxValue = (int)Visitor.CameraFeatures.Brightness.MaxValue;
                Brightness.MinValue = (int)Visitor.CameraFeatures.Brightness.MinValue;
                Brightness.Increasement = (int)Visitor.CameraFeatures.Brightness.Increment;
                UpdateToolTips(Brightness, true);
            }
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // Every editable control requires the ZALNOVIO service to be Idle.
            bool inoperable = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Idle;
            bool connected = Visitor.IsConnected;
            bool isGrabbing = Visitor.IsGrabbing;

            // The serial number can be changed only while disconnected. Resolution is also locked
            // while the camera is grabbing.
            SN.IsEnabled = !connected && inoperable;
            Exposure.IsEnabled = connected && inoperable && Visitor.CameraFeatures.Exposure.IsSupported;
            Gain.IsEnabled = connected && inoperable && Visitor.CameraFeatures.Gain.IsSupported;
            Gamma.IsEnabled = connected && inoperable && Visitor.CameraFeatures.Gamma.IsSupported;
            Brightness.IsEnabled = connected && inoperable && Visitor.CameraFeatures.Brightness.IsSupported;
            Resolution.IsEnabled = connected && inoperable && Visitor.CameraFeatures.Resolution.IsSupported && !isGrabbing;
            Transform.IsVisible = connected;
            Transform.IsEnabled = connected && inoperable && !isGrabbing;
        }

        private void OnSetBrightness(int brightness)
        {
            // The lambda given to SetParamValue stores the value read back from the camera rather
            // than the requested one, so the setting follows whatever the device kept.
            SetParamValue(DeviceParameterEnum.Brightness, brightness, x => _uvcSetting.Brightness = GetParamValue<int>(DeviceParameterEnum.Brightness));
        }

        private int OnGetBrightness()
        {
            return _uvcSetting.Brightness;
        }

        private void OnSetResolution(string resolution)
        {
            SetParamValue(DeviceParameterEnum.Resolution, resolution, x => _uvcSetting.Resolution = GetParamValue<string>(DeviceParameterEnum.Resolution));
        }

        private string OnGetResolution()
        {
            return _uvcSetting.Resolution;
        }
        #endregion
    }
}
