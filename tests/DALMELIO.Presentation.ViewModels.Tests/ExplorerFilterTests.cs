using System;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.View;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// Text filters of the explorer panels and the referenced data list.
    /// </summary>
    public class ExplorerFilterTests
    {
        [Fact]
        public void MonitorFilter_ARowWithNoTypeOrSourceIsJustNotMatched()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var pageSet = new Mock<IFlowPageSet>();
                pageSet.SetupGet(s => s.ChildPages).Returns(new NotificationList<IFlowPage>());
                var pages = new Mock<IFlowPageService>();
                pages.SetupGet(s => s.FlowPageSet).Returns(pageSet.Object);
                ServiceManager.Instance.RegisterService(typeof(IFlowPageService), pages.Object);
                ServiceManager.Instance.RegisterService(typeof(IMonitorService), new Mock<IMonitorService>().Object);
                ServiceManager.Instance.RegisterService(typeof(IVariableService), new Mock<IVariableService>().Object);
                var monitor = new MonitorViewModel("Monitor") { FilterCondition = "res" };

                Assert.False(monitor.IsMatchCondition(new MonitorItemViewModel { PropertyName = "Score" }));
                Assert.True(monitor.IsMatchCondition(new MonitorItemViewModel { PropertyName = "Result" }));
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
