/*
 * The glue-guide entry on the select-project page, labelled, given an icon and preselected.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class GlueGuideViewModel : ProjectItemViewModelBase
    {
        #region Constructors

        public GlueGuideViewModel()
        {
            DisplayName = "GlueWizard.GlueGuide";
            ImagePath = IconRepository.GetIconPath(IconEnum.StartPageProjectTemp, IconStateEnums.Normal);
            Selected = true;
            // The other two entries keep CanEdit's default of true; this one is locked.
            CanEdit = false;
        }

        #endregion
    }
}
