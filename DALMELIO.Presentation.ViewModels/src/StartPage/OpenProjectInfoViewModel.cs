/*
 * Start-page group entry that sets Description to a fixed template key and takes ImagePath from
 * IconRepository for the open-file icon.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class OpenProjectInfoViewModel : ProjectGroupInfoViewModelBase
    {
        public OpenProjectInfoViewModel() {
            Description = "Template.Open";
            ImagePath = IconRepository.GetIconPath(IconEnum.OpenFile_16, IconStateEnums.Normal);
        }
    }
}
