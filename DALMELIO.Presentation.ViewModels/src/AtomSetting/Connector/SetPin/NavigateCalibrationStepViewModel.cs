/*
 * Backs the calibration page of the DLSetPin wizard. It exposes the calibration on/off flag and
 * the calibration file name, and writes both straight into the atom's setting, notifying only when
 * the value actually changes. The executor's settings view model is created by the atom's DLSetPin
 * service and is rebuilt whenever the atom reports that this service changed.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class NavigateCalibrationStepViewModel : NavigateItemViewModel
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        public NavigateCalibrationStepViewModel(AtomDLSetPin atom)
            : base(atom)
        {
            _atom = atom;
            _setting = atom.Setting as AtomDLSetPinSetting;
            Tag = NavigateStepType.Calibration;
            Index = 2;
            Header = Tip = Translate("Atom.DLSetPin.Navigate.Calibration");
            // Removing the handler before adding it keeps this instance from being subscribed
            // twice.
            _atom.DLSetPinServiceChanged -= _atom_DLSetPinServiceChanged;
            _atom.DLSetPinServiceChanged += _atom_DLSetPinServiceChanged;

            ShowAdvanceCommand = new ButtonCommand(nameof(ShowAdvanceCommand), OnShowAdvanceCommand) { Icon = IconEnum.Setting, Description = "Atom.DLSetPin.CalibrationPage.ShowAdvanceCommand" };

            // The service must return a DLCalibrationExecutorViewModelBase; the NeedCalibration
            // setter and OnClean use this property without a null check.
            CalibrationExecutorVM = _atom.DLSetPinService.CreateCalibrationSettingVM(_atom.CalibrationExecutor) as DLCalibrationExecutorViewModelBase;
        }

        public bool NeedCalibration
        {
            get
            {
                return _setting.NeedCalibration;
            }
            set
            {
                if (_setting.NeedCalibration == value)
                {
                    return;
                }
                _setting.NeedCalibration = value;
                // The executor view model refreshes its records so they match the new flag.
                CalibrationExecutorVM.UpdateRecord();
                RaisePropertyChanged(nameof(NeedCalibration));
            }
        }

        public string CalibrationFileName
        {
            get
            {
                return _setting.CalibrationFileName;
            }
            set
            {
                if (_setting.CalibrationFileName == value)
                {
                    return;
                }
                _setting.CalibrationFileName = value;
                RaisePropertyChanged(nameof(CalibrationFileName));
            }
        }

        public ButtonCommand ShowAdvanceCommand { get; set; }

        public DLCalibrationExecutorViewModelBase CalibrationExecutorVM { get; set; }

        protected override void OnClean()
        {
            // The service-changed handler is detached first, so it cannot rebuild a view model
            // during teardown.
            _atom.DLSetPinServiceChanged -= _atom_DLSetPinServiceChanged;
            ShowAdvanceCommand.Clean();
            ShowAdvanceCommand = null;
            CalibrationExecutorVM.Clean();
            CalibrationExecutorVM = null;

            _setting = null;
            _atom = null;
            base.OnClean();
        }

        private void OnShowAdvanceCommand(object obj)
        {
            _atom.CalibrationExecutor.ShowAdvanceSetting();
        }

        private void _atom_DLSetPinServiceChanged(object sender, DLSetPinServiceMode e)
        {
            // The file name is written straight to the setting, so no CalibrationFileName
            // notification is raised. The old executor view model is cleaned, a new one is built
            // from the new service, and the UI is told to rebind.
            _setting.CalibrationFileName = string.Empty;
            CalibrationExecutorVM?.Clean();
            CalibrationExecutorVM = null;
            CalibrationExecutorVM = _atom.DLSetPinService.CreateCalibrationSettingVM(_atom.CalibrationExecutor) as DLCalibrationExecutorViewModelBase;
            RaisePropertyChanged(nameof(CalibrationExecutorVM));
        }
    }
}
