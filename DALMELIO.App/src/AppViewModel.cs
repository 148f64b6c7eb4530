using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Algorithm.License;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Serilogger;
using DALMELIO.Services.ServiceManagerImpl;
using DALMELIO.Services.Specific;
using DALMELIO.Services.Specific.SolutionManager;
using DALMELIO.Services.Specific.ToolBox;
using DALMELIO.Services.SystemService;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using DALMELIO.Services.Zalnovio.DBManager;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;
using DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN;
using DALMELIO.Services.Zalnovio.Device.Communication;
using DALMELIO.Services.Zalnovio.Device.Fake;
using DALMELIO.Services.Zalnovio.Device.IOCard;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.LightController.VisionLight;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Services.Zalnovio.GlobalSignal;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance;
using DALMELIO.Services.Zalnovio.HMI.Tools.Advance.CommonReport;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGPanel;
using DALMELIO.Services.Zalnovio.HMI.Tools.Result;
using DALMELIO.Services.Zalnovio.HMI.Tools.Shape;
using DALMELIO.Services.Zalnovio.HMI.Tools.StaticImage;
using DALMELIO.Services.Zalnovio.HMI.Tools.TabControl;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Others;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Robot;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Services.Zalnovio.Response;
using DALMELIO.Presentation.Shell.Windows;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Windows.Infrastructure.Services;

namespace DALMELIO.App
{
    /// <summary>
    /// The program's start, step by step: each step creates the services of its kind and registers
    /// them under the interfaces their users ask the service manager for, so a later step finds
    /// what an earlier one registered. The steps run in the order the start calls them (see App).
    /// </summary>
    public class AppViewModel
    {
        /// <summary>
        /// Set by InitializeSystemSetting: true while the licence service finds no licence, and
        /// the start then ends.
        /// </summary>
        public bool LicenseError { get; private set; }

        public void InitializeLoggers()
        {
            Logger.ForceWriteLine("Start: {0}", Environment.CommandLine);
        }

        /// <summary>
        /// The settings read through ResourceManager come from the program's config file.
        /// </summary>
        public void InitializeAppSettings(ServiceManagerImpl serviceManagerImpl)
        {
            ResourceManager.Initialize(new AppConfigResourceManager());
        }

        /// <summary>
        /// Loads the system settings (which start the translations) and asks the licence service
        /// for the licence. Throws when the system setting files are missing.
        /// </summary>
        public void InitializeSystemSetting()
        {
            var services = ServiceManager.Instance;
            services.RegisterService(typeof(ISpecifiedSystemSettingManager), new SpecifiedSystemSettingManager());
            services.RegisterService(typeof(ISystemSettingManager), new SystemSettingManagerImpl());
            var licenseService = LicenseService.Instance;
            services.RegisterService(typeof(ILicenseService), licenseService);
            LicenseError = !licenseService.LicenseEffective;
        }

        public void InitializePerformanceService(ServiceManagerImpl serviceManagerImpl)
        {
            serviceManagerImpl.RegisterService(typeof(IPerformanceService), new PerformanceService());
        }

        /// <summary>
        /// The services of the platform's base parts, and the factories and toolbox that the
        /// engine, its atoms and the plugins register in.
        /// </summary>
        public void InitializeCoreServices(ServiceManagerImpl serviceManagerImpl)
        {
            var imageInUseService = new ImageInUseService();
            serviceManagerImpl.RegisterService(typeof(IImageInUseService), imageInUseService);
            serviceManagerImpl.RegisterService(typeof(ImageInUseService), imageInUseService);
            serviceManagerImpl.RegisterService(typeof(ITypeService), new TypeService());
            serviceManagerImpl.RegisterService(typeof(ITypeConverterService), new TypeConverterService());
            serviceManagerImpl.RegisterService(typeof(IWizardManager), new WizardManager());
            serviceManagerImpl.RegisterService(typeof(IHostManager), new HostManager());
            serviceManagerImpl.RegisterService(typeof(IAtomFactoryManager), new AtomFactoryManager());
            serviceManagerImpl.RegisterService(typeof(IDeviceFactoryManager), new DeviceFactoryManager());
            serviceManagerImpl.RegisterService(typeof(IHMIFactoryManager), new HMIFactoryManager());
            serviceManagerImpl.RegisterService(typeof(IToolBoxService), new ToolBoxService());
            serviceManagerImpl.RegisterService(typeof(IImageService), new DALMELIO.Presentation.ViewModels.ImageService());
            serviceManagerImpl.RegisterService(typeof(IDiagramDesignerService), new DiagramDesignerService());
            serviceManagerImpl.RegisterService(typeof(IImage3DService), new Image3DService());
        }

        /// <summary>
        /// The engine's services, in the order their constructors fetch each other.
        /// </summary>
        public void InitializeVspService(ServiceManagerImpl serviceManagerImpl)
        {
            serviceManagerImpl.RegisterService(typeof(IMessengerService), new MessengerService());
            serviceManagerImpl.RegisterService(typeof(IImageStorageService), new ImageStorageService());
            serviceManagerImpl.RegisterService(typeof(ICTAnalysisService), new CTAnalysisService());
            serviceManagerImpl.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
            serviceManagerImpl.RegisterService(typeof(IZalnovioService), new ZalnovioService());
            serviceManagerImpl.RegisterService(typeof(IBuildResultService), new BuildResultService());
            serviceManagerImpl.RegisterService(typeof(IAlgoCntrFlowService), new AlgoCntrFlowService());
            serviceManagerImpl.RegisterService(typeof(IFlowPageService), new FlowPageService());
            serviceManagerImpl.RegisterService(typeof(IHMIService), new HMIService());
            serviceManagerImpl.RegisterService(typeof(IVariableService), new VariableService());
            serviceManagerImpl.RegisterService(typeof(IRecipeService), new RecipeService());
            serviceManagerImpl.RegisterService(typeof(IMonitorService), new MonitorService());
            serviceManagerImpl.RegisterService(typeof(ISystemVariableService), new SytemVariableService());
            serviceManagerImpl.RegisterService(typeof(IGlobalSignalService), new GlobalSignalService());
            var deviceService = new DeviceService();
            serviceManagerImpl.RegisterService(typeof(IDeviceService), deviceService);
            serviceManagerImpl.RegisterService(typeof(DeviceService), deviceService);
            serviceManagerImpl.RegisterService(typeof(IMPAService), new MPAService());
            serviceManagerImpl.RegisterService(typeof(IResponseService), new ResponseService());
            serviceManagerImpl.RegisterService(typeof(IDBManagerService), new DBManagerService());
            serviceManagerImpl.RegisterService(typeof(IAccountAuthorityService), new AccountAuthorityService());
            serviceManagerImpl.RegisterService(typeof(ILoggerService), new LoggerService());
            serviceManagerImpl.RegisterService(typeof(ISearchService), new SearchServiceImpl());
            serviceManagerImpl.RegisterService(typeof(ISignalOutputItemsService), new SignalOutputItemsService());
            serviceManagerImpl.RegisterService(typeof(IHelpTopicService), new HelpTopicService());
            serviceManagerImpl.RegisterService(typeof(ISolutionManagerService), new SolutionManagerService());
            serviceManagerImpl.RegisterService(typeof(IRealTimeInteropService), new RealTimeInteropService());
            serviceManagerImpl.RegisterService(typeof(IServiceToolService), new ServiceToolServiceImpl());
        }

        /// <summary>
        /// The plugin manager, with the plugins found in the external-plugin folder: in each of its
        /// folders, the classes that implement IPlugin, public or not, in the assemblies there. An
        /// assembly that cannot be read is logged and skipped.
        /// </summary>
        public void InitializePluginService(ServiceManagerImpl serviceManagerImpl)
        {
            var folder = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"));
            var types = new HashSet<Type>();
            foreach (var file in Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(d => d).SelectMany(d => Directory.GetFiles(d, "*.dll")) : new string[0])
            {
                try
                {
                    types.UnionWith(Assembly.LoadFrom(file).GetTypes().Where(t => typeof(IPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract));
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is ReflectionTypeLoadException || ex is FileLoadException)
                {
                    Logger.WriteLineError("No plugin loaded from {0}: {1}", file, ex.Message);
                }
            }
            var plugins = types.Select(t => (IPlugin)Activator.CreateInstance(t, true)).ToList();
            serviceManagerImpl.RegisterService(typeof(IVPPluginManagerService), new VPPluginManagerService(plugins));
        }

        public void InitializeCalcExpressionService(ServiceManagerImpl serviceManagerImpl)
        {
            serviceManagerImpl.RegisterService(typeof(ICalcExpressionService), new CalcExpressionService());
        }

        public void InitialTaskManager(ServiceManagerImpl serviceManagerImpl)
        {
            serviceManagerImpl.RegisterService(typeof(ITaskManagerFactory), TaskManagerFactory.Instance);
            serviceManagerImpl.RegisterService(typeof(ITaskManager), TaskManagerFactory.Instance.GetTaskManager("Main"));
        }

        /// <summary>
        /// The theme manager, which reads the themes under the root path and merges the plugins'
        /// resources, and the shell's UI services, which the plugins' Initialize and the operator
        /// windows use (the development modules host those windows with this start). While the
        /// wizard manager is open, its wizard window shows (centred on the screen, as it has no
        /// owner) and runs the wizard's task (opening a solution, saving it, ...).
        /// </summary>
        public void InitThemeMananger()
        {
            var services = ServiceManager.Instance;
            var wizardManager = services.GetService<IWizardManager>();
            WizardWindow wizardWindow = null;
            wizardManager.IsOpenChanged += (sender, e) => System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (wizardManager.IsOpen && wizardWindow == null)
                {
                    wizardWindow = new WizardWindow(wizardManager);
                    wizardWindow.Show();
                }
                else if (!wizardManager.IsOpen && wizardWindow != null)
                {
                    wizardWindow.Close();
                    wizardWindow = null;
                }
            }));
            services.RegisterService(typeof(IThemeManager), new ThemeManager());
            services.RegisterService(typeof(IMessageBoxService), new MessageBoxService());
            services.RegisterService(typeof(IWindowPopupService), new WindowPopupService());
            services.RegisterService(typeof(IDisplayManager), new DisplayManager());
            services.RegisterService(typeof(IModalActionService), new ModalActionService());
            services.RegisterService(typeof(IPreviewService), new PreviewService());
            services.RegisterService(typeof(IScreenRecordService), new ScreenRecordService());
            services.RegisterService(typeof(IStatusInfoDisplay), new StatusInfoDisplay());
        }

        /// <summary>
        /// The engine's own atoms, under the keys of their tools in the toolbox (AtomsGroup.xml).
        /// </summary>
        public void InitializeAtomConfiguration()
        {
            var atoms = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            atoms.RegisterCreator("Auto.Fake", key => new AtomFake());
            atoms.RegisterCreator("Auto.GroupStart", key => new AtomGroupStart());
            atoms.RegisterCreator("Module.ModuleIdoc", key => new AtomGroupModule());
            atoms.RegisterCreator("Signal.Initialize", key => new AtomInitialize());
            atoms.RegisterCreator("Signal.UnInitialize", key => new AtomUnInitialize());
            atoms.RegisterCreator("Signal.DataReceived", key => new AtomDataReceived());
            atoms.RegisterCreator("Signal.Button", key => new AtomButton());
            atoms.RegisterCreator("Signal.IOScan", key => new AtomIOScan());
            atoms.RegisterCreator("Signal.PLCScan", key => new AtomPLCScan());
            atoms.RegisterCreator("Signal.Schedule", key => new AtomSchedule());
            atoms.RegisterCreator("Signal.Timer", key => new AtomTimer());
            atoms.RegisterCreator("ImageAcq.SnapUniversal", key => new AtomSnapUniversal());
            atoms.RegisterCreator("ImageAcq.SaveBitmap", key => new AtomSaveImage());
            atoms.RegisterCreator("ImageAcq.ResertHardSnap", key => new AtomResertHardSnap());
            atoms.RegisterCreator("ImageAcq.Light", key => new AtomLightSetup());
            atoms.RegisterCreator("ImageAcq.Laser3DSnap", key => new Atom3DSnap());
            atoms.RegisterCreator("ImageAcq.SetCameraParameter", key => new AtomSetCameraParameter());
            atoms.RegisterCreator("ImageAcq.Set3DCameraParameter", key => new AtomSet3DCameraParameter());
            atoms.RegisterCreator("ImageAcq.ZmapToImage", key => new AtomZmapToImage());
            atoms.RegisterCreator("ImageAcq.SaveZmap", key => new AtomSaveZmap());
            atoms.RegisterCreator("ImageAcq.SnapMpa", key => new AtomSnapMpa());
            atoms.RegisterCreator("ImageAcq.UseMpa", key => new AtomUseMpa());
            atoms.RegisterCreator("CommonIO.ReadData", key => new AtomReadData());
            atoms.RegisterCreator("CommonIO.WriteData", key => new AtomWriteData());
            atoms.RegisterCreator("CommonIO.ClearData", key => new AtomClearData());
            atoms.RegisterCreator("CommonIO.PLCRead", key => new AtomPLCRead());
            atoms.RegisterCreator("CommonIO.PLCWrite", key => new AtomPLCWrite());
            atoms.RegisterCreator("CommonIO.ReadIO", key => new AtomReadIO());
            atoms.RegisterCreator("CommonIO.WaitIO", key => new AtomWaitIO());
            atoms.RegisterCreator("CommonIO.WriteIO", key => new AtomWriteIO());
            atoms.RegisterCreator("Setting.Constant", key => new AtomConstant());
            atoms.RegisterCreator("Setting.NumericExpression", key => new AtomNumericExpression());
            atoms.RegisterCreator("Setting.LogicalOperation", key => new AtomLogicalOperation());
            atoms.RegisterCreator("Setting.CaseSelect", key => new AtomCaseSelect());
            atoms.RegisterCreator("Setting.DataConvertor", key => new AtomConverter());
            atoms.RegisterCreator("Setting.MultiConvertor", key => new AtomMultiConverter());
            atoms.RegisterCreator("Setting.DataAcquisition", key => new AtomDataAcquisition());
            atoms.RegisterCreator("Utility.Log", key => new AtomLog());
            atoms.RegisterCreator("Utility.WriteVariable", key => new AtomWriteVariable());
            atoms.RegisterCreator("Utility.WriteVariableAdvanced", key => new AtomWriteVariableAdvanced());
            atoms.RegisterCreator("Utility.SwitchRecipe", key => new AtomSwitchRecipe());
            atoms.RegisterCreator("Utility.GarbageCollector", key => new AtomGC());
            atoms.RegisterCreator("Utility.CExpression", key => new AtomCSExpression());
            atoms.RegisterCreator("Utility.Counter", key => new AtomCounter());
            atoms.RegisterCreator("Utility.CPUStatus", key => new AtomCPUStatus());
            atoms.RegisterCreator("Utility.MemoryStatus", key => new AtomMemoryStatus());
            atoms.RegisterCreator("Utility.TimeCountor", key => new AtomTimeCountor());
            atoms.RegisterCreator("Utility.Delay", key => new AtomDelay());
            atoms.RegisterCreator("Utility.DialogConfirm", key => new AtomDialogConfirm());
            atoms.RegisterCreator("Utility.DialogOpen", key => new AtomDialogOpen());
            atoms.RegisterCreator("Result.ResultDataAnalysis", key => new AtomResultDataAnalyse());
            atoms.RegisterCreator("Result.ResultDataConnection", key => new AtomResultDataConnection());
            atoms.RegisterCreator("Result.DataCompensation", key => new AtomResultDataCompensation());
            atoms.RegisterCreator("Result.ExportCSV", key => new AtomResultDataExportCSV());
            atoms.RegisterCreator("Guide.GuideCalculation", key => new AtomGuideCalculation());
            atoms.RegisterCreator("Robot.GetPosition", key => new AtomGetPosition());
            atoms.RegisterCreator("Robot.MoveAbs", key => new AtomMoveAbsolute());
            atoms.RegisterCreator("Robot.VGC", key => new AtomVacuumGripperControl());
            atoms.RegisterCreator("Robot.ReturnHome", key => new AtomReturnToHome());
            atoms.RegisterCreator("File.CsvWriter", key => new AtomWriteCsv());
            atoms.RegisterCreator("Signal.DataStreamReceived", key => new AtomDataStreamReceived());
            atoms.RegisterCreator("CommonIO.ReadDataStream", key => new AtomReadDataStream());
            atoms.RegisterCreator("CommonIO.WriteDataStream", key => new AtomWriteDataStream());
            atoms.RegisterCreator("Utility.SaveVariableRecipe", key => new AtomSaveVariableRecipe());
            atoms.RegisterCreator("Utility.CurrentTime", key => new AtomCurrentTime());
            atoms.RegisterCreator("Utility.CollectionTool", key => new AtomCollectiveOperation());
            atoms.RegisterCreator("Connector.DLSetPin", key => new AtomDLSetPin());
            atoms.RegisterCreator("File.ReadText", key => new AtomReadText());
            atoms.RegisterCreator("File.WriteText", key => new AtomWriteText());
            atoms.RegisterCreator("File.FileMove", key => new AtomFileMove());
            atoms.RegisterCreator("File.FolderMove", key => new AtomFolderMove());
            atoms.RegisterCreator("File.DeleteFolder", key => new AtomFolderDelete());
            atoms.RegisterCreator("File.DeleteFile", key => new AtomFileDelete());
            atoms.RegisterCreator("Logic.BranchStart", key => new AtomBranchStart());
            atoms.RegisterCreator("Logic.BranchEnd", key => new AtomBranchEnd());
            atoms.RegisterCreator("Logic.WhileStart", key => new AtomWhileStart());
            atoms.RegisterCreator("Logic.WhileEnd", key => new AtomWhileEnd());
            atoms.RegisterCreator("Logic.Queue", key => new AtomQueue());
            atoms.RegisterCreator("Logic.Summary", key => new AtomSummary());
        }

        /// <summary>
        /// The engine's own operator window tools, under the keys of their tools in the toolbox
        /// (HMIToolGroup.xml).
        /// </summary>
        public void InitializeHMIConfiguration()
        {
            var tools = ServiceManager.Instance.GetService<IHMIFactoryManager>();
            tools.RegisterCreator("Basic.RunButton", key => new HMIRunButton());
            tools.RegisterCreator("Basic.Button", key => new HMIButton());
            tools.RegisterCreator("Basic.SwitchButton", key => new HMISwitchButton());
            tools.RegisterCreator("Basic.Online", key => new HMIOnline());
            tools.RegisterCreator("Basic.NumericUpDown", key => new HMINumericUpDown());
            tools.RegisterCreator("Basic.VariableString", key => new HMIVariableString());
            tools.RegisterCreator("Basic.TextBlock", key => new HMITextBlock());
            tools.RegisterCreator("Basic.Line", key => new HMILine());
            tools.RegisterCreator("Basic.HMIShape", key => new HMIShape());
            tools.RegisterCreator("Basic.StaticImage", key => new HMIStaticImage());
            tools.RegisterCreator("Basic.DeviceStatus", key => new HMIDeviceStatus());
            tools.RegisterCreator("Basic.StatusLight", key => new HMIStatusLight());
            tools.RegisterCreator("Basic.PLCPinStatus", key => new HMIPLCPinStatus());
            tools.RegisterCreator("Basic.IOCardPinStatus", key => new HMIIOCardPinStatus());
            tools.RegisterCreator("Basic.VisionControler", key => new HMIVisionControler());
            tools.RegisterCreator("Result.OKNG", key => new HMIOKNG());
            tools.RegisterCreator("Result.HMIOKNGPanel", key => new HMIOKNGPanel());
            tools.RegisterCreator("Result.Label", key => new HMILabel());
            tools.RegisterCreator("Result.Image", key => new HMIImage());
            tools.RegisterCreator("Result.LogViewer", key => new HMILogView());
            tools.RegisterCreator("Table.CommonReport", key => new HMICommonReportTable());
            tools.RegisterCreator("Table.CombineReport", key => new HMICombineReportTable());
            tools.RegisterCreator("Advance.HMIDialogOpen", key => new HMIDialogOpen());
            tools.RegisterCreator("Advance.TabControl", key => new HMITabControl());
            tools.RegisterCreator("Advance.CommonAtomEditor", key => new HMIAdvanceCommonAtomEditor());
            tools.RegisterCreator("Advance.AddProduct", key => new HMIAddProduct());
        }

        /// <summary>
        /// The engine's own devices, under the keys that DeviceHelper gives their device types
        /// (DeviceGroup.xml lists them).
        /// </summary>
        public void InitializeDeviceConfiguration()
        {
            var devices = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
            devices.RegisterCreator("3D.Keyence", key => new Camera3DKeyence());
            devices.RegisterCreator("3D.SSZN", key => new Camera3DSszn());
            devices.RegisterCreator("PLC.Keyence", key => new PLCKeyence());
            devices.RegisterCreator("PLC.Siemens", key => new PLCSiemens());
            devices.RegisterCreator("PLC.Inovance", key => new PLCInovance());
            devices.RegisterCreator("PLC.Mitsubishi", key => new PLCMitsubishi());
            devices.RegisterCreator("PLC.Ormron", key => new PLCOrmron());
            devices.RegisterCreator("PLC.Beckhoff", key => new PLCBeckhoff());
            devices.RegisterCreator("PLC.AllenBradley", key => new PLCAllenBradley());
            devices.RegisterCreator("PLC.ModBus", key => new PLCModBus());
            devices.RegisterCreator("Communication.SerialPort", key => new SerialPortDevice());
            devices.RegisterCreator("Communication.Tcp", key => new Tcp());
            devices.RegisterCreator("Communication.TcpStream", key => new TcpStream());
            devices.RegisterCreator("IOCard.Adlink", key => new AdLinkIOCard());
            devices.RegisterCreator("Light.CST", key => new CstLight());
            devices.RegisterCreator("Light.LinkHou", key => new LinkHouLight());
            devices.RegisterCreator("Light.OPT", key => new OptLight());
            devices.RegisterCreator("Light.JiaLi", key => new JiaLiLight());
            devices.RegisterCreator("Light.VisionLight", key => new VisionLightControl());
            devices.RegisterCreator("Light.Lux", key => new LuxLight());
            devices.RegisterCreator("FakeDevice.FakeDevice", key => new FakeDevice());
            foreach (var deviceType in new[]
            {
                DeviceTypeEnum.Camera3DKeyence, DeviceTypeEnum.Camera3DSSZN, DeviceTypeEnum.PLCKeyence, DeviceTypeEnum.PLCSiemens,
                DeviceTypeEnum.PLCInovance, DeviceTypeEnum.PLCMitsubishi, DeviceTypeEnum.PLCOrmron, DeviceTypeEnum.PLCBeckhoff,
                DeviceTypeEnum.PLCAllenBradley, DeviceTypeEnum.PLCModBus, DeviceTypeEnum.CommunicationSerialPort, DeviceTypeEnum.CommunicationTcp,
                DeviceTypeEnum.CommunicationTcpStream, DeviceTypeEnum.IOCardAdlink, DeviceTypeEnum.LightCST, DeviceTypeEnum.LightLinkHou,
                DeviceTypeEnum.LightOPT, DeviceTypeEnum.LightJiaLi, DeviceTypeEnum.LightVision, DeviceTypeEnum.LightLux, DeviceTypeEnum.FakeDevice
            })
            {
                devices.DeviceDriverManager.Register(deviceType, d => true);
            }
        }

        /// <summary>
        /// Calls Initialize on each plugin that the plugin manager holds; a plugin that fails is
        /// logged and the others go on, unless throwOnError.
        /// </summary>
        public void InitializePlugins(bool throwOnError = false)
        {
            foreach (var module in ServiceManager.Instance.GetService<IVPPluginManagerService>().GetAllPlugins())
            {
                try
                {
                    module.Plugin.Initialize();
                }
                catch (Exception ex) when (!throwOnError)
                {
                    Logger.WriteLineError("Plugin {0} failed: {1}", module.Name, ex);
                }
            }
        }
    }
}
