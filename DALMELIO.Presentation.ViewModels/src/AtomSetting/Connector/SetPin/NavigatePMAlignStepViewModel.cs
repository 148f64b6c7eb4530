/*
 * Runs the fixture step. The user turns PMAlign on or off, picks the PMAlignSpaceName that the pin
 * step stores its ROI in, and edits a PMAlign settings view model created by the service. The
 * space names come from the calibration executor's calibrated image. RefreshSpaceNames refills the
 * list from that image, or disables the choice when there is no image. A change of service
 * replaces the PMAlign settings view model.
 */
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class NavigatePMAlignStepViewModel : NavigateItemViewModel
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        public NavigatePMAlignStepViewModel(AtomDLSetPin atom) : base(atom)
        {
            _atom = atom;
            _setting = Atom.Setting as AtomDLSetPinSetting;

            _atom.DLSetPinServiceChanged -= _atom_DLSetPinServiceChanged;
            _atom.DLSetPinServiceChanged += _atom_DLSetPinServiceChanged;

            // Index 3 puts this step before the row (4) and pin (5) steps.
            Tag = NavigateStepType.Fixture;
            Index = 3;
            Header = Tip = Translate("Atom.DLSetPin.Navigate.Fixture");

            //Show Advance
            ShowAdvanceCommand = new ButtonCommand("ShowAdvanceCommand", OnShowAdvanceCommand) { Icon = IconEnum.Show_Advance_Setting, Description = "Atom.DLSetPin.PMAlignStep.ShowAdvanceCommand" };

            // The list is filled once from the calibrated image here, and RefreshSpaceNames
            // refills it later.
            AllSpaceNamesVM = new StringSettableChoiceHeaderViewModel("Atom.Setting.DLSetPin.PMAlign.AllSpaceNames"
                , _atom.DLSetPinService.GetAvailableInputSpaceNames(atom.CalibrationExecutor.CalibratedImage),
                v =>
                {
                    _setting.PMAlignSpaceName = v;
                },
                () =>
                {
                    return _setting.PMAlignSpaceName;
                });

            PMAlignExecutorVM = _atom.DLSetPinService.CreatePMAlignSettingVM(_atom.PMAlignExecutor);
        }

        public ButtonCommand ShowAdvanceCommand { get; set; }

        public bool NeedPMAlign
        {
            get { return _setting.NeedPMAlign; }
            set
            {
                // Setting the current value again does nothing and raises no notification.
                if (_setting.NeedPMAlign == value)
                {
                    return;
                }

                // While there is no calibrated image, a toggle is refused with a message, and the
                // flag and space name stay as they were.
                if (null == _atom.CalibrationExecutor.CalibratedImage)
                {
                    DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Error", "Atom.DLSetPin.PMAlignStep.InputIsNullCanNotModify", DALMELIO.Core.Enums.MessageBoxButtonEnum.Ok, true);
                    return;
                }
                
                _setting.NeedPMAlign = value;
                // Each toggle clears the chosen space name, so one must be picked again from the
                // refreshed list.
                _setting.PMAlignSpaceName = string.Empty;
                RaisePropertyChanged(nameof(NeedPMAlign));
                RefreshSpaceNames();
            }
        }

        public StringSettableChoiceHeaderViewModel AllSpaceNamesVM { get; set; }

        public DALMELIO.Infrastructure.ViewModels.ViewModel PMAlignExecutorVM { get; set; }

        public void RefreshSpaceNames()
        {
            // Without a calibrated image, the choice is disabled but keeps its old items.
            if (_atom.CalibrationExecutor.CalibratedImage == null)
            {
                AllSpaceNamesVM.IsEnabled = false;
                AllSpaceNamesVM.RaiseValue();
                RaisePropertyChanged(nameof(AllSpaceNamesVM));
                return;
            }
            else
            {
                AllSpaceNamesVM.IsEnabled = true;
            }

            var allSpaceNames = _atom.DLSetPinService.GetAvailableInputSpaceNames(_atom.CalibrationExecutor.CalibratedImage);
            AllSpaceNamesVM.UpdateItems(allSpaceNames);
            // The selection follows the stored name, and IndexOf gives -1 when that name is not
            // among the new items.
            AllSpaceNamesVM.SelectedIndex = allSpaceNames.IndexOf(_setting.PMAlignSpaceName);
            AllSpaceNamesVM.RaiseValue();
            RaisePropertyChanged(nameof(AllSpaceNamesVM));
        }

        /// <summary>
        /// The service handler is removed while _atom is still set, and the base runs last.
        /// </summary>
        protected override void OnClean()
        {
            _atom.DLSetPinServiceChanged -= _atom_DLSetPinServiceChanged;
            ShowAdvanceCommand.Clean();
            AllSpaceNamesVM.Clean();
            PMAlignExecutorVM.Clean();

            ShowAdvanceCommand = null;
            AllSpaceNamesVM = null;
            PMAlignExecutorVM = null;
            _setting = null;
            _atom = null;

            base.OnClean();
        }

        private void OnShowAdvanceCommand(object obj)
        {
            _atom.PMAlignExecutor.ShowAdvanceSetting(_atom.CalibrationExecutor.CalibratedImage);
        }

        /// <summary>
        /// The old settings view model is cleaned before the new one is built for the new service,
        /// then bound views are told of the swap.
        /// </summary>
        private void _atom_DLSetPinServiceChanged(object sender, DLSetPinServiceMode e)
        {
            PMAlignExecutorVM?.Clean();
            PMAlignExecutorVM = null;
            PMAlignExecutorVM = _atom.DLSetPinService.CreatePMAlignSettingVM(_atom.PMAlignExecutor);
            RaisePropertyChanged(nameof(PMAlignExecutorVM));
        }
    }
}
