/*
 * Checkerboard navigation step that keeps all of its base behavior and only swaps in the
 * VisionPro-specific checkerboard parameter view model.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Guide.Calibration
{
    class CogNavigateCheckerboardStepViewModel : NavigateCheckerboardStepViewModel
    {
        public CogNavigateCheckerboardStepViewModel(Services.Zalnovio.Procedure.Atoms.HandEye.CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }

        /// <summary>
        /// Override hook returning CogCheckerboardParameterViewModel, built on the same calibration
        /// manager.
        /// </summary>
        protected override CheckerboardParameterViewModel CreateCheckerboardParameterViewModel(Services.Zalnovio.Procedure.Atoms.HandEye.CalibManager calibManager)
        {
            return new CogCheckerboardParameterViewModel(calibManager);
        }
    }
}
