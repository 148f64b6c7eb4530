/*
 * Swaps in the VP variant for the checkerboard step of the calibration wizard; that step in turn
 * supplies the VP checkerboard parameter view model.
 */
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Algorithm.ViewModels.Calibration.HandEye
{
    /// <summary>
    /// 标定导航管理器ViewModel
    /// </summary>
    public class VPCalibrationNavigateManagerViewModel : CalibrationNavigateManagerViewModel
    {
        #region ctor

        /// <summary>
        /// 标定导航管理器ViewModel构造函数
        /// </summary>
        /// <param name="calibManager">相机资位管理器</param>
        public VPCalibrationNavigateManagerViewModel(CalibManager calibManager) : base(calibManager)
        {
        }

        #endregion

        #region method

        /// <summary>
        /// The base calls this with the manager. The step's index and Tag both come from
        /// NavigateStepType.NStep, its header is the translated text for the checkerboard step key,
        /// its tip is empty, and it is created visible.
        /// </summary>
        protected override NavigateCheckerboardStepViewModel CreateNavigateCheckerboardStepViewModel(CalibManager calibManager)
        {
            var vm = new VPNavigateCheckerboardStepViewModel(calibManager, (int)NavigateStepType.NStep, TranslateHelper.Translate("Atom.Calibration.CheckerboardStep"), string.Empty, true);
            vm.Tag = NavigateStepType.NStep;
            return vm;
        }
        #endregion

    }
}
