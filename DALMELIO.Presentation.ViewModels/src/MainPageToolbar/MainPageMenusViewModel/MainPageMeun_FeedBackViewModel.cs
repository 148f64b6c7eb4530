/*
 * Exposes the logo and feedback QR-code icons for the feedback panel; both are settable and have
 * defaults.
 */
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.MainPageToolbar.MainPageMenusViewModel
{
    public class MainPageMeun_FeedBackViewModel : ViewModel
    {
        public IconEnum IconMainLogo { get; set; } = IconEnum.Pelberia;
        public IconEnum IconFeedbackQRCode { get; set; } = IconEnum.QRCode_FeedBack;
    }
}
