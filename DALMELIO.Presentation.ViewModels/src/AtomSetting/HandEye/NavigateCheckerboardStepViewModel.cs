/*
 * Base view model for the checkerboard calibration step. It keeps one stand view model per stand
 * in the CalibManager: a main-stand one for the MainCameraStand and a sub-stand one for the rest.
 * It tracks the selected stand and points CurrentStepVM at that stand's checkerboard step. The
 * commands act on the stand passed as parameter: Snap grabs an image through its checkerboard
 * step, ManualCalculate calibrates that step from the stand's position, and ShowAdvanced opens the
 * advanced window. The stand list is rebuilt or patched as the manager reports stand changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public abstract class NavigateCheckerboardStepViewModel : NavigateItemViewModel
    {
        private CameraStandViewModel _currentCameraStandVM;
        /// <summary>
        /// Derived classes supply the parameter view model. It is called from this constructor, so
        /// an override runs before the derived class's own constructor body and must not rely on
        /// state set there.
        /// </summary>
        protected abstract CheckerboardParameterViewModel CreateCheckerboardParameterViewModel(CalibManager calibManager);
        public NavigateCheckerboardStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
            SnapCommand = new ButtonCommand("Snap", OnSnapCommandExecuted);
            ManualCalculateCommand = new ButtonCommand("ManualCalculate", OnManualCalculateCommandExecuted);
            ShowAdvancedCommand = new ButtonCommand("ShowAdvanced", OnShowAdvancedCommandExecuted);
            // Removing the handler before adding it keeps it subscribed once; OnClean removes it
            // again.
            calibManager.CameraStandChanged -= CalibManager_CameraStandChanged;
            calibManager.CameraStandChanged += CalibManager_CameraStandChanged;
            CheckerboardParameterVM = CreateCheckerboardParameterViewModel(calibManager);
            // Where is deferred, so the filter runs on every enumeration against the collection
            // CalibStepVMs held at this moment. OnCalibStepChanged rebuilds the query so it
            // follows a new collection.
            CheckerboardCalibStepVMs = CalibStepVMs.Where(x => x.CommandFormat.IsCheckerboardCommand);

            // The cast gives the lambda the base type CameraStandViewModel, so main and sub view
            // models fit in one collection.
            CameraStandVMs = new ObservableCollection<CameraStandViewModel>(CalibManager.CameraStands.Select(x =>
            {
                if (x is MainCameraStand)
                {
                    return (CameraStandViewModel)new MainCameraStandViewModel(x as MainCameraStand);
                }
                return new SubCameraStandViewModel(x);
            }));

            // Going through the setter also selects the first stand's checkerboard step as
            // CurrentStepVM. With no stands, the setter sees null equal to null and returns early.
            CurrentCameraStandVM = CameraStandVMs.FirstOrDefault();
        }

        public ButtonCommand SnapCommand { get; set; }
        public ButtonCommand ManualCalculateCommand { get; set; }
        public ButtonCommand ShowAdvancedCommand { get; set; }

        public bool IsManual
        {
            get => CalibManager.IsManual;
            set
            {
                if (CalibManager.IsManual == value) return;
                CalibManager.IsManual = value;
                RaisePropertyChanged();
            }
        }

        public CheckerboardParameterViewModel CheckerboardParameterVM { get; private set; }

        public System.Collections.Generic.IEnumerable<CalibStepViewModel> CheckerboardCalibStepVMs { get; private set; }

        public ObservableCollection<CameraStandViewModel> CameraStandVMs { get; set; }

        public CameraStandViewModel CurrentCameraStandVM
        {
            get
            {
                // When nothing is selected but stands exist, the getter falls back to the first
                // stand, without raising a change or updating CurrentStepVM.
                if (_currentCameraStandVM is null && CameraStandVMs.Count > 0)
                {
                    _currentCameraStandVM = CameraStandVMs[0];
                }
                return _currentCameraStandVM;
            }
            set
            {
                if (_currentCameraStandVM == value) return;
                _currentCameraStandVM = value;             
                if (_currentCameraStandVM is null)
                {
                    // Clearing the selection also clears the current step.
                    CurrentStepVM = null;
                    return;
                }
                else
                {
                    // The step is matched by the stand instance its CalibStep refers to. If no
                    // checkerboard step matches, CurrentStepVM becomes null.
                    CurrentStepVM = CheckerboardCalibStepVMs.FirstOrDefault(x => x.CalibStep.CameraStand == _currentCameraStandVM.CameraStand);
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Runs on the manager's CameraStandChanged event, which is subscribed in the constructor
        /// and removed in OnClean.
        /// </summary>
        private void CalibManager_CameraStandChanged(object sender, CalibrationEventArgs<ICameraStand> e)
        {
            // Old stand view models are cleaned and the list is rebuilt from the manager; the
            // first stand is then selected again.
            foreach (var cameraStandViewModel in CameraStandVMs)
            {
                cameraStandViewModel.Clean();
            }
            CameraStandVMs.Clear();
            CameraStandVMs = new ObservableCollection<CameraStandViewModel>(CalibManager.CameraStands.Select(x =>
            {
                if (x is MainCameraStand)
                {
                    return (CameraStandViewModel)new MainCameraStandViewModel(x as MainCameraStand);
                }
                return new SubCameraStandViewModel(x);
            }));
            // CameraStandVMs is replaced by a new collection, and its auto-property setter raises
            // nothing, so the change is raised by hand.
            RaisePropertyChanged(nameof(CameraStandVMs));
            // Selecting again also repoints CurrentStepVM to the first stand's checkerboard step.
            CurrentCameraStandVM = CameraStandVMs.FirstOrDefault();
        }
      
        protected override void OnClean()
        {       
            // The handler is detached first, so a stand change that arrives during cleanup cannot
            // rebuild the lists being torn down.
            CalibManager.CameraStandChanged -= CalibManager_CameraStandChanged;
            base.OnClean();
            CheckerboardParameterVM?.Clean();
            CheckerboardParameterVM = null;
            // This enumerates the filtered query, so it cleans the checkerboard step view models
            // still in CalibStepVMs after base.OnClean has run.
            foreach (var checkerboardCalibStep in CheckerboardCalibStepVMs)
            {
                checkerboardCalibStep?.Clean();
            }

            CheckerboardCalibStepVMs = null; 
            foreach (var cameraStandViewModel in CameraStandVMs)
            {
                cameraStandViewModel?.Clean();
            }
            CameraStandVMs.Clear();
            CameraStandVMs = null;
        }

        /// <summary>
        /// Added stands are inserted at their position in the manager's list and always get a
        /// SubCameraStandViewModel. Removed stands are found by their Index, and a missing match is
        /// ignored.
        /// </summary>
        protected override void OnCameraStandChanged(CalibrationEventArgs<ICameraStand> e)
        {
            base.OnCameraStandChanged(e);
            if (e.ChangeMode == CalibrationItemChangeMode.Added)
            {
                var cameraStand = e.NewValue as CameraStand;
                var index = CalibManager.CameraStands.IndexOf(cameraStand);
                CameraStandVMs.Insert(index, new SubCameraStandViewModel(cameraStand));
            }
            else if (e.ChangeMode == CalibrationItemChangeMode.Removed)
            {
                var cameraStand = e.OldValue as CameraStand;
                var cameraStandVM = CameraStandVMs.FirstOrDefault(x => x.CameraStand.Index == cameraStand.Index);
                if (cameraStandVM != null)
                {
                    CameraStandVMs.Remove(cameraStandVM);
                }
            }
        }

        protected override void OnCalibStepChanged()
        {
            base.OnCalibStepChanged();
            CheckerboardCalibStepVMs = CalibStepVMs.Where(x => x.CommandFormat.IsCheckerboardCommand);
        }

        /// <summary>
        /// The parameter must be a CameraStandViewModel; anything else does nothing.
        /// </summary>
        private void OnSnapCommandExecuted(object obj)
        {
            CameraStandViewModel cameraStandVM = obj as CameraStandViewModel;
            if (cameraStandVM != null)
            {
                var cameraStand = cameraStandVM.CameraStand;
                ICalibStep checkerboardStep = null;
                if (cameraStand is MainCameraStand)
                {
                    // The main stand's command carries the stand index and zero for X, Y and R. It
                    // runs on the step whose received control word is HBM.
                    var command = CalibCommandBuilderHelper.GenerateMainCameraCheckerboardCommand("1", cameraStand.Index.ToString(), "0", "0", "0");
                    checkerboardStep = CalibManager.CalibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBM");
                    checkerboardStep.Snap(new CalibCommand(command));
                    // Without an image, the error is logged and the manual fields and current step
                    // are left as they were.
                    if (checkerboardStep.Image is null)
                    {
                        RunningLog.ShowError("0x0041030A", CalibManager?.Atom.Name);
                        return;
                    }
                }
                else
                {
                    var command = CalibCommandBuilderHelper.GenerateSubCameraCommand("1", cameraStand.Index.ToString(), "0", "0", "0");
                    // Sub-stand steps are matched on the HBF control word and on the stand's index
                    // as text. With no match, the error names the index and the command.
                    checkerboardStep = CalibManager.CalibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBF" && x.ReceivedCommand.Index == cameraStand.Index.ToString());
                    if (checkerboardStep is null)
                    {
                        RunningLog.ShowError("0x0041030C", CalibManager?.Atom.Name, $"{Translate("CameraStandIndex")}={cameraStand.Index}; {Translate("Command")}={command}");
                        return;
                    }
                    checkerboardStep.Snap(new CalibCommand(command));
                    if (checkerboardStep.Image is null)
                    {
                        RunningLog.ShowError("0x0041030B", CalibManager?.Atom.Name);
                        return;
                    }
                }

                // After a successful snap, the stand's current X, Y and R are copied into the
                // manual entry fields.
                cameraStandVM.ManualStandX = cameraStand.StandX;
                cameraStandVM.ManualStandY = cameraStand.StandY;
                cameraStandVM.ManualStandR = cameraStand.StandR;

                // The snapped step becomes the manager's current step before the stand and step
                // view models are told to refresh.
                CalibManager.SetCurrentStep(checkerboardStep);
                cameraStandVM.Notify();
                CurrentStepVM?.NotifyRecordChanged();
            }
        }

        private void OnManualCalculateCommandExecuted(object obj)
        {
            CameraStandViewModel cameraStandVM = obj as CameraStandViewModel;
            if (cameraStandVM != null)
            {
                var cameraStand = cameraStandVM.CameraStand;
                ICalibCommand command = null;
                ICalibStep checkerboardStep = null;
                if (cameraStand is MainCameraStand)
                {
                    // Unlike Snap, the command carries the stand's StandX, StandY and StandR as
                    // text.
                    command = new CalibCommand(CalibCommandBuilderHelper.GenerateMainCameraCheckerboardCommand("1", cameraStand.Index.ToString(), cameraStand.StandX.ToString(), cameraStand.StandY.ToString(), cameraStand.StandR.ToString()));
                    checkerboardStep = CalibManager.CalibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBM");
                    // The command is stored as the step's received command before Calibrate runs
                    // with it.
                    checkerboardStep.SetReceivedCommand(command);
                    checkerboardStep.Calibrate(command);
                }
                else
                {
                    command = new CalibCommand(CalibCommandBuilderHelper.GenerateSubCameraCommand("1", cameraStand.Index.ToString(), cameraStand.StandX.ToString(), cameraStand.StandY.ToString(), cameraStand.StandR.ToString()));
                    checkerboardStep = CalibManager.CalibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBF" && x.ReceivedCommand.Index == cameraStand.Index.ToString());
                    if (checkerboardStep is null)
                    {
                        RunningLog.ShowError("0x0041030C", CalibManager?.Atom.Name, $"{Translate("CameraStandIndex")}={cameraStand.Index}; {Translate("Command")}={command}");
                        return;
                    }
                    checkerboardStep.SetReceivedCommand(command);
                    checkerboardStep.Calibrate(command);
                }

                // The step becomes current and its record is refreshed even when calibration
                // fails, so the view shows the result before the error is logged.
                CalibManager.SetCurrentStep(checkerboardStep);
                CurrentStepVM?.NotifyRecordChanged();
                if (checkerboardStep.CalculateStatus != CommandStatus.Success)
                {
                    RunningLog.ShowError("0x0041030D", CalibManager?.Atom.Name, checkerboardStep.ErrorMessage);
                }
            }
        }

        private void OnShowAdvancedCommandExecuted(object obj)
        {
            CameraStandViewModel cameraStandVM = obj as CameraStandViewModel;
            if (cameraStandVM != null)
            {
                var cameraStand = cameraStandVM.CameraStand;
                CalibManager.CalibrationService.ShowAdvancedCheckerboardWindow(CalibManager, cameraStand);
                // Only in GenICam mode are parameters copied back from the checkerboard tool after
                // the window call returns, followed by a refresh of the parameter view model.
                if (CalibManager.VisionLibMode == VisionLibMode.GenICam)
                {
                    CalibManager.UpdateParameterFromCheckerboardTool(cameraStand);
                    CheckerboardParameterVM.Update();
                }
            }
        }
    }
}
