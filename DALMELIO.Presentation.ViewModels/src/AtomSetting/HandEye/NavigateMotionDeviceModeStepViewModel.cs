/*
 * Wizard page that selects the motion device mode. It writes the choice to CalibManager, rebuilds
 * the calibration steps through UpdateSteps, and provides two illustration image paths read from
 * the "Path" section of the app settings.
 */
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Algorithm.Wrapper;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateMotionDeviceModeStepViewModel : NavigateItemViewModel
    {
        #region Property
        public MotionDeviceMode MotionDeviceMode
        {
            get => this.CalibManager.MotionDeviceMode;
            set
            {
                if (this.CalibManager.MotionDeviceMode == value)
                    return;
                this.CalibManager.MotionDeviceMode = value;
                // On any real mode change, a main stand in either porter-based assembly mode is
                // reset to GantryRobotGantry, whichever new mode was chosen. Other assembly modes
                // are left untouched.
                if (CalibManager.MainCameraStand.AssemblyMode == CameraAssemblyMode.PorterRobotPorter ||
                    CalibManager.MainCameraStand.AssemblyMode == CameraAssemblyMode.PorterRobotPorterRobot)
                    CalibManager.MainCameraStand.AssemblyMode = CameraAssemblyMode.GantryRobotGantry;

                this.CalibManager.UpdateSteps();

                RaisePropertyChanged(nameof(MotionDeviceMode));
            }
        }

        public string ImagePathRobot_XY => DALMELIO.Core.ResourceManager.AppSettings("Path", "CalibrationImageXY", "");

        public string ImagePathGantry_SeparateAxis => DALMELIO.Core.ResourceManager.AppSettings("Path", "CalibrationImageSeperateAxis", "");
        #endregion

        #region Construction + Destruction
        public NavigateMotionDeviceModeStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }
        #endregion
    }
}
