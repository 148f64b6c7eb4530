using System;
using System.Collections.Generic;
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

        [Fact]
        public void ReferencedData_AFilterWithCapitalsMatchesIgnoringCase()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            try
            {
                var item = new Mock<IDataItem>();
                item.SetupGet(i => i.Name).Returns("result1");
                item.SetupGet(i => i.DisplayName).Returns("Result1");
                item.SetupGet(i => i.Id).Returns("ATOM_1.Out");
                var service = new Mock<IReferencedDataService>();
                service.SetupGet(s => s.Items).Returns(new List<IDataItem> { item.Object });
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), service.Object);
                var vm = new ReferencedDataServiceViewModel { Filter = "Result" };

                Assert.Single(vm.Items);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
