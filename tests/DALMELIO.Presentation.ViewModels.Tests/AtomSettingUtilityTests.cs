using System.Linq;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// AtomSetting Utility (string and logical tools): how a parameter row turns the user's pick
    /// into the value the engine runs with.
    /// </summary>
    public class AtomSettingUtilityTests
    {
        [Fact]
        public void LogicalTool_CompareSymbol_ShowsTheStoredSymbolAndStoresAPick()
        {
            var symbol = new ParameterItem<string> { Value = ">" };
            var vm = new NumericCompareParameterItemViewModel(null, symbol);
            Assert.Equal(">", vm.SelectedSymbol.Name);

            vm.SelectedSymbol = vm.CompareSymbols.First(x => x.Name == "≤");
            Assert.Equal("≤", symbol.Value);

            // A symbol the list does not know falls back to the first one, which is stored.
            var unknown = new ParameterItem<string> { Value = "?" };
            new StringCompareParameterItemViewModel(null, unknown);
            Assert.Equal("=", unknown.Value);
        }

        [Fact]
        public void StringTool_Choice_StoresTheChosenValueOrTheTypedText()
        {
            var trim = new ParameterItem<StringTrimEnums> { Value = StringTrimEnums.Start };
            var vm = new ChoiceParameterItemViewModel(null, trim);
            vm.Choices.AddRange(new ElementViewModelBase[] { new TrimItemViewModel(StringTrimEnums.Start), new TrimItemViewModel(StringTrimEnums.End) });

            vm.InputText = "StringTool.Trim.TrimType.End";
            Assert.Equal(StringTrimEnums.End, trim.Value);
            Assert.Equal("StringTool.Trim.TrimType.End", vm.InputText);

            // Text that is no choice goes to the model and the view as typed.
            vm.InputText = ";";
            Assert.Equal(";", trim.Value);
            Assert.Equal(";", vm.InputText);

            // Typing the earlier choice back stores it again.
            vm.InputText = "StringTool.Trim.TrimType.End";
            Assert.Equal(StringTrimEnums.End, trim.Value);
        }
    }
}
