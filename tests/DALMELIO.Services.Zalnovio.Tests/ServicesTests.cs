using System.Globalization;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Services.Zalnovio.Variable;
using DALMELIO.Windows.Infrastructure;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Services: variables and recipes hold the values that settings reference, and are saved
    /// and loaded with the solution.
    /// </summary>
    public class ServicesTests
    {
        static ServicesTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            if (ServiceManager.Instance.GetService<IRecipeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IRecipeService), new RecipeService());
        }

        private static IVariableItem AddVariable(VariableService vars, string id, System.Type type)
        {
            return vars.Groups[0].Add(id, id, false, type, null);
        }

        [Fact]
        public void HmiNumericBox_ShowsReferencedVariable_AndKeepsTheLinkThroughSaveAndLoad()
        {
            var vars = new VariableService();
            var speed = AddVariable(vars, "VAR_801", typeof(double));
            Assert.True(vars.SetValue(speed.Id, "2.5"));

            var setting = new HMINumericUpDownInputSetting();
            setting.SetReference(setting.SourceVar, speed.Id);
            Assert.Equal(2.5, setting.GetReferencedData(setting.SourceVar));

            var loaded = new HMINumericUpDownInputSetting();
            loaded.Deserialize(setting.Serialize());
            speed.SetValue(4.0);
            Assert.Equal(speed.Id, loaded.GetReference(loaded.SourceVar));
            Assert.Equal(4.0, loaded.GetReferencedData(loaded.SourceVar));
        }

        [Fact]
        public void Variables_SaveAndLoad_KeepGroupsTypesAndValues()
        {
            var vars = new VariableService();
            var list = AddVariable(vars, "VAR_811", typeof(int[]));
            var text = AddVariable(vars, "VAR_812", typeof(string));
            list.SetValue(new[] { 1, 2, 3 });
            text.SetValue("a b");
            Assert.True(list.SetDefinition(""));

            var loaded = new VariableService();
            loaded.Deserialize(vars.Serialize());

            Assert.Equal(vars.Groups[0].Name, loaded.Groups.Single().Name);
            Assert.Equal(new[] { 1, 2, 3 }, loaded.GetValue("VAR_811"));
            Assert.Equal("a b", loaded.GetValue("VAR_812"));
            Assert.Equal(typeof(int[]), loaded.Items.Single(x => x.Id == "VAR_811").Type);
        }

        [Fact]
        public void Recipe_SwitchingTheActiveInstance_ChangesTheValueSettingsRead()
        {
            var recipes = new RecipeService();
            var template = recipes.AddRecipeTemplate("Product");
            var item = template.AddItem("Width", typeof(int));
            var a = template.AddInstance("A");
            var b = template.AddInstance("B");
            Assert.True(recipes.SetValue(template.Id, a.Id, item.Id, 5));
            Assert.True(recipes.SetValue(template.Id, b.Id, item.Id, 7));

            var setting = new HMINumericUpDownInputSetting();
            setting.SetReference(setting.SourceVar, item.Id);
            template.SetActivatedInstance(a.Id);
            Assert.Equal(5, setting.GetReferencedData(setting.SourceVar));
            Assert.Equal(5, recipes.GetValue(item.Id));

            template.SetActivatedInstance(b.Id);
            Assert.Equal(7, setting.GetReferencedData(setting.SourceVar));
            Assert.True(recipes.SetValue(item.Id, 9));
            Assert.Equal(9, b.GetValueById(item.Id));
            Assert.Equal(5, a.GetValueById(item.Id));
        }

        [Fact]
        public void Rules_VariableValues_Definitions_AndMissingSources()
        {
            var vars = new VariableService();
            var count = AddVariable(vars, "VAR_821", typeof(int));
            Assert.True(count.SetValue(3));
            Assert.False(count.SetValue("three"));
            Assert.False(count.SetValue(null));
            Assert.Equal(3, count.GetValue());
            Assert.False(vars.SetValue("VAR_unknown", 1));

            Assert.True(count.SetDefinition("<=100&&>=0"));
            Assert.False(count.SetDefinition("0..100"));
            Assert.Equal("<=100&&>=0", count.Definition);
            Assert.True(count.CheckValue(100));
            Assert.False(count.CheckValue(101));
            Assert.False(count.CheckValue("1.5"));

            // A link to a source that is gone: no data, the custom value stands in.
            var setting = new HMINumericUpDownInputSetting();
            var limit = setting.CreateRefItem<int>();
            limit.CustomValue = 8;
            Assert.Equal(8, setting.GetReferencedData(limit));
            setting.SetReference(limit, "VAR_822");
            limit.IsReferenceMode = true;
            Assert.Equal(0, setting.GetReferencedData(limit));
            Assert.Equal(8, setting.GetReferencedDataOrCustomValue(limit));
            Assert.False(setting.ValidateRefItem(limit));
        }

        [Fact]
        public void VariablesAndRecipes_SaveAndLoad_KeepDecimals_UnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var vars = new VariableService();
                AddVariable(vars, "VAR_831", typeof(double)).SetValue(2.5);
                AddVariable(vars, "VAR_832", typeof(double[])).SetValue(new[] { 0.5, 1.25 });
                var loadedVars = new VariableService();
                loadedVars.Deserialize(vars.Serialize());
                Assert.Equal(2.5, loadedVars.GetValue("VAR_831"));
                Assert.Equal(new[] { 0.5, 1.25 }, loadedVars.GetValue("VAR_832"));

                var recipes = new RecipeService();
                var template = recipes.AddRecipeTemplate("Product");
                var width = template.AddItem("Width", typeof(double));
                var steps = template.AddItem("Steps", typeof(double[]));
                var a = template.AddInstance("A");
                template.SetActivatedInstance(a.Id);
                Assert.True(recipes.SetValue(width.Id, 2.5));
                Assert.True(recipes.SetValue(steps.Id, new[] { 0.5, 1.25 }));
                var loadedRecipes = new RecipeService();
                loadedRecipes.Deserialize(recipes.Serialize());
                Assert.Equal(2.5, loadedRecipes.GetValue(width.Id));
                Assert.Equal(new[] { 0.5, 1.25 }, loadedRecipes.GetValue(steps.Id));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
