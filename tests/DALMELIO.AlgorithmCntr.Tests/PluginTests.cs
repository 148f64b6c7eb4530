using System;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Models.Base.Specific;
using Xunit;

namespace DALMELIO.AlgorithmCntr.Tests
{
    /// <summary>
    /// The plugin's Initialize: the atoms and setting views it registers with the engine's atom
    /// factory, and the resources it loads.
    /// </summary>
    public class PluginTests
    {
        private static readonly Engine E = Engine.Instance;

        [Theory]
        [InlineData("Algorithm.AlgorithmGroup", typeof(AtomAlgoCntr))]
        [InlineData("Module.AlgorithmGroup", typeof(AtomAlgoCntr))]
        [InlineData("Logic.AlgoIF", typeof(AtomAlgoLogicIF))]
        [InlineData("Logic.AlgoELSEIF", typeof(AtomAlgoLogicElseIf))]
        [InlineData("Logic.AlgoELSE", typeof(AtomAlgoLogicElse))]
        [InlineData("Logic.AlgoLoop", typeof(AtomAlgoLogicLoop))]
        [InlineData("Logic.AlgoBreak", typeof(AtomAlgoLogicBreak))]
        [InlineData("Logic.AlgoGroup", typeof(AtomAlgoLogicGroup))]
        [InlineData("Logic.AlgoSwitch", typeof(AtomAlgoLogicSwitch))]
        [InlineData("Auto.ChildFlowRunner", typeof(AtomChildFlowRunner))]
        [InlineData("Auto.FlowRoot", typeof(AtomAlgoFlowRoot))]
        [InlineData("Auto.AlgoCase", typeof(AtomAlgoLogicCase))]
        [InlineData("Utility.AlgoWriteVariable", typeof(AtomAlgoWriteVariable))]
        public void Initialize_RegistersEachAtom_WhichTheAtomFactoryCreatesByItsKey(string key, Type type)
        {
            Assert.True(E.Atoms.IsRegistered(key));
            var dot = key.IndexOf('.');
            var atom = E.Atoms.Create(new ToolInfo { GroupName = key.Substring(0, dot), Name = key.Substring(dot + 1) }, 0, 0, null);
            Assert.IsType(type, atom);
            Assert.NotNull(atom.Setting);
        }

        [Fact]
        public void Initialize_NamesTheTemplatesOfItsSettingViews_AndLoadsItsResourcesFromItsOwnAssembly()
        {
            var views = E.Atoms.AtomSettingVMCreatorFactory;
            Assert.Equal("AtomSetting.AtomAlgoCntr.DataTemplate", views.SelectTemplate(E.Create<AtomAlgoCntr>("Algorithm.AlgorithmGroup")));
            Assert.Equal("AtomSetting.AtomAlgoSwitch.DataTemplate", views.SelectTemplate(E.Create<AtomAlgoLogicSwitch>("Logic.AlgoSwitch")));
            Assert.True(views.IsRegister(E.Create<AtomAlgoLogicLoop>("Logic.AlgoLoop")));
            Assert.Equal("pack://application:,,,/DALMELIO.AlgorithmCntr;component/Resources/Specific.xaml", E.Resources.Single().OriginalString);
            Assert.Equal("DALMELIO.AlgorithmCntr", typeof(AlgorithmCntrPlugin).Assembly.GetName().Name);
        }
    }
}
