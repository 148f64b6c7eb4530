using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using Moq;
using Xunit;

namespace DALMELIO.App.Tests
{
    /// <summary>
    /// The engine's own atoms and devices as the start registers them (after AppStartTests' set-up
    /// of the program's folder and start): a procedure made from their toolbox keys run by the
    /// engine, devices past their driver check and catalogues, and a new blank solution.
    /// </summary>
    public class EngineAtomsDevicesTests
    {
        private static readonly string Top = AppStartTests.Top;

        /// <summary>
        /// The shell's message box and screen recorder, which InitThemeMananger would
        /// create, answer nothing here, and the WPF dispatcher that App gives runs what it is handed
        /// on the caller's thread.
        /// </summary>
        static EngineAtomsDevicesTests()
        {
            var dispatcher = new Mock<System.Windows.Threading.IDispatcher> { DefaultValue = DefaultValue.Mock };
            dispatcher.Setup(d => d.CheckAccess()).Returns(true);
            dispatcher.Setup(d => d.Invoke(It.IsAny<Action>())).Callback<Action>(a => a());
            dispatcher.Setup(d => d.Invoke(It.IsAny<VDispatcherPriority>(), It.IsAny<Action>())).Callback<VDispatcherPriority, Action>((p, a) => a());
            dispatcher.Setup(d => d.BeginInvoke(It.IsAny<VDispatcherPriority>(), It.IsAny<Action>())).Callback<VDispatcherPriority, Action>((p, a) => a());
            ServiceManager.AssignDispatcherProvider(Mock.Of<System.Windows.Threading.IDispatcherProvider>(p => p.Main == dispatcher.Object));
            ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), Mock.Of<IMessageBoxService>());
            ServiceManager.Instance.RegisterService(typeof(IScreenRecordService), Mock.Of<IScreenRecordService>());
        }

        /// <summary>
        /// The folder of the new blank solution, opened once (closing a solution asks the shell's
        /// pop-up service, which Mono can't load).
        /// </summary>
        internal static readonly Lazy<string> BlankSolution = new Lazy<string>(() =>
        {
            Service<ISolutionManagerService>().OpenBlankProject();
            return Service<IZalnovioService>().ZalnovioFolder;
        });

        private static T Service<T>() where T : class => ServiceManager.Instance.GetService<T>();

        private static IAtom Add(IFlowPage page, string key)
        {
            page.AddAtom(Service<IToolBoxService>().GetToolInfo(key), 40, 80 * page.Atoms.Count);
            return page.Atoms.Last();
        }

        [Fact]
        public void ALoopWritingToAFile_ThenReadingIt_RunsThroughTheEngine_TheConfiguredNumberOfTimes()
        {
            var folder = Path.Combine(Top, "Out" + Guid.NewGuid().ToString("N"));
            _ = BlankSolution.Value;
            var page = Service<IFlowPageService>().FlowPageSet.MainPage;
            var signal = Add(page, "Signal.Initialize");
            var loop = (AtomWhileStart)Add(page, "Logic.WhileStart");
            var write = (AtomWriteText)Add(page, "File.WriteText");
            var end = (AtomWhileEnd)Add(page, "Logic.WhileEnd");
            var read = (AtomReadText)Add(page, "File.ReadText");
            ((AtomWhileStartSetting)loop.Setting).Times.CustomValue = 3;
            var writing = (AtomWriteTextSetting)write.Setting;
            writing.Folder.CustomValue = folder;
            writing.FileName.CustomValue = "Line.txt";
            writing.Content.CustomValue = "ab";
            writing.Mode = FileWriteModeEnum.Append;
            var reading = (AtomReadTextSetting)read.Setting;
            reading.FilePath.CustomValue = Path.Combine(folder, "Line.txt");
            reading.Length.CustomValue = -1;
            page.AddConnector(signal, loop, SignalTypeEnum.AllSignal);
            page.AddConnector(loop, write, SignalTypeEnum.AllSignal);
            page.AddConnector(write, end, SignalTypeEnum.AllSignal);
            page.AddConnector(end, read, SignalTypeEnum.AllSignal);

            try
            {
                Assert.True(ProcessSetService.Instance.Start(() => { }, () => { }, out var isValid));
                Assert.True(isValid);
                Assert.Same(end, loop.End);
                Assert.Equal("ababab", read.OutputItems.GetValueByName("Value"));
            }
            finally
            {
                ProcessSetService.Instance.Stop(() => { });
            }
        }

        [Fact]
        public void AnEngineDevice_PassesItsDriverCheck_AndStopsAtTheLicence()
        {
            var plc = Service<IDeviceFactoryManager>().Create(Service<IToolBoxService>().GetToolInfo("PLC.Siemens"));
            var net = ((PLCInputSettingBase)plc.Setting).NetConfig;
            net.IP = "127.0.0.1";
            net.Port = 9;

            Assert.Equal(DeviceResultEnum.NoLicense, plc.Initialize());
        }

        [Fact]
        public void ALight_HasTheChannelsOfItsModel_AndAnIOCard_ReadsItsModelFromTheShippedCatalogues()
        {
            var light = (LightControllerBase)Service<IDeviceFactoryManager>().Create(Service<IToolBoxService>().GetToolInfo("Light.CST"));
            var card = (IOCardBase)Service<IDeviceFactoryManager>().Create(Service<IToolBoxService>().GetToolInfo("IOCard.Adlink"));
            card.UpdateInputsOutputs();

            Assert.Equal(LightModelEnum.CST, ((LightSettingBase)light.Setting).Model);
            Assert.Equal(4, light.Channels.Count);
            Assert.Equal(IOCardProtocolEnum.AdLink, ((IOCardSettingBase)card.Setting).Protocol);
            Assert.Equal(16, ((IOCardSettingBase)card.Setting).Inputs.Count);
        }

        [Fact]
        public void ANewBlankSolution_HoldsNoCopyOfTheProgram()
        {
            var program = XDocument.Load(Path.Combine(typeof(AppStartTests).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
                .Cast<System.Reflection.AssemblyMetadataAttribute>().Single(a => a.Key == "AppFolder").Value, "VP.App.exe.config"));
            var folder = BlankSolution.Value;

            Assert.Equal(program.Root.Element("Path").Elements().Single(e => (string)e.Attribute("key") == "HMIUserIconsFolder").Attribute("value").Value,
                ResourceManager.AppSettings("Path", "HMIUserIconsFolder", null));
            Assert.Empty(Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories).Select(Path.GetFileName)
                .Intersect(Directory.GetFiles(ServiceManager.RootPath).Select(Path.GetFileName)));
        }
    }
}
