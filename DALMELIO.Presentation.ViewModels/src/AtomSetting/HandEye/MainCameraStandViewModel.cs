/*
 * Main camera stand view model that adds compensation and tool values, reached by casting the
 * stored stand to MainCameraStand on each access. The compensation switch and the two offsets are
 * writable and notify only when the value actually changes.
 */
using System;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class MainCameraStandViewModel
        : CameraStandViewModel
    {
        public MainCameraStandViewModel(IMainCameraStand cameraStand)
            : base(cameraStand)
        {
        }

        public bool NeedCompensation
        {
            get { return (CameraStand as MainCameraStand).NeedCompensation; }
            set
            {
                var cameraStand = CameraStand as MainCameraStand;
                if (cameraStand.NeedCompensation == value)
                {
                    return;
                }

                cameraStand.NeedCompensation = value;
                RaisePropertyChanged("NeedCompensation");
            }
        }

        /// <summary>
        /// ToolX and ToolY are read-only, and this class raises no notification for them. A view
        /// therefore shows a new value only when it re-reads the property.
        /// </summary>
        public Double ToolX
        {
            get { return (CameraStand as MainCameraStand).ToolX; }
        }

        public Double ToolY
        {
            get { return (CameraStand as MainCameraStand).ToolY; }
        }

        public Double CompensationX
        {
            get { return (CameraStand as MainCameraStand).CompensationX; }
            set
            {
                var cameraStand = CameraStand as MainCameraStand;
                if (cameraStand.CompensationX == value)
                {
                    return;
                }

                cameraStand.CompensationX = value;
                RaisePropertyChanged("CompensationX");
            }
        }

        public Double CompensationY
        {
            get { return (CameraStand as MainCameraStand).CompensationY; }
            set
            {
                var cameraStand = CameraStand as MainCameraStand;
                if (cameraStand.CompensationY == value)
                {
                    return;
                }

                cameraStand.CompensationY = value;
                RaisePropertyChanged("CompensationY");
            }
        }

    }
}
