/*
 * Binds the camera mode step to the CalibManager's camera mode. A real change goes through
 * SetCameraMode, then fires CameraModeChanged with the new value and raises the property change.
 * Two image paths come from application settings.
 */
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateCameraModeStepViewModel : NavigateItemViewModel
    {
        public NavigateCameraModeStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        { 
        }

        public CameraMode CameraMode
        {
            get => CalibManager.CameraMode;
            set
            {
                if (CalibManager.CameraMode == value) return;
                // SetCameraMode is used rather than a plain assignment, and listeners are notified
                // only after it returns.
                CalibManager.SetCameraMode(value);
                CameraModeChanged?.Invoke(value);
                RaisePropertyChanged();
            }
        }

        public delegate void CameraModeChangedDelegate(CameraMode newValue);
        public event CameraModeChangedDelegate CameraModeChanged;

        public string ImagePathSingle => ResourceManager.AppSettings("Path", "CalibrationImageSingleStand", "");
        public string ImagePathMulti => ResourceManager.AppSettings("Path", "CalibrationImageMultiStand", "");
    }
}
