using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Log;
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

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// The engine's services as the plugin finds them, and the plugin initialized once against
    /// them (without a licence of the vision library, as the stand-in has none).
    /// </summary>
    internal sealed class Engine
    {
        public static Engine Instance { get; } = new Engine();

        /// <summary>The engine's atom factory, which the plugin registers its atoms with.</summary>
        public AtomFactoryManager Atoms { get; } = new AtomFactoryManager();

        public HMIFactoryManager Hmi { get; } = new HMIFactoryManager();

        /// <summary>The resource dictionaries the plugin hands to the theme manager.</summary>
        public List<Uri> Resources { get; } = new List<Uri>();

        /// <summary>What the operation log was told, one entry per call.</summary>
        public List<string> OperationLog { get; } = new List<string>();

        public CognexPlugin Plugin { get; } = new CognexPlugin();

        private Engine()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            Register<ITypeService>(new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                Register<IReferencedDataService>(new ReferencedDataService());

            var settings = new Mock<ISystemSettingManager>();
            settings.Setup(m => m.GetParameterValue(It.IsAny<string>(), It.IsAny<string>())).Returns<string, string>((name, value) => value);
            Register(settings.Object);

            // The program's image service, as far as bitmaps are made: plain GDI+ bitmaps.
            var images = new Mock<IImageService>();
            images.Setup(i => i.CreateBitmap(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PixelFormat>()))
                  .Returns<int, int, PixelFormat>((width, height, format) => new BitmapContainer(new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb)));
            Register(images.Object);

            Register(new Mock<ILicenseService>().Object);

            // No cycle-time analysis: the atoms' times are not submitted.
            Register(new Mock<ICTAnalysisService>().Object);

            var solution = new Mock<IZalnovioService>();
            solution.Setup(z => z.ZalnovioFolder).Returns(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CognexExtTests"));
            Register(solution.Object);

            var theme = new Mock<IThemeManager>();
            theme.Setup(t => t.AddPluginResources(It.IsAny<string>(), It.IsAny<IEnumerable<Uri>>()))
                 .Callback<string, IEnumerable<Uri>>((name, uris) => Resources.AddRange(uris));
            Register(theme.Object);

            // The operation log, which the tool-block comparison writes its summary to.
            var operationLog = new Mock<IOperationLog>();
            operationLog.Setup(l => l.WriteOperationLog(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
                        .Callback<string, string, string>((module, action, detail) => OperationLog.Add(detail));
            var logger = new Mock<ILoggerService>();
            logger.Setup(l => l.OperationLog).Returns(operationLog.Object);
            // The running log takes errors only.
            logger.Setup(l => l.LogConfig).Returns(Mock.Of<ILogConfig>(c => c.Level == DALMELIO.Core.Enums.LogLevel.Error));
            Register(logger.Object);

            Register<IAtomFactoryManager>(Atoms);
            Register<IHMIFactoryManager>(Hmi);
            Register(new Mock<IPreviewService>().Object);

            Plugin.Initialize();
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
