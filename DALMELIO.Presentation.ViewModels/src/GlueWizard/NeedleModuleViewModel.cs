/*
 * The needle-module entry on the select-project page, labelled, given an icon and selected from
 * the start.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class NeedleModuleViewModel : ProjectItemViewModelBase
    {
        #region Constructors

        public NeedleModuleViewModel()
        {
            DisplayName = "GlueWizard.NeedleModule";
            ImagePath = IconRepository.GetIconPath(IconEnum.StartPageCCD, IconStateEnums.Normal);
            // SelectProjectViewModel.Update reads only the third entry's flag, not this one.
            Selected = true;
        }

        #endregion
    }
}
