/*
 * Backs the hand-eye calibration result page. It holds one view model per camera stand (the main
 * stand gets the main-stand type, every other stand the sub-stand type). It also exposes pass/fail
 * flags read straight from the calibration manager, and commands that open the advanced data,
 * deviation analysis and result edit windows. The stand list is rebuilt whenever the manager
 * raises CameraStandChanged, and CalibEnd re-notifies CalibManager so bindings re-read the
 * results. Both handlers are attached in the constructor and detached in OnClean.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateResultStepViewModel : NavigateItemViewModel
    {
        /// <summary>
        /// The constructor overwrites this default with its isEditMode argument.
        /// </summary>
        public bool IsEditMode { get; set; } = true;

        /// <summary>
        /// Result and ResultMessage are plain auto-properties, so assigning them raises no change
        /// notification.
        /// </summary>
        public bool Result { get; set; } = true;

        public string ResultMessage { get; set; } = "";

        public NavigateResultStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility, bool isEditMode = true)
            : base(calibManager, index, header, tip, isVisibility)
        {
            ShowAdvancedCommand = new ButtonCommand("ShowAdvanced", OnShowAdvancedCommandExecuted);
            EditRangeCommand = new ButtonCommand("EditRange", OnEditRangeCommandExecuted);
            ShowDeviationAnalysisData = new ButtonCommand("ShowDeviationAnalysisData", OnShowDeviationAnalysisDataCommandExecuted);
            // Removing each handler before adding it avoids a double subscription.
            calibManager.CameraStandChanged -= CalibManager_CameraStandChanged;
            calibManager.CameraStandChanged += CalibManager_CameraStandChanged;
            // The current step becomes the last calibration step view model, or null if there are
            // none.
            CurrentStepVM = CalibStepVMs.LastOrDefault();
            // Each element is cast to the shared CameraStandViewModel base so both branches of the
            // conditional have one type.
            CameraStandVMs = new ObservableCollection<CameraStandViewModel>(CalibManager.CameraStands.Select(x =>
            {
                return x is MainCameraStand ? new MainCameraStandViewModel(x as MainCameraStand) : new SubCameraStandViewModel(x) as CameraStandViewModel;
            }));
            IsEditMode = isEditMode;
            CalibManager.CalibEnd -= CalibManager_CalibEnd;
            CalibManager.CalibEnd += CalibManager_CalibEnd;
        }

        private void CalibManager_CalibEnd(object sender, EventArgs e)
        {
            // Only the name CalibManager is raised; the flag properties below send no
            // notifications of their own.
            RaisePropertyChanged("CalibManager");
        }

        public ButtonCommand ShowAdvancedCommand { get; set; }

        public ButtonCommand EditRangeCommand { get; set; }

        public ButtonCommand ShowDeviationAnalysisData { get; set; }

        /// <summary>
        /// Each flag reads the manager live and caches nothing.
        /// </summary>
        public bool IsTranslateOK => CalibManager.IsTranslateOK;

        public bool AreTranslateAndRotateStartPoseConsistant => CalibManager.AreTranslateAndRotateStartPoseConsistant;

        public bool IsSkewAcceptOK => CalibManager.IsSkewAcceptOK;

        public bool IsMotionAspectOK => CalibManager.IsMotionAspectOK;

        public bool IsMotionScalingXOK => CalibManager.IsMotionScalingXOK;

        public bool IsMotionScalingYOK => CalibManager.IsMotionScalingYOK;

        public bool IsRMSWithCheckerboardOK => CalibManager.IsRMSWithCheckerboardOK;

        public bool IsRMSWithoutCheckerboardOK => CalibManager.IsRMSWithoutCheckerboardOK;

        public bool IsHBMAndHBFRotationOK => CalibManager.IsHBMAndHBFRotationOK;

        public ObservableCollection<CameraStandViewModel> CameraStandVMs { get; set; }

        protected override void OnCameraStandChanged(CalibrationEventArgs<ICameraStand> e)
        {
            // An added stand always gets a sub-stand view model, inserted at the stand's position
            // in the manager's list.
            if (e.ChangeMode == CalibrationItemChangeMode.Added)
            {
                var cameraStand = e.NewValue as CameraStand;
                // For example, with stands [main, A] and B added after A, IndexOf returns 2 and
                // B's view model is placed after A's.
                int index = CalibManager.CameraStands.IndexOf(cameraStand);
                CameraStandVMs.Insert(index, new SubCameraStandViewModel(cameraStand));
            }
            else if (e.ChangeMode == CalibrationItemChangeMode.Removed)
            {
                var cameraStand = e.OldValue as CameraStand;
                // The removed stand is matched by its Index, not by reference. If no view model
                // matches, nothing happens.
                var cameraStandVM = CameraStandVMs.FirstOrDefault(x => x.CameraStand.Index == cameraStand.Index);
                if (cameraStandVM != null)
                {
                    CameraStandVMs.Remove(cameraStandVM);
                }
            }
        }

        protected override void OnClean()
        {
            // The handlers are detached and the base cleanup runs first; then each stand view
            // model is cleaned, and the collection is emptied and dropped.
            CalibManager.CalibEnd -= CalibManager_CalibEnd;
            CalibManager.CameraStandChanged -= CalibManager_CameraStandChanged;
            base.OnClean();
            foreach (var item in CameraStandVMs)
            {
                item?.Clean();
            }
            CameraStandVMs.Clear();
            CameraStandVMs = null;
        }

        private void OnShowAdvancedCommandExecuted(object obj)
        {
            // Any command parameter that is not a CameraStandViewModel is ignored.
            var csvm = obj as CameraStandViewModel;
            if (csvm != null)
            {
                CalibManager.CalibrationService.ShowAdvancedCalibDataWindow(CalibManager, csvm.CameraStand);
            }
        }

        private void OnShowDeviationAnalysisDataCommandExecuted(object obj)
        {
            var csvm = obj as CameraStandViewModel;
            if (csvm != null)
            {
                IMessageBoxService ms = ServiceManager.Instance.GetService<IMessageBoxService>();

                // Unless the main stand uses TargetMode1, both the main stand and the chosen stand
                // must be calibrated. The first uncalibrated one is named in a warning, and the
                // command stops.
                if (!CalibManager.MainCameraStand.CalibrationData.Calibrated && CalibManager.MainCameraStand.CalibTargetMode != CalibTargetMode.TargetMode1)
                {
                    ms.ShowMessageBox(Translate("Warning"), CalibManager.MainCameraStand.CalibFileName + " " + Translate("NotCalibrated"), MessageBoxButtonEnum.OK);
                    return;
                }

                if (!csvm.CameraStand.CalibrationData.Calibrated && CalibManager.MainCameraStand.CalibTargetMode != CalibTargetMode.TargetMode1)
                {
                    ms.ShowMessageBox(Translate("Warning"), csvm.CameraStand.CalibFileName + " " + Translate("NotCalibrated"), MessageBoxButtonEnum.OK);
                    return;
                }

                // The chosen stand's deviation data is computed against the main stand and handed
                // to the real-time interop service, where the deviation window picks it up when it
                // is shown.
                DeviationAnalysisDataViewModel deviationAnalysisDataViewModel = new DeviationAnalysisDataViewModel(CalibManager.Atom, csvm.CameraStand.GetDeviationAnalysisData(CalibManager.MainCameraStand)) { Name = csvm.CameraStand.CalibFileFullName };
                ServiceManager.Instance.GetService<IRealTimeInteropService>().DeviationAnalysisDataViewModel = deviationAnalysisDataViewModel;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.DeviationAnalysisDataView);
            }
        }

        private void OnEditRangeCommandExecuted(object obj)
        {
            var crivm = obj as CalibResultItemViewModel;
            if (crivm != null)
            {
                // 打开编辑校正结果界面
                var realTimeService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                // Tool data X and Y results open a modal compensation editor bound to the
                // main-stand view model. Only a true dialog result triggers Recalculate.
                if (crivm.Tag == CalibResultConstants.ToolDataXResult || crivm.Tag == CalibResultConstants.ToolDataYResult)
                {
                    realTimeService.CalibrationResultToolDataCompensationEditWindowViewModel = CameraStandVMs.FirstOrDefault(x => x is MainCameraStandViewModel) as MainCameraStandViewModel;
                    var result = ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.CalibrationResultToolDataCompensationEditWindow, null);
                    if (result.Value)
                    {
                        CalibManager.Recalculate();
                    }
                }
                else
                {
                    // Any other result opens a non-modal data editor whose view model is the
                    // result item itself; no recalculation follows.
                    realTimeService.CalibrationResultDataEditWindowViewModel = crivm;
                    ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.CalibrationResultDataEditWindow);
                }
            }
        }

        private void CalibManager_CameraStandChanged(object sender, CalibrationEventArgs<ICameraStand> e)
        {
            // Rebuilds the list from scratch: the old view models are cleaned, and a new
            // collection is created. A property change is raised because the collection instance
            // is replaced rather than edited.
            foreach (var item in CameraStandVMs)
            {
                item.Clean();
            }
            CameraStandVMs.Clear();
            CameraStandVMs = new ObservableCollection<CameraStandViewModel>(CalibManager.CameraStands.Select(x =>
            {
                return x is MainCameraStand ? new MainCameraStandViewModel(x as MainCameraStand) : new SubCameraStandViewModel(x) as CameraStandViewModel;
            }));
            RaisePropertyChanged("CameraStandVMs");
        }
    }
}
