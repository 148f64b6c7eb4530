using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.AtomToolBox;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.MainPageToolbar;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.App
{
    /// <summary>
    /// The main window: the start page while it is visible, else the main page of the open
    /// solution, built when it is first shown: the tool bar and its menu, the designer of the
    /// main flow page with the atom toolbox beside it and the output panels below, and the page
    /// of a group atom, opened over the main page while it is the current group.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        private readonly IDiagramDesignerService _diagramDesignerService;
        private readonly IZalnovioService _zalnovioService;
        private MainPageToolBarViewModel _mainPage;
        private DiagramDesignerViewModel _designer;
        private AtomToolBoxViewModel _toolBox;
        private ViewExplorerViewModel _viewExplorer;
        private AtomSettingGroupModuleViewModel _groupPage;

        public MainWindowViewModel()
        {
            StartPage = new StartPageViewModel();
            StartPage.LoadProject += (sender, e) => ShowMainPage();
            ServiceManager.Instance.GetService<IRealTimeInteropService>().StartPageViewModel = StartPage;
            _diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.ZalnovioLoaded += ZalnovioService_OnZalnovioLoaded;
            MainPageCommand = new ButtonCommand("MainPage", o => ShowMainPage());
        }

        public StartPageViewModel StartPage { get; }

        /// <summary>
        /// Brings the main flow page back over an open group page.
        /// </summary>
        public ButtonCommand MainPageCommand { get; }

        public MainPageToolBarViewModel MainPage
        {
            get { return _mainPage; }
            private set
            {
                _mainPage = value;
                RaisePropertyChanged(nameof(MainPage));
            }
        }

        public DiagramDesignerViewModel Designer
        {
            get { return _designer; }
            private set
            {
                _designer = value;
                RaisePropertyChanged(nameof(Designer));
            }
        }

        public AtomToolBoxViewModel ToolBox
        {
            get { return _toolBox; }
            private set
            {
                _toolBox = value;
                RaisePropertyChanged(nameof(ToolBox));
            }
        }

        public ViewExplorerViewModel ViewExplorer
        {
            get { return _viewExplorer; }
            private set
            {
                _viewExplorer = value;
                RaisePropertyChanged(nameof(ViewExplorer));
            }
        }

        /// <summary>
        /// The setting view model of the group atom whose page is open; its DesignerViewModel is
        /// that page's designer.
        /// </summary>
        public AtomSettingGroupModuleViewModel GroupPage
        {
            get { return _groupPage; }
            private set
            {
                _groupPage = value;
                RaisePropertyChanged(nameof(GroupPage));
            }
        }

        /// <summary>
        /// Shows the main page, built at its first showing, with the main flow page as the active
        /// designer in front of an open group page.
        /// </summary>
        public void ShowMainPage()
        {
            var flowPage = ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage;
            if (MainPage == null)
            {
                MainPage = new MainPageToolBarViewModel(flowPage);
                MainPage.SolutionClosed += (sender, e) => ClearMainPage();
                Designer = CreateDesigner(flowPage);
                ToolBox = new AtomToolBoxViewModel();
                ViewExplorer = new ViewExplorerViewModel();
                _diagramDesignerService.CurrentAtomGroupChanged += DiagramDesignerService_OnCurrentAtomGroupChanged;
            }
            if (GroupPage != null)
            {
                GroupPage.DesignerViewModel.ZIndex = 0;
            }
            Designer.ZIndex = 1;
            ToolBox.DiagramDesignerType = DiagramDesignerType.Default;
            // Cleared so that opening the same group again raises its change.
            _diagramDesignerService.CurrentAtomGroup = null;
            _diagramDesignerService.CurrentFlowPage = flowPage;
            StartPage.IsVisible = false;
        }

        /// <summary>
        /// Drops the main page of the solution that is closed and shows the start page.
        /// </summary>
        public void ClearMainPage()
        {
            _diagramDesignerService.CurrentAtomGroupChanged -= DiagramDesignerService_OnCurrentAtomGroupChanged;
            GroupPage?.Clean();
            GroupPage = null;
            Designer?.Clean();
            Designer = null;
            if (ToolBox != null)
            {
                // Back to the view's defaults while it still has the tools: it filters them again
                // on each change, and its bindings fall back to these once the toolbox is gone.
                ToolBox.Search = string.Empty;
                ToolBox.DiagramDesignerType = DiagramDesignerType.Default;
            }
            ToolBox?.Clean();
            ToolBox = null;
            ViewExplorer?.Clean();
            ViewExplorer = null;
            _diagramDesignerService.CurrentFlowPage = null;
            MainPage?.Clean();
            MainPage = null;
            StartPage.IsVisible = true;
        }

        /// <summary>
        /// A designer of the page with the items already on it: its atoms first, so that each
        /// connector finds its ends, then its connectors and notes.
        /// </summary>
        private static DiagramDesignerViewModel CreateDesigner(IFlowPage flowPage)
        {
            var designer = new DiagramDesignerViewModel(flowPage);
            designer.AddRange(flowPage.Atoms.Select(designer.AddAtom).ToList());
            designer.AddRange(flowPage.Connectors.Select(designer.AddConnector).Concat(flowPage.Notes.Select(designer.AddNote)).ToList());
            return designer;
        }

        /// <summary>
        /// A solution that the tool bar or the menu opened (having cleared the main page of the
        /// open one) is shown once it has loaded, as one opened from the start page is.
        /// </summary>
        private void ZalnovioService_OnZalnovioLoaded(object sender, EventArgs e)
        {
            if (_zalnovioService.IsLoaded)
            {
                ServiceManager.MainDispatcher.Invoke(ShowMainPage);
            }
        }

        /// <summary>
        /// Opens the page of the current group over the main page, as the active designer, with
        /// the toolbox showing the tools a module may hold.
        /// </summary>
        private void DiagramDesignerService_OnCurrentAtomGroupChanged(object sender, NotifyEventArgs<IAtomGroup> e)
        {
            if (e.Instance == null)
            {
                return;
            }
            if (GroupPage?.Atom != e.Instance)
            {
                GroupPage?.Clean();
                GroupPage = new AtomSettingGroupModuleViewModel(e.Instance);
            }
            Designer.ZIndex = 0;
            GroupPage.DesignerViewModel.ZIndex = 1;
            ToolBox.DiagramDesignerType = DiagramDesignerType.Module;
            _diagramDesignerService.CurrentFlowPage = GroupPage.DesignerViewModel.FlowPage;
        }
    }
}
