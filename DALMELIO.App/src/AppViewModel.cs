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
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Presentation.ViewModels.AtomSetting.FileIO;
using DALMELIO.Presentation.ViewModels.AtomSetting.Flow;
using DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis;
using DALMELIO.Presentation.ViewModels.AtomSetting.Robot;
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting;
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting.MultiConverter;
using DALMELIO.Presentation.ViewModels.AtomSetting.Signal;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Device.Communication;
using DALMELIO.Presentation.ViewModels.Device.IOCard;
using DALMELIO.Presentation.ViewModels.Device.Light;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Advance;
using DALMELIO.Presentation.ViewModels.HMI.Basic;
using DALMELIO.Presentation.ViewModels.HMI.Result;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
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
            wizardManager.IsOpenChanged += (sender, e) =>
            {
                // Each change in its turn: a wizard started right after another one closed gets a
                // window of its own, which runs its task.
                var isOpen = wizardManager.IsOpen;
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (isOpen && wizardWindow == null)
                    {
                        wizardWindow = new WizardWindow(wizardManager);
                        wizardWindow.Show();
                    }
                    else if (!isOpen && wizardWindow != null)
                    {
                        wizardWindow.Close();
                        wizardWindow = null;
                    }
                }));
            };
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
            // Their setting view models, with the templates of their views in the shell's resources
            // (which also hold those of the engine's devices and operator window tools), loaded as
            // the plugins' resources are.
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources("DALMELIO.Presentation.Shell",
                new List<Uri> { new Uri("pack://application:,,,/DALMELIO.Presentation.Shell;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute) });
            var views = atoms.AtomSettingVMCreatorFactory;
            views.RegisterViewModelCreator(typeof(AtomDataReceived), atom => new AtomSettingDataReceivedViewModel(atom), atom => "Atom.Setting.Signal.DataReceived.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDataStreamReceived), atom => new AtomSettingDataStreamReceivedViewModel(atom), atom => "Atom.Setting.Signal.DataStreamReceived.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomIOScan), atom => new AtomSettingIOScanViewModel(atom), atom => "Atom.Setting.Signal.IOScan.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomPLCScan), atom => new AtomSettingPLCScanViewModel(atom), atom => "Atom.Setting.Signal.PLCScan.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSchedule), atom => new AtomSettingScheduleViewModel(atom), atom => "Atom.Setting.Signal.Schedule.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomTimer), atom => new AtomSettingTimerViewModel(atom), atom => "Atom.Setting.Signal.Timer.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSnapUniversal), atom => new AtomSettingSnapUniversalViewModel(atom), atom => "Atom.Setting.ImageAcq.Snap.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSnapMpa), atom => new AtomSettingSnapMpaViewModel(atom), atom => "Atom.Setting.ImageAcq.SnapMpa.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSaveImage), atom => new AtomSettingSaveImageViewModel(atom), atom => "Atom.Setting.ImageAcq.SaveImage.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSaveZmap), atom => new AtomSettingSaveZmapViewModel(atom), atom => "Atom.Setting.ImageAcq.SaveZmap.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomResertHardSnap), atom => new AtomSettingResertHardSnapViewModel(atom), atom => "Atom.Setting.ImageAcq.ResertHardSnap.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomLightSetup), atom => new AtomLightSetupViewModel(atom), atom => "Atom.Setting.ImageAcq.LightSetup.DataTemplate");
            views.RegisterViewModelCreator(typeof(Atom3DSnap), atom => new Atom3DSnapViewModel(atom), atom => "Atom.Setting.ImageAcq.Laser3DSnap.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSetCameraParameter), atom => new AtomSettingSetCameraParameterViewModel(atom), atom => "Atom.Setting.ImageAcq.SetCameraParameter.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSet3DCameraParameter), atom => new AtomSettingSet3DCameraParameterViewModel(atom), atom => "Atom.Setting.ImageAcq.Set3DCameraParameter.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomZmapToImage), atom => new AtomSettingZmapToImageViewModel(atom), atom => "Atom.Setting.ImageAcq.ZmapToImage.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomUseMpa), atom => new AtomSettingUseMpaViewModel(atom), atom => "Atom.Setting.ImageAcq.UseMpa.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomReadData), atom => new AtomSettingReadDataViewModel(atom), atom => "Atom.Setting.CommonIO.ReadData.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteData), atom => new AtomSettingWriteDataViewModel(atom), atom => "Atom.Setting.CommonIO.WriteData.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomClearData), atom => new AtomSettingClearDataViewModel(atom), atom => "Atom.Setting.CommonIO.ClearData.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomReadDataStream), atom => new AtomSettingReadDataStreamViewModel(atom), atom => "Atom.Setting.CommonIO.ReadDataStream.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteDataStream), atom => new AtomSettingWriteDataStreamViewModel(atom), atom => "Atom.Setting.CommonIO.WriteDataStream.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomPLCRead), atom => new AtomSettingPLCReadViewModel(atom), atom => "Atom.Setting.CommonIO.PLCRead.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomPLCWrite), atom => new AtomSettingPLCWriteViewModel(atom), atom => "Atom.Setting.CommonIO.PLCWrite.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomReadIO), atom => new AtomSettingReadIOViewModel(atom), atom => "Atom.Setting.CommonIO.ReadIO.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWaitIO), atom => new AtomSettingWaitIOViewModel(atom), atom => "Atom.Setting.CommonIO.WaitIO.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteIO), atom => new AtomSettingWriteIOViewModel(atom), atom => "Atom.Setting.CommonIO.WriteIO.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomConstant), atom => new AtomSettingConstantViewModel(atom), atom => "Atom.Setting.Setting.Constant.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomNumericExpression), atom => new AtomSettingNumericExpressionViewModel(atom), atom => "Atom.Setting.Setting.NumericExpression.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCaseSelect), atom => new AtomSettingCaseSelectViewModel(atom), atom => "Atom.Setting.Setting.CaseSelect.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomConverter), atom => new AtomSettingConverterViewModel(atom), atom => "Atom.Setting.Setting.DataConvertor.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomMultiConverter), atom => new AtomSettingMultiConverterViewModel(atom), atom => "Atom.Setting.Setting.MultiConvertor.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDataAcquisition), atom => new AtomSettingDataAcquisitionViewModel(atom), atom => "Atom.Setting.Setting.DataAcquisition.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomLogicalOperation), atom => new AtomSettingLogicalOperationViewModel(atom), atom => "Atom.Setting.Utility.LogicalOperation.DataTemplate");
            views.RegisterViewModelCreator(typeof(StringToolAtom), atom => new AtomSettingStringToolViewModel(atom), atom => "Atom.Setting.Utility.StringTool.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCollectiveOperation), atom => new AtomSettingCollectionToolViewModel(atom), atom => "Atom.Setting.Utility.CollectionTool.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomLog), atom => new AtomSettingLogViewModel(atom), atom => "Atom.Setting.Utility.Log.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteVariable), atom => new AtomSettingWriteVariableViewModel(atom), atom => "Atom.Setting.Utility.WriteVariable.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteVariableAdvanced), atom => new AtomSettingWriteVariableAdvancedViewModel(atom), atom => "Atom.Setting.Utility.WriteVariableAdvanced.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSwitchRecipe), atom => new AtomSettingSwitchRecipeViewModel(atom), atom => "Atom.Setting.Utility.SwitchRecipe.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomGC), atom => new AtomSettingGCViewModel(atom), atom => "Atom.Setting.Utility.GarbageCollector.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCSExpression), atom => new AtomSettingCSExpressionViewModel(atom), atom => "Atom.Setting.Utility.CExpression.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCounter), atom => new AtomSettingCounterViewModel(atom), atom => "Atom.Setting.Utility.Counter.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCPUStatus), atom => new AtomSettingCPUStatusViewModel(atom), atom => "Atom.Setting.Utility.CPUStatus.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomMemoryStatus), atom => new AtomSettingMemoryStatusViewModel(atom), atom => "Atom.Setting.Utility.MemoryStatus.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomTimeCountor), atom => new AtomSettingTimeCountorViewModel(atom), atom => "Atom.Setting.Utility.TimeCountor.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDelay), atom => new AtomSettingDelayViewModel(atom), atom => "Atom.Setting.Utility.Delay.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDialogConfirm), atom => new AtomSettingDialogConfirmViewModel(atom), atom => "Atom.Setting.Utility.DialogConfirm.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDialogOpen), atom => new AtomSettingDialogOpenViewModel(atom), atom => "Atom.Setting.Utility.DialogOpen.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomCurrentTime), atom => new AtomSettingCurrentTimeViewModel(atom), atom => "Atom.Setting.Utility.CurrentTime.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomResultDataAnalyse), atom => new AtomSettingResultDataAnalyseViewModel(atom), atom => "Atom.Setting.ResultDataAnalysis.ResultDataAnalyse.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomResultDataConnection), atom => new AtomSettingResultDataConnectionViewModel(atom), atom => "Atom.Setting.ResultDataAnalysis.ResultDataConnection.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomResultDataCompensation), atom => new AtomSettingResultDataCompensationViewModel(atom), atom => "Atom.Setting.ResultDataAnalysis.DataCompensation.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomResultDataExportCSV), atom => new AtomSettingResultDataExportCSVViewModel(atom), atom => "Atom.Setting.ResultDataAnalysis.ExportCSV.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomGuideCalculation), atom => new AtomGuideCalculationViewModel(atom), atom => "Atom.Setting.Guide.GuideCalculation.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomHandEye), atom => new AtomSettingHandEyeViewModel(atom), atom => "Atom.Setting.HandEye.HandEye.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomDLSetPin), atom => new AtomSettingDLSetPinViewModel(atom), atom => "Atom.Setting.Connector.DLSetPin.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomGetPosition), atom => new AtomGetPositionViewModel(atom), atom => "Atom.Setting.Robot.GetPosition.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomMoveAbsolute), atom => new AtomMoveAbsoluteViewModel(atom), atom => "Atom.Setting.Robot.MoveAbs.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomVacuumGripperControl), atom => new AtomVacuumGripperControlViewModel(atom), atom => "Atom.Setting.Robot.VGC.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomReturnToHome), atom => new AtomReturnToHomeViewModel(atom), atom => "Atom.Setting.Robot.ReturnHome.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteCsv), atom => new AtomWriteCsvViewModel(atom), atom => "Atom.Setting.FileIO.CsvWriter.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomReadText), atom => new AtomReadTextViewModel(atom), atom => "Atom.Setting.FileIO.ReadText.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWriteText), atom => new AtomWriteTextViewModel(atom), atom => "Atom.Setting.FileIO.WriteText.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomFileMove), atom => new AtomFileMoveViewModel(atom), atom => "Atom.Setting.FileIO.FileMove.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomFolderMove), atom => new AtomFolderMoveViewModel(atom), atom => "Atom.Setting.FileIO.FolderMove.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomFileDelete), atom => new AtomFileDeleteSettingViewModel(atom), atom => "Atom.Setting.FileIO.FileDelete.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomFolderDelete), atom => new AtomFolderDeleteSettingViewModel(atom), atom => "Atom.Setting.FileIO.FolderDelete.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomBranchStart), atom => new AtomSettingBranchStartViewModel(atom), atom => "Atom.Setting.Flow.BranchStart.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomBranchEnd), atom => new AtomSettingBranchEndViewModel(atom), atom => "Atom.Setting.Flow.BranchEnd.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomWhileStart), atom => new AtomSettingWhileStartViewModel(atom), atom => "Atom.Setting.Flow.WhileStart.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomQueue), atom => new AtomSettingQueueViewModel(atom), atom => "Atom.Setting.Flow.Queue.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomSummary), atom => new AtomSettingSummaryViewModel(atom), atom => "Atom.Setting.Flow.Summary.DataTemplate");
            views.RegisterViewModelCreator(typeof(AtomGroupModule), atom => new AtomSettingGroupModuleViewModel(atom), atom => "Atom.Setting.Module.GroupModule.DataTemplate");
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
            atoms.RegisterCreator("Setting.StringTool", key => new StringToolAtom());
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
            // Their view models, with the templates of their displays and of their settings.
            var views = tools.HMIVMCreatorFactory;
            views.RegisterViewModelCreator(typeof(HMIRunButton), tool => new HMIRunButtonViewModel(tool), tool => "HMI.Basic.RunButton.DataTemplate", tool => "HMI.Setting.Basic.RunButton.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIButton), tool => new HMIButtonViewModel(tool), tool => "HMI.Basic.Button.DataTemplate", tool => "HMI.Setting.Basic.Button.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMISwitchButton), tool => new HMISwitchButtonViewModel(tool), tool => "HMI.Basic.SwitchButton.DataTemplate", tool => "HMI.Setting.Basic.SwitchButton.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIOnline), tool => new HMIOnlineViewModel(tool), tool => "HMI.Basic.Online.DataTemplate", tool => "HMI.Setting.Basic.Online.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMINumericUpDown), tool => new HMINumericUpDownViewModel(tool), tool => "HMI.Basic.NumericUpDown.DataTemplate", tool => "HMI.Setting.Basic.NumericUpDown.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIVariableString), tool => new HMIVariableStringViewModel(tool), tool => "HMI.Basic.VariableString.DataTemplate", tool => "HMI.Setting.Basic.VariableString.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIVariableEnum), tool => new HMIVariableEnumViewModel(tool), tool => "HMI.Basic.VariableEnum.DataTemplate", tool => "HMI.Setting.Basic.VariableEnum.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMITextBlock), tool => new HMITextBlockViewModel(tool), tool => "HMI.Basic.TextBlock.DataTemplate", tool => "HMI.Setting.Basic.TextBlock.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMILine), tool => new HMILineViewModel(tool), tool => "HMI.Basic.Line.DataTemplate", tool => "HMI.Setting.Basic.Line.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIShape), tool => new HMIShapeViewModel(tool), tool => "HMI.Basic.Shape.DataTemplate", tool => "HMI.Setting.Basic.Shape.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIStaticImage), tool => new HMIStaticImageViewModel(tool), tool => "HMI.Basic.StaticImage.DataTemplate", tool => "HMI.Setting.Basic.StaticImage.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIDeviceStatus), tool => new HMIDeviceStatusViewModel(tool), tool => "HMI.Basic.DeviceStatus.DataTemplate", tool => "HMI.Setting.Basic.DeviceStatus.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIStatusLight), tool => new HMIStatusLightViewModel(tool), tool => "HMI.Basic.StatusLight.DataTemplate", tool => "HMI.Setting.Basic.StatusLight.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIPLCPinStatus), tool => new HMIPLCPinStatusViewModel(tool), tool => "HMI.Basic.PLCPinStatus.DataTemplate", tool => "HMI.Setting.Basic.PLCPinStatus.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIIOCardPinStatus), tool => new HMIIOCardPinStatusViewModel(tool), tool => "HMI.Basic.IOCardPinStatus.DataTemplate", tool => "HMI.Setting.Basic.IOCardPinStatus.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIVisionControler), tool => new HMIVisionControlerViewModel(tool), tool => "HMI.Basic.VisionControler.DataTemplate", tool => "HMI.Setting.Basic.VisionControler.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIOKNG), tool => new HMIOKNGViewModel(tool), tool => "HMI.Result.OKNG.DataTemplate", tool => "HMI.Setting.Result.OKNG.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIOKNGPanel), tool => new HMIOKNGPanelViewModel(tool), tool => "HMI.Result.OKNGPanel.DataTemplate", tool => "HMI.Setting.Result.OKNGPanel.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMILabel), tool => new HMILabelViewModel(tool), tool => "HMI.Result.Label.DataTemplate", tool => "HMI.Setting.Result.Label.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIImage), tool => new HMIImageViewModel(tool), tool => "HMI.Result.Image.DataTemplate", tool => "HMI.Setting.Result.Image.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMILogView), tool => new HMILogViewViewModel(tool), tool => "HMI.Result.LogViewer.DataTemplate", tool => "HMI.Setting.Result.LogViewer.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMICommonReportTable), tool => new HMICommonReportTableViewModel(tool), tool => "HMI.Table.CommonReport.DataTemplate", tool => "HMI.Setting.Table.CommonReport.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMICombineReportTable), tool => new HMICombineReportTableViewModel(tool), tool => "HMI.Table.CombineReport.DataTemplate", tool => "HMI.Setting.Table.CombineReport.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIDialogOpen), tool => new HMIDialogOpenViewModel(tool), tool => "HMI.Advance.DialogOpen.DataTemplate", tool => "HMI.Setting.Advance.DialogOpen.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMITabControl), tool => new HMITabControlViewModel(tool), tool => "HMI.Advance.TabControl.DataTemplate", tool => "HMI.Setting.Advance.TabControl.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIAdvanceCommonAtomEditor), tool => new HMIAdvanceCommonAtomEditorViewModel(tool), tool => "HMI.Advance.CommonAtomEditor.DataTemplate", tool => "HMI.Setting.Advance.CommonAtomEditor.DataTemplate");
            views.RegisterViewModelCreator(typeof(HMIAddProduct), tool => new HMIAddProductViewModel(tool), tool => "HMI.Advance.AddProduct.DataTemplate", tool => "HMI.Setting.Advance.AddProduct.DataTemplate");
            tools.RegisterCreator("Basic.RunButton", key => new HMIRunButton());
            tools.RegisterCreator("Basic.Button", key => new HMIButton());
            tools.RegisterCreator("Basic.SwitchButton", key => new HMISwitchButton());
            tools.RegisterCreator("Basic.Online", key => new HMIOnline());
            tools.RegisterCreator("Basic.NumericUpDown", key => new HMINumericUpDown());
            tools.RegisterCreator("Basic.VariableString", key => new HMIVariableString());
            tools.RegisterCreator("Basic.VariableComboBox", key => new HMIVariableEnum());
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
            // Their view models, with the templates of their views.
            var views = devices.DeviceVMCreatorFactory;
            views.RegisterViewModelCreator(typeof(Camera3DKeyence), device => new Camera3DKeyenceViewModel((ICamera3D)device), device => "Device.Camera3D.Keyence.DataTemplate");
            views.RegisterViewModelCreator(typeof(Camera3DSszn), device => new Camera3DSsznViewModel((ICamera3D)device), device => "Device.Camera3D.SSZN.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCKeyence), device => new PLCKeyenceViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCSiemens), device => new PlcSiemensViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCInovance), device => new PlcInovanceViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCMitsubishi), device => new PLCMitsubishiViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCOrmron), device => new PLCOrmronViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCBeckhoff), device => new PLCBeckhoffViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCAllenBradley), device => new PLCAllenBradleyViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(PLCModBus), device => new PLCModBusViewModel(device), device => "Device.PLC.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(SerialPortDevice), device => new SerialPortViewModel(device), device => "Device.Communication.SerialPort.DataTemplate");
            views.RegisterViewModelCreator(typeof(Tcp), device => new TcpViewModel(device), device => "Device.Communication.Tcp.DataTemplate");
            views.RegisterViewModelCreator(typeof(TcpStream), device => new TcpStreamViewModel(device), device => "Device.Communication.TcpStream.DataTemplate");
            views.RegisterViewModelCreator(typeof(AdLinkIOCard), device => new AdLinkIOCardViewModel(device), device => "Device.IOCard.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(CstLight), device => new CstLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(LinkHouLight), device => new LinkHouLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(OptLight), device => new OptLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(JiaLiLight), device => new JiaLiLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(VisionLightControl), device => new VisionLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(LuxLight), device => new LuxLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(EllevelLight), device => new EllevelLightViewModel(device), device => "Device.Light.CommonOperaction.DataTemplate");
            views.RegisterViewModelCreator(typeof(FakeDevice), device => new FakeDeviceViewModel(device), device => "Device.FakeDevice.DataTemplate");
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
