using System;
using DALMELIO.Core;
using DALMELIO.CSharpScript.Models.Atoms;
using DALMELIO.CSharpScript.ViewModels;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.CSharpScript.Tests
{
    /// <summary>
    /// The C# script atom: compiles the user's class, runs it on the atom's inputs and publishes
    /// what it writes to its outputs.
    /// </summary>
    public class CSharpScriptAtomTests
    {
        private const string Script = @"using System.Collections.Generic;
using DALMELIO.CSharpScript.Models.Atoms;
public class UserScript
{
    string _error = string.Empty;
    public void Do(IDictionary<string, object> inputs, IDictionary<string, ScriptOutputItem> outputs)
    {
        int a = (int)inputs[""a""];
        outputs[""Sum""].Value = a + 1;
        if (a < 0) _error = ""negative"";
    }
    public string GetErrorMessage() { return _error; }
}";

        private static readonly IReferencedDataService RefData;

        static CSharpScriptAtomTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            // Time-consuming atoms ask for the cycle-time service after each run.
            if (ServiceManager.Instance.GetService<ICTAnalysisService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
        }

        /// <summary>
        /// A script atom whose parameter "a" reads the output of another atom holding input, with
        /// one int output "Sum".
        /// </summary>
        private static AtomCSharpScript NewAtom(int input, string code = Script)
        {
            var source = new OutputItem($"ATOM_{Guid.NewGuid():N}_Output_1", "Value", true, typeof(int), input);
            RefData.AddItem(source);
            var atom = new AtomCSharpScript();
            atom.InitAtom(null, 0);
            var setting = (AtomCSharpScriptSetting)atom.Setting;
            setting.CSharpCodeText = code;
            var a = setting.CreateRefInputItem("a", typeof(int));
            setting.SetReference(a.Item, source.Id, "Value");
            a.Item.IsReferenceMode = true;
            setting.CSharpScriptParameterItems.Add(a);
            var output = setting.AddOutput();
            output.Name = "Sum";
            output.ValuType = typeof(int);
            return atom;
        }

        [Fact]
        public void Run_CompilesScript_AndPublishesItsOutputFromTheInput()
        {
            var atom = NewAtom(41);

            Assert.True(atom.Run(true));
            Assert.Equal(42, atom.OutputItems.GetItemByName("Sum").Value);
            Assert.Equal(CodeTextState.Normal, ((AtomCSharpScriptSetting)atom.Setting).CodeState);
        }

        [Fact]
        public void Copy_KeepsScriptOutputsAndPassword_AndCompilesBeforeItsFirstRun()
        {
            var atom = NewAtom(1);
            var setting = (AtomCSharpScriptSetting)atom.Setting;
            setting.Password = "pw";
            Assert.True(atom.Run(true));

            var copy = (AtomCSharpScript)atom.Clone();
            var copied = (AtomCSharpScriptSetting)copy.Setting;

            Assert.Equal(Script, copied.CSharpCodeText);
            Assert.Equal(typeof(int), Assert.Single(copied.CSharpScriptOutputItems).ValuType);
            Assert.False(copied.CheckPassword(""));
            Assert.Equal(CodeTextState.UnCompiled, copied.CodeState);
            Assert.True(copy.Run(true));
            Assert.Equal(2, copy.OutputItems.GetItemByName("Sum").Value);
        }

        [Fact]
        public void ScriptSavedWithAPassword_OpensReadOnly_UntilItsPasswordIsChecked()
        {
            // The settings list the atom's data items in the display manager's collection view,
            // WPF's in the program, which Mono can't load.
            if (ServiceManager.Instance.GetService<IDisplayManager>() == null)
                ServiceManager.Instance.RegisterService(typeof(IDisplayManager), new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            if (ServiceManager.Instance.GetService<IZalnovioService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IZalnovioService), new Mock<IZalnovioService>().Object);
            var atom = new AtomCSharpScript();
            atom.InitAtom(null, 0);
            var setting = (AtomCSharpScriptSetting)atom.Setting;
            setting.Password = "pw";
            // Compiled, so the settings don't compile it in the background.
            setting.CompileCode(out _);
            var vm = new AtomSettingCSharpScriptViewModel(atom);
            Assert.True(vm.ReadOnly);

            vm.PasswordLogin = "no";
            vm.CheckPasswordCommand.Execute(null);
            Assert.True(vm.ReadOnly);
            Assert.NotEmpty(vm.PasswordLoginOutput);

            vm.PasswordLogin = "pw";
            vm.CheckPasswordCommand.Execute(null);
            Assert.False(vm.ReadOnly);
        }

        [Fact]
        public void CompileError_IsReportedAsCodeLineText_AndTheRunFails()
        {
            var atom = NewAtom(1, "public class S\n{\n  public void Do() { x = 1; }\n}");
            var setting = (AtomCSharpScriptSetting)atom.Setting;

            Assert.Equal(CodeTextState.CompileError, setting.CompileCode(out string message));
            var parts = message.Split('\r')[0].Split(':');
            Assert.StartsWith("CS", parts[0]);
            Assert.Equal("3", parts[1]);
            Assert.False(atom.Run(true));
        }

        [Fact]
        public void ScriptErrorMessage_FailsTheRun_ButOutputsArePublished()
        {
            var atom = NewAtom(-5);

            Assert.False(atom.Run(true));
            Assert.Equal(-4, atom.OutputItems.GetItemByName("Sum").Value);
        }

        [Fact]
        public void ScriptThatThrows_IsReportedWithItsMessageAndFrame_AndTheRunFails()
        {
            var atom = NewAtom(-5, Script.Replace(@"_error = ""negative"";", @"throw new System.InvalidOperationException(""negative"");"));

            Assert.False(atom.Run(true));
            Assert.Equal(0x00430002, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            var message = (string)atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage);
            Assert.Contains("negative", message);
            // The script's own frame; Mono gives no line for the compiled script.
            Assert.Contains("methoud: Do, line:", message);
        }

        [Fact]
        public void RenamingAScriptOutput_RenamesTheAtomsOutput()
        {
            var atom = NewAtom(1);
            Assert.True(atom.Run(true));

            ((AtomCSharpScriptSetting)atom.Setting).CSharpScriptOutputItems[0].Name = "Total";

            Assert.Null(atom.OutputItems.GetItemByName("Sum"));
            Assert.NotNull(atom.OutputItems.GetItemByName("Total"));
        }

        [Fact]
        public void ToDouble_FallsBackToDefault_OrThrowsWithoutOne()
        {
            Assert.Equal(2.5, "x".ToDouble(2.5));
            Assert.Throws<Exception>(() => "x".ToDouble());
        }
    }
}
