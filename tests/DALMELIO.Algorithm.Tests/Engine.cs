using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Windows.Infrastructure;
using Moq;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The engine's services as the plugin finds them, and the plugin initialized once against
    /// them.
    /// </summary>
    internal sealed class Engine
    {
        public static Engine Instance { get; } = new Engine();

        /// <summary>The engine's atom factory, which the plugin registers its atoms with.</summary>
        public AtomFactoryManager Atoms { get; } = new AtomFactoryManager();

        public HMIFactoryManager Hmi { get; } = new HMIFactoryManager();

        public List<Uri> Resources { get; } = new List<Uri>();

        private Engine()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            // The pack: scheme of the resource URIs, which a WPF application registers.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            Register<ITypeService>(new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                Register<IReferencedDataService>(new ReferencedDataService());

            // The system settings answer every parameter with its default.
            var settings = new Mock<ISystemSettingManager>();
            settings.Setup(m => m.GetParameterValue(It.IsAny<string>(), It.IsAny<string>())).Returns<string, string>((name, value) => value);
            Register(settings.Object);

            // The program's image service, as far as bitmaps are made: plain GDI+ bitmaps.
            var images = new Mock<IImageService>();
            images.Setup(i => i.CreateBitmap(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PixelFormat>()))
                  .Returns<int, int, PixelFormat>((width, height, format) => new BitmapContainer(new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb)));
            Register(images.Object);

            // No licence: every feature reads 0 and the algorithms run in evaluation mode.
            Register(new Mock<ILicenseService>().Object);

            // The open solution's folder, where atoms keep their files.
            var solution = new Mock<IZalnovioService>();
            solution.Setup(z => z.ZalnovioFolder).Returns(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AlgorithmTests"));
            Register(solution.Object);

            var theme = new Mock<IThemeManager>();
            theme.Setup(t => t.AddPluginResources(It.IsAny<string>(), It.IsAny<IEnumerable<Uri>>()))
                 .Callback<string, IEnumerable<Uri>>((name, uris) => Resources.AddRange(uris));
            Register(theme.Object);

            Register<IAtomFactoryManager>(Atoms);
            Register<IHMIFactoryManager>(Hmi);
            Register(new Mock<IPreviewService>().Object);
            // The collection views the setting view models' data lists are, WPF's in the program.
            Register(new Mock<IDisplayManager> { DefaultValue = DefaultValue.Mock }.Object);
            // The variables and recipes whose changes the settings' reference items follow.
            Register(new Mock<IVariableService>().Object);
            Register(new Mock<IRecipeService>().Object);
            // The page an atom stands on, which its reference items offer the outputs of.
            Register(new Mock<IFlowPageService> { DefaultValue = DefaultValue.Mock }.Object);

            new AlgorithmImplementPlugin().Initialize();
        }

        /// <summary>The toolbox entry of a key, "GroupName.Name".</summary>
        public static ToolInfo Tool(string key)
        {
            int dot = key.IndexOf('.');
            return new ToolInfo { GroupName = key.Substring(0, dot), Name = key.Substring(dot + 1) };
        }

        public T Service<T>() where T : class
        {
            return ServiceManager.Instance.GetService<T>();
        }

        private static void Register<T>(T service)
        {
            ServiceManager.Instance.RegisterService(typeof(T), service);
        }
    }
}
