using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base.Specific;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// A solution opened as the tool bar and the menu open one, after their save question cleared
    /// the main page of the open one (here EngineAtomsDevicesTests' blank solution, saved to a file
    /// and closed by the engine: the solution manager's close asks the shell's pop-up service,
    /// which Mono can't load). As the shell's wizard window does, the wizard's task runs once the
    /// wizard is open, and the UI thread's waits pass time.
    /// </summary>
    public class OpenSolutionTests
    {
        static OpenSolutionTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(EngineAtomsDevicesTests).TypeHandle);
            var dispatcher = new Mock<IDispatcher> { DefaultValue = DefaultValue.Mock };
            dispatcher.Setup(d => d.CheckAccess()).Returns(true);
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            dispatcher.Setup(d => d.Invoke(It.IsAny<VDispatcherPriority>(), It.IsAny<Action>())).Callback<VDispatcherPriority, Action>((p, a) => a());
            dispatcher.Setup(d => d.BeginInvoke(It.IsAny<VDispatcherPriority>(), It.IsAny<Action>())).Callback<VDispatcherPriority, Action>((p, a) => a());
            dispatcher.Setup(d => d.UnsafeWait(It.IsAny<double>(), It.IsAny<VDispatcherPriority>(), It.IsAny<bool>()))
                .Callback<double, VDispatcherPriority, bool>((seconds, p, b) => Thread.Sleep(TimeSpan.FromSeconds(seconds)));
            ServiceManager.AssignDispatcherProvider(Mock.Of<IDispatcherProvider>(p => p.Main == dispatcher.Object));
            var wizard = (WizardManager)Service<IWizardManager>();
            wizard.IsOpenChanged += (sender, e) =>
            {
                var task = wizard.Task;
                if (wizard.IsOpen && task != null)
                    Task.Run(task);
            };
        }

        private static T Service<T>() where T : class => ServiceManager.Instance.GetService<T>();

        [Fact]
        public void ASolutionOpenedWhileTheStartPageShows_IsLoadedWhenOpenReturns_AndShownOnTheMainPage_WithItsMainFlowPageAsTheCurrentPage()
        {
            _ = EngineAtomsDevicesTests.BlankSolution.Value;
            var file = Path.Combine(AppStartTests.Top, "Saved" + Guid.NewGuid().ToString("N"), "Saved.vpsx");
            Service<IZalnovioService>().Save(file);
            Service<IZalnovioService>().Close(false);
            var mainWindow = new MainWindowViewModel();

            Assert.True(Service<ISolutionManagerService>().Open(file));

            var page = Service<IFlowPageService>().FlowPageSet.MainPage;
            Assert.Equal(file, Service<IZalnovioService>().ZalnovioFilePath);
            Assert.False(mainWindow.StartPage.IsVisible);
            Assert.Same(page, mainWindow.Designer.FlowPage);
            Assert.Same(page, Service<IDiagramDesignerService>().CurrentFlowPage);
        }

        /// <summary>
        /// A new blank solution created (as the tool bar's New window creates one) over an unsaved
        /// new blank one, after the save question's No cleared the main page and the solution
        /// manager's close (here the engine's, and the temporary folder deleted as that close
        /// deletes it) closed it, takes its folder again.
        /// </summary>
        [Fact]
        public void ANewBlankSolutionCreatedOverAnUnsavedNewBlankOne_IsShownOnTheMainPage()
        {
            _ = EngineAtomsDevicesTests.BlankSolution.Value;
            Service<IZalnovioService>().Close(false);
            Service<ISolutionManagerService>().OpenBlankProject();
            var folder = Service<IZalnovioService>().ZalnovioFolder;
            var mainWindow = new MainWindowViewModel();
            mainWindow.ShowMainPage();
            mainWindow.ClearMainPage();
            Service<IZalnovioService>().Close(false);
            Directory.Delete(folder, true);

            Service<ISolutionManagerService>().OpenBlankProject();

            Assert.Equal(folder, Service<IZalnovioService>().ZalnovioFolder);
            Assert.False(mainWindow.StartPage.IsVisible);
            Assert.Same(Service<IFlowPageService>().FlowPageSet.MainPage, mainWindow.Designer.FlowPage);
        }
    }
}
