/*
 * Presents the RVC camera's parameters as editable header controls and keeps them in step with the
 * device. Each control gets a getter and setter callback. The gain and exposure getters read live
 * from the device through GetParamValue, while the enum getters return values cached in _setting.
 * Setters do nothing while parameters are loading; otherwise they write through SetParamValue and
 * copy the accepted value into _setting. LoadDeviceParam reloads everything whenever the device
 * status changes and the device is open. UpdateControlState decides which controls can be edited,
 * and the selected exposure count gates the second and third exposure and gain controls.
 */
using RVC_CSharp;
using System;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.RVC
{
    public class Camera3DRVCViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// The device's setting cast to the RVC type. The enum getters read from it, and every
        /// setter callback writes into it.
        /// </summary>
        private RVC3DSetting _setting;

        public Camera3DRVCViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _setting = deviceEntity.Setting as RVC3DSetting;
            // Each choice control lists the values of its enum type and goes through the set and
            // get callbacks below rather than binding to _setting directly.
            CaptureMode = new EnumSettableChoiceHeaderViewModel(
               description: "Camera3D.RVC.CaptureMode",
               enumType: typeof(RVC3DCaptureMode),
               setAction: OnSetCaptureMode,
               getAction: OnGetCaptureMode);
            LaserColor = new EnumSettableChoiceHeaderViewModel(
                description: "Camera3D.RVC.LaserColor",
                enumType: typeof(RVC3DLaserColor),
                setAction: OnSetLaserColor,
                getAction: OnGetLaserColor);
            ExposureNumber = new EnumSettableChoiceHeaderViewModel(
                description: "Camera3D.RVC.ExposureNumber",
                enumType: typeof(RVC3DExposureNumber),
                setAction: OnSetExposureNumber,
                getAction: OnGetExposureNumber);
            // All three exposure boxes share the range 3 to 100 in whole steps.
            Exposure3D_1st = new IntTextBoxHeaderViewModel(
              description: "Camera3D.RVC.Exposure3D_1st",

              setAction: OnSetExposure3D_1st,
              getAction: OnGetExposure3D_1st)
            {
                MinValue = 3,
                MaxValue = 100,
                Increasement = 1,
            };
            Exposure3D_2nd = new IntTextBoxHeaderViewModel(
               description: "Camera3D.RVC.Exposure3D_2nd",
               setAction: OnSetExposure3D_2nd,
               getAction: OnGetExposure3D_2nd)
            {
                MinValue = 3,
                MaxValue = 100,
                Increasement = 1,
            };
            Exposure3D_3rd = new IntTextBoxHeaderViewModel(
               description: "Camera3D.RVC.Exposure3D_3rd",
               setAction: OnSetExposure3D_3rd,
               getAction: OnGetExposure3D_3rd)
            {
                MinValue = 3,
                MaxValue = 100,
                Increasement = 1,
            };
            // All three gain boxes share the range 0 to 16.981 in steps of 0.001, shown to three
            // decimals.
            Gain3D_1st = new FloatTextBoxHeaderViewModel(
              description: "Camera3D.RVC.Gain3D_1st",
              setAction: OnSetGain3D_1st,
              getAction: OnGetGain3D_1st)
            {
                MinValue = 0.0f,
                MaxValue = 16.981f,
                Increasement = 0.001f,
                NumberOfDigits = 3
            };
            Gain3D_2nd = new FloatTextBoxHeaderViewModel(
             description: "Camera3D.RVC.Gain3D_2nd",
             setAction: OnSetGain3D_2nd,
             getAction: OnGetGain3D_2nd)
            {
                MinValue = 0.0f,
                MaxValue = 16.981f,
                Increasement = 0.001f,
                NumberOfDigits = 3
            };
            Gain3D_3rd = new FloatTextBoxHeaderViewModel(
            description: "Camera3D.RVC.Gain3D_3rd",
            setAction: OnSetGain3D_3rd,
            getAction: OnGetGain3D_3rd)
            {
                MinValue = 0.0f,
                MaxValue = 16.981f,
                Increasement = 0.001f,
                NumberOfDigits = 3
            };
            NotesVM = new HeaderTipsViewModel()
            {
                Description = "Camera.RVCNotes",
                IsEnabled = true,
                IsVisible = true,
            };
            // The tooltip reuses the notes description key, so hovering shows the same text as the
            // header.
            NotesVM.ToolTip.IsEnabled = true;
            NotesVM.ToolTip.Description = "Camera.RVCNotes";
            // Items is filled in this order. IPRefresh and ReConnectGroup come from the base
            // class, so the connection controls bracket the RVC-specific ones.
            Items.Add(IPRefresh);
            Items.Add(CaptureMode);
            Items.Add(LaserColor);
            Items.Add(ExposureNumber);
            Items.Add(Exposure3D_1st);
            Items.Add(Exposure3D_2nd);
            Items.Add(Exposure3D_3rd);
            Items.Add(Gain3D_1st);
            Items.Add(Gain3D_2nd);
            Items.Add(Gain3D_3rd);
            Items.Add(ReConnectGroup);
            Items.Add(NotesVM);
        }

        public EnumSettableChoiceHeaderViewModel CaptureMode { get; set; }
        public EnumSettableChoiceHeaderViewModel LaserColor { get; set; }
        public GroupHeaderControlViewModel ExposureGroup3D { get; set; }
        public EnumSettableChoiceHeaderViewModel ExposureNumber { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_1st { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_2nd { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_3rd { get; set; }
        public FloatTextBoxHeaderViewModel Gain3D_1st { get; set; }
        public FloatTextBoxHeaderViewModel Gain3D_2nd { get; set; }
        public FloatTextBoxHeaderViewModel Gain3D_3rd { get; set; }
        public HeaderTipsViewModel NotesVM { get; set; }
        /// <summary>
        /// Reads the current value straight from the device, not from _setting, so the box shows
        /// what the camera reports.
        /// </summary>
        private float OnGetGain3D_3rd()
        {
            return GetParamValue<float>(DeviceParameterEnum.Camera3DGain3D3);
        }
        private void OnSetGain3D_3rd(float value)
        {
            // While parameters are loading, values pushed into the controls by LoadDeviceParam
            // must not be written back to the device, so the setter returns early.
            if (IsLoadingParam)
            {
                return;
            }
            // SetParamValue takes the parameter id, the new value and a callback that mirrors the
            // value into _setting.
            SetParamValue(DeviceParameterEnum.Camera3DGain3D3, value, x => _setting.Gain3D_3rd = x);
        }
        private float OnGetGain3D_2nd()
        {
            // The second gain uses the id Camera3DGain3D3D2, and the first uses Camera3DGain3D3D1.
            // The third uses Camera3DGain3D3.
            return GetParamValue<float>(DeviceParameterEnum.Camera3DGain3D3D2);
        }
        private void OnSetGain3D_2nd(float value)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DGain3D3D2, value, x => _setting.Gain3D_2nd = x);
        }
        private float OnGetGain3D_1st()
        {
            return GetParamValue<float>(DeviceParameterEnum.Camera3DGain3D3D1);
        }
        private void OnSetGain3D_1st(float value)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DGain3D3D1, value, x => _setting.Gain3D_1st = x);
        }

        /// <summary>
        /// Returns the cached value, which is only as fresh as the last UpdataCaptureMode call.
        /// </summary>
        private Enum OnGetCaptureMode()
        {
            return _setting.CaptureMode;
        }
        private void OnSetCaptureMode(Enum @enum)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DCaptureMode, (RVC_CSharp.CaptureMode)@enum, x => _setting.CaptureMode = x);
        }

        private Enum OnGetLaserColor()
        {
            return _setting.LaserColor;
        }
        private void OnSetLaserColor(Enum @enum)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DLaserColor, (ProjectorColor)@enum, x => _setting.LaserColor = x);
        }

        private Enum OnGetExposureNumber()
        {
            return _setting.ExposureNumber;
        }
        private void OnSetExposureNumber(Enum @enum)
        {
            if (IsLoadingParam)
            {
                return;
            }
            // The mirror callback ignores its argument and reads the exposure count back from the
            // device. UpdataExposureNumber then re-syncs the selection and turns the second and
            // third controls on or off to match the new count.
            SetParamValue(DeviceParameterEnum.Camera3DExposureNumber, (RVC3DExposureNumber)@enum, x => _setting.ExposureNumber = GetParamValue<RVC3DExposureNumber>(DeviceParameterEnum.Camera3DExposureNumber));
            UpdataExposureNumber();
        }
        private int OnGetExposure3D_1st()
        {
            return GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D1);
        }
        private void OnSetExposure3D_1st(int value)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DExposure3D1, value, x => _setting.Exposure3D_1st = x);
        }
        private int OnGetExposure3D_2nd()
        {
            return GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D2);
        }
        private void OnSetExposure3D_2nd(int value)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DExposure3D2, value, x => _setting.Exposure3D_2nd = x);
        }
        private int OnGetExposure3D_3rd()
        {
            return GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D3);
        }
        private void OnSetExposure3D_3rd(int value)
        {
            if (IsLoadingParam)
            {
                return;
            }
            SetParamValue(DeviceParameterEnum.Camera3DExposure3D3, value, x => _setting.Exposure3D_3rd = x);
        }
        /// <summary>
        /// Any status change, including a disconnect, triggers a reload. LoadDeviceParam itself
        /// does nothing unless the status is Opened.
        /// </summary>
        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }
        public void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {
                // LockOnLoadingParam sets the loading state for the whole block, so the setters
                // above skip any device writes while the controls are refreshed.
                using (LockOnLoadingParam())
                {
                    UpdataCaptureMode();
                    CaptureMode.RaiseValue();
                    UpdateLaserColor();
                    LaserColor.RaiseValue();
                    // The exposure count is loaded before the exposure and gain boxes so that
                    // their enabled state is already decided when they refresh.
                    UpdataExposureNumber();
                    ExposureNumber.RaiseValue();
                    Exposure3D_1st.RaiseValue();
                    UpdateToolTips(Exposure3D_1st, true);
                    Exposure3D_2nd.RaiseValue();
                    UpdateToolTips(Exposure3D_2nd, true);
                    Exposure3D_3rd.RaiseValue();
                    UpdateToolTips(Exposure3D_3rd, true);
                    Gain3D_1st.RaiseValue();
                    UpdateToolTips(Gain3D_1st, true);
                    Gain3D_2nd.RaiseValue();
                    UpdateToolTips(Gain3D_2nd, true);
                    Gain3D_3rd.RaiseValue();
                    UpdateToolTips(Gain3D_3rd, true);
                }
            }
        }
        public override void UpdateControlState()
        {
            base.UpdateControlState();
            // The enabled state is recomputed from scratch on every call. This overrides the
            // enabled flags UpdataExposureNumber sets, which ignore connection and runtime.
            bool IsConnected = Device.Status == DeviceStatus.Opened;
            // The IP can only be edited while disconnected and not running, because it is needed
            // to open the device.
            IP.IsEnabled = !IsConnected && !IsRuntime;
            CaptureMode.IsEnabled = IsConnected && !IsRuntime;
            LaserColor.IsEnabled = IsConnected && !IsRuntime;
            ExposureNumber.IsEnabled = IsConnected && !IsRuntime;
            Exposure3D_1st.IsEnabled = IsConnected && !IsRuntime;
            Gain3D_1st.IsEnabled = IsConnected && !IsRuntime;
            // Gating by exposure count: with index 0 only the first exposure and gain are enabled,
            // index 1 adds the second pair, and index 2 enables all three pairs.
            Exposure3D_2nd.IsEnabled = IsConnected && !IsRuntime && ExposureNumber.SelectedIndex > 0; ;
            Gain3D_2nd.IsEnabled = IsConnected && !IsRuntime && ExposureNumber.SelectedIndex > 0;
            Exposure3D_3rd.IsEnabled = IsConnected && !IsRuntime && ExposureNumber.SelectedIndex > 1;
            Gain3D_3rd.IsEnabled = IsConnected && !IsRuntime && ExposureNumber.SelectedIndex > 1;
            // The reconnect settings depend only on runtime, so they can be changed while
            // disconnected or connected.
            ReConnectTimes.IsEnabled = !IsRuntime;
            ReConnectInterval.IsEnabled = !IsRuntime;
        }
        /// <summary>
        /// Refreshes _setting from the device and maps the mode to a list position: LaserLeft is 0,
        /// LaserBack is 1 and LaserRight is 2. Any other mode leaves the selection unchanged.
        /// </summary>
        private void UpdataCaptureMode()
        {
            _setting.CaptureMode = GetParamValue<RVC_CSharp.CaptureMode>(DeviceParameterEnum.Camera3DCaptureMode);
            switch (_setting.CaptureMode)
            {
                case RVC_CSharp.CaptureMode.LaserLeft:
                    CaptureMode.SelectedIndex = 0;
                    break;

                case RVC_CSharp.CaptureMode.LaserBack:
                    CaptureMode.SelectedIndex = 1;
                    break;

                case RVC_CSharp.CaptureMode.LaserRight:
                    CaptureMode.SelectedIndex = 2;
                    break;
            }
        }
        /// <summary>
        /// Maps Blue to 0, Green to 1, Red to 2 and White to 3. A color outside these four leaves
        /// the selection unchanged.
        /// </summary>
        private void UpdateLaserColor()
        {
            _setting.LaserColor = GetParamValue<ProjectorColor>(DeviceParameterEnum.Camera3DLaserColor);
            switch (_setting.LaserColor)
            {
                case ProjectorColor.Blue:
                    LaserColor.SelectedIndex = 0;
                    break;

                case ProjectorColor.Green:
                    LaserColor.SelectedIndex = 1;
                    break;

                case ProjectorColor.Red:
                    LaserColor.SelectedIndex = 2;
                    break;

                case ProjectorColor.White:
                    LaserColor.SelectedIndex = 3;
                    break;
            }
        }
        /// <summary>
        /// The enum's integer value is used directly as the list index, so the enum values must run
        /// 0, 1, 2 in list order. For example, a value of 1 gives index 1, which enables the second
        /// pair and disables the third.
        /// </summary>
        private void UpdataExposureNumber()
        {
            _setting.ExposureNumber = GetParamValue<RVC3DExposureNumber>(DeviceParameterEnum.Camera3DExposureNumber);
            ExposureNumber.SelectedIndex = (int)_setting.ExposureNumber;

            Exposure3D_2nd.IsEnabled = ExposureNumber.SelectedIndex > 0;
            Gain3D_2nd.IsEnabled = ExposureNumber.SelectedIndex > 0;
            Exposure3D_3rd.IsEnabled = ExposureNumber.SelectedIndex > 1;
            Gain3D_3rd.IsEnabled = ExposureNumber.SelectedIndex > 1;
            // Only enabled pairs are refreshed. A disabled pair keeps whatever value it last
            // showed until the exposure count rises again.
            if (Exposure3D_2nd.IsEnabled)
            {
                OnGetExposure3D_2nd();
                // RaiseValue refreshes the box through its getter, which reads the current device
                // value.
                Exposure3D_2nd.RaiseValue();
                OnGetGain3D_2nd();
                Gain3D_2nd.RaiseValue();
            }
            if (Exposure3D_3rd.IsEnabled)
            {
                OnGetExposure3D_3rd();
                Exposure3D_3rd.RaiseValue();
                OnGetGain3D_3rd();
                Gain3D_3rd.RaiseValue();
            }
        }
    }
}
