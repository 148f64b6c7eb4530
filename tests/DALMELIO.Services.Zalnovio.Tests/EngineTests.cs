using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

// The engine's services and translations are process-wide, so the test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Procedure (engine): an atom reads another atom's output through a reference, runs, reports
    /// its results, and is saved, loaded and copied.
    /// </summary>
    public class EngineTests
    {
        private static readonly IReferencedDataService RefData;

        static EngineTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
            if (ServiceManager.Instance.GetService<ICalcExpressionService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ICalcExpressionService), new CalcExpressionService());
        }

        /// <summary>
        /// A case-select atom whose input references the output "Value" of atom ATOM_900 (holding
        /// input), with one case "2" returning "two" and the default "other".
        /// </summary>
        private static AtomCaseSelect NewCaseSelect(object input)
        {
            var source = new OutputItem("ATOM_900_Output_1", "Value", true, typeof(int), input);
            RefData.AddItem(source);
            var atom = new AtomCaseSelect();
            atom.InitAtom(null, 0);
            var setting = atom.MySetting;
            setting.ReturnValueType = typeof(string);
            setting.SetReference(setting.InputValueRef, source.Id, "Value");
            setting.DefaultOutputValueRef = setting.CreateRefItem(typeof(string));
            setting.DefaultOutputValueRef.CustomValue = "other";
            var item = new CaseSelectCompareItem(setting) { ConstValue = "2" };
            item.CompareToValueRef.Item.CustomValue = "two";
            setting.CaseSelectCompareItems.Add(item);
            return atom;
        }

        [Fact]
        public void Run_ReadsReferencedOutput_AndReportsResults()
        {
            var atom = NewCaseSelect(2);

            Assert.True(atom.Run(false));
            Assert.Equal("two", atom.OutputItems.GetValueByName("Result"));
            Assert.Equal(AtomStatus.Successful, atom.Status);
            Assert.Equal(true, atom.CommonResultItems.GetValueByName(AtomBase.SegRunResult));
            Assert.Equal(1, atom.CommonResultItems.GetValueByName(AtomBase.SegRunTimes));
            Assert.True(atom.ManualResetEvent.WaitOne(0));
        }

        [Fact]
        public void SaveLoad_KeepsIdNameSettingAndOutputIds()
        {
            var atom = NewCaseSelect(5);
            atom.CustomizedName = "Pick";
            atom.IsEnabled = false;
            var xml = atom.Serialize();

            var loaded = new AtomCaseSelect();
            loaded.InitAtom(null, 0);
            loaded.Deserialize(XElement.Parse(xml.ToString()));

            Assert.Equal(atom.Id, loaded.Id);
            Assert.Equal("Pick", loaded.DisplayName);
            Assert.False(loaded.IsEnabled);
            Assert.Equal(atom.OutputItems.GetItemByName("Result").Id, loaded.OutputItems.GetItemByName("Result").Id);
            Assert.True(loaded.Run(false));
            Assert.Equal("other", loaded.OutputItems.GetValueByName("Result"));
        }

        [Fact]
        public void Clone_GetsOwnIdAndKeepsSetting()
        {
            var atom = NewCaseSelect(2);
            var copy = (AtomCaseSelect)atom.Clone();

            Assert.NotEqual(atom.Id, copy.Id);
            Assert.StartsWith(copy.Id + "_", copy.OutputItems.GetItemByName("Result").Id);
            Assert.True(copy.Run(false));
            Assert.Equal("two", copy.OutputItems.GetValueByName("Result"));
        }

        [Fact]
        public void Run_Failure_RecordsErrorAndStatus()
        {
            var atom = NewCaseSelect(2);
            atom.MySetting.CaseSelectCompareItems.Clear();

            Assert.False(atom.Run(false));
            Assert.Equal(AtomStatus.Failed, atom.Status);
            Assert.Equal(0x00430741, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            Assert.Equal(false, atom.CommonResultItems.GetValueByName(AtomBase.SegRunResult));
        }

        [Fact]
        public void TryLock_OnlyFirstCallerUntilReset()
        {
            var atom = NewCaseSelect(2);

            Assert.True(atom.TryLock());
            Assert.False(atom.TryLock());
            atom.ResetStatus();
            Assert.True(atom.TryLock());
        }

        [Fact]
        public void Calculator_MatchesLongestParameterNamesWithoutOverlap()
        {
            var atom = new AtomNumericExpression();
            atom.InitAtom(null, 0);
            var calc = atom.CalculatorSetting;
            for (var i = 0; i < 10; i++)
            {
                calc.AddRefParameter();
            }

            var matches = calc.MatchParamaterNames("@arg10*@arg1");

            Assert.Equal(new[] { 0, 7 }, matches.Keys.OrderBy(k => k).ToArray());
            Assert.Equal("@arg10", matches[0]);
            Assert.Equal("@arg1", matches[7]);
        }

        [Fact]
        public void NumericExpression_ComputesFromItsReference_AndReportsAnExpressionThatDoesNotParse()
        {
            var source = new OutputItem("ATOM_901_Output_1", "Value", true, typeof(int), 4);
            RefData.AddItem(source);
            var atom = new AtomNumericExpression();
            atom.InitAtom(null, 0);
            var calc = atom.CalculatorSetting;
            calc.AddRefParameter();
            var arg = calc.RefParameters[0].RefSource;
            atom.Setting.SetReference(arg, source.Id, "Value");
            arg.IsReferenceMode = true;

            calc.CalcExpression = "@arg1*2";
            Assert.True(atom.Run(false));
            Assert.Equal(8.0, atom.OutputItems.GetValueByName("Value"));

            calc.CalcExpression = "@arg1*(2";
            Assert.False(atom.Run(false));
            Assert.Equal(AtomStatus.Failed, atom.Status);
            Assert.Equal(TranslateHelper.GetTranslation("Atom.Calculator.ExpressionError"), atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage));
        }

        [Fact]
        public void GroupSubFlowWithoutAtoms_IsTakenOverUnchangedByAnotherGroup()
        {
            var group = Mock.Of<IAtom>(a => a.Id == "ATOM_5" && a.Sequence == 5);
            var flowPage = XElement.Parse("<FlowPage><Atoms /><Connectors /></FlowPage>");

            var mapped = AtomSettingGroupModule.ReplaceFlowPageChildAtomsId(group, flowPage, out var importId);

            Assert.Equal("", importId);
            Assert.True(XNode.DeepEquals(XElement.Parse("<FlowPage><Atoms /><Connectors /></FlowPage>"), mapped));
        }
    }
}
