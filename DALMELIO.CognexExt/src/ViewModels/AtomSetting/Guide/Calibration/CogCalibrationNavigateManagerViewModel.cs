/*
 * Cognex-specific calibration navigation manager: it passes the calib manager to its base class
 * and overrides one factory hook so the checkerboard step uses a Cog step view model.
 */
using Cognex.VisionPro.Exceptions;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using Cognex.VisionPro.Implementation;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Guide.Calibration
{
    public class CogCalibrationNavigateManagerViewModel : CalibrationNavigateManagerViewModel
    {
        public CogCalibrationNavigateManagerViewModel(DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibManager calibManager) : base(calibManager)
        {
        }

        /// <summary>
        /// Builds the Cog checkerboard step with a translated title and tags it
        /// AcquireCheckerboardImages, so the step can be identified by its type.
        /// </summary>
        protected override NavigateCheckerboardStepViewModel CreateNavigateCheckerboardStepViewModel(DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibManager calibManager)
        {
            return new CogNavigateCheckerboardStepViewModel(calibManager,
                9, TranslateHelper.Translate("Atom.Calibration.CheckerboardStep"), string.Empty, true) { Tag = NavigateStepType.AcquireCheckerboardImages };
        }
    }
}
