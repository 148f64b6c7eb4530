using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Histogram;
using DALMELIO.Algorithm.Models.Record;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The plugin's Initialize: the atoms, setting view models, services and types it registers
    /// with the engine.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void Initialize_RegistersEveryAtom_WhichTheAtomFactoryCreatesFromItsToolInfo()
        {
            var engine = Engine.Instance;
            var keys = engine.Atoms.GetAllRegisteredItems();

            Assert.Contains("Algorithm3D_VPMeasurement.MergePyramid", keys);
            foreach (var key in keys)
            {
                var tool = Engine.Tool(key);
                var atom = engine.Atoms.Create(tool, 10, 20, null);
                Assert.NotNull(atom);
                Assert.Same(tool, atom.Tool);
                Assert.NotNull(atom.Setting);
            }
            // One atom type stands under several keys.
            Assert.IsType<AtomHistogram>(engine.Atoms.Create(Engine.Tool("Algorithm2D_VPPretreatment.Histogram")));
            Assert.IsType<AtomHistogram>(engine.Atoms.Create(Engine.Tool("Algorithm.Histogram")));
        }

        [Fact]
        public void Initialize_NamesTheTemplatesOfItsSettingViews_AndLoadsItsResourcesFromItsOwnAssembly()
        {
            var engine = Engine.Instance;
            var vms = engine.Atoms.AtomSettingVMCreatorFactory;

            Assert.Equal("AtomAlgo.SnapVP.DataTemplate", vms.SelectTemplate(engine.Atoms.Create(Engine.Tool("Algorithm.SnapVP"))));
            Assert.Equal("Atom.Setting.LabelGraphicsVP.DataTemplate", vms.SelectTemplate(engine.Atoms.Create(Engine.Tool("Algorithm.LabelGraphics"))));
            Assert.True(vms.IsRegister(engine.Atoms.Create(Engine.Tool("Algorithm.FindLine"))));
            Assert.Equal("pack://application:,,,/DALMELIO.Algorithm;component/Resources/Specific.xaml", engine.Resources.Single().OriginalString);
            Assert.Equal(typeof(AlgorithmImplementPlugin).Assembly.GetName().Name, "DALMELIO.Algorithm");
            // The algorithm data types are known by name, with their arrays and lists.
            var types = engine.Service<ITypeService>();
            Assert.Equal(typeof(IVPImage), types.GetType("IVPImage"));
            Assert.Equal(typeof(System.Collections.Generic.List<DALMELIO.Core.Geometry.VPPoint>), types.GetType("List<VPPoint>"));
        }
    }
}
