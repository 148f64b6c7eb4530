/*
 * Drives the execution step of hand-eye calibration. It lists the N-point calibration steps and
 * the camera stands, and lets the user calculate one step at a time or recalculate everything on a
 * background task. It also builds per-stand N-point pair tables for a detail popup. Shared state
 * such as the manual flag, the steps, the stands and the image source mode lives in CalibManager;
 * this class only adds a busy flag for full recalculation. Overrides of the base change callbacks
 * keep the stand and step collections aligned with CalibManager. A single step can run only after
 * the earlier steps, ordered by their P value, have succeeded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateExecutingStepViewModel : NavigateItemViewModel
    {
        /// <summary>
        /// Set while Recalculate runs on the background task, so a second click during the await
        /// returns at once instead of starting another run.
        /// </summary>
        private bool _isRunningManualCalculate;

        /// <summary>
        /// 构造方法
        /// </summary>
        public NavigateExecutingStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility)
          : base(calibManager, index, header, tip, isVisibility)
        {
            this.CalculateSingleStepCommand = new ButtonCommand("CalculateSingleStep", new Action<object>(this.OnCalculateSingleStepCommandExecuted), null, null, null);
            this.CalculateCommand = new ButtonCommand("Calculate", new Action<object>(this.OnCalculateCommandExecuted), null, null, null);
            this.ShowCommandDetailCommand = new ButtonCommand("ShowCommandDetail", new Action<object>(this.OnShowCommandDetailCommandExecuted), null, null, null);
            this.ShowNPointDetailCommand = new ButtonCommand("ShowNPointDetail", new Action<object>(this.OnShowNPointDetailCommandExecuted), null, null, null);
            // Keeps only the N-point command steps from the base CalibStepVMs. The items are the
            // same instances, not copies.
            this.ManualCalibStepVMs = new ObservableCollection<CalibStepViewModel>(this.CalibStepVMs.Where<CalibStepViewModel>(x => x.CommandFormat.IsNPointCommand));
            // Maps each stand in CalibManager order: a MainCameraStand gets a
            // MainCameraStandViewModel, and any other stand gets a SubCameraStandViewModel.
            this.CameraStandVMs = new ObservableCollection<CameraStandViewModel>(this.CalibManager.CameraStands.Select<ICameraStand, CameraStandViewModel>(x =>
            {
                if (x is MainCameraStand)
                    return new MainCameraStandViewModel(x as MainCameraStand);
                return new SubCameraStandViewModel(x);
            }));
            // Initial selection is the step with control "EC" when it has already calculated
            // successfully. Otherwise it is the first N-point step, or null if there is none.
            CalibStepViewModel viewModel = this.CalibStepVMs.FirstOrDefault<CalibStepViewModel>(x => x.CommandFormat.Control == "EC");
            if (viewModel != null && viewModel.CalibStep.CalculateStatus == CommandStatus.Success)
                this.CurrentStepVM = viewModel;
            else
                this.CurrentStepVM = this.CalibStepVMs.FirstOrDefault<CalibStepViewModel>(x => x.CommandFormat.IsNPointCommand);
        }

        public ButtonCommand CalculateSingleStepCommand { get; set; }

        public ButtonCommand CalculateCommand { get; set; }

        public ButtonCommand ShowCommandDetailCommand { get; set; }

        public ButtonCommand ShowNPointDetailCommand { get; set; }

        /// <summary>
        /// Unlike the command step's pass-through, this setter skips equal values and raises
        /// PropertyChanged only on a real change.
        /// </summary>
        public bool IsManual
        {
            get => this.CalibManager.IsManual;
            set
            {
                if (this.CalibManager.IsManual == value)
                    return;
                this.CalibManager.IsManual = value;
                this.RaisePropertyChanged("IsManual");
            }
        }

        public ObservableCollection<CalibStepViewModel> ManualCalibStepVMs { get; set; }

        public ObservableCollection<CameraStandViewModel> CameraStandVMs { get; set; }

        /// <summary>
        /// Recomputed on each read. It is true when every N-point step snapped successfully, or
        /// whenever images come from File, regardless of snaps. With no N-point steps, All over the
        /// empty set makes it true. The single-step handler raises its change after each run.
        /// </summary>
        public bool CanCalculate => this.CalibManager.CalibSteps.Where<ICalibStep>(x => x.CommandFormat.IsNPointCommand).All<ICalibStep>(x => x.SnapStatus == CommandStatus.Success) || this.CalibManager.ImageSourceMode == CalibImageSourceMode.File;

        /// <summary>
        /// Builds a new collection on every read. The main stand comes first, then one entry per
        /// sub stand in CalibManager order.
        /// </summary>
        public ObservableCollection<CameraStandNPointViewModel> NPointVMs
        {
            get
            {
                ObservableCollection<CameraStandNPointViewModel> npointVms = new ObservableCollection<CameraStandNPointViewModel>();
                IMainCameraStand mainCameraStand = this.CalibManager.MainCameraStand;
                CameraStandNPointViewModel nointViewModel1 = new CameraStandNPointViewModel()
                {
                    CameraStandName = mainCameraStand.Name
                };
                npointVms.Add(nointViewModel1);
                nointViewModel1.Points = this.CalibManager.CalibrationService.GetMainNPointPairs(this.CalibManager.CalibSteps, mainCameraStand.CalibrationData) as ObservableCollection<NPointPair>;
                // The main stand's robot R values are collected so that each sub stand's pairs are
                // computed against the same R sequence, together with the main stand.
                List<double> mainNpointRs = nointViewModel1.Points.Select<NPointPair, double>(x => x.RobotR).ToList<double>();
                foreach (ISubCameraStand subCameraStand in this.CalibManager.SubCameraStands)
                {
                    CameraStandNPointViewModel nointViewModel2 = new CameraStandNPointViewModel()
                    {
                        CameraStandName = subCameraStand.Name
                    };
                    npointVms.Add(nointViewModel2);
                    nointViewModel2.Points = this.CalibManager.CalibrationService.GetSubNPointPairs(this.CalibManager.CalibSteps, subCameraStand.CalibrationData, mainCameraStand, mainNpointRs) as ObservableCollection<NPointPair>;
                }
                return npointVms;
            }
        }

        /// <summary>
        /// Cleans and drops the four commands, then cleans every child view model and clears each
        /// collection before nulling it.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.CalculateSingleStepCommand?.Clean();
            this.CalculateSingleStepCommand = null;
            this.CalculateCommand?.Clean();
            this.CalculateCommand = null;
            this.ShowCommandDetailCommand?.Clean();
            this.ShowCommandDetailCommand = null;
            this.ShowNPointDetailCommand?.Clean();
            this.ShowNPointDetailCommand = null;
            foreach (CalibStepViewModel manualCalibStepVm in this.ManualCalibStepVMs)
                manualCalibStepVm?.Clean();
            this.ManualCalibStepVMs.Clear();
            this.ManualCalibStepVMs = null;
            foreach (CameraStandViewModel cameraStandVm in this.CameraStandVMs)
                cameraStandVm?.Clean();
            this.CameraStandVMs.Clear();
            this.CameraStandVMs = null;
        }

        /// <summary>
        /// On Added, inserts a SubCameraStandViewModel at the index the stand holds in
        /// CalibManager.CameraStands, so both lists stay aligned; an added stand always gets the
        /// sub view model type. On Removed, the match is by the stand's Index, and nothing happens
        /// if no view model matches. Other change modes are ignored.
        /// </summary>
        protected override void OnCameraStandChanged(CalibrationEventArgs<ICameraStand> e)
        {
            if (e.ChangeMode == CalibrationItemChangeMode.Added)
            {
                CameraStand cameraStand = e.NewValue as CameraStand;
                this.CameraStandVMs.Insert(this.CalibManager.CameraStands.IndexOf(cameraStand), new SubCameraStandViewModel(cameraStand));
            }
            else
            {
                if (e.ChangeMode != CalibrationItemChangeMode.Removed)
                    return;
                CameraStand oldValue = e.OldValue as CameraStand;
                CameraStandViewModel standViewModel = this.CameraStandVMs.FirstOrDefault<CameraStandViewModel>(x => x.CameraStand.Index == oldValue.Index);
                if (standViewModel == null)
                    return;
                this.CameraStandVMs.Remove(standViewModel);
            }
        }

        protected override void OnCalibStepChanged()
        {
            base.OnCalibStepChanged();
            // Replaces the collection instead of changing it, and raises a change so views bind
            // to the new instance.
            this.ManualCalibStepVMs = new ObservableCollection<CalibStepViewModel>(this.CalibStepVMs.Where<CalibStepViewModel>(x => x.CommandFormat.IsNPointCommand));
            this.RaisePropertyChanged("ManualCalibStepVMs");
        }

        /// <summary>
        /// The parameter must be a CalibStepViewModel; anything else is ignored.
        /// </summary>
        private void OnCalculateSingleStepCommandExecuted(object obj)
        {
            if (!(obj is CalibStepViewModel calibStepViewModel))
                return;
            ICalibStep calibStep = calibStepViewModel.CalibStep;
            // X, Y and R must all parse as doubles. For example, X "12.5" with Y blank fails and
            // shows a warning, except in File image mode, where the check is bypassed.
            if (!double.TryParse(calibStep.ReceivedCommand.X, out double _) || !double.TryParse(calibStep.ReceivedCommand.Y, out double _) || !double.TryParse(calibStep.ReceivedCommand.R, out double _))
            {
                if (this.CalibManager.ImageSourceMode != CalibImageSourceMode.File)
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(this.Translate("Warning"), this.Translate("InputXYRFirst"), MessageBoxButtonEnum.OK, true, null);
                    return;
                }
            }
            // Prerequisites are the step with control "HBM", if present, which must have
            // calculated successfully, and every N-point step with a smaller P. For example,
            // running P = 3 requires the steps with P = 1 and P = 2 to have succeeded.
            ICalibStep calibStep1 = this.CalibManager.CalibSteps.FirstOrDefault<ICalibStep>(x => x.CommandFormat.Control == "HBM");
            IEnumerable<ICalibStep> source = this.CalibManager.CalibSteps.Where<ICalibStep>(x => x.CommandFormat.IsNPointCommand && int.Parse(x.CommandFormat.P) < int.Parse(calibStep.CommandFormat.P));
            if (calibStep1 != null && calibStep1.CalculateStatus != CommandStatus.Success || source.Any<ICalibStep>(x => x.CalculateStatus != CommandStatus.Success))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(this.Translate("Warning"), this.Translate("PreStepNotCompleted"), MessageBoxButtonEnum.OK, true, null);
            }
            else
            {
                // After execution, CanCalculate is re-raised because snap status may have changed.
                // A non-successful status is logged with the step's own error message.
                this.CalibManager.ExecuteSingleStep(calibStep.ReceivedCommand);
                this.RaisePropertyChanged("CanCalculate");
                if (calibStep.CalculateStatus == CommandStatus.Success)
                    return;
                RunningLog.ShowError("0x0041030E", this.CalibManager?.Atom.Name, calibStep.ErrorMessage);
            }
        }

        /// <summary>
        /// Runs the full recalculation. Outside File mode, it refuses while CalculateCommand is
        /// disabled. Recalculate runs on the thread pool, and its result is captured through the
        /// closure variable. A false result logs an error, and the finally block clears the busy
        /// flag even if Recalculate throws.
        /// </summary>
        private async void OnCalculateCommandExecuted(object obj)
        {
            if (this._isRunningManualCalculate)
                return;
            if (this.CalibManager.ImageSourceMode != CalibImageSourceMode.File && !this.CalculateCommand.IsEnabled)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(this.Translate("Warning"), this.Translate("PreStepNotCompleted"), MessageBoxButtonEnum.OK, true, null);
            }
            else
            {
                try
                {
                    this._isRunningManualCalculate = true;
                    bool result = true;
                    await Task.Run(() => result = this.CalibManager.Recalculate());
                    if (!result)
                        RunningLog.ShowError("0x0041030F", this.CalibManager?.Atom.Name);
                }
                finally
                {
                    this._isRunningManualCalculate = false;
                }
            }
        }

        /// <summary>
        /// Publishes this instance itself as the status window's view model. It is not reset to
        /// null afterwards, unlike the detail popup in the command step.
        /// </summary>
        private void OnShowCommandDetailCommandExecuted(object obj)
        {
            ServiceManager.Instance.GetService<IRealTimeInteropService>().CalibrationCommandStatusWindowViewModel = this;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.CalibrationCommandStatusWindow);
        }

        /// <summary>
        /// Same hand-over as the status window, but for the N-point detail window, which can read
        /// NPointVMs from this instance.
        /// </summary>
        private void OnShowNPointDetailCommandExecuted(object obj)
        {
            ServiceManager.Instance.GetService<IRealTimeInteropService>().CalibrationNPointDetailWindowViewModel = this;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.CalibrationNPointDetailWindow);
        }
    }
}
