/*
 * A select-project entry for detection after gluing, labelled, given an icon and selected from the
 * start.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class DetectionAfterGlueViewModel:ProjectItemViewModelBase
    {
        #region Constructors

        public DetectionAfterGlueViewModel()
        {
            DisplayName = "GlueWizard.DetectionAfterGlue";
            ImagePath = IconRepository.GetIconPath(IconEnum.StartPageConnectionChecking, IconStateEnums.Normal);
            // SelectProjectViewModel.Update copies this flag into GlueConfig.DetectionValid.
            Selected = true;
        }
        #endregion
    }
}
