/*
 * Supplies the About panel with its logo and QR-code icons, build details read from application
 * settings, and a button that opens a detail window. Each build property reads its setting each
 * time it is read, passing NotDefined as the fallback value.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.MainPageToolbar.MainPageMenusViewModel
{
    /// <summary>
    /// 关於vision palette的ViewModel
    /// </summary>
    public class MainPageMeun_AbountViewModel : ViewModel
    {
        public IconEnum IconMainLogo { get; set; } = IconEnum.Pelberia;
        public IconEnum IconAboutQRCode { get; set; } = IconEnum.QRCode_FAE;

        public MainPageMeun_AbountViewModel() 
        {
            OpenDetailCommand = new ButtonCommand("OpenDetail", OnOpenDetailCommandExecuted);

        }


        public ButtonCommand OpenDetailCommand { get; }

        /// <summary>
        /// Reads the Revision key.
        /// </summary>
        public string Reversion
        {
            get
            {
                return ResourceManager.AppSettings("Revision", "NotDefined");
            }
        }

        public string BuildNumber
        {
            get
            {
                return ResourceManager.AppSettings("BuildNumber", "NotDefined");
            }
        }

        public string BuildDate
        {
            get
            {
                return ResourceManager.AppSettings("BuildDate", "NotDefined");
            }
        }


        /// <summary>
        /// Looks up the popup service each time the command runs and opens the detail window type
        /// through ShowWindow.
        /// </summary>
        private void OnOpenDetailCommandExecuted(object obj)
        {
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.AboutV3Detail);
        }
    }
}
