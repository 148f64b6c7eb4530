using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using Moq;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.Tests
{
    /// <summary>
    /// The engine's services as the plugin finds them, and the plugin initialized once against
    /// them.
    /// </summary>
    internal sealed class Engine
    {
        public static Engine Instance { get; } = new Engine();

        /// <summary>The engine's atom factory, which the plugin registers its atom with.</summary>
        public AtomFactoryManager Atoms { get; } = new AtomFactoryManager();

        public List<Uri> Resources { get; } = new List<Uri>();

        private Engine()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // The pack: scheme of the resource URIs, which a WPF application registers.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            Register<ITypeService>(new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                Register<IReferencedDataService>(new ReferencedDataService());
            // No licence: the algorithms run in evaluation mode.
            Register(new Mock<ILicenseService>().Object);

            var theme = new Mock<IThemeManager>();
            theme.Setup(t => t.AddPluginResources(It.IsAny<string>(), It.IsAny<IEnumerable<Uri>>()))
                 .Callback<string, IEnumerable<Uri>>((name, uris) => Resources.AddRange(uris));
            Register(theme.Object);
            Register<IAtomFactoryManager>(Atoms);
            // The collection views of the setting view model's data lists, WPF's in the program.
            Register(new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            Register(new Mock<IZalnovioService>().Object);
            // The variables and recipes whose changes the settings' reference items follow.
            Register(new Mock<IVariableService>().Object);
            Register(new Mock<IRecipeService>().Object);
            // The page an atom stands on, which its reference items offer the outputs of.
            Register(new Mock<IFlowPageService> { DefaultValue = DefaultValue.Mock }.Object);

            new FourSidesSeekCenterPlugin().Initialize();
        }

        /// <summary>The toolbox entry of a key, "GroupName.Name".</summary>
        public static ToolInfo Tool(string key)
        {
            int dot = key.IndexOf('.');
            return new ToolInfo { GroupName = key.Substring(0, dot), Name = key.Substring(dot + 1) };
        }

        private static void Register<T>(T service)
        {
            ServiceManager.Instance.RegisterService(typeof(T), service);
        }
    }
}
