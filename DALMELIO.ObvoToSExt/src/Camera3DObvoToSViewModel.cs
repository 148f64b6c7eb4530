/*
 * Builds the settings panel for one camera. Each control gets a getter that reads the current
 * value from the setting and a setter that passes the new value, its device parameter and a lambda
 * that stores it into the setting to SetParamValue. While IsLoadingParam is true, every setter
 * returns without doing anything. Changing the serial-number selection writes SN and flags the
 * setting for a first connect. UpdateControlState enables the parameter controls and the serial
 * selector only while the device is closed.
 */
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Device;
using System;

namespace DALMELIO.ObvoToSExt
{
    /// <summary>
    /// Settings panel for one ObvoToS camera: each control reads and writes straight through to
    /// the camera's Camera3DObvoToSSetting.
    /// </summary>
    public class Camera3DObvoToSViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// Holds the device's own setting object, not a copy, so every write through it changes the
        /// setting that the device uses.
        /// </summary>
        private Camera3DObvoToSSetting _setting;

        public EnumSettableChoiceHeaderViewModel TriggerSource { get; }
        public EnumSettableChoiceHeaderViewModel ExposureMode { get; }
        public IntTextBoxHeaderViewModel ExposureNumber { get; }
        public FloatTextBoxHeaderViewModel ExposureIntensity2D { get; }
        public FloatTextBoxHeaderViewModel ExposureIntensity3D_1st { get; }
        public FloatTextBoxHeaderViewModel ExposureIntensity3D_2nd { get; }
        public FloatTextBoxHeaderViewModel ExposureIntensity3D_3rd { get; }
        public GroupHeaderControlViewModel ExposureGroup { get; }

        public Camera3DObvoToSViewModel(ICamera3D deviceEntity)
            : base(deviceEntity)
        {
            // If the device's Setting is not a Camera3DObvoToSSetting this is null, and every
            // getter and setter below will then throw on first use.
            _setting = deviceEntity.Setting as Camera3DObvoToSSetting;
            // The IP refresh control is reused to show and pick the serial number.
            IPRefresh.Description = "Camera3D.ObvoToS.SN";

            ExposureGroup = new GroupHeaderControlViewModel("Camera3D.ObvoToS.ExposureGroup");
            TriggerSource = new EnumSettableChoiceHeaderViewModel("Camera3D.ObvoToS.TriggerSource", typeof(ObvoToSTriggerSource), OnSetTriggerSource, OnGetTriggerSource);
            ExposureMode = new EnumSettableChoiceHeaderViewModel("Camera3D.ObvoToS.ExposureMode", typeof(MPExposureModeType), OnSetExposureMode, OnGetExposureMode);
            // The count is limited to 1 to 3, matching the three 3D intensity fields. The
            // intensity boxes below accept 0.1 to 100 in steps of 0.1 with one decimal.
            ExposureNumber = new IntTextBoxHeaderViewModel("Camera3D.ObvoToS.ExposureNumber", OnSetExposureNumber, OnGetExposureNumber) { MinValue = 1, MaxValue = 3, Increasement = 1 };
            ExposureIntensity2D = new FloatTextBoxHeaderViewModel("Camera3D.ObvoToS.ExposureIntensity2D", OnSetExposureIntensity2D, OnGetExposureIntensity2D) { NumberOfDigits = 1, MinValue = 0.1f, MaxValue = 100, Increasement = 0.1f };
            ExposureIntensity3D_1st = new FloatTextBoxHeaderViewModel("Camera3D.ObvoToS.ExposureIntensity3D1st", OnSetExposureIntensity3D_1st, OnGetExposureIntensity3D_1st) { NumberOfDigits = 1, MinValue = 0.1f, MaxValue = 100, Increasement = 0.1f };
            ExposureIntensity3D_2nd = new FloatTextBoxHeaderViewModel("Camera3D.ObvoToS.ExposureIntensity3D2nd", OnSetExposureIntensity3D_2nd, OnGetExposureIntensity3D_2nd) { NumberOfDigits = 1, MinValue = 0.1f, MaxValue = 100, Increasement = 0.1f };
            ExposureIntensity3D_3rd = new FloatTextBoxHeaderViewModel("Camera3D.ObvoToS.ExposureIntensity3D3rd", OnSetExposureIntensity3D_3rd, OnGetExposureIntensity3D_3rd) { NumberOfDigits = 1, MinValue = 0.1f, MaxValue = 100, Increasement = 0.1f };

            // The panel order is serial selector, trigger source, the exposure group (mode, count,
            // then the four intensities) and reconnect. The trigger source sits outside the
            // exposure group.
            Items.Add(IPRefresh);
            ExposureGroup.Add(ExposureMode);
            ExposureGroup.Add(ExposureNumber);
            ExposureGroup.Add(ExposureIntensity2D);
            ExposureGroup.Add(ExposureIntensity3D_1st);
            ExposureGroup.Add(ExposureIntensity3D_2nd);
            ExposureGroup.Add(ExposureIntensity3D_3rd);
            Items.Add(TriggerSource);
            Items.Add(ExposureGroup);
            Items.Add(ReConnectGroup);
        }

        private float OnGetExposureIntensity3D_3rd()
        {
            return _setting.ExposureIntensity3D_3rd;
        }

        private void OnSetExposureIntensity3D_3rd(float value)
        {
            // While parameters are being loaded into the controls, changes are ignored, and
            // neither the device nor the setting is touched.
            if (IsLoadingParam)
                return;

            // Same pattern as every setter here: the device parameter, the new value and a lambda
            // that stores the value into the setting.
            SetParamValue(DeviceParameterEnum.Camera3DExposure3D3, value, x => _setting.ExposureIntensity3D_3rd = x);
        }

        private float OnGetExposureIntensity3D_1st()
        {
            return _setting.ExposureIntensity3D_1st;
        }

        private void OnSetExposureIntensity3D_1st(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue(DeviceParameterEnum.Camera3DExposure3D1, value, x => _setting.ExposureIntensity3D_1st = x);
        }

        private float OnGetExposureIntensity3D_2nd()
        {
            return _setting.ExposureIntensity3D_2nd;
        }

        private void OnSetExposureIntensity3D_2nd(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue(DeviceParameterEnum.Camera3DExposure3D2, value, x => _setting.ExposureIntensity3D_2nd = x);
        }

        private float OnGetExposureIntensity2D()
        {
            return _setting.ExposureIntensity2D;
        }

        private void OnSetExposureIntensity2D(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue(DeviceParameterEnum.Camera3DExposure2D, value, x => _setting.ExposureIntensity2D = x);
        }

        // Exposure Number
        private void OnSetExposureNumber(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue(DeviceParameterEnum.Camera3DExposureNumber, value, x => _setting.ExposureNumber = x);
        }

        private int OnGetExposureNumber()
        {
            return _setting.ExposureNumber;
        }

        private void OnSetExposureMode(Enum value)
        {
            if (IsLoadingParam)
                return;

            // The choice control was built on typeof(MPExposureModeType), so the boxed value casts
            // back to that type.
            var newValue = (MPExposureModeType)value;
            SetParamValue(DeviceParameterEnum.Camera3DObvoToExposureMode, newValue, x => _setting.ExposureMode = x);
        }

        private Enum OnGetExposureMode()
        {
            // The enum is returned boxed as Enum for the choice control.
            return _setting.ExposureMode;
        }

        private Enum OnGetTriggerSource()
        {
            return _setting.MPTriggerSource;
        }

        private void OnSetTriggerSource(Enum value)
        {
            if (IsLoadingParam)
                return;

            // The choice control was built on typeof(ObvoToSTriggerSource), so the cast
            // matches the values it offers.
            var newValue = (ObvoToSTriggerSource)value;
            SetParamValue(DeviceParameterEnum.Camera3DObvoToTriggerSource, newValue, (x) => _setting.MPTriggerSource = x);
        }

        protected override string GetCurrentIp()
        {
            return _setting.SN;
        }

        protected override void OnIPSelectItemChanged()
        {
            string newSN = IPChoice.SelectedItem;
            // IsFirstConnect is set only when the selection differs from the stored serial. For
            // example, with SN "A", picking "B" sets the flag and stores "B", while picking "A"
            // again leaves the flag as it was.
            if (_setting.SN != newSN)
            {
                if ((!_setting.IsFirstConnect))
                    _setting.IsFirstConnect = true;
            }

            // Written in every case, including when the selection is null; serialization then
            // stores it as an empty string.
            _setting.SN = newSN;
        }

        /// <summary>
        /// Camera parameters and the serial selector are editable only while unconnected; the
        /// base class then updates the shared controls.
        /// </summary>
        public override void UpdateControlState()
        {
            // Only the Closed status counts as unconnected; any other status disables the controls
            // below.
            bool isUnconn = Device.Status == DeviceStatus.Closed;
            IP.IsEnabled = isUnconn;
            bool isRun = IsRuntime;
            TriggerSource.IsEnabled = isUnconn;
            ExposureMode.IsEnabled = isUnconn;
            ExposureNumber.IsEnabled = isUnconn;
            ExposureIntensity2D.IsEnabled = isUnconn;
            ExposureIntensity3D_1st.IsEnabled = isUnconn;
            ExposureIntensity3D_2nd.IsEnabled = isUnconn;
            ExposureIntensity3D_3rd.IsEnabled = isUnconn;

            base.UpdateControlState();
        }
    }
}
