/*
 * Keeps the main help panel in step with the atom selected in the diagram designer. When the
 * current atom changes, its tool's help topic and translated title are passed to
 * IHelpTopicService. This class also listens to that service's MainHelpTopicChanged and
 * TitleChanged events to update HelpTopicTitle and HelpButtonValid. OpenSamplesCommand opens the
 * sample file for the current topic. Subscriptions are made in the constructor and removed in
 * OnClean; until then the services keep this instance reachable.
 */
using System.IO;
using System.Diagnostics;

using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class MainHelpTopicViewModel : HelpTopicViewModelBase
    {

        private IDiagramDesignerService _diagramDesignerService;
        private IHelpTopicService _helpTopicService;
        private string _helpTopicTitle;


        /// <summary>
        /// Key of the current help topic as last reported by MainHelpTopicChanged. It may be null.
        /// </summary>
        private string _currentUrlKey;
        private bool _helpButtonValid;

        public MainHelpTopicViewModel()
            : base()
        {
            _diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
            _diagramDesignerService.CurrentAtomChanged += DiagramDesignerService_CurrentAtomChanged;

            _helpTopicService = ServiceManager.Instance.GetService<IHelpTopicService>();
            _helpTopicService.TitleChanged += HelpTopicService_TitleChanged;
            _helpTopicService.MainHelpTopicChanged += HelpTopicService_MainHelpTopicChanged;

            OpenSamplesCommand = new ButtonCommand("OpenSamples", OnOpenSamplesCommandExecuter);
        }


        public ButtonCommand OpenSamplesCommand { get; }

        public string HelpTopicTitle
        {
            get { return _helpTopicTitle; }
            set
            {
                if (_helpTopicTitle != value)
                {
                    _helpTopicTitle = value;
                    RaisePropertyChanged(nameof(HelpTopicTitle));
                }
            }
        }

        public bool HelpButtonValid
        {
            get { return _helpButtonValid; }
            set
            {
                if (_helpButtonValid != value)
                {
                    _helpButtonValid = value;
                    RaisePropertyChanged(nameof(HelpButtonValid));
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            _diagramDesignerService.CurrentAtomChanged -= DiagramDesignerService_CurrentAtomChanged;
            _helpTopicService.TitleChanged -= HelpTopicService_TitleChanged;
            _helpTopicService.MainHelpTopicChanged -= HelpTopicService_MainHelpTopicChanged;
        }

        /// <summary>
        /// The sample button is enabled only when three checks pass: the key is non-null, the
        /// service returns a URI for it, and the file at the service's sample path exists. If any
        /// check fails, the button is disabled.
        /// </summary>
        private void HelpTopicService_MainHelpTopicChanged(object sender, string e)
        {
            _currentUrlKey = e;
            if (e != null && _helpTopicService.GetUri(e) != null)
            {
                string sampleFile = _helpTopicService.GetSamplePath(_currentUrlKey);
                HelpButtonValid = File.Exists(sampleFile);
            }
            else
            {
                HelpButtonValid = false;
            }
        }


        private void DiagramDesignerService_CurrentAtomChanged(object sender, NotifyEventArgs<IAtom> e)
        {
            // A change to no atom leaves the current topic and title as they are.
            if (e.Instance != null)
            {
                _helpTopicService.SetMainHelpTopic(e.Instance.Tool.HelpTopic);
                _helpTopicService.SetTitle(e.Instance.Tool.Key.Translate(true, false));
            }
        }

        private void HelpTopicService_TitleChanged(object sender, string e)
        {
            HelpTopicTitle = e;
        }

        private void OnOpenSamplesCommandExecuter(object obj)
        {
            // Runs the key, URI and file checks again at execution time rather than relying on
            // HelpButtonValid, so a file removed since the last topic change is not started. If
            // any check fails, nothing happens.
            if (_currentUrlKey != null && _helpTopicService.GetUri(_currentUrlKey) != null)
            {
                string sampleFile = _helpTopicService.GetSamplePath(_currentUrlKey);

                if (File.Exists(sampleFile))
                {
                    Process.Start(sampleFile);
                }

            }
        }
    }
}
