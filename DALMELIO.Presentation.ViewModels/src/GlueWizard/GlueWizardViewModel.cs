/*
 * Drives the glue wizard's nine pages. The constructor builds one GlueConfigViewModel and one
 * GlueDeviceManager and hands them to the pages, so every page reads and writes the same
 * configuration. On each Next, the current page writes its choices into the config through Update,
 * the next page is prepared through Initialize, and then the base class moves on. The capture page
 * can raise an event that opens the generated template project and enters runtime.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class GlueWizardViewModel:NavigateBarViewModel<GlueItemPageBaseViewModel>
    {
        #region Constructors

        public GlueWizardViewModel():base("GlueWizard")
        {
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            _hmisService = ServiceManager.Instance.GetService<IHMIService>();

            // Both objects must exist before InitializeItems, which passes them to the pages.
            Config = new GlueConfigViewModel();
            _deviceManager = new GlueDeviceManager();
            InitializeItems();
        }

        #endregion

        #region Public Properties

        public GlueConfigViewModel Config { get; }

        #endregion
        #region Overrides

        protected override void InitializeItems()
        {
            // Pages are added in Index order, so the page with Index n sits at position n - 1.
            base.Add(new SelectProjectViewModel(Config){Index = 1});
            base.Add(new DeviceDescriptionViewModel(Config){Index = 2});
            base.Add(new DeviceLayoutSimulationViewModel(Config){Index = 3});
            base.Add(new CaptureInstructionViewModel(Config){Index = 4});
            base.Add(new CalibrationAndVisionTaskViewModel(Config){Index = 5});
            base.Add(new NeedleConfigViewModel(Config){Index = 6});
            base.Add(new CalibrationAndNeedleTaskViewModel(Config){Index = 7});
            base.Add(new CommunicationManagerViewModel(Config, _deviceManager){Index=8});

            // Kept in a field so that OnClean can unsubscribe OpenZalnovio.
            _captureManagerViewModel = new CaptureManagerViewModel(Config, _deviceManager){Index = 9};
            _captureManagerViewModel.OpenZalnovioEvent += OpenZalnovio;
            base.Add(_captureManagerViewModel);

            OnGoCurrent(0);
        }

        /// <summary>
        /// Uses _projectFolder, which is set only when Next leaves position 6; before that it is
        /// null.
        /// </summary>
        private void OpenZalnovio()
        {
            var runtime = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            _solutionManagerService.OpenGlueWizardTemplateProject();
            var startPage = runtime.StartPageViewModel as StartPageViewModel;
            startPage.OnLoadProject(ProjectTypeEnum.Template, _projectFolder);
            startPage.IsVisible = false;
            _hmisService.EnterRuntimeDirectly();
        }

        protected override void OnClean()
        {
            if (_captureManagerViewModel != null)
            {
                _captureManagerViewModel.OpenZalnovioEvent -= OpenZalnovio;
            }

            base.OnClean();
        }

        protected override bool OnCanNextCommandExecuted(object arg)
        {
            return base.OnCanNextCommandExecuted(arg);
        }

        protected override void OnNextCommandExecuted(object obj)
        {
            Items[CurrentIndex].Update();
            // Position 6 is the seventh page added, CalibrationAndNeedleTaskViewModel. Its Update
            // has already run, so the template is pre-opened from a filled config, and the device
            // lists are built before the communication page's Initialize below.
            if (CurrentIndex == 6)
            {
                _projectFolder = _solutionManagerService.PreOpenGlueWizardTemplateProject(Config.Config);

                _deviceManager.Initialize();
            }
            // On the last page Next is Finish: there is no next page, and the base class ends the wizard.
            if (CurrentIndex < Count - 1)
            {
                Items[CurrentIndex + 1].Initialize();
            }

            base.OnNextCommandExecuted(obj);
        }

        #endregion

        #region Private

        private ISolutionManagerService _solutionManagerService;
        private GlueDeviceManager _deviceManager;
        private CaptureManagerViewModel _captureManagerViewModel;
        private string _projectFolder;
        private IHMIService _hmisService;
        #endregion
    }
}
