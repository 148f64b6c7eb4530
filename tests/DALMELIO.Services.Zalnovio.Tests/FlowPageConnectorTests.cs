using System;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Procedure page: connectors added between atoms, as pasting adds them (without the checks
    /// the user's own linking goes through).
    /// </summary>
    public class FlowPageConnectorTests
    {
        private class Page : FlowPage
        {
            public Page() : base("Page") { }

            public IAtom Add(AtomBase atom)
            {
                atom.InitAtom(null, Atoms.Count);
                AddAtom(atom, false);
                return atom;
            }
        }

        static FlowPageConnectorTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);
        }

        [Fact]
        public void AConnectorAddedBesideALongerPath_IsOnThePage()
        {
            var page = new Page();
            var a = page.Add(new AtomNumericExpression());
            var b = page.Add(new AtomNumericExpression());
            var c = page.Add(new AtomNumericExpression());
            page.AddConnector(a, b, SignalTypeEnum.AllSignal, false, false);
            page.AddConnector(b, c, SignalTypeEnum.AllSignal, false, false);

            var shortcut = page.AddConnector(a, c, SignalTypeEnum.AllSignal, false, false);

            Assert.Contains(shortcut, page.Connectors);
            Assert.Equal(3, page.Connectors.Count);
        }
    }
}
