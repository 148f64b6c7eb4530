/*
 * Binds the calibration target mode step to the main camera stand of a CalibManager. Changing the
 * target mode or the distortion-correction flag writes to the stand, rebuilds the manager's steps
 * through UpdateSteps, and then fires change events for listeners. Two image paths come from
 * application settings.
 */
using DALMELIO.Core.HandEye;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateCalibTargetModeStepViewModel : NavigateItemViewModel
    {
        public NavigateCalibTargetModeStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }

        public bool NeedDistortionCorrection
        {
            get => CalibManager.MainCameraStand.NeedDistortionCorrection;
            set
            {
                if (CalibManager.MainCameraStand.NeedDistortionCorrection == value) return;
                CalibManager.MainCameraStand.NeedDistortionCorrection = value;
                // Steps are rebuilt before the event fires, so listeners that react to it see the
                // updated step list.
                CalibManager.UpdateSteps();
                NeedDistortionCorrectionChanged?.Invoke(CalibManager.MainCameraStand.NeedDistortionCorrection);
                RaisePropertyChanged();
            }
        }

        public CalibTargetMode CalibTargetMode
        {
            get => CalibManager.MainCameraStand.CalibTargetMode;
            set
            {
                if (CalibManager.MainCameraStand.CalibTargetMode == value) return;
                CalibManager.MainCameraStand.SetCalibTargetMode(value);
                CalibManager.UpdateSteps();
                CalibTargetModeChanged?.Invoke(value);
                // The correction flag is reported again, read back from the stand after
                // SetCalibTargetMode, so listeners get its value as it stands after the mode
                // change.
                NeedDistortionCorrectionChanged?.Invoke(CalibManager.MainCameraStand.NeedDistortionCorrection);
                RaisePropertyChanged();
            }
        }

        public CameraMode CameraMode => CalibManager.CameraMode;
        public delegate void CalibTargetModeChangedDelegate(CalibTargetMode newValue);
        public delegate void NeedDistortionCorrectionChangedDelegate(bool newValue);
        public event CalibTargetModeChangedDelegate CalibTargetModeChanged;
        public event NeedDistortionCorrectionChangedDelegate NeedDistortionCorrectionChanged;

        /// <summary>
        /// Each path is read from the Path section with an empty default.
        /// </summary>
        public string ImagePathCheckerboard => ResourceManager.AppSettings("Path", "CalibrationImageCheckerboard", "");
        public string ImagePathObject => ResourceManager.AppSettings("Path", "CalibrationImageObject", "");

    }
}
