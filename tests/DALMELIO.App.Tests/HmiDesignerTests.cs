using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Windows.Infrastructure.Behaviors;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// The operator-window designer over the blank solution that EngineAtomsDevicesTests opens: the
    /// pop-up service makes a page view model for each designer window and cleans it when the
    /// window closes.
    /// </summary>
    public class HmiDesignerTests
    {
        private static T Service<T>() where T : class => ServiceManager.Instance.GetService<T>();

        [Fact]
        public void TheDesignerOpenedASecondTime_ShowsAToolAddedToItsMainWindow()
        {
            _ = EngineAtomsDevicesTests.BlankSolution.Value;
            if (Service<IDisplayManager>() == null)
            {
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            }
            var mainWindow = Service<IHMIService>().HMIWindowSet.MainWindow;
            new HMIDesignerPageViewModel().Clean();
            var page = new HMIDesignerPageViewModel();
            try
            {
                mainWindow.AddTool(Service<IToolBoxService>().GetToolInfo("Basic.Button"));

                var tool = mainWindow.HMIToolList.Last();
                Assert.Contains(page.HMIDesignerViewModel.HMIWindowViewModel.Items, i => i.HMITool == tool);
            }
            finally
            {
                mainWindow.RemoveTools(mainWindow.HMIToolList.ToList());
                page.Clean();
            }
        }

        [Fact]
        public void DraggingASelectedTool_MovesItByTheDrag_AndItsRightHandleWidensIt()
        {
            _ = EngineAtomsDevicesTests.BlankSolution.Value;
            if (Service<IDisplayManager>() == null)
            {
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            }
            var mainWindow = Service<IHMIService>().HMIWindowSet.MainWindow;
            var page = new HMIDesignerPageViewModel();
            try
            {
                mainWindow.AddTool(Service<IToolBoxService>().GetToolInfo("Basic.Button"));
                var window = page.HMIDesignerViewModel.HMIWindowViewModel;
                var tool = window.Items.Last();
                tool.IsSelected = true;
                double left = tool.Left, top = tool.Top;
                // The canvas passes the thumbnail's WPF drag delta, which the display manager wraps.
                var drag = new System.EventArgs();
                Mock.Get(Service<IDisplayManager>()).Setup(d => d.CreateIRoutedEventArgsContainer(drag))
                    .Returns(Mock.Of<IDragDeltaEventArgs>(e => e.HorizontalChange == 5 && e.VerticalChange == 3));

                window.DragDeltaMovingHMICommand.Execute(new CommandParameterArgs(null, drag, null));

                Assert.Equal((left + 5, top + 3), (tool.Left, tool.Top));

                // The resize decorator's right handle passes its edge; the handle's source is the tool.
                double width = tool.Width, height = tool.Height;
                Mock.Get(Service<IDisplayManager>()).Setup(d => d.CreateIRoutedEventArgsContainer(drag))
                    .Returns(Mock.Of<IDragDeltaEventArgs>(e => e.HorizontalChange == 10 && e.VerticalChange == 4 && e.GetSourceDataContext() == tool));
                window.HMIToolResizeVm.DragDeltaCommand.Execute(new CommandParameterArgs(null, drag, ResizeDirectionEnums.Right));

                Assert.Equal((left + 5, top + 3, width + 10, height), (tool.Left, tool.Top, tool.Width, tool.Height));
            }
            finally
            {
                mainWindow.RemoveTools(mainWindow.HMIToolList.ToList());
                page.Clean();
            }
        }
    }
}
