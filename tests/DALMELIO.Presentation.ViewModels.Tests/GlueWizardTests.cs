using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.GlueWizard;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// The glue wizard (the start page's glue template): on its last page Next reads Finish, which
    /// ends the wizard by asking the pop-up service to close its window.
    /// </summary>
    public class GlueWizardTests
    {
        /// <summary>
        /// Stops the call where the wizard asks for the pop-up service to close its window: no
        /// pop-up service can be made under Mono (its SetOwner takes a WPF window).
        /// </summary>
        private class PopupServiceAsked : Exception { }

        private class Registry : ServiceManager
        {
            public override object GetService(Type serviceType)
            {
                return serviceType == typeof(IWindowPopupService) ? throw new PopupServiceAsked() : base.GetService(serviceType);
            }
        }

        [Fact]
        public void FinishOnTheLastPage_EndsTheWizard()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new Registry());
            ServiceManager.Instance.RegisterService(typeof(IThemeManager), new ThemeManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var wizard = new GlueWizardViewModel();
                wizard.CurrentIndex = wizard.Count - 1;

                // The button's action itself: the command reports what its action throws.
                Assert.Throws<PopupServiceAsked>(() => wizard.NextCommand.ExecuteAction(null));
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void NeedleTask_IsNumberedAfterEveryCaptureOfTheVisionTaskPage()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var config = new GlueConfigViewModel
            {
                GuideCaptureInfos = new[] { new CaptureInfo { CameraIndex = 1, CaptureTimes = 2 } },
                DetectionCaptureInfos = new[] { new CaptureInfo { CameraIndex = 2, CaptureTimes = 1 } },
            };
            var visionPage = new CalibrationAndVisionTaskViewModel(config);
            var needlePage = new CalibrationAndNeedleTaskViewModel(config);

            visionPage.Initialize();
            needlePage.Initialize();

            // Camera 1 captured twice and camera 2 once take vision tasks 1 to 3; the needle takes 4.
            Assert.Equal(3, visionPage.VisionDescriptions.Count);
            Assert.Equal(TranslateHelper.Translate("GlueWizard.VisionTask") + 4, needlePage.NeedleDescriptions[0].VisionDescription);
        }
    }
}
