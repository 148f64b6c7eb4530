using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Switching the active recipe instance of a template that holds a module path.
    /// </summary>
    public class RecipeSwitchTests
    {
        static RecipeSwitchTests()
        {
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
        }

        private static IDisposable Use<T>(T service) where T : class
        {
            var previous = ServiceManager.Instance.GetService<T>();
            ServiceManager.Instance.RegisterService(typeof(T), service);
            return new Restore(() => ServiceManager.Instance.RegisterService(typeof(T), previous));
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action _action;
            public Restore(Action action) { _action = action; }
            public void Dispose() { _action(); }
        }

        [Fact]
        public void ForcedReactivation_OfTheActiveInstance_SendsTheSwitchSignal()
        {
            var recipes = new RecipeService();
            var signals = new Mock<IGlobalSignalService>();
            // Like the signal service, a switch is prepared only for a known template id.
            signals.Setup(x => x.PreSwitchRecipe(It.IsAny<string>()))
                .Returns<string>(id => recipes.Templates.Any(t => t.Id == id));
            var sent = new List<SwitchRecipeSignal>();
            signals.Setup(x => x.RecipeInstanceChanged(It.IsAny<IGlobalSignal>()))
                .Callback<IGlobalSignal>(s => sent.Add((SwitchRecipeSignal)s)).Returns(true);

            // A main page with no atoms, so no group module waits for the switch.
            var flows = new Mock<IFlowPageService> { DefaultValue = DefaultValue.Mock };

            using (Use<IRecipeService>(recipes))
            using (Use<IGlobalSignalService>(signals.Object))
            using (Use<IFlowPageService>(flows.Object))
            {
                var template = recipes.AddRecipeTemplate("Product");
                template.AddItem("Module", typeof(ModulePath));
                var a = template.AddInstance("A");
                template.SetActivatedInstance(a.Id);
                template.SetActivatedInstance(a.Id, true);

                var signal = Assert.Single(sent);
                Assert.Equal(template.Id, signal.TemplateID);
                Assert.Equal(a.Id, signal.InstanceID);
            }
        }
    }
}
