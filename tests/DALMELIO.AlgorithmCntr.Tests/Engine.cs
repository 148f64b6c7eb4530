using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Specific.ToolBox;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Windows.Infrastructure;
using System.Windows.Threading;
using Moq;

namespace DALMELIO.AlgorithmCntr.Tests
{
    /// <summary>
    /// The engine's services as the plugin finds them (the atom factory, the algorithm flow
    /// registry, the toolbox read from its files, the expression service), and the plugin
    /// initialized once against them.
    /// </summary>
    internal sealed class Engine
    {
        public static readonly string Top = Path.Combine(Path.GetTempPath(), "cntr" + Guid.NewGuid().ToString("N"));

        public static Engine Instance { get; } = new Engine();

        /// <summary>The engine's atom factory, which the plugin registers its atoms with.</summary>
        public AtomFactoryManager Atoms { get; } = new AtomFactoryManager();

        public List<Uri> Resources { get; } = new List<Uri>();

        /// <summary>The open solution's work folder, where containers keep their flows.</summary>
        public string WorkFolder { get; } = Path.Combine(Top, "work");

        private Engine()
        {
            // The toolbox files beside the program: the container's tools and the engine's
            // expression atom, which the tests put in the flows.
            Directory.CreateDirectory(Path.Combine(Top, "bin"));
            File.WriteAllText(Path.Combine(Top, "bin", "AtomsGroup.xml"),
                "<Root><G Name='Algorithm'><T Name='AlgorithmGroup'/></G><G Name='Setting'><T Name='NumericExpression'/></G></Root>");
            File.WriteAllText(Path.Combine(Top, "bin", "AtomsAlgorithm.xml"),
                "<Root><G Name='Auto'><T Name='FlowRoot'/><T Name='ChildFlowRunner'/><T Name='AlgoCase'/></G>" +
                "<G Name='Logic'><T Name='AlgoIF'/><T Name='AlgoELSEIF'/><T Name='AlgoELSE'/><T Name='AlgoLoop'/><T Name='AlgoBreak'/><T Name='AlgoGroup'/><T Name='AlgoSwitch'/></G>" +
                "<G Name='Utility'><T Name='AlgoWriteVariable'/></G></Root>");
            foreach (var file in new[] { "HMIToolGroup.xml", "DeviceGroup.xml" })
                File.WriteAllText(Path.Combine(Top, "bin", file), "<Root/>");
            ServiceManager.AssignRootPath(Path.Combine(Top, "bin"));
            TranslateHelper.Initialize("English", new[] { "English" });
            // The pack: scheme of the resource URIs, which a WPF application registers.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;

            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);

            Register<ITypeService>(new TypeService());
            Register<IReferencedDataService>(new ReferencedDataService());
            Register<IAlgoCntrFlowService>(new AlgoCntrFlowService());
            Register<IToolBoxService>(new ToolBoxService());
            Register<IBuildResultService>(new BuildResultService());
            Register<ICalcExpressionService>(new CalcExpressionService());
            var solution = new Mock<IZalnovioService>();
            solution.Setup(z => z.WorkFolder).Returns(WorkFolder);
            solution.Setup(z => z.ZalnovioFolder).Returns(WorkFolder);
            Register(solution.Object);
            var theme = new Mock<IThemeManager>();
            theme.Setup(t => t.AddPluginResources(It.IsAny<string>(), It.IsAny<IEnumerable<Uri>>()))
                 .Callback<string, IEnumerable<Uri>>((name, uris) => Resources.AddRange(uris));
            Register(theme.Object);
            Register<IAtomFactoryManager>(Atoms);
            // The engine's own atoms stand in no factory; the program's toolbox creates them.
            Atoms.RegisterCreator("Setting.NumericExpression", key => new AtomNumericExpression());

            new AlgorithmCntrPlugin().Initialize();
        }

        public T Create<T>(string key) where T : class, IAtom
        {
            return (T)Atoms.Create(Service<IToolBoxService>().GetToolInfo(key), 0, 0, null);
        }

        /// <summary>A new atom of the flow: its id and sequence come from the flow, as the container view makes them.</summary>
        public T Create<T>(string key, IAlgoFlow flow) where T : class, IAtom
        {
            flow.GenerateIDAndSequence(out string id, out int sequence);
            return (T)Atoms.Create(Service<IToolBoxService>().GetToolInfo(key), 0, 0, id, sequence);
        }

        public static T Service<T>() where T : class
        {
            return ServiceManager.Instance.GetService<T>();
        }

        private static void Register<T>(T service)
        {
            ServiceManager.Instance.RegisterService(typeof(T), service);
        }
    }
}
