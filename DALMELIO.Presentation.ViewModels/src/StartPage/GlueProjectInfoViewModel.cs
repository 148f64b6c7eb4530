/*
 * Start-page group entry that sets Description to a fixed template key and takes ImagePath from
 * IconRepository in the normal icon state.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class GlueProjectInfoViewModel : ProjectGroupInfoViewModelBase
    {
        public GlueProjectInfoViewModel() {
            Description = "Template.Glue";
            ImagePath = IconRepository.GetIconPath(IconEnum.Auto_45, IconStateEnums.Normal);
        }
    }
}
