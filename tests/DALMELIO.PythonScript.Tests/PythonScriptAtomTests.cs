using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Python.Runtime;
using Xunit;

namespace DALMELIO.PythonScript.Tests
{
    /// <summary>
    /// The Python script atom: runs the user's DoProcess through pythonnet on the atom's inputs and
    /// publishes what it writes to its outputs.
    /// </summary>
    public class PythonScriptAtomTests
    {
        private static readonly IReferencedDataService RefData;

        static PythonScriptAtomTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
            var dispatcher = new Mock<IDispatcher>();
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            var provider = new Mock<IDispatcherProvider>();
            provider.Setup(p => p.Main).Returns(dispatcher.Object);
            ServiceManager.AssignDispatcherProvider(provider.Object);
            LayOutPythonEnvironment();
        }

        /// <summary>
        /// The folders the plugin expects beside the program (its Python under
        /// Enviroment/PythonScript/Python313, the built-in and project virtual environments), here
        /// with the machine's Python, whose library pythonnet loads.
        /// </summary>
        private static void LayOutPythonEnvironment()
        {
            string root = Path.Combine(Path.GetTempPath(), "PythonScriptTests_" + Guid.NewGuid().ToString("N"));
            string environment = Path.Combine(root, "Enviroment", "PythonScript");
            Directory.CreateDirectory(environment);
            // A domain made without Python gets the folders but no runtime.
            if (AppDomain.CurrentDomain.GetData(WithoutPython) == null)
            {
                string[] python = RunPython("import sys, sysconfig, os; print(sys.base_prefix); print(os.path.join(sysconfig.get_config_var('LIBDIR'), sysconfig.get_config_var('LDLIBRARY')))");
                Process.Start("ln", $"-s \"{python[0]}\" \"{Path.Combine(environment, "Python313")}\"").WaitForExit();
                Runtime.PythonDLL = python[1];
            }

            string zalnovio = Path.Combine(root, "Solution");
            foreach (var venv in new[] { Path.Combine(environment, "PyUser", ".venv"), Path.Combine(zalnovio, "Config\\FlowAndTool\\PyUser", "UserVirtualEnvs") })
                foreach (var dir in new[] { Path.Combine("Lib", "site-packages"), "Scripts", "Include" })
                    Directory.CreateDirectory(Path.Combine(venv, dir));

            ServiceManager.AssignRootPath(Path.Combine(root, "Bin", "App"));
            var zalnovioService = new Mock<IZalnovioService>();
            zalnovioService.Setup(z => z.ZalnovioFolder).Returns(zalnovio);
            ServiceManager.Instance.RegisterService(typeof(IZalnovioService), zalnovioService.Object);
        }

        private const string WithoutPython = "WithoutPython";

        private static string[] RunPython(string code)
        {
            var start = new ProcessStartInfo("python3", $"-c \"{code}\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim().Split('\n');
            }
        }

        private const string Script = @"
def DoProcess(input_data, output_data, tool):
    output_data['Sum'] = input_data['a'] * 2 + 1
    output_data['Text'] = 'n=' + str(input_data['a'])
    return 'computed'
";

        private static PythonScript NewAtom(string code, int input)
        {
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Value", true, typeof(int), input);
            RefData.AddItem(source);
            var atom = new PythonScript();
            atom.InitAtom(null, 0);
            var a = atom.AtomSetting.CreateRefInputItem("a", typeof(int));
            atom.AtomSetting.SetReference(a.Item, source.Id, "Value");
            a.Item.IsReferenceMode = true;
            atom.AtomSetting.InputItems.Add(a);
            atom.AtomSetting.OutputItems.Add(atom.AtomSetting.CreateRefInputItem("Sum", typeof(int)));
            atom.AtomSetting.OutputItems.Add(atom.AtomSetting.CreateRefInputItem("Text", typeof(string)));
            atom.ScriptCode = code;
            return atom;
        }

        /// <summary>
        /// Initialize adds the plugin's templates to the theme and registers the atom, which a
        /// procedure then creates from its tool's key, with its setting view model and the
        /// template of Specific.xaml. (The view model itself needs the designer's services.)
        /// </summary>
        [Fact]
        public void Initialize_RegistersTheAtomThatAProcedureCreatesFromItsKey()
        {
            var theme = new Mock<IThemeManager>();
            ServiceManager.Instance.RegisterService(typeof(IThemeManager), theme.Object);
            var factory = new AtomFactoryManager();
            ServiceManager.Instance.RegisterService(typeof(IAtomFactoryManager), factory);
            // The WPF application registers the pack: scheme that the plugin's resource URIs use.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;

            var plugin = new PythonScriptPlugin();
            plugin.Initialize();
            Assert.True(plugin.IsInitialized);

            const string resources = "pack://application:,,,/DALMELIO.PythonScript;component/Resources/Specific.xaml";
            theme.Verify(t => t.AddPluginResources("PythonScript", It.Is<IEnumerable<Uri>>(u => u.Single().OriginalString == resources)));
            var info = new ToolInfo { GroupName = "Utility", Name = "PythonScript" };
            var atom = Assert.IsType<PythonScript>(factory.Create(info));
            Assert.Same(info, atom.Tool);
            Assert.NotNull(atom.Setting);
            var templateKey = factory.AtomSettingVMCreatorFactory.SelectTemplate(atom);
            Assert.Equal("Atom.Editor.PythonScript.DataTemplate", templateKey);
            var baml = new System.Resources.ResourceManager("DALMELIO.PythonScript.g", typeof(PythonScript).Assembly).GetStream("resources/specific.baml");
            Assert.Contains(templateKey, Encoding.UTF8.GetString(new BinaryReader(baml).ReadBytes((int)baml.Length)));
            Assert.True(((AtomSettingViewModelCreatorFactory)factory.AtomSettingVMCreatorFactory).IsRegister(atom));
        }

        [Fact]
        public void Run_CallsDoProcessThroughPython_AndPublishesItsOutputs()
        {
            var atom = NewAtom(Script, 20);

            Assert.True(atom.Run(true), atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage) as string);
            Assert.Equal(41, atom.OutputItems.GetValueByName("Sum"));
            Assert.Equal("n=20", atom.OutputItems.GetValueByName("Text"));
            Assert.Equal("computed", atom.OutputItems.GetValueByName("PythonLog"));
        }

        /// <summary>
        /// A new atom starts with the built-in template; run on an input, its log reaches the
        /// PythonLog output.
        /// </summary>
        [Fact]
        public void DefaultTemplate_Run_PublishesItsLogAsPythonLog()
        {
            var template = new PythonScript();
            template.InitAtom(null, 0);
            var atom = NewAtom(template.ScriptCode, 1);

            Assert.True(atom.Run(true), atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage) as string);
            Assert.Contains("Processing completed, status: success", atom.OutputItems.GetValueByName("PythonLog") as string);
        }

        /// <summary>
        /// A loaded atom takes back its saved id, its inputs, outputs and script, and runs the
        /// script as it is edited after loading.
        /// </summary>
        [Fact]
        public void SaveLoad_KeepsInputsOutputsAndScript_AndTheLoadedAtomRunsItsEditedScript()
        {
            var atom = NewAtom(Script, 3);
            var loaded = new PythonScript();
            loaded.InitAtom(null, 0);
            loaded.Deserialize(XElement.Parse(atom.Serialize().ToString()));

            Assert.Equal(atom.Id, loaded.Id);
            Assert.Equal(new[] { "a" }, loaded.AtomSetting.InputItems.Select(i => i.Name));
            Assert.Equal(new[] { typeof(int), typeof(string) }, loaded.AtomSetting.OutputItems.Select(i => i.Type));
            Assert.Contains("* 2 + 1", loaded.ScriptCode);
            Assert.True(loaded.Run(true));
            Assert.Equal(7, loaded.OutputItems.GetValueByName("Sum"));

            loaded.ScriptCode = loaded.ScriptCode.Replace("* 2 + 1", "* 10");
            Assert.True(loaded.Run(true));
            Assert.Equal(30, loaded.OutputItems.GetValueByName("Sum"));
        }

        /// <summary>
        /// A script that does not compile, and one that gives an output of another type than the
        /// output's, fail the run with the atom's own error codes.
        /// </summary>
        [Fact]
        public void SyntaxError_OrAnOutputOfTheWrongType_FailsTheRun()
        {
            var atom = NewAtom("def DoProcess(input_data, output_data, tool)\n    return 1\n", 1);
            Assert.False(atom.Run(true));
            Assert.Equal(AtomStatus.Failed, atom.Status);
            Assert.Equal(0x004F0051, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            Assert.Contains("expected ':'", (string)atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));

            var wrongType = NewAtom(Script.Replace("input_data['a'] * 2 + 1", "'x'"), 1);
            Assert.False(wrongType.Run(true));
            Assert.Equal(0x004F0052, wrongType.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
        }

        /// <summary>
        /// Where the atom finds no Python runtime to acquire, the run ends in the atom's start-up
        /// error and never enters Python. It runs in a domain of its own, laid out without Python.
        /// </summary>
        [Fact]
        public void Run_WithNoPythonRuntimeAcquired_FailsWithTheStartUpError()
        {
            var domain = AppDomain.CreateDomain(WithoutPython, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData(WithoutPython, true);
                domain.DoCallBack(RunWithoutPython);
                Assert.Equal(AtomStatus.Failed, domain.GetData("Status"));
                Assert.Equal(0x004F004E, domain.GetData("Code"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void RunWithoutPython()
        {
            var atom = NewAtom(Script, 1);
            atom.Run(true);
            AppDomain.CurrentDomain.SetData("Status", atom.Status);
            AppDomain.CurrentDomain.SetData("Code", atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
        }
    }
}
