using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using Moq;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class DiagramDesignerServiceTests
    {
        [Fact]
        public void SelectionIsReportedOnChangeAndClearedOnReset()
        {
            var service = new DiagramDesignerService();
            var atom = new Mock<IAtom>().Object;
            var reported = new List<IAtom>();
            bool reset = false;
            service.CurrentAtomChanged += (s, e) => reported.Add(e.Instance);
            service.ServiceReset += (s, e) => reset = true;

            service.CurrentAtom = atom;
            service.CurrentAtom = atom;
            service.CopyItems.Add(new Mock<IDiagramDesignItem>().Object);
            service.Reset();

            Assert.Equal(new[] { atom }, reported);
            Assert.True(reset);
            Assert.Null(service.CurrentAtom);
            Assert.Empty(service.CopyItems);
        }
    }
}
