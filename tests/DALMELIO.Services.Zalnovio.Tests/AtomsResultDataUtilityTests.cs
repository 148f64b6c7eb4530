using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Windows.Infrastructure;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Result-data steps (judging items read from a CSV, compensation items) and the C# expression
    /// step.
    /// </summary>
    public class AtomsResultDataUtilityTests
    {
        private static readonly IReferencedDataService RefData;

        static AtomsResultDataUtilityTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            RefData = ServiceManager.Instance.GetService<IReferencedDataService>();
        }

        [Fact]
        public void ATextItemFromACsv_IsJudgedAgainstTheStandardTextOfItsRow()
        {
            var csv = Path.Combine(Path.GetTempPath(), "FAI" + System.Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(csv, new[]
            {
                AtomSettingResultDataAnalyse.Header,
                "1,Code,Code_Value$Value$,Code_Standard$Value$A1,Code_Lower$Value$0,Code_Upper$Value$0,0,1",
            });
            var setting = new AtomSettingResultDataAnalyse();
            try
            {
                var item = AtomResultDataAnalyseConfigItem.GenerateResultDataListByCsv(csv, setting)[0];
                item.MeasuredValue.CustomValue = "A1";
                item.Caculate(setting.GetReferencedData);

                Assert.True(item.JudgementResult);
            }
            finally
            {
                File.Delete(csv);
            }
        }

        [Fact]
        public void CompensationItems_CanBeAddedAndCopied_AfterOneIsRenamedPastItsNumber()
        {
            var setting = new AtomSettingResultDataCompensation();
            setting.AddDataItem().Name = "data_1 left";

            var added = setting.AddDataItem();
            var copy = setting.CopyDataItem(added);

            Assert.Equal("data_1", added.Name);
            Assert.Equal("data_2", copy.Name);
        }

        [Fact]
        public void ACSharpExpression_RunsWithoutBeingCompiledInTheEditorFirst()
        {
            var atom = new AtomCSExpression();
            atom.InitAtom(null, 0);
            ((AtomSettingCSExpression)atom.Setting).ExpressionCodeText = "1 + 2";

            Assert.True(atom.Run(false));
            Assert.Equal(3, atom.OutputItems.GetValueByName("Value"));
        }

        [Fact]
        public void ACSharpExpression_ReadsAListParameter()
        {
            var source = new OutputItem("ATOM_902_Output_1", "Value", true, typeof(List<double>), new List<double> { 1.5, 2.5 });
            RefData.AddItem(source);
            var atom = new AtomCSExpression();
            atom.InitAtom(null, 0);
            var setting = (AtomSettingCSExpression)atom.Setting;
            var arg = setting.CreateRefInputItem("values", typeof(List<double>));
            setting.SetReference(arg.Item, source.Id, "Value");
            setting.CSExpressionParameterItems.Add(arg);
            setting.ExpressionCodeText = "values.Count + values[1]";

            Assert.True(atom.Validate());
            Assert.True(atom.Run(false));
            Assert.Equal(4.5, atom.OutputItems.GetValueByName("Value"));
        }
    }
}
