/*
 * Binds a 3D camera's settings object to editable header controls. Getters read the setting.
 * Setters call SetParamValue with a device parameter and a callback that stores the result in the
 * setting. Whenever the device becomes Opened, or the program number is changed, every setting is
 * reloaded from the device and pushed back to the controls.
 */
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN;

namespace DALMELIO.Presentation.ViewModels.Device.Camera3D
{
    public class Camera3DSsznViewModel : Camera3DViewModelBase
    {
        private SsznSetting _setting;

        public EnumSettableChoiceHeaderViewModel IOTriggerMode { get; }
        public IntTextBoxHeaderViewModel ProgramNo { get; }
        public EnumSettableChoiceHeaderViewModel Exposure { get; }
        public EnumSettableChoiceHeaderViewModel ImageType { get; }
        public DoubleTextBoxHeaderViewModel MaxHeight { get; }
        public DoubleTextBoxHeaderViewModel MinHeight { get; }

        public Camera3DSsznViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _setting = deviceEntity.Setting as SsznSetting;
            IOTriggerMode = new EnumSettableChoiceHeaderViewModel("Camera3D.IOTriggerMode", typeof(SsznTriggerModeEnum), OnSetIOTriggerMode, OnGetIOTriggerMode, null);
            Exposure = new EnumSettableChoiceHeaderViewModel("Camera3D.Exposure", typeof(SsznExposureEnum), OnSetExposure, OnGetExposure, null);

            // The program number is limited to 1..64, the batch point to 50..15000, and the
            // sampling cycle to whole numbers in 10..67000.
            ProgramNo = new IntTextBoxHeaderViewModel("Camera3D.ProgramNo", OnSetProfileNo, OnGetProfileNo)
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 1,
                MaxValue = 64
            };

            ImageType = new EnumSettableChoiceHeaderViewModel("Camera3D.ImageType", typeof(SsznImageTypeEnum), OnSetImageType, OnGetImageType, null);
            MaxHeight = new DoubleTextBoxHeaderViewModel("Camera3D.WonsorSL.MaxHeight", OnSetMaxHeight, OnGetMaxHeight) { NumberOfDigits = 2, Increasement = 1 };
            MinHeight = new DoubleTextBoxHeaderViewModel("Camera3D.WonsorSL.MinHeight", OnSetMinHeight, OnGetMinHeight) { NumberOfDigits = 2, Increasement = 1 };

            BatchPoint.MinValue = 50;
            BatchPoint.MaxValue = 15000;

            SamplingCycle.MinValue = 10;
            SamplingCycle.MaxValue = 67000;
            SamplingCycle.NumberOfDigits = 0;

            UpdateToolTips(BatchPoint, true);
            UpdateToolTips(ProgramNo, true);
            UpdateToolTips(SamplingCycle, true);
            
            Items.Add(IPRefresh);
            Items.Add(Exposure);
            Items.Add(BatchPoint);
            Items.Add(SamplingCycle);
            Items.Add(IOTriggerMode);
            Items.Add(ProgramNo);
            Items.Add(ImageType);
            Items.Add(MaxHeight);
            Items.Add(MinHeight);
            Items.Add(ReConnectGroup);

            // The reconnect group is listed but disabled, and shows a translated description
            // instead.
            ReConnectGroup.IsEnabled = false;
            ReConnectGroup.Description = TranslateHelper.Translate("Camera.ReConnectGroupNotSupport");

        }

        private int OnGetProfileNo()
        {
            return _setting.ProgramNo;
        }

        private void OnSetProfileNo(int no)
        {
            // Stores the number read back from the parameter, then reloads all settings with force
            // and resyncs the controls.
            this.SetParamValue(DeviceParameterEnum.Camera3DProgramNo, no, x =>
                {
                    _setting.ProgramNo = this.GetParamValue<int>(DeviceParameterEnum.Camera3DProgramNo);
                    LoadParamFromDevice(true);
                });
        }

        private Enum OnGetExposure()
        {
            return _setting.SsznExposure;
        }

        private void OnSetExposure(Enum enumValue)
        {
            // Stores the callback argument cast to the exposure enum, whereas the trigger-mode
            // setter below casts the captured enumValue.
            this.SetParamValue(DeviceParameterEnum.CameraSszn3DExposure, enumValue, x =>
                {
                    _setting.SsznExposure = (SsznExposureEnum)x;
                });
        }

        private Enum OnGetIOTriggerMode()
        {
            return _setting.SsznTriggerMode;
        }

        private void OnSetIOTriggerMode(Enum enumValue)
        {
            this.SetParamValue(DeviceParameterEnum.CameraSszn3DTriggerMode, enumValue, x =>
            {
                _setting.SsznTriggerMode = (SsznTriggerModeEnum)enumValue;
            });
        }

        private Enum OnGetImageType()
        {
            return _setting.SsznImageType;
        }

        private void OnSetImageType(Enum enumValue)
        {
            this.SetParamValue(DeviceParameterEnum.Camera3DImageType, enumValue, x =>
            {
                _setting.SsznImageType = (SsznImageTypeEnum)x;
            });
        }

        private double OnGetMaxHeight()
        {
            return _setting.MaxHeight;
        }

        private void OnSetMaxHeight(double maxHeight)
        {
            // Stores the value read back from the parameter, not the value that was typed. The
            // minimum-height setter does the same.
            this.SetParamValue(DeviceParameterEnum.Camera3DMaxHeight, maxHeight, x =>
            {
                _setting.MaxHeight = this.GetParamValue<double>(DeviceParameterEnum.Camera3DMaxHeight);
            });
        }

        private double OnGetMinHeight()
        {
            return _setting.MinHeight;
        }

        private void OnSetMinHeight(double minHeight)
        {
            this.SetParamValue(DeviceParameterEnum.Camera3DMinHeight, minHeight, x =>
            {
                _setting.MinHeight = this.GetParamValue<double>(DeviceParameterEnum.Camera3DMinHeight);
            });
        }

        public override void UpdateControlState()
        {
            // Trigger mode, program number, exposure, image type and the height limits are
            // editable only while the device is Opened. Batch point and sampling cycle are not set
            // here.
            var isIdle = this.Device.Status == DeviceStatus.Opened;

            bool runtime = this.IsRuntime;

            IOTriggerMode.IsEnabled = isIdle;
            ProgramNo.IsEnabled = isIdle;
            Exposure.IsEnabled = isIdle;
            
            ImageType.IsEnabled = isIdle;
            MaxHeight.IsEnabled = isIdle;
            MinHeight.IsEnabled = isIdle;

            base.UpdateControlState();
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();

            if (this.Device.Status == DeviceStatus.Opened)
            {
                LoadParamFromDevice(true);
            }
        }

        /// <summary>
        /// Refreshes the settings only when the program-number read succeeds and the number differs
        /// or force is true. Example: stored 5, device 5 and force false keep the stored values.
        /// The controls are resynced either way, and each call here passes true. Unlike the other
        /// camera view model, the sampling cycle is stored as a double without an int cast.
        /// </summary>
        private void LoadParamFromDevice(bool force)
        {
            int programNo;
            if (Visitor.GetParamValue(DeviceParameterEnum.Camera3DProgramNo, out programNo) == ParamResultEnum.Success
                && (programNo != _setting.ProgramNo || force))
            {
                _setting.ProgramNo = programNo;
                _setting.SsznTriggerMode = this.GetParamValue<SsznTriggerModeEnum>(DeviceParameterEnum.CameraSszn3DTriggerMode);
                _setting.BatchPoint = this.GetParamValue<int>(DeviceParameterEnum.Camera3DBatchPoint);
                _setting.SamplingCycle = this.GetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle);
                _setting.SsznExposure = this.GetParamValue<SsznExposureEnum>(DeviceParameterEnum.CameraSszn3DExposure);
                _setting.SsznImageType = this.GetParamValue<SsznImageTypeEnum>(DeviceParameterEnum.Camera3DImageType);
            }
            ProgramNo.RaiseValue();
            BatchPoint.RaiseValue();
            SamplingCycle.RaiseValue();
            IOTriggerMode.SetSelectedItem(_setting.SsznTriggerMode);
            Exposure.SetSelectedItem(_setting.SsznExposure);
            ImageType.SetSelectedItem(_setting.SsznImageType);
        }

        /// <summary>
        /// After the base reset, the three enum choice controls are reselected from the setting,
        /// and the number boxes are not raised here.
        /// </summary>
        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();
            IOTriggerMode.SetSelectedItem(_setting.SsznTriggerMode);
            Exposure.SetSelectedItem(_setting.SsznExposure);
            ImageType.SetSelectedItem(_setting.SsznImageType);
        }

    }
}
