/*
 * Binds one 3D camera's settings object to editable header controls and keeps them in step with
 * the device. Each control reads the setting through a getter and writes through a setter. The
 * setter calls SetParamValue with a device parameter and a callback that stores the result in the
 * setting. When the device reaches Opened, the exposure and sampling-cycle choice lists are
 * refreshed from the device and every setting is reloaded, and changing the program number or
 * sampling cycle also triggers a reload. Reloads run inside LockOnLoadingParam, and the selection
 * handlers return early while IsLoadingParam is set.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

namespace DALMELIO.Presentation.ViewModels.Device.Camera3D
{
    public class Camera3DKeyenceViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// The entity's setting cast to this device's type; every getter and setter callback reads
        /// or writes it directly.
        /// </summary>
        private Keyence3DSetting _setting;

        public EnumSettableChoiceHeaderViewModel IOTriggerMode { get; }
        public IntTextBoxHeaderViewModel ProgramNo { get; }
        public StringChoiceHeaderViewModel Exposure { get; }
        public StringChoiceHeaderViewModel SampleCycle { get; }
        public IntTextBoxHeaderViewModel Port { get; }
        public IntTextBoxHeaderViewModel HighSpeedPort { get; }
        public IntTextBoxHeaderViewModel DeviceId { get; }

        public Camera3DKeyenceViewModel(ICamera3D deviceEntity) : base(deviceEntity)
        {
            _setting = deviceEntity.Setting as Keyence3DSetting;
            IOTriggerMode = new EnumSettableChoiceHeaderViewModel("Camera3D.IOTriggerMode", typeof(KeyenceTriggerModeEnum), OnSetIOTriggerMode, OnGetIOTriggerMode, null);
            Exposure = new StringChoiceHeaderViewModel("Camera3D.Keyence.Exposure");
            SampleCycle = new StringChoiceHeaderViewModel("Camera3D.SamplingCycle");
            ProgramNo = new IntTextBoxHeaderViewModel("Camera3D.ProgramNo", OnSetProgramNo, OnGetProgramNo)
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = Keyence3DParams.ProgramNo_Min,
                MaxValue = Keyence3DParams.ProgramNo_Max
            };
            // The ports are limited to 0..65535, the full TCP/UDP port range, and DeviceId to
            // 0..5.
            Port = new IntTextBoxHeaderViewModel("Camera3D.Keyence.Port", OnSetPort, OnGetPort) { MinValue = 0, MaxValue = 65535 };
            HighSpeedPort = new IntTextBoxHeaderViewModel("Camera3D.Keyence.HighSpeedPort", OnSetHighSpeedPort, OnGetHighSpeedPort) { MinValue = 0, MaxValue = 65535 };
            DeviceId = new IntTextBoxHeaderViewModel("Camera3D.Keyence.DeviceId", OnSetDeviceId, OnGetDeviceId) { MinValue = 0, MaxValue = 5 };
            BatchPoint.MinValue = Keyence3DParams.BatchPointNum_Min;
            BatchPoint.MaxValue = Keyence3DParams.BatchPointNum_Max;
            
            UpdateToolTips(BatchPoint, true);
            UpdateToolTips(ProgramNo, true);
            
            Items.Add(IP);
            
            Items.Add(Port);
            Items.Add(HighSpeedPort);
            Items.Add(DeviceId);
            Items.Add(Exposure);
            Items.Add(BatchPoint);
            Items.Add(IOTriggerMode);
            Items.Add(SampleCycle);
            Items.Add(ProgramNo);

            // UpdateExposure and UpdateSampleCycle detach these handlers while they replace the
            // lists.
            Exposure.SelectItemChanged += Exposure_SelectItemChanged;
            SampleCycle.SelectItemChanged += SampleCycle_SelectItemChanged;
        }

        private int OnGetDeviceId()
        {
            return _setting.DeviceId;
        }

        private void OnSetDeviceId(int deviceId)
        {
            // Stores the passed value itself, unlike the port setters, which read the parameter
            // back.
            this.SetParamValue(DeviceParameterEnum.Camera3DDeviceId, deviceId, x => { _setting.DeviceId = x; });
        }

        private int OnGetHighSpeedPort()
        {
            return _setting.HighSpeedPort;
        }

        private void OnSetHighSpeedPort(int port)
        {
            // The callback ignores its argument and reads the parameter back, so the setting keeps
            // whatever GetParamValue reports after the write.
            this.SetParamValue(DeviceParameterEnum.CameraKeyence3DHighSpeedPort, port, x =>
            {
                _setting.HighSpeedPort = this.GetParamValue<int>(DeviceParameterEnum.CameraKeyence3DHighSpeedPort);
            });
        }

        private int OnGetPort()
        {
            return _setting.NetSettings.Port;
        }

        private void OnSetPort(int port)
        {
            this.SetParamValue(DeviceParameterEnum.Camera3DPort, port, x =>
            {
                _setting.NetSettings.Port = this.GetParamValue<int>(DeviceParameterEnum.Camera3DPort);
            });
        }

        private void SampleCycle_SelectItemChanged(object sender, EventArgs e)
        {
            // The selection is written as its zero-based index, not its text: picking the third
            // entry sends 2. The double read back is stored in SamplingCycle, and
            // LoadParamFromDevice later casts it back to an int index.
            if (IsLoadingParam) return;
            int selectedIndex = SampleCycle.SelectedIndex;
            if (selectedIndex >= 0)
            {
                this.SetParamValue(DeviceParameterEnum.Camera3DSamplingCycle, selectedIndex, x =>
                {
                    _setting.SamplingCycle = this.GetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle);
                    // After the write, all settings are reloaded with force and the controls are
                    // resynced inside a loading scope.
                    using (LockOnLoadingParam())
                    {
                        LoadParamFromDevice(true);
                    }
                });
            }
        }

        private void Exposure_SelectItemChanged(object sender, EventArgs e)
        {
            if (IsLoadingParam) return;
            // Uses the same index-based scheme as the sampling cycle but does not reload
            // afterwards.
            int selectedIndex = Exposure.SelectedIndex;
            if (selectedIndex >= 0)
            {
                this.SetParamValue(DeviceParameterEnum.Camera3DExposure, selectedIndex, x =>
                {
                    _setting.Exposure = this.GetParamValue<double>(DeviceParameterEnum.Camera3DExposure);
                });
            }
        }

        private int OnGetProgramNo()
        {
            return _setting.ProgramNo;
        }

        /// <summary>
        /// When no wizard is open, a wizard is started on the main dispatcher, and its action runs
        /// the write and the reload as a background task. Exceptions are logged, not rethrown, and
        /// the wizard is closed in finally whether the write succeeds or throws. When a wizard is
        /// already open, the write and reload run directly, without a new wizard or task.
        /// </summary>
        private void OnSetProgramNo(int no)
        {
            var wizard = ServiceManager.Instance.GetService<IWizardManager>();

            if (!wizard.IsOpen)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    string title = TranslateHelper.Translate("Camera3D.ProgramNo");
                    wizard.Startup("", title, () =>
                    {
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Camera3D.ProgramNo", () =>
                        {
                            try
                            {
                                this.SetParamValue(DeviceParameterEnum.Camera3DProgramNo, no, x =>
                                {
                                    _setting.ProgramNo = this.GetParamValue<int>(DeviceParameterEnum.Camera3DProgramNo);
                                    using (LockOnLoadingParam())
                                    {
                                        LoadParamFromDevice(true);
                                    }
                                });
                            }
                            catch (Exception ex)
                            {
                                RunningLog.WriteError(VPModule.DEVICE, "Camera3D", "Keyence", "0x00700035", "Switch ProgramNo ex:" + ex.Message);
                            }
                            finally
                            {
                                wizard.Close();
                            }
                        });
                    }, double.NaN, WizardButtonEnum.Continue, true);
                });
            }
            else
            {
                this.SetParamValue(DeviceParameterEnum.Camera3DProgramNo, no, x =>
                {
                    _setting.ProgramNo = this.GetParamValue<int>(DeviceParameterEnum.Camera3DProgramNo);
                    using (LockOnLoadingParam())
                    {
                        LoadParamFromDevice(true);
                    }
                });
            }
        }

        private Enum OnGetIOTriggerMode()
        {
            return _setting.KTriggerMode;
        }

        private void OnSetIOTriggerMode(Enum enumValue)
        {
            // Returns early while IsLoadingParam is set, like the selection handlers.
            if (IsLoadingParam) return;
            this.SetParamValue(DeviceParameterEnum.Camera3DTriggerMode, enumValue, x =>
            {
                _setting.KTriggerMode = (KeyenceTriggerModeEnum)enumValue;
            });
        }

        public override void UpdateControlState()
        {
            // isIdle is true when the status is Opened. Acquisition settings are editable only
            // then, while Port, HighSpeedPort and DeviceId are editable only when the device is
            // not Opened.
            var isIdle = this.Device.Status == DeviceStatus.Opened;
            bool runtime = this.IsRuntime;

            IOTriggerMode.IsEnabled = isIdle;

            var visitor = this.Visitor as Keyence3DVisitor;

            // When the visitor has no device object, the visibility of trigger mode, sampling
            // cycle and batch point is left as it was. Otherwise they are hidden whenever
            // IsLJSLaser is true.
            IOTriggerMode.IsVisible = visitor.Keyence3DDevice == null ? IOTriggerMode.IsVisible: !visitor.Keyence3DDevice.IsLJSLaser;
            ProgramNo.IsEnabled = isIdle;
            Exposure.IsEnabled = isIdle;
            SampleCycle.IsEnabled = isIdle;
            SampleCycle.IsVisible = visitor.Keyence3DDevice == null ? SampleCycle.IsVisible : !visitor.Keyence3DDevice.IsLJSLaser;
            BatchPoint.IsVisible = visitor.Keyence3DDevice == null? BatchPoint.IsVisible : !visitor.Keyence3DDevice.IsLJSLaser;
            Port.IsEnabled = !isIdle;
            HighSpeedPort.IsEnabled = !isIdle;
            DeviceId.IsEnabled = !isIdle;
            base.UpdateControlState();
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            if (this.Device.Status == DeviceStatus.Opened)
            {
                // The lists are refreshed before LoadParamFromDevice, so the selected indices set
                // there refer to the current entries.
                using (LockOnLoadingParam())
                {
                    UpdateExposure();
                    UpdateSampleCycle();
                    LoadParamFromDevice(true);
                }
            }
        }

        private void UpdateExposure()
        {
            var arrExposure = this.GetParamValue<string[]>(DeviceParameterEnum.Camera3DExposureList);
            if (arrExposure != null)
            {
                // Rebuilds only when the entries differ by SequenceEqual, and a null list from the
                // device leaves the current entries in place. The handler is detached during
                // UpdateItems and the index restore, so the rebuild does not send the stored index
                // back to the device.
                if (Exposure.Items == null || !Exposure.Items.SequenceEqual(arrExposure))
                {
                    Exposure.SelectItemChanged -= Exposure_SelectItemChanged;
                    Exposure.UpdateItems(arrExposure);
                    Exposure.SelectedIndex = (int)_setting.Exposure;
                    Exposure.SelectItemChanged += Exposure_SelectItemChanged;
                }
            }
        }

        private void UpdateSampleCycle()
        {
            var arrSampleCycle = this.GetParamValue<string[]>(DeviceParameterEnum.Camera3DSamplingCycleList);
            if (arrSampleCycle != null)
            {
                if (SampleCycle.Items == null || !SampleCycle.Items.SequenceEqual(arrSampleCycle))
                {
                    SampleCycle.SelectItemChanged -= SampleCycle_SelectItemChanged;
                    SampleCycle.UpdateItems(arrSampleCycle);
                    SampleCycle.SelectedIndex = (int)_setting.SamplingCycle;
                    SampleCycle.SelectItemChanged += SampleCycle_SelectItemChanged;
                }
            }
        }

        /// <summary>
        /// Reads the program number first. The other settings are refreshed from the device only if
        /// that read succeeds and the number changed or force is true. Example: stored 3, device 3
        /// and force false skip the refresh. The controls are resynced from the setting in every
        /// case, and each call in this class passes true.
        /// </summary>
        private void LoadParamFromDevice(bool force)
        {
            int programNo;
            if (Visitor.GetParamValue(DeviceParameterEnum.Camera3DProgramNo, out programNo) == ParamResultEnum.Success
                && (programNo != _setting.ProgramNo || force))
            {
                _setting.ProgramNo = programNo;
                _setting.KTriggerMode = this.GetParamValue<KeyenceTriggerModeEnum>(DeviceParameterEnum.Camera3DTriggerMode);
                _setting.BatchPoint = this.GetParamValue<int>(DeviceParameterEnum.Camera3DBatchPoint);
                _setting.SamplingCycle = (int)this.GetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle);
                _setting.Exposure = (int)this.GetParamValue<double>(DeviceParameterEnum.Camera3DExposure);
            }
            SampleCycle.SelectedIndex = (int)_setting.SamplingCycle;
            Exposure.SelectedIndex = (int)_setting.Exposure;
            IOTriggerMode.SetSelectedItem(_setting.KTriggerMode);
            ProgramNo.RaiseValue();
            BatchPoint.RaiseValue();
        }

        /// <summary>
        /// After the base reset, the choice controls are reselected from the setting.
        /// </summary>
        protected override void OnPostResetParams()
        {
            base.OnPostResetParams();
            SampleCycle.SelectedIndex = (int)_setting.SamplingCycle;
            Exposure.SelectedIndex = (int)_setting.Exposure;
            IOTriggerMode.SetSelectedItem(_setting.KTriggerMode);
        }


    }
}
