/*
 * Edits the hand-eye checkerboard parameters in the calibration wizard. Each setter ignores an
 * unchanged value and writes to the shared HandEyeCheckerboardParameter. All setters except
 * NeedTimeout also ignore any value of zero or less. PointDist and CodeSkipInBoard are also copied
 * into the checkerboard data of every camera stand, so all stands use the same board settings.
 * Timeout and NeedTimeout stay on the shared parameter only. Update raises change notices for all
 * four so bindings re-read them.
 */
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Algorithm.ViewModels.Calibration.HandEye
{
    /// <summary>
    ///  标定棋盘参数
    /// </summary>
    internal class VPCheckerboardParameterViewModel: CheckerboardParameterViewModel
    {
        #region ctor

        /// <summary>
        ///  标定棋盘参数
        /// </summary>
        /// <param name="calibManager">相机资位管理器</param>
        public VPCheckerboardParameterViewModel(CalibManager calibManager) : base(calibManager)
        {
        }

        /// <summary>
        /// The base parameter read as the hand-eye type; null when it is another type.
        /// </summary>
        public HandEyeCheckerboardParameter Parameter => CheckerboardParameter as HandEyeCheckerboardParameter;
        #endregion

        #region property

        public double PointDist
        {
            get { return Parameter.PointDist; }
            set
            {
                // For example, entering 0 or -2 keeps the old spacing and raises no change notice.
                if (Parameter.PointDist == value || value <= 0)
                {
                    return;
                }
                Parameter.PointDist = value;
                // Keeps each stand's checkerboard parameter in step with the shared value.
                foreach (var camera in CalibManager.CameraStands)
                {
                    (camera.Checkerboard as CheckerboardData).Parameter.PointDist = value;
                }
                RaisePropertyChanged();
            }
        }

        public int CodeSkipInBoard
        {
            get { return Parameter.CodeSkipInBoard; }
            set
            {
                if (Parameter.CodeSkipInBoard == value || value <= 0)
                {
                    return;
                }
                Parameter.CodeSkipInBoard = value;
                foreach (var camera in CalibManager.CameraStands)
                {
                    (camera.Checkerboard as CheckerboardData).Parameter.CodeSkipInBoard = value;
                }
                RaisePropertyChanged();
            }
        }

        public double Timeout
        {
            get { return Parameter.Timeout; }
            set
            {
                if (Parameter.Timeout == value || value <= 0)
                {
                    return;
                }
                Parameter.Timeout = value;
                RaisePropertyChanged();
            }
        }

        public bool NeedTimeout
        {
            get { return Parameter.NeedTimeout; }
            set
            {
                if (Parameter.NeedTimeout == value)
                {
                    return;
                }
                Parameter.NeedTimeout = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Only raises notices and writes nothing, so it fits when the parameter values changed
        /// outside these setters.
        /// </summary>
        public override void Update()
        {
            RaisePropertyChanged("PointDist");
            RaisePropertyChanged("CodeSkipInBoard");
            RaisePropertyChanged("Timeout");
            RaisePropertyChanged("NeedTimeout");
        }

		#endregion

	}
}
