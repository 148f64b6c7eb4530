using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using Moq;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The plugin's Initialize: the atoms, setting view models, HMI tool, preview, services and
    /// types it registers with the engine.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void Initialize_RegistersEveryAtom_AndEachKeyCreatesItsAtom()
        {
            var engine = Engine.Instance;

            Assert.Contains("Algorithm2D_VPImage.Histogram", engine.AtomCreators.Keys);
            Assert.Contains("Algorithm3D_VPMeasurement.MergePyramid", engine.AtomCreators.Keys);
            foreach (var creator in engine.AtomCreators)
            {
                IAtom atom = creator.Value(creator.Key);
                Assert.NotNull(atom);
            }
            Assert.IsType<AtomHistogram>(engine.AtomCreators["Algorithm2D_VPPretreatment.Histogram"]("Algorithm2D_VPPretreatment.Histogram"));
        }
    }
}
