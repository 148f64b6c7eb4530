/*
 * Camera stand view model for a sub stand; it adds nothing to the shared base class.
 */
using DALMELIO.Core.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class SubCameraStandViewModel
        : CameraStandViewModel
    {
        public SubCameraStandViewModel(ICameraStand cameraStand)
            : base(cameraStand)
        {
        }
    }
}
