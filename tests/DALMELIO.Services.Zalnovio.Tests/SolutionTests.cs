using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Specific.ToolBox;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// A procedure is saved to a folder and loaded back: its page through FlowPageSet, with the
    /// atoms made by the atom factory from the toolbox's tool infos.
    /// </summary>
    public class SolutionTests : IDisposable
    {
        private static readonly string Top = Path.Combine(Path.GetTempPath(), "sol" + Guid.NewGuid().ToString("N"));
        private readonly string _folder = Path.Combine(Top, "S" + Guid.NewGuid().ToString("N"));

        static SolutionTests()
        {
            Directory.CreateDirectory(Path.Combine(Top, "bin"));
            File.WriteAllText(Path.Combine(Top, "bin", "AtomsGroup.xml"), "<Root><G Name='Setting'><T Name='NumericExpression'/></G></Root>");
            foreach (var file in new[] { "AtomsAlgorithm.xml", "HMIToolGroup.xml", "DeviceGroup.xml" })
                File.WriteAllText(Path.Combine(Top, "bin", file), "<Root/>");
            ServiceManager.AssignRootPath(Path.Combine(Top, "bin"));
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

            var atoms = new AtomFactoryManager();
            atoms.RegisterCreator("Setting.NumericExpression", key => new AtomNumericExpression());
            ServiceManager.Instance.RegisterService(typeof(IAtomFactoryManager), atoms);
            ServiceManager.Instance.RegisterService(typeof(IWizardManager), new WizardManager());
            ServiceManager.Instance.RegisterService(typeof(IToolBoxService), new ToolBoxService());
            ServiceManager.Instance.RegisterService(typeof(IBuildResultService), new BuildResultService());
            ServiceManager.Instance.RegisterService(typeof(ICalcExpressionService), new CalcExpressionService());
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new ZalnovioService());
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        private static AtomNumericExpression AddExpression(IFlowPage page, string expression)
        {
            var tool = ServiceManager.Instance.GetService<IToolBoxService>().GetToolInfo("Setting.NumericExpression");
            page.AddAtom(tool, 40, 60 * page.Atoms.Count);
            var atom = (AtomNumericExpression)page.Atoms.Last();
            atom.CalculatorSetting.CalcExpression = expression;
            return atom;
        }

        [Fact]
        public void PageWithTwoAtoms_SavesAndLoadsBack_WithTheReferenceBetweenThem()
        {
            var set = new FlowPageSet();
            var four = AddExpression(set.MainPage, "3+1");
            var twice = AddExpression(set.MainPage, "@arg1*2");
            twice.CalculatorSetting.AddRefParameter();
            var arg = twice.CalculatorSetting.RefParameters[0].RefSource;
            twice.Setting.SetReference(arg, four.OutputItems.GetItemByName("Value").Id, "Value");
            arg.IsReferenceMode = true;

            var element = set.Save(_folder);
            var loaded = new FlowPageSet();
            loaded.Load(_folder, element);

            var atoms = loaded.MainPage.Atoms.Cast<AtomNumericExpression>().ToList();
            Assert.Equal(new[] { four.Id, twice.Id }, atoms.Select(a => a.Id));
            Assert.Equal("Setting.NumericExpression", atoms[1].Key);
            Assert.True(atoms[0].Run(false));
            Assert.True(atoms[1].Run(false));
            Assert.Equal(8.0, atoms[1].OutputItems.GetValueByName("Value"));
        }
    }
}
