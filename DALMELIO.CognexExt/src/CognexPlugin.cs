/*
 * Connects the Cognex VisionPro toolkit to the host application as a plugin. Initialize checks for
 * a VisionPro licence, starts the toolkit, warms up three toolkit tools and sets up tool
 * multithreading. It then fills the host's factories with the plugin's calculation steps,
 * procedure steps, devices, settings screens, preview, HMI widgets, theme resources, services and
 * serializable types. The order matters: a missing licence or a failing toolkit setup returns
 * before any registration, and services are registered before the type list and the info service
 * are initialized. IsInitialized records whether the whole sequence finished, NeedCopyCogImage is
 * a static flag read once from settings, and Uinitialize stops the job manager and shuts the
 * toolkit down.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ViDiEL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.CognexExt.Models.Atoms.Guide.CheckBordCalibration;
using DALMELIO.CognexExt.Models.Atoms.Guide.FeatureGrabbing;
using DALMELIO.CognexExt.Models.Atoms.RecordToBitmap;
using DALMELIO.CognexExt.Models.Devices.Camera;
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.CognexExt.UserControls.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.AtomSetting;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Glue;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Guide;
using DALMELIO.CognexExt.ViewModels.DeviceSetting;
using DALMELIO.CognexExt.ViewModels.HMI;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.Preview;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Windows.Infrastructure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.CognexExt.Models.Atoms.Glue;
using CogSDK = Cognex;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// The host creates and drives this class through IPlugin. Apart from IsInitialized it keeps no
    /// instance state, so calling Initialize a second time would run every registration again.
    /// </summary>
    public class CognexPlugin : DALMELIO.Core.IPlugin
    {
        #region 变量

        /// <summary>
        /// Key under which this plugin's XAML resources are handed to the theme manager near the
        /// end of Initialize.
        /// </summary>
        private const string Name = "Cognex";

        #endregion 变量

        #region 属性

        /// <summary>
        /// Starts false and becomes true only on the last line of Initialize. A missing licence
        /// returns without touching it, and a setup failure sets it false explicitly, so every
        /// early exit leaves it false.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The initializer value true is always overwritten in the static constructor, so the
        /// effective default is false. With no CopyCogImage setting, the default "0" is compared
        /// with "1" and gives false; only the exact string "1" gives true.
        /// </summary>
        public static bool NeedCopyCogImage { get; } = true;

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// A static constructor runs once per AppDomain before the class is first used, so a later
        /// change to the setting does not reach NeedCopyCogImage while the process runs.
        /// </summary>
        static CognexPlugin()
        {
            NeedCopyCogImage = ResourceManager.AppSettings("FactoryDebug", "CopyCogImage", "0") == "1";
        }

        #endregion 构造函数

        #region IPlugin 接口实现

        /// <summary>
        /// 版本
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            // Fixed interface version reported to the host; it is separate from the version string
            // logged at the start of Initialize.
            return 1;
        }

        /// <summary>
        /// 插件初始化
        /// </summary>
        public void Initialize()
        {
            // The empty string is replaced on the next line, so the literal below is what reaches
            // the running log.
            string version = string.Empty;
            version = "V921V923";
            // Written before the licence check, so this line appears in the log even when
            // initialization stops early.
            DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(VPModule.CognexExt, nameof(CognexExt), $"Version:{version}");
            // The outer TimeRecord spans the whole method. Each record.Step below closes one
            // phase, and leaving the using block, including through an early return, disposes the
            // record.
            using (var record = new DALMELIO.Core.TimeRecord("App start-Cognex Initialize"))
            {
                try
                {
                    // Starts null, so if neither branch produces an ICollection the null check
                    // below treats it as no licence.
                    ICollection features = null;
                    // The licence classes are looked up by name in the assembly that defines
                    // ICogImage, which is the VisionPro assembly the plugin is built against.
                    Assembly cogSdkAssemble = typeof(ICogImage).Assembly;
                    var checkCogLicenseType = cogSdkAssemble.GetType("Cognex.VisionPro.CogLicense");
                    // Which branch runs depends only on whether the CogLicense type exists, not on
                    // the licence state. If the method found takes different parameters from the
                    // arguments passed, Invoke throws and the outer catch handles it.
                    if (checkCogLicenseType != null)
                    {
                        // Newer SDKs expose CogLicense; the method is called by reflection so the
                        // plugin loads against both older and newer VisionPro assemblies without a
                        // compile-time reference to either type.
                        features = checkCogLicenseType?.GetMethod("GetLicensedFeatures")?.Invoke(null, new object[] { true, false }) as ICollection;
                    }
                    else
                    {
                        //VP9.2.x 之前的老的判断方式，都需要占用Dongle
                        var checkMiscType = cogSdkAssemble.GetType("Cognex.VisionPro.CogMisc");
                        // Fallback for older SDKs that only have CogMisc. If neither type exists,
                        // checkMiscType is null and the call throws, which the outer catch turns
                        // into a failed initialization.
                        features = checkMiscType.GetMethod("GetLicensedFeatures")?.Invoke(null, new object[] { true }) as ICollection;
                    }

                    // A null result (method absent or wrong return type) and an empty feature list
                    // are both treated as "no licence": nothing is registered and IsInitialized
                    // stays false.
                    if (features == null || features.Count == 0)
                    {
                        // Returning here leaves the toolkit unstarted and nothing registered.
                        // Because the return is inside the using block, the time record is still
                        // disposed, and Uinitialize will still try Shutdown later.
                        DALMELIO.Core.Logger.WriteLineError("Cognex License Not Found");
                        return;
                    }

                    try
                    {
                        // Log lines bracket toolkit startup, so a stop inside Initialize shows up
                        // as a start line with no matching end line.
                        Logger.WriteLineError("Cognex Cognex.Vision.Startup.Initialize(Startup.ProductKey.VProX) Start");
                        // A failure here is logged but does not stop initialization, so
                        // registration below still runs even when the toolkit did not start.
                        CogSDK.Vision.Startup.Initialize(CogSDK.Vision.Startup.ProductKey.VProX, null, true);
                        Logger.WriteLineError("Cognex Cognex.Vision.Startup.Initialize(Startup.ProductKey.VProX) End");
                    }
                    catch (Exception ex)
                    {
                        // The interpolated exception is formatted through ToString, so the message
                        // includes the exception type, message and stack trace.
                        Logger.WriteLineError($"Cognex Cognex.Vision.Startup.Initialize(Startup.ProductKey.VProX) Failed. Ex：{ex}");
                        // When the toolkit fails because some assembly could not be loaded, the
                        // useful detail is in the loader exceptions, which the outer message does
                        // not show.
                        var vEx = ex.InnerException as ReflectionTypeLoadException;
                        // Only an inner exception of that type or a subclass is expanded. Any
                        // other inner exception appears only in the message logged above.
                        if (vEx != null)
                        {
                            foreach (var e in vEx.LoaderExceptions)
                            {
                                // One log line per loader exception message.
                                Logger.ForceWriteLine(e.Message);
                            }
                        }
                    }

                    // This block has its own try, so a warm-up failure cannot reach the outer
                    // catch and cancel initialization.
                    try
                    {
                        //切换相机后首次运行Segment const失败概率非常高，只有比两个工具Edit界面一直开着。这里重置一下
                        new CogSegmentTool();
                        // The tool objects are dropped at once; only the side effect of
                        // constructing them is wanted.
                        new CogClassifyTool();
                        new CogOCRTool();
                        // The edit controls are WPF controls, so they must be built on the main
                        // dispatcher; Background priority keeps this out of the way of startup
                        // work.
                        ServiceManager.MainDispatcher.BeginInvoke(DALMELIO.Core.VDispatcherPriority.Background, new Action(() =>
                        {
                            // These edit controls are only queued on the main dispatcher here. An
                            // exception thrown when the queued action runs is outside this try and
                            // is not caught by the catch below.
                            new CogSegmentEditV2();
                            new CogClassifyEditV2();
                            new CogOCREditV2();
                        }));
                    }
                    catch (Exception ex)
                    {
                        // Warm-up is best effort; a failure here is logged and startup continues.
                        Logger.ForceWriteLine($"Try to warm up CogSegmentTool and CogClassifyTool failed. Ex：{ex}");
                    }

                    using (var record1 = new DALMELIO.Core.TimeRecord("App start-Cognex enableMultiThread"))
                    {
                        // When the setting is absent, the settings call returns the default "16"
                        // and the count stays 16; a configured "8" gives 8.
                        int threadCount = 16;
                        // If the setting is not a valid integer, TryParse sets threadCount to 0,
                        // not 16, and that 0 is what is assigned.
                        int.TryParse(ResourceManager.AppSettings("FactoryDebug", "CogVisionToolMultiThreadCount", "16"), out threadCount);
                        // The count is stored even when HardwareDefined mode is selected just
                        // below.
                        CogVisionToolMultiThreading.ThreadCount = threadCount;
                        // Marks the time spent reading and assigning the thread count inside the
                        // multithreading record.
                        record1.Step();
                        // With the default "1", HardwareDefined mode is selected, so the toolkit
                        // picks the count from the hardware rather than from the value set just
                        // above.
                        if (ResourceManager.AppSettings("FactoryDebug", "CogVisionToolMultiThreadModeHardwareDefined", "1") == "1")
                        {
                            // Any value other than exactly "1", such as "0" or "true", leaves the
                            // mode as the toolkit already had it.
                            CogVisionToolMultiThreading.ThreadCountMode = CogVisionToolMultiThreadingThreadCountModeConstants.HardwareDefined;
                        }

                        // Enabled last, after count and mode are in place.
                        CogVisionToolMultiThreading.Enable = true;
                    }
                }
                catch (Exception ex)
                {
                    // Reached by any exception from the licence lookup, including reflection
                    // failures and the missing-type case, or from the multithreading setup.
                    // Toolkit startup and warm-up have their own catches and never get here.
                    DALMELIO.Core.Logger.WriteLineError($"Cognex Settings Initialize Failed。Ex：{ex}");
                    // Set explicitly although it is still false at this point. Nothing after the
                    // catch runs, so none of this plugin's steps, devices or services is
                    // registered.
                    IsInitialized = false;
                    return;
                }
                // First phase mark: licence, toolkit start, warm-up and multithreading are done.
                record.Step();
                #region InnerAtom
                // Each name string here must match the name used in RegisterViewModelCreators
                // below, or the step gets no settings view.
                InnerAtomRegister.RegisterCreators("PMAlign", () => { return new InnerAtom_PMAlign(); });
                InnerAtomRegister.RegisterCreators("FindLine", () => { return new InnerAtom_FindLine(); });
                InnerAtomRegister.RegisterCreators("FindCircle", () => { return new InnerAtom_FindCircle(); });
                InnerAtomRegister.RegisterCreators("AngularBisector", () => { return new InnerAtom_AngularBisector(); });
                InnerAtomRegister.RegisterCreators("IntersectLineLine", () => { return new InnerAtom_IntersectLineLine(); });
                InnerAtomRegister.RegisterCreators("FitLineWithPoints", () => { return new InnerAtom_FitLineWithPoints(); });
                InnerAtomRegister.RegisterCreators("MiddleLine", () => { return new InnerAtom_MiddleLine(); });
                InnerAtomRegister.RegisterCreators("ParallelPointLine", () => { return new InnerAtom_ParallelPointLine(); });
                InnerAtomRegister.RegisterCreators("VerticalPointLine", () => { return new InnerAtom_VerticalPointLine(); });
                InnerAtomRegister.RegisterCreators("FitLineWithSegments", () => { return new InnerAtom_FitLineWithSegments(); });
                InnerAtomRegister.RegisterCreators("FeatureGrabbingResult", () => { return new InnerAtom_FeatureGrabbingResult(); });
                InnerAtomRegister.RegisterCreators("GlueGuideResult", () => { return new InnerAtom_GlueGuideResult(); });
                InnerAtomRegister.RegisterCreators("GlueInspectResult", () => { return new InnerAtom_GlueInspectResult(); });
                InnerAtomRegister.RegisterCreators("GlueGuideDisplay", () => { return new InnerAtom_GlueGuideDisplay(); });
                InnerAtomRegister.RegisterCreators("GlueInspectDisplay", () => { return new InnerAtom_GlueInspectDisplay(); });
                InnerAtomRegister.RegisterCreators("DistancePointPoint", () => { return new InnerAtom_DistancePointPoint(); });
                InnerAtomRegister.RegisterCreators("DistancePointLine", () => { return new InnerAtom_DistancePointLine(); });
                InnerAtomRegister.RegisterCreators("CalibForRunMode", () => { return new InnerAtom_CalibForRunMode(); });
                InnerAtomRegister.RegisterCreators("CheckBordCalibration", () => { return new InnerAtom_CheckBordCalibration(); });
                InnerAtomRegister.RegisterCreators("SetFixtureResult", () => { return new InnerAtom_SetFixtureResult(); });
                InnerAtomRegister.RegisterCreators("BeadInspect", () => { return new InnerAtom_BeadInspect(); });
                // The third argument is the resource key of the data template shown for the step.
                // It need not repeat the step name: PMAlign uses SinglePMAlign.
                InnerAtomRegister.RegisterViewModelCreators("PMAlign", (atom) => { return new InnerAtom_PMAlign_ViewModel(atom); }, "InnerAtom.SinglePMAlign.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("FindLine", (atom) => { return new InnerAtom_FindLine_ViewModel(atom); }, "InnerAtom.FindLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("FindCircle", (atom) => { return new InnerAtom_FindCircle_ViewModel(atom); }, "InnerAtom.FindCircle.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("AngularBisector", (atom) => { return new InnerAtom_AngularBisector_ViewModel(atom); }, "InnerAtom.AngularBisector.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("IntersectLineLine", (atom) => { return new InnerAtom_IntersectLineLine_ViewModel(atom); }, "InnerAtom.IntersectLineLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("FitLineWithPoints", (atom) => { return new InnerAtom_FitLineWithPoints_ViewModel(atom); }, "InnerAtom.FitLineWithPoints.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("MiddleLine", (atom) => { return new InnerAtom_MiddleLine_ViewModel(atom); }, "InnerAtom.MiddleLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("ParallelPointLine", (atom) => { return new InnerAtom_ParallelPointLine_ViewModel(atom); }, "InnerAtom.ParallelPointLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("VerticalPointLine", (atom) => { return new InnerAtom_VerticalPointLine_ViewModel(atom); }, "InnerAtom.VerticalPointLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("FitLineWithSegments", (atom) => { return new InnerAtom_FitLineWithSegments_ViewModel(atom); }, "InnerAtom.FitLineWithSegments.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("FeatureGrabbingResult", (atom) => { return new InnerAtom_FeatureGrabbingResult_ViewModel(atom); }, "InnerAtom.FeatureGrabbingResult.DataTemplate");

                // The Glue view models take the concrete type via "as"; if an atom of another type
                // reached this creator the view model would receive null.
                InnerAtomRegister.RegisterViewModelCreators("GlueGuideResult", (atom) => { return new InnerAtom_GlueResult_ViewModel(atom as InnerAtom_GlueGuideResult); }, "InnerAtom.GlueGuideResult.DataTemplate");
                // Guide and Inspect results share the view model class, but each keeps its own
                // template key.
                InnerAtomRegister.RegisterViewModelCreators("GlueInspectResult", (atom) => { return new InnerAtom_GlueResult_ViewModel(atom as InnerAtom_GlueInspectResult); }, "InnerAtom.GlueInspectResult.DataTemplate");
                // Guide and Inspect displays share one view model and one data template through
                // their common base type.
                InnerAtomRegister.RegisterViewModelCreators("GlueGuideDisplay", (atom) => { return new InnerAtom_GlueDisplay_ViewModel(atom as InnerAtom_GlueDisplayBase); }, "InnerAtom.GlueDisplay.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("GlueInspectDisplay", (atom) => { return new InnerAtom_GlueDisplay_ViewModel(atom as InnerAtom_GlueDisplayBase); }, "InnerAtom.GlueDisplay.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("DistancePointLine", (atom) => { return new InnerAtom_DistancePointLine_ViewModel(atom); }, "InnerAtom.DistancePointLine.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("DistancePointPoint", (atom) => { return new InnerAtom_DistancePointPoint_ViewModel(atom); }, "InnerAtom.DistancePointPoint.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("CalibForRunMode", (atom) => { return new InnerAtom_CalibForRunMode_ViewModel(atom); }, "InnerAtom.CalibForRunMode.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("CheckBordCalibration", (atom) => { return new InnerAtom_CheckBordCalibration_ViewModel(atom); }, "InnerAtom.CheckBordCalibration.DataTemplate");

                InnerAtomRegister.RegisterViewModelCreators("SetFixtureResult", (atom) => { return new InnerAtom_SetFixtureResult_ViewModel(atom as InnerAtom_SetFixtureResult); }, "InnerAtom.SetFixtureResult.DataTemplate");
                InnerAtomRegister.RegisterViewModelCreators("BeadInspect", (atom) => { return new InnerAtom_BeadInspect_ViewModel(atom); }, "InnerAtom.BeadInspect.DataTemplate");
                // Second phase mark: calculation steps and their view models are registered.
                record.Step();
                #endregion

                #region Guide
                // Procedure-step factory taken from the host. This point is past the catch above,
                // so an exception from here on goes straight out of Initialize and leaves
                // IsInitialized false.
                var atomService = ServiceManager.Instance.GetService<IAtomFactoryManager>();
                // Each lambda ignores its argument and returns a new step. The string is the key
                // the host uses to create the step, and several later keys point at the same
                // class.
                atomService.RegisterCreator("Cognex.SnapCog", (s) => { return new AtomSnapCog(); });
                atomService.RegisterCreator("Cognex.SnapCogJob", (s) => { return new AtomSnapCogJob(); });
                atomService.RegisterCreator("Cognex.ToolBlock", (s) => { return new AtomToolBlock(); });
                atomService.RegisterCreator("Cognex.BitmapToICogImage", (s) => { return new AtomBitmapToICogImage(); });
                atomService.RegisterCreator("Cognex.ICogImageToBitmap", (s) => { return new AtomICogImageToBitmap(); });
                atomService.RegisterCreator("Cognex.MergeRecords", (s) => { return new AtomMergeRecords(); });
                atomService.RegisterCreator("Cognex.RecordToBitmap", (s) => { return new AtomRecordToBitmap(); });
                atomService.RegisterCreator("Cognex.SaveICogImage", (s) => { return new AtomSaveImage(); });
                // The hand-eye step is shared with other vision libraries; the mode argument
                // selects the Cognex implementation.
                atomService.RegisterCreator("Guide.Calibration", (s) => { return new AtomHandEye(VisionLibMode.Cognex); });
                // The glue steps registered here pair with the glue result and display calculation
                // steps registered in the previous phase.
                atomService.RegisterCreator("Glue.Guide", (s) => { return new AtomGlueGuide(); });
                atomService.RegisterCreator("Glue.Inspect", (s) => { return new AtomGlueInspect(); });
                // Several keys map to the same step type so that procedures saved under any of
                // these names still load.
                atomService.RegisterCreator("Guide.CalibForRunMode", (s) => { return new AtomCalibForRunMode(); });
                atomService.RegisterCreator("Cognex.CalibForRunMode", (s) => { return new AtomCalibForRunMode(); });
                atomService.RegisterCreator("Connector.CalibForRunMode", (s) => { return new AtomCalibForRunMode(); });
                atomService.RegisterCreator("ELLEVEL.UseCheckerboardCalibration", (s) => { return new AtomCalibForRunMode(); });
                // As above, these alias keys all create the checkerboard calibration step.
                atomService.RegisterCreator("ELLEVEL.Checkerboard", (s) => { return new AtomCheckBordCalibration(); });
                atomService.RegisterCreator("Cognex.Calib", (s) => { return new AtomCheckBordCalibration(); });
                atomService.RegisterCreator("Connector.Calib", (s) => { return new AtomCheckBordCalibration(); });
                // Grabbing and training share one step class; the data type passed in decides
                // which kind of record it produces.
                atomService.RegisterCreator("Guide.FeatureGrabbing", (s) => { return new AtomFeatureGrabbing(typeof(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.WorkpieceData)); });
                atomService.RegisterCreator("Guide.FeatureTraining", (s) => { return new AtomFeatureGrabbing(typeof(DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.TrainData)); });
                atomService.RegisterCreator("Guide.Transform", (s) => { return new AtomTransform(); });
                atomService.RegisterCreator("Connector.SetPin", (s) => { return new AtomSetPin(); });
                atomService.RegisterCreator("Connector.FitFixture", (s) => { return new AtomFitFixture(); });
                atomService.RegisterCreator("Connector.SetFixture", (s) => { return new AtomSetFixture(); });
                // The key and the class differ in name here. The settings screen further down is
                // found through AtomPinPosition, not through this key.
                atomService.RegisterCreator("Connector.SetLocationSpec", (s) => { return new AtomPinPosition(); });
                atomService.RegisterCreator("Cognex.LabelGraphics", (s) => { return new AtomLabelGraphics(); });
                atomService.RegisterCreator("CommonIO.CognexCommCardNotify", (s) => { return new AtomCognexCommCardNotify(); });
                // Adds a converter to the static registry of AtomZmapToImage, making the
                // CogImage16Range conversion type available to that step. It does not go through
                // the step factory above.
                AtomZmapToImage.Register(ZmapToImageConvertType.CogImage16Range, new ZmapToImageConverter_CogImage16Range());

                // Device factory; like the step factory, it is used without a null check.
                var specificDeviceManager = ServiceManager.Instance.GetService<IDeviceFactoryManager>();
                var cameraCognexCamera = "Camera.Cognex";
                // Devices created under this key are new CognexCamera objects, one per creation.
                specificDeviceManager.RegisterCreator(cameraCognexCamera, (s) => { return new CognexCamera(); });
                // The Cognex camera counts as available only when CognexCameraHelper reports an
                // installed driver.
                specificDeviceManager.DeviceDriverManager.Register(DALMELIO.Models.Base.Specific.Device.DeviceTypeEnum.CameraCognex, d => CognexCameraHelper.HasDriver);
                specificDeviceManager.DeviceVMCreatorFactory.RegisterViewModelCreator(
                    typeof(CognexCamera),
                    (device) =>
                    {
                        // The direct cast would throw for a device of another type, but this
                        // creator is keyed by typeof(CognexCamera). Unlike the card below, no
                        // template selector is passed.
                        return new CognexCameraViewModel((CognexCamera)device);
                    });

                var deviceCognexCC24 = "Communication.CognexCC24";
                specificDeviceManager.RegisterCreator(deviceCognexCC24, (s) => { return new CognexCC24(); });
                // The communication card needs no driver check and is always reported as
                // available.
                specificDeviceManager.DeviceDriverManager.Register(DALMELIO.Models.Base.Specific.Device.DeviceTypeEnum.CommunicationCognexCC24, d => true);
                specificDeviceManager.DeviceVMCreatorFactory.RegisterViewModelCreator(
                    typeof(CognexCC24),
                    (device) =>
                    {
                        // The card's view model takes the device as passed, without a cast.
                        return new CognexCC24ViewModel(device);
                    },
                    (device) =>
                    {
                        // The selector returns one fixed template key whatever device it is given.
                        return "Device.CognexCC24.Operaction.DataTemplate";
                    });

                // Settings screens are looked up by step type, so every step class created above
                // that has a settings screen needs one entry here.
                var atomSettingService = atomService.AtomSettingVMCreatorFactory;
                // Each registration pairs a step type with a view model creator and, optionally, a
                // selector for the data template key.
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomSnapCog),
                (atom) =>
                {
                    return new AtomSettingSnapCogViewModel(atom);
                },
                (atom) =>
                {
                    // The Cognex snap step reuses the image-acquisition snap template key rather
                    // than a Cognex-specific one.
                    return "Atom.Setting.ImageAcq.Snap.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomSnapCogJob),
                (atom) =>
                {
                    return new AtomSettingSnapCogJobViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.ImageAcq.SnapCogJob.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomToolBlock),
                (atom) =>
                {
                    return new AtomSettingToolBlockViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.Cognex.ToolBlock.DataTemplate";
                });
                // Registered without a template selector; the factory's default template handling
                // applies.
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomBitmapToICogImage),
                (atom) =>
                {
                    return new AtomSettingBitmapToICogImageViewModel(atom);
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomICogImageToBitmap),
                (atom) =>
                {
                    return new AtomSettingICogImageToBitmapViewModel(atom);
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomMergeRecords),
                (atom) =>
                {
                    return new AtomSettingMergeRecordsViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.Cognex.MergeRecords.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomRecordToBitmap),
                (atom) =>
                {
                    return new AtomSettingRecordToBitmapViewModel(atom);
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomSaveImage),
                (atom) =>
                {
                    return new AtomSettingSaveImageViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.ImageAcq.SaveImage.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomGlueGuide),
                (atom) =>
                {
                    return new AtomGlueGuideViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.GlueGuide.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomGlueInspect),
                (atom) =>
                {
                    return new AtomGlueInspectViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.GlueInspect.DataTemplate";
                });
                // One registration covers all four keys that create AtomCalibForRunMode, because
                // the lookup is by type, not by key.
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomCalibForRunMode),
                (atom) =>
                {
                    return new AtomSettingCalibForRunModeViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.CalibForRunMode.DataTemplate";
                });
                // Likewise covers the three keys that create AtomCheckBordCalibration.
                atomSettingService.RegisterViewModelCreator(
                  typeof(AtomCheckBordCalibration),
                  (atom) =>
                  {
                      return new AtomSettingCheckBordCalibrationViewModel(atom);
                  },
                  (atom) =>
                  {
                      return "Atom.Setting.CheckBordCalibration.DataTemplate";
                  });
                // Covers both Guide.FeatureGrabbing and Guide.FeatureTraining. Both get the same
                // view model and template, whichever data type the step was built with.
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomFeatureGrabbing),
                (atom) =>
                {
                    return new AtomSettingFeatureGrabbingViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.FeatureGrabbing.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomTransform),
                (atom) =>
                {
                    return new AtomSettingTransformViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.Transform.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                 typeof(AtomSetPin),
                 (atom) =>
                 {
                     return new AtomSetPinSettingViewModel(atom);
                 },
                 (atom) =>
                 {
                     return "Atom.Setting.SetPin.DataTemplate";
                 });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomFitFixture),
                (atom) =>
                {
                    return new AtomFitFixtureSettingViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.FitFixture.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                 typeof(AtomSetFixture),
                 (atom) =>
                 {
                     return new AtomSetFixtureSettingViewModel(atom);
                 },
                 (atom) =>
                 {
                     return "Atom.Setting.SetFixture.DataTemplate";
                 });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomPinPosition),
                (atom) =>
                {
                    return new AtomPinPositionViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.PinPosition.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomLabelGraphics),
                (atom) =>
                {
                    return new AtomSettingLabelGraphicsViewModel(atom);
                },
                (atom) =>
                {
                    return "Atom.Setting.LabelGraphics.DataTemplate";
                });
                atomSettingService.RegisterViewModelCreator(
                typeof(AtomCognexCommCardNotify),
                (atom) =>
                {
                    // Like the image conversion steps above, this step is registered without a
                    // template selector.
                    return new AtomSettingCognexCommCardNotifyViewModel(atom);
                });
                // Third phase mark: procedure steps, devices and their settings screens are
                // registered.
                record.Step();

                #endregion 流程原子
                #region UI
                // The preview for Cognex images is keyed by preview type, not by step.
                var previewService = DALMELIO.Core.ServiceManager.Instance.GetService<IPreviewService>();
                // The first lambda gives a new CogPreviewViewModel per request, and the second
                // always returns the same template key.
                previewService.RegisterViewModelCreator(
                    DALMELIO.Infrastructure.PreviewType.Cognex,
                    t =>
                    {
                        return new CogPreviewViewModel();
                    },
                    t =>
                    {
                        return "Preview.Cognex.DataTemplate";
                    });

                #region HMI
                // The HMI factory binds each widget key to a lambda that creates a new widget
                // object per creation.
                var hmiService = ServiceManager.Instance.GetService<IHMIFactoryManager>();
                var recordDisplayDiagram = "Result.CogRecordDisplay";
                hmiService.RegisterCreator(recordDisplayDiagram, (s) => { return new HMIRecord(); });
                var advanceTBE = "Advance.ToolBlockEditor";
                hmiService.RegisterCreator(advanceTBE, s => { return new HMIToolBlockEditor(); });
                // This key creates the connector report widget and is separate from the CC24
                // device registration above.
                var reportCC24 = "Table.ConnectorReport";
                hmiService.RegisterCreator(reportCC24, s => { return new HMIConnectorReport(); });
                // Widget view model factory, taken from the HMI manager rather than from the
                // service registry.
                var hmiVMVFactory = hmiService.HMIVMCreatorFactory;
                // The three lambdas give the view model, the display template and the settings
                // template for the widget.
                hmiVMVFactory.RegisterViewModelCreator(
                   typeof(HMIRecord),
                   (hMITool) => { return new RecordViewModel(hMITool); },
                   (hMITool) =>
                   {
                       return "HMI.Cognex.RecordDisplay.DataTemplate";
                   },
                   (hMITool) =>
                   {
                       return "HMI.Setting.Record.DataTemplate";
                   });
                hmiVMVFactory.RegisterViewModelCreator(
                     typeof(HMIToolBlockEditor),
                     (hMITool) => { return new HMIToolBlockEditorViewModel(hMITool); },
                     (hMITool) =>
                     {
                         return "HMI.Cognex.ToolBlockEditorDiplayView.DataTemplate";
                     },
                     (hMITool) =>
                     {
                         return "HMI.Cognex.ToolBlockEditorSettingView.DataTemplate";
                     });
                hmiVMVFactory.RegisterViewModelCreator(
                     typeof(HMIConnectorReport),
                     (hMITool) => { return new HMIConnectorReportViewModel(hMITool); },
                     (hMITool) => { return "HMI.ConnectorReport.DataTemplate"; },
                     (hMITool) => { return "HMI.Setting.ConnectorReport.DataTemplate"; });
                // Theme manager, fetched from the service registry in the same way as the other
                // host services.
                var resInfluence = DALMELIO.Core.ServiceManager.Instance.GetService<IThemeManager>();
                // Registered under the plugin name so the theme manager can tell these resources
                // apart from other plugins'.
                resInfluence.AddPluginResources(Name, new List<Uri>
                {
                    new Uri("pack://application:,,,/DALMELIO.CognexExt;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute)
                });
                // Fourth phase mark: preview, HMI widgets and theme resources are registered.
                record.Step();
                #endregion
                #endregion

                // Services are registered before InitializeTypes and the info service's
                // Initialize, so both can already look them up.
                RegisterServices();

                var typeService = ServiceManager.Instance.GetService<ITypeService>();
                InitializeTypes();
                // Looks up the info service that RegisterServices just added and initializes it
                // after the types are registered. If the lookup gave null, this line would throw
                // out of Initialize and IsInitialized would stay false.
                ServiceManager.Instance.GetService<ICognexInfoService>().Initialize();
                // Set only after every registration succeeded; any exception thrown above leaves
                // it false.
                IsInitialized = true;
            }
        }
        /// <summary>
        /// Registers the toolkit image, record, shape and transform types, plus the plugin's pin
        /// types, so they can be resolved by name when values are saved or loaded.
        /// </summary>
        private void InitializeTypes()
        {
            // Image and record types come first. Both the ICogRecord interface and the concrete
            // CogRecord class get names. Over the whole method, 21 types yield 84 names.
            RegisterType(typeof(ICogImage));
            RegisterType(typeof(ICogRecord));
            RegisterType(typeof(global::Cognex.VisionPro.Implementation.CogRecord));
            RegisterType(typeof(CogImage8Grey));
            RegisterType(typeof(CogImage16Range));
            RegisterType(typeof(CogImage24PlanarColor));

            // Shape types; each one yields four names through RegisterType.
            RegisterType(typeof(CogLine));
            RegisterType(typeof(CogCircle));
            RegisterType(typeof(CogLineSegment));
            RegisterType(typeof(CogEllipse));
            RegisterType(typeof(CogCircularArc));
            RegisterType(typeof(CogEllipticalArc));
            RegisterType(typeof(CogPolygon));
            RegisterType(typeof(CogRectangle));
            RegisterType(typeof(CogRectangleAffine));

            // Both the concrete linear transform and its interface are registered, so values typed
            // either way resolve.
            RegisterType(typeof(CogTransform2DLinear));
            RegisterType(typeof(ICogTransform2D));

            // The plugin's own pin types are registered alongside the toolkit types.
            RegisterType(typeof(PinParameter));
            RegisterType(typeof(PinParameterRow));
            RegisterType(typeof(PinRect));


            // The tool block also gets its array, list and set forms.
            RegisterType(typeof(CogToolBlock));
        }
        /// <summary>
        /// For each type also registers T[], List&lt;T&gt; and HashSet&lt;T&gt;, so collections of
        /// these values resolve by name as well. Registering the same type twice is passed straight
        /// to the type service.
        /// </summary>
        private void RegisterType(System.Type type)
        {
            // The service is looked up again on every call, 21 times in all from InitializeTypes.
            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            // The key is whatever TypeToString produces. The same extension builds the keys of the
            // three collection types, so lookups have to use it too.
            typeService.RegisterType(type.TypeToString(), type);

            // For CogLine this gives CogLine[], a one-dimensional, zero-based array.
            var arrayType = type.MakeArrayType();
            typeService.RegisterType(arrayType.TypeToString(), arrayType);

            // For CogLine this gives List<CogLine>. An interface such as ICogImage gives
            // List<ICogImage>, which can hold any image class.
            var listType = typeof(List<>).MakeGenericType(type);
            typeService.RegisterType(listType.TypeToString(), listType);

            // For CogLine this gives HashSet<CogLine>.
            var hashType = typeof(HashSet<>).MakeGenericType(type);
            typeService.RegisterType(hashType.TypeToString(), hashType);
        }
        /// <summary>
        /// The plugin's services. They are made in their own method, which runs only once the licence
        /// check has passed, so Initialize itself also runs where their display controls' UI
        /// framework is absent (the tests, under Mono).
        /// </summary>
        private static void RegisterServices()
        {
            // Each interface is bound to one instance created here, so calling this method again
            // would register new instances.
            ServiceManager.Instance.RegisterService(typeof(ICogService), new CogService());
            ServiceManager.Instance.RegisterService(typeof(ICogRecordControlService), new CogRecordControlService());
            ServiceManager.Instance.RegisterService(typeof(ICognexInfoService), new CognexInfoService());
            ServiceManager.Instance.RegisterService(typeof(ICogDLSetPinService), new CogDLSetPinService());
        }

        /// <summary>
        /// Job manager is stopped before the toolkit is shut down, since the jobs run on the
        /// toolkit. Errors while stopping jobs are swallowed so that Shutdown is always attempted.
        /// </summary>
        public void Uinitialize()
        {
            try
            {
                // JobManager is a static member of AtomSnapCogJobSetting. When it is null, for
                // example when no job step has set one, this block does nothing.
                if (AtomSnapCogJobSetting.JobManager != null)
                {
                    // Stop and Shutdown share one try, so if Stop throws, the job manager's
                    // Shutdown is skipped and the error is dropped without logging.
                    AtomSnapCogJobSetting.JobManager.Stop();
                    AtomSnapCogJobSetting.JobManager.Shutdown();
                }
            }
            catch { }

            // A separate try, so toolkit shutdown is still attempted after any job manager error.
            try
            {
                // Runs even when Initialize returned early and the toolkit never started; any
                // error is logged only.
                CogSDK.Vision.Startup.Shutdown();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so Uinitialize returns normally to the
                // host.
                DALMELIO.Core.Logger.WriteLineError($"Cognex Startup.Shutdown() Failed。Ex：{ex}");
            }
        }
        #endregion IPlugin 接口实现
    }
}
