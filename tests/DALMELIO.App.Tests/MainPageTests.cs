using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Presentation.ViewModels.View;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// The main window's main page over the blank solution that the start's services open (the
    /// one EngineAtomsDevicesTests opens: closing a solution asks the shell's pop-up service,
    /// which Mono can't load), with two atoms joined by a connector, a note and a group atom
    /// holding one atom added to its main page, and taken off it again after these tests.
    /// </summary>
    public class MainPageTests : IClassFixture<MainPageTests.Procedure>
    {
        private static IFlowPage Page => AppStartTests.Service<IFlowPageService>().FlowPageSet.MainPage;
        private IAtom First { get; }
        private IAtomGroup Group { get; }
        private IAtom Inner { get; }

        public MainPageTests(Procedure procedure)
        {
            (First, Group, Inner) = (procedure.First, procedure.Group, procedure.Inner);
        }

        public class Procedure : IDisposable
        {
            public readonly IAtom First;
            public readonly IAtomGroup Group;
            public readonly IAtom Inner;
            private readonly List<IDiagramDesignItem> _items;

            public Procedure()
            {
                _ = EngineAtomsDevicesTests.BlankSolution.Value;
                // The shell's collection views (InitThemeMananger's display manager, which Mono
                // can't load), which the group's setting view model filters its data items in.
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);

                First = AddAtom(Page, "Setting.NumericExpression");
                var second = AddAtom(Page, "Setting.Constant");
                Page.AddConnector(First, second, SignalTypeEnum.AllSignal, false);
                Page.AddNote(200, 0);
                Group = (IAtomGroup)AddAtom(Page, "Module.ModuleIdoc");
                Inner = AddAtom(Group.GetGroupFlowPage(), "Setting.Constant");
                _items = new List<IDiagramDesignItem> { First, second, Page.Notes.Last(), Group };
            }

            public void Dispose()
            {
                Page.RemoveDesignItems(_items);
            }
        }

        private static IAtom AddAtom(IFlowPage page, string tool)
        {
            page.AddAtom(AppStartTests.Service<IToolBoxService>().GetToolInfo(tool), 40, 120 * page.Atoms.Count);
            return page.Atoms.Last();
        }

        private static MainWindowViewModel ShowMainPage()
        {
            var mainWindow = new MainWindowViewModel();
            AppStartTests.Service<IUiService>().MainWindowViewModel = mainWindow;
            AppStartTests.Service<IMainPageService>().SwitchToMianPage();
            return mainWindow;
        }

        private static IDiagramDesignerService DesignerService => AppStartTests.Service<IDiagramDesignerService>();

        [Fact]
        public void TheMainPage_HoldsADesignerOfTheMainPagesAtomsConnectorsAndNotes_AsTheCurrentPage_UntilItIsCleared()
        {
            var mainWindow = ShowMainPage();

            var items = mainWindow.Designer.Items.Select(i => i.DiagramDesignItem).ToList();
            Assert.Equal(Page.Atoms.Cast<IDiagramDesignItem>().Concat(Page.Connectors).Concat(Page.Notes), items);
            Assert.Same(Page, DesignerService.CurrentFlowPage);
            Assert.Equal(1, mainWindow.Designer.ZIndex);
            Assert.Same(mainWindow.StartPage, AppStartTests.Service<IRealTimeInteropService>().StartPageViewModel);
            Assert.Same(mainWindow.ViewExplorer, AppStartTests.Service<IRealTimeInteropService>().ViewExplorerViewModel);

            AppStartTests.Service<IMainPageService>().ClearZalnovioDatas();
            Assert.Null(mainWindow.Designer);
            Assert.Null(DesignerService.CurrentFlowPage);
            Assert.Null(AppStartTests.Service<IRealTimeInteropService>().ViewExplorerViewModel);
        }

        [Fact]
        public void AConnector_RunsFromItsSourcesOutputAnchorToItsTargetsInputAnchor_AndFollowsThemWhenTheyMove()
        {
            var mainWindow = ShowMainPage();
            try
            {
                var atoms = mainWindow.Designer.Items.OfType<AtomThumbnailViewModel>().ToList();
                var connector = mainWindow.Designer.Items.OfType<ConnectorViewModel>().Single(c => c.Connector.SourceAtom == First);
                var source = atoms.Single(a => a.Atom == First);
                var target = atoms.Single(a => a.Atom == connector.Connector.TargetAtom);
                Assert.Equal((source.OutputAnchor.Point, target.InputAnchor.Point), (connector.StartPoint.Point, connector.EndPoint.Point));

                source.Top += 80;
                target.Left += 80;
                Assert.Equal((source.OutputAnchor.Point, target.InputAnchor.Point), (connector.StartPoint.Point, connector.EndPoint.Point));
            }
            finally
            {
                mainWindow.ClearMainPage();
            }
        }

        [Fact]
        public void AToolDoubleClickedInTheToolbox_AddsItsAtomToThePageAndTheDesigner_AndRemovingItRemovesBoth()
        {
            var mainWindow = ShowMainPage();
            var designer = mainWindow.Designer;
            // The designer view's part: it adds the double-clicked tool to the current page.
            void AddToCurrentPage(object sender, Core.CustomEventArgs.NotifyEventArgs<object> e) => designer.AddAtomCommand.Execute(e.Instance);
            DesignerService.DoubleClickAtomInfoChanged += AddToCurrentPage;
            try
            {
                var tool = mainWindow.ToolBox.Items.SelectMany(g => g.Items).First(t => t.Key == "Utility.Delay");
                mainWindow.ToolBox.ItemDoubleClickCommand.Execute(tool);

                var atom = Page.Atoms.Last();
                Assert.Equal("Utility.Delay", atom.Tool.Key);
                var thumbnail = designer.Items.OfType<AtomThumbnailViewModel>().Single(i => i.Atom == atom);

                thumbnail.RemoveCommand.Execute(null);
                Assert.DoesNotContain(atom, Page.Atoms);
                Assert.DoesNotContain(thumbnail, designer.Items);
            }
            finally
            {
                DesignerService.DoubleClickAtomInfoChanged -= AddToCurrentPage;
                mainWindow.ClearMainPage();
            }
        }

        [Fact]
        public void GoingToAnErrorOfAnAtomInAGroup_OpensTheGroupsPageOverTheMainPage_AndAnErrorOnTheMainPageBringsItBack()
        {
            var mainWindow = ShowMainPage();
            var errors = mainWindow.ViewExplorer.ErrorListViewModel;
            try
            {
                errors.BringIntoViewCommand.Execute(new ErrorListItemViewModel(new BuildInfo<IAtom>(Inner, InfoType.Error, "")));
                var groupDesigner = mainWindow.GroupPage.DesignerViewModel;
                Assert.Same(Group.GetGroupFlowPage(), DesignerService.CurrentFlowPage);
                Assert.Same(Group.GetGroupFlowPage(), groupDesigner.FlowPage);
                Assert.Contains(groupDesigner.Items, i => i.DiagramDesignItem == Inner);
                Assert.Equal((1, 0), (groupDesigner.ZIndex, mainWindow.Designer.ZIndex));
                Assert.Equal(DiagramDesignerType.Module, mainWindow.ToolBox.DiagramDesignerType);

                errors.BringIntoViewCommand.Execute(new ErrorListItemViewModel(new BuildInfo<IAtom>(First, InfoType.Error, "")));
                Assert.Same(Page, DesignerService.CurrentFlowPage);
                Assert.Equal((0, 1), (groupDesigner.ZIndex, mainWindow.Designer.ZIndex));
                Assert.Equal(DiagramDesignerType.Default, mainWindow.ToolBox.DiagramDesignerType);
            }
            finally
            {
                mainWindow.ClearMainPage();
            }
        }
    }
}
