/*
 * Lets the camera assembly step read the motion device mode from the CalibManager and set the main
 * camera stand's assembly mode. The manager's steps are rebuilt whenever that mode actually
 * changes. Three image paths come from application settings.
 */
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateCameraAssemblyModeStepViewModel : NavigateItemViewModel
    {
        public NavigateCameraAssemblyModeStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }

        public MotionDeviceMode MotionDeviceMode => CalibManager.MotionDeviceMode;
        public CameraAssemblyMode AssemblyMode
        {
            get => CalibManager.MainCameraStand.AssemblyMode;
            set
            {
                if (CalibManager.MainCameraStand.AssemblyMode == value) return;
                CalibManager.MainCameraStand.AssemblyMode = value;
                // UpdateSteps runs before the change is raised, so bindings that react to it see
                // the rebuilt steps.
                CalibManager.UpdateSteps();
                RaisePropertyChanged();
            }
        }

        public string ImagePathFixed => ResourceManager.AppSettings("Path", "CalibrationImageFixed", "");
        public string ImagePathMotion => ResourceManager.AppSettings("Path", "CalibrationImageMotion", "");
        public string ImagePathSeperateAxis => ResourceManager.AppSettings("Path", "CalibrationImageCameraOnSeperateAxis", "");

        /// <summary>
        /// Goes through the property setter, so the same-value check and the step rebuild apply.
        /// </summary>
        public void UpdateAssemblyMode(CameraAssemblyMode mode)
        {
            AssemblyMode = mode;
        }
    }
}
