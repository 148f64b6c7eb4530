/*
 * Builds a catalogue of icons once and then answers icon lookups from it. The first lookup, or an
 * explicit Initialize, runs a locked one-time set-up with three steps. First, a fixed map from
 * IconEnum values to image base names is resolved, for every supported theme, into per-state PNG
 * paths across a standard folder and an override folder, trying the current style before the
 * fallback style. Second, every theme is given the same set of font glyph icons. Third, the
 * plug-in folder is scanned for PNG files keyed by file name. GetIconPath runs the set-up and then
 * asks the current theme for a path. GetIcon only turns a name or enum value into an IconEnum or a
 * plug-in file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Enums;

namespace DALMELIO.Infrastructure.Utilities
{
    /// <summary>
    /// 圖標資料庫, 提供圖標取得與路徑查詢功能. 
    /// </summary>
    public static class IconRepository
    {
        /// <summary>
        /// Set only after every catalogue step below has run, so a step that throws leaves this
        /// false and the next call runs the whole set-up again.
        /// </summary>
        private static bool _isInitialized;
        /// <summary>
        /// Maps each icon state to the text that follows the base name in a file name. It is filled
        /// once by the static constructor and only read after that. The state loop in
        /// InitialThemeImageIconsFilePath handles each non-Normal key on its own, so the order in
        /// which this dictionary is enumerated does not change any result.
        /// </summary>
        private static readonly Dictionary<IconStateEnums, string> _iconStatePostfix;
        /// <summary>
        /// Private lock object used only by VerifyInitialized. Because no outside code can reach
        /// it, no other caller can take this lock and hold up or deadlock the set-up.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Plug-in icon files, keyed by file name without extension, with the full path from
        /// Directory.GetFiles as the value. It is written only inside the locked set-up and read by
        /// both GetIcon overloads without taking the lock. It stays empty when the plug-in folder
        /// does not exist.
        /// </summary>
        private static Dictionary<string, string> _externalPluginIconsPath = new Dictionary<string, string>();
        /// <summary>
        /// Backing field for the ThemeManager property. It stays null until the property is first
        /// read, and from then on every lookup and set-up step uses the cached instance.
        /// </summary>
        private static IThemeManager _themeManager;
        /// <summary>
        /// Resolved from the service registry on first use and then cached, so the theme manager
        /// service must be registered before the first icon lookup.
        /// </summary>
        private static IThemeManager ThemeManager =>
            _themeManager ?? (_themeManager = ServiceManager.Instance.GetService<IThemeManager>());


        /// <summary>
        /// The runtime runs a static constructor once, before any static member of the class is
        /// first used. The suffix map is therefore filled before GetIconStateSuffix,
        /// VerifyInitialized or any path building can read it.
        /// </summary>
        static IconRepository()
        {
            // The suffix replaces the extension. For example, "Save" gives "Save.png",
            // "Save_Highlight.png" and "Save_Disabled.png". Normal must stay in this map because
            // path building looks every state up with the indexer.
            _iconStatePostfix = new Dictionary<IconStateEnums, string>
            {
                [IconStateEnums.Normal] = ".png",
                [IconStateEnums.Highlight] = "_Highlight.png",
                [IconStateEnums.Disabled] = "_Disabled.png"
            };
        }

        /// <summary>
        /// 取得圖標後綴名字
        /// </summary>
        /// <param name="iconState">圖標狀態枚舉</param>
        public static string GetIconStateSuffix(IconStateEnums iconState)
        {
            // A state that is not in the map gives an empty suffix here instead of throwing.
            return !_iconStatePostfix.TryGetValue(iconState, out var postfix)
                ? string.Empty
                : postfix;
        }

        /// <summary>
        /// 取得圖標路徑
        /// </summary>
        /// <param name="icon">圖標列舉</param>
        /// <param name="iconState">圖標狀態列舉 , 正常 , 被選中, Disabled</param>
        public static string GetIconPath(IconEnum icon, IconStateEnums iconState = IconStateEnums.Normal)
        {
            // Triggers the full lazy set-up on the first call, so the first lookup can be slow if
            // Initialize was not called first.
            VerifyInitialized();
            // CurrentTheme is read on every call, not cached, so a theme switch after set-up is
            // seen at once. The lookup goes to whichever theme is current at that moment, and
            // set-up has already given icons to every supported theme.
            return ThemeManager.CurrentTheme.GetIcon(icon, iconState);
        }

        /// <summary>
        /// 初始化圖標服務
        /// </summary>
        public static void Initialize()
        {
            // Same set-up as a lazy lookup, but wrapped in a timing scope so the start-up cost is
            // measured.
            using (new Core.Performance("Initialize Icons"))
            {
                // When set-up has already run, this only opens and closes the timing scope around
                // an immediate return. Because of the using block, the timing scope is disposed
                // even if one of the set-up steps throws.
                VerifyInitialized();
            }
        }

        /// <summary>
        /// Double-checked start-up: the first check skips the lock once set-up is done, and the
        /// second check inside the lock stops two threads that both passed the first check from
        /// building the catalogue twice.
        /// </summary>
        private static void VerifyInitialized()
        {
            // This is the fast path: once the flag is true, lookups return here without taking the
            // lock.
            if (_isInitialized)
            {
                // Set-up already done, so nothing more to build.
                return;
            }
            // Only one thread at a time can be inside this block. Any other thread that needs the
            // set-up waits here until the current one leaves.
            lock (_lock)
            {
                // Re-read under the lock. A thread that waited while another thread finished the
                // set-up sees true here and skips the work.
                if (!_isInitialized)
                {
                    // Image icons are added to each theme first, then font glyph icons, then
                    // plug-in icon files. Each theme gets its icons through AddIcons, so
                    // GetIconPath only answers after this whole block has run.
                    var imageIconsFilePath = InitializeImageIcons();
                    // Builds per-theme image paths from the map above. Each theme receives the
                    // image icons that have a normal image in at least one of its folders.
                    InitialImageIconsFilePath(imageIconsFilePath);
                    // The glyph map is built only after every theme has had its image icons.
                    var textIconsPath = InitializeTextIcons();
                    // Adds the glyph icons to every supported theme. No file checks are made,
                    // because glyphs have no files.
                    InitialTextIconsPath(textIconsPath);
                    // Plug-in icons are kept in this class, not in a theme, and only GetIcon reads
                    // them.
                    InitializeExternalPluginIcons();
                    // Set only after all steps have returned. If a step throws, the exception goes
                    // to the caller of GetIconPath or Initialize, and the flag stays false.
                    _isInitialized = true;
                }
            }
        }

        /// <summary>
        /// 初始化影像圖標定義
        /// </summary>
        private static Dictionary<IconEnum, string> InitializeImageIcons()
        {
            // Keys are IconEnum values. Each value is the base file name, without style folder,
            // state suffix or extension. Some values differ from their key, for example VPMenu
            // gives "MainMenu", Move gives "CMMove", AtomModuleSetPassword gives "SetPassword" and
            // DevicePLCModBus gives "DevicePLCModbus". The value, not the enum name, decides which
            // file is searched for. The initializer uses indexer assignment, so a key written
            // twice would keep its last value instead of throwing. An icon needs both an entry
            // here and a file in a theme folder.
            return new Dictionary<IconEnum, string>
            {
                [IconEnum.VPLogo] = "VPLogo", //VP LOGO
                [IconEnum.MainPageLogo] = "MainPageLogo",
                [IconEnum.MainDiagram] = "MainDiagram",
                [IconEnum.VPMenu] = "MainMenu",
                [IconEnum.VPNew] = "New",
                [IconEnum.VPOpen] = "Open",
                [IconEnum.VPSave] = "Save",
                [IconEnum.VPStart] = "Start",
                [IconEnum.VPStop] = "Stop",
                [IconEnum.VPHMI] = "HMI",
                [IconEnum.VPSearch] = "Search",
                [IconEnum.VPDebug] = "Debug",
                [IconEnum.VPVariable] = "Variable",
                [IconEnum.VPRecipe] = "Recipe",
                [IconEnum.VPDBManager] = "DBManager",
                [IconEnum.VPAdjustImage] = "AdjustImage",
                [IconEnum.VPDevice] = "Device",
                [IconEnum.VPLog] = "Log",
                [IconEnum.VPCTAnalysis] = "CTAnalysis",
                [IconEnum.IdocSearch] = "IdocSearch",
                [IconEnum.IdocNav] = "IdocNav",
                [IconEnum.DesktopDownload] = "DesktopDownload",
                [IconEnum.RefControlAtom] = "RefControlAtom",
                [IconEnum.RefControlAtoms] = "RefControlAtoms",
                [IconEnum.RefControlClear] = "RefControlClear",
                [IconEnum.RefControlData] = "RefControlData",
                [IconEnum.RefControlRecipe] = "RefControlRecipe",
                [IconEnum.RefControlRecipes] = "RefControlRecipes",
                [IconEnum.RefControlVariables] = "RefControlVariables",
                [IconEnum.RefControlGroupInputs] = "RefControlGroupInputs",
                [IconEnum.ToolBarZoomIn] = "ToolBarZoomIn",
                [IconEnum.ToolBarZoomOut] = "ToolBarZoomOut",
                [IconEnum.ToolBarAlignCenter] = "ToolBarAlignCenter",
                [IconEnum.ToolBarAlignLeft] = "ToolBarAlignLeft",
                [IconEnum.ToolBarAlignMiddle] = "ToolBarAlignMiddle",
                [IconEnum.ToolBarAlignRight] = "ToolBarAlignRight",
                [IconEnum.ToolBarAlignTop] = "ToolBarAlignTop",
                [IconEnum.ToolBarDistributeHorizontal] = "ToolBarDistributeHorizontal",
                [IconEnum.ToolBarDistributeVertical] = "ToolBarDistributeVertical",
                [IconEnum.ToolBarAlignBottom] = "ToolBarAlignBottom",
                [IconEnum.ToolBarEqualHeight] = "ToolBarEqualHeight",
                [IconEnum.ToolBarEqualWidth] = "ToolBarEqualWidth",
                [IconEnum.ToolBarFont] = "ToolBarFont",
                [IconEnum.FrontContextMenu] = "FrontContextMenu",
                [IconEnum.ForwardContextMenu] = "ForwardContextMenu",
                [IconEnum.BackwardContextMenu] = "BackwardContextMenu",
                [IconEnum.BackContextMenu] = "BackContextMenu",
                [IconEnum.Add] = "Add",
                [IconEnum.Clear] = "Clear",
                [IconEnum.Export] = "Export",
                [IconEnum.ExportAll] = "ExportAll",
                [IconEnum.Import] = "Import",
                [IconEnum.Foreward] = "Foreward",
                [IconEnum.Backward] = "Backward",
                [IconEnum.Duplicate] = "Duplicate",
                [IconEnum.Delete] = "Delete",
                [IconEnum.Cursor] = "Cursor",
                [IconEnum.Move] = "CMMove",
                [IconEnum.MenuNew] = "MainMenuNew",
                [IconEnum.MenuOpen] = "MainMenuOpen",
                [IconEnum.MenuSave] = "MainMenuSave",
                [IconEnum.MenuSettings] = "MainMenuSettings",
                [IconEnum.MenuTools] = "MainMenuTools",
                [IconEnum.MenuExit] = "MainMenuExit",
                [IconEnum.MultiPaste] = "MultiPaste",
                [IconEnum.AddWatch] = "AddWatch",
                [IconEnum.RemoveWatch] = "RemoveWatch",
                [IconEnum.Insert] = "Insert",
                [IconEnum.ObjectViewer] = "ObjectViewer",
                [IconEnum.LiteNote] = "LiteNote",
                [IconEnum.AddNote] = "AddNote",
                [IconEnum.CollapseNote] = "CollapseNote",
                [IconEnum.ExpandNote] = "ExpandNote",
                [IconEnum.Compile] = "Compile",
                [IconEnum.RunContinous] = "RunContinous",
                [IconEnum.FlowStart] = "FlowStart",
                [IconEnum.FlowEnd] = "FlowEnd",
                [IconEnum.FullScreen] = "FullScreen",
                [IconEnum.ExpandAll] = "ExpandAll",
                [IconEnum.CollapseAll] = "CollapseAll",
                [IconEnum.OpenImageManager] = "OpenImageManager",
                [IconEnum.ResponseManager] = "ResponseManager",
                [IconEnum.MaskRectAffine] = "MaskRectAffine",
                [IconEnum.MaskCircle] = "MaskCircle",
                [IconEnum.Image] = "Image",
                [IconEnum.ArrowDown] = "ArrowDown",
                [IconEnum.GrabTrainImage] = "GrabTrainImage",
                [IconEnum.SelectImageFile] = "SelectImageFile",
                [IconEnum.AddMultiItems] = "AddMultiItems",
                [IconEnum.AtomGroupCognex] = "AtomGroupCognex",
                [IconEnum.AtomGroupHalcon] = "AtomGroupHalcon",
                [IconEnum.AtomGroupCommonIO] = "AtomGroupCommonIO",
                [IconEnum.AtomGroupConnector] = "AtomGroupConnector",
                [IconEnum.AtomGroupELLEVEL] = "AtomGroupELLEVEL",
                [IconEnum.AtomGroupFile] = "AtomGroupFile",
                [IconEnum.AtomGroupGuide] = "AtomGroupGuide",
                [IconEnum.AtomGroupImageAcq] = "AtomGroupImageAcq",
                [IconEnum.AtomGroupLogic] = "AtomGroupLogic",
                [IconEnum.AtomGroupModule] = "AtomGroupModule",
                [IconEnum.AtomGroupResultDataAnalysis] = "AtomGroupResultDataAnalysis",
                [IconEnum.AtomGroupSetting] = "AtomGroupSetting",
                [IconEnum.AtomGroupSignal] = "AtomGroupSignal",
                [IconEnum.AtomGroupUtility] = "AtomGroupUtility",
                [IconEnum.AtomGroupGlue] = "AtomGroupGlue",
                [IconEnum.AtomGroupRobot] = "AtomGroupRobot",
                [IconEnum.AtomGroupAlgorithm] = "AtomGroupAlgorithm",
                [IconEnum.AtomGroupVisionMaster] = "AtomGroupVisionMaster",
                [IconEnum.AtomGroupExternalPlugin] = "AtomGroupExternalPlugin",
                [IconEnum.GroupAlgorithm2D_VPImage] = "GroupAlgorithm2D_VPImage",
                [IconEnum.GroupAlgorithm2D_VPFixture] = "GroupAlgorithm2D_VPFixture",
                [IconEnum.GroupAlgorithm2D_VPMeasurement] = "GroupAlgorithm2D_VPMeasurement",
                [IconEnum.GroupAlgorithm2D_VPCalibration] = "GroupAlgorithm2D_VPCalibration",
                [IconEnum.GroupAlgorithm2D_VPGeometry] = "GroupAlgorithm2D_VPGeometry",
                [IconEnum.GroupAlgorithm2D_DeepLearning] = "GroupAlgorithm2D_DeepLearning",
                [IconEnum.GroupAlgorithm2D_VPColor] = "GroupAlgorithm2D_VPColor",
                [IconEnum.GroupAlgorithm2D_VPPretreatment] = "GroupAlgorithm2D_VPPretreatment",
                [IconEnum.GroupAlgorithm2D_VPIdentify] = "GroupAlgorithm2D_VPIdentify",
                [IconEnum.GroupAlgorithm3D_VPMeasurement] = "GroupAlgorithm3D_VPMeasurement",
                [IconEnum.AtomSignalInitialize] = "AtomSignalInitialize",
                [IconEnum.AtomSignalUnInitialize] = "AtomSignalUnInitialize",
                [IconEnum.AtomSignalDataReceived] = "AtomSignalDataReceived",
                [IconEnum.AtomSignalButton] = "AtomSignalButton",
                [IconEnum.AtomSignalIOScan] = "AtomSignalIOScan",
                [IconEnum.AtomSignalPLCScan] = "AtomSignalPLCScan",
                [IconEnum.AtomSignalSchedule] = "AtomSignalSchedule",
                [IconEnum.AtomSignalTimer] = "AtomSignalTimer",
                [IconEnum.AtomSignalOpcSubscription] = "AtomSignalOpcSubscription",
                [IconEnum.AtomImageAcqSnapUniversal] = "AtomImageAcqSnapUniversal",
                [IconEnum.AtomImageAcqSaveBitmap] = "AtomImageAcqSaveBitmap",
                [IconEnum.AtomImageAcqResertHardSnap] = "AtomImageAcqResertHardSnap",
                [IconEnum.AtomImageAcqSetCurrent] = "AtomImageAcqSetCurrent",
                [IconEnum.AtomImageAcqLight] = "AtomImageAcqLight",
                [IconEnum.AtomImageAcqLaser3DSnap] = "AtomImageAcqLaser3DSnap",
                [IconEnum.AtomImageAcqSetCameraParameter] = "AtomImageAcqSetCameraParameter",
                [IconEnum.AtomImageAcqSet3DCameraParameter] = "AtomImageAcqSet3DCameraParameter",
                [IconEnum.AtomImageAcqZmapToImage] = "AtomImageAcqZmapToImage",
                [IconEnum.AtomImageAcqSaveZmap] = "AtomImageAcqSaveZmap",
                [IconEnum.AtomImageAcqSnapMpa] = "AtomImageAcqSnapMpa",
                [IconEnum.AtomImageAcqUseMpa] = "AtomImageAcqUseMpa",
                [IconEnum.AtomCommonIOReadData] = "AtomCommonIOReadData",
                [IconEnum.AtomCommonIOWriteData] = "AtomCommonIOWriteData",
                [IconEnum.AtomCommonIOClearData] = "AtomCommonIOClearData",
                [IconEnum.AtomCommonIOPLCRead] = "AtomCommonIOPLCRead",
                [IconEnum.AtomCommonIOPLCWrite] = "AtomCommonIOPLCWrite",
                [IconEnum.AtomCommonIOReadIO] = "AtomCommonIOReadIO",
                [IconEnum.AtomCommonIOWaitIO] = "AtomCommonIOWaitIO",
                [IconEnum.AtomCommonIOWriteIO] = "AtomCommonIOWriteIO",
                [IconEnum.AtomCommonIOCognexCommCardNotify] = "AtomCommonIOCognexCommCardNotify",
                [IconEnum.AtomCognexSnapCog] = "AtomCognexSnapCog",
                [IconEnum.AtomCognexBitmapToICogImage] = "AtomCognexBitmapToICogImage",
                [IconEnum.AtomCognexICogImageToBitmap] = "AtomCognexICogImageToBitmap",
                [IconEnum.AtomCognexToolBlock] = "AtomCognexToolBlock",
                [IconEnum.AtomCognexToolBlockDynamic] = "AtomCognexToolBlockDynamic",
                [IconEnum.AtomCognexEvrinexCache] = "AtomCognexEvrinexCache",
                [IconEnum.AtomCognexMergeRecords] = "AtomCognexMergeRecords",
                [IconEnum.AtomCognexRecordToBitmap] = "AtomCognexRecordToBitmap",
                [IconEnum.AtomCognexImageToIDB] = "AtomCognexImageToIDB",
                [IconEnum.AtomCognexSave2DImage] = "AtomCognexSave2DImage",
                [IconEnum.AtomCognexCalib] = "AtomCognexCalib",
                [IconEnum.AtomCognexCalibForRunMode] = "AtomCognexCalibForRunMode",
                [IconEnum.AtomCognexZToCogImage16Range] = "AtomCognexZToCogImage16Range",
                [IconEnum.AtomCognexLabelGraphics] = "AtomCognexLabelGraphics",
                [IconEnum.AtomHdvpengineExcutor] = "AtomHdvpengineExcutor",
                [IconEnum.AtomHalconRecordCreator] = "AtomHalconRecordCreator",
                [IconEnum.AtomTwoDSnapELLEVEL] = "AtomTwoDSnapELLEVEL",
                [IconEnum.AtomTwoDImageFormatConvert] = "AtomTwoDImageFormatConvert",
                [IconEnum.AtomTwoDEdgePattern] = "AtomTwoDEdgePattern",
                [IconEnum.AtomTwoDRigidFixtureOperator] = "AtomTwoDRigidFixtureOperator",
                [IconEnum.AtomTwoDBlob] = "AtomTwoDBlob",
                [IconEnum.AtomTwoDNP2NP] = "AtomTwoDNP2NP",
                [IconEnum.AtomTwoDCheckerboard] = "AtomTwoDCheckerboard",
                [IconEnum.AtomTwoDUseCheckerboardCalibration] = "AtomTwoDUseCheckerboardCalibration",
                [IconEnum.AtomTwoDCaliperTool] = "AtomTwoDCaliperTool",
                [IconEnum.AtomTwoDFindLine] = "AtomTwoDFindLine",
                [IconEnum.AtomTwoDFindCircle] = "AtomTwoDFindCircle",
                [IconEnum.AtomTwoDFitLine] = "AtomTwoDFitLine",
                [IconEnum.AtomTwoDFitCircle] = "AtomTwoDFitCircle",
                [IconEnum.AtomTwoDFitEllipse] = "AtomTwoDFitEllipse",
                [IconEnum.AtomTwoDGuideLine] = "AtomTwoDGuideLine",
                [IconEnum.AtomTwoDGeometryIntersection] = "AtomTwoDGeometryIntersection",
                [IconEnum.AtomTwoDGeometryCreation] = "AtomTwoDGeometryCreation",
                [IconEnum.AtomTwoDDistanceMeasurement] = "AtomTwoDDistanceMeasurement",
                [IconEnum.AtomTwoDHistogramTool] = "AtomTwoDHistogramTool",
                [IconEnum.AtomTwoDColorExtractor] = "AtomTwoDColorExtractor",
                [IconEnum.AtomTwoDColorMatch] = "AtomTwoDColorMatch",
                [IconEnum.AtomTwoDOCR] = "AtomTwoDOCR",
                [IconEnum.AtomTwoDImageFilter] = "AtomTwoDImageFilter",
                [IconEnum.AtomTwoDDecoder] = "AtomTwoDDecoder",
                [IconEnum.AtomTwoDRecordImage] = "AtomTwoDRecordImage",
                [IconEnum.AtomTwoDRecordLabel] = "AtomTwoDRecordLabel",
                [IconEnum.AtomResultResultDataAnalysis] = "AtomResultResultDataAnalysis",
                [IconEnum.AtomResultResultDataConnection] = "AtomResultResultDataConnection",
                [IconEnum.AtomResultDataCompensation] = "AtomResultDataCompensation",
                [IconEnum.AtomResultExportCSV] = "AtomResultExportCSV",
                [IconEnum.AtomConnectorCalib] = "AtomConnectorCalib",
                [IconEnum.AtomConnectorCalibForRunMode] = "AtomConnectorCalibForRunMode",
                [IconEnum.AtomConnectorFitFixture] = "AtomConnectorFitFixture",
                [IconEnum.AtomConnectorSetFixture] = "AtomConnectorSetFixture",
                [IconEnum.AtomConnectorSetPin] = "AtomConnectorSetPin",
                [IconEnum.AtomConnectorSetLocationSpec] = "AtomConnectorSetLocationSpec",
                [IconEnum.AtomGuideCalibration] = "AtomGuideCalibration",
                [IconEnum.AtomGuideCalibForRunMode] = "AtomGuideCalibForRunMode",
                [IconEnum.AtomGuideTransform] = "AtomGuideTransform",
                [IconEnum.AtomGuideAxisCalibration] = "AtomGuideAxisCalibration",
                [IconEnum.AtomGuideAxisCalibrationForRunMode] = "AtomGuideAxisCalibrationForRunMode",
                [IconEnum.AtomGuideFeatureTraining] = "AtomGuideFeatureTraining",
                [IconEnum.AtomGuideFeatureGrabbing] = "AtomGuideFeatureGrabbing",
                [IconEnum.AtomGuideGuideCalculation] = "AtomGuideGuideCalculation",
                [IconEnum.AtomGuideMachinery] = "AtomGuideMachinery",
                [IconEnum.AtomGuideMoveGrab] = "AtomGuideMoveGrab",
                [IconEnum.AtomGuideCorrect] = "AtomGuideCorrect",
                [IconEnum.AtomGuideAssemble] = "AtomGuideAssemble",
                [IconEnum.AtomGuideGrab] = "AtomGuideGrab",
                [IconEnum.AtomGuideGantry] = "AtomGuideGantry",
                [IconEnum.AtomGuideHandEye] = "AtomGuideHandEye",
                [IconEnum.AtomGlueGuide] = "AtomGlueGuide",
                [IconEnum.AtomGlueInspect] = "AtomGlueInspect",
                [IconEnum.AtomRobotGetPosition] = "AtomRobotGetPosition",
                [IconEnum.AtomRobotMoveAbs] = "AtomRobotMoveAbs",
                [IconEnum.AtomRobotVGC] = "AtomRobotVGC",
                [IconEnum.AtomRobotReturnHome] = "AtomRobotReturnHome",
                [IconEnum.AtomSettingConstant] = "AtomSettingConstant",
                [IconEnum.AtomSettingNumericExpression] = "AtomSettingNumericExpression",
				[IconEnum.AtomSettingLogicalOperation] = "AtomSettingLogicalOperation",
				[IconEnum.AtomSettingStringTool] = "AtomSettingStringTool",
				[IconEnum.AtomSettingListTool] = "AtomSettingListTool",
				[IconEnum.AtomSettingReadObject] = "AtomSettingReadObject",
                [IconEnum.AtomSettingCaseSelect] = "AtomSettingCaseSelect",
                [IconEnum.AtomSettingDataConvertor] = "AtomSettingDataConvertor",
                [IconEnum.AtomSettingMultiConvertor] = "AtomSettingMultiConvertor",
                [IconEnum.AtomSettingDataAcquisition] = "AtomSettingDataAcquisition",
                [IconEnum.AtomUtilityLog] = "AtomUtilityLog",
                [IconEnum.AtomUtilityWriteVariable] = "AtomUtilityWriteVariable",
                [IconEnum.AtomUtilityWriteVariableAdvanced] = "AtomUtilityWriteVariableAdvanced",
                [IconEnum.AtomUtilitySwitchRecipe] = "AtomUtilitySwitchRecipe",
                [IconEnum.AtomUtilityGarbageCollector] = "AtomUtilityGarbageCollector",
                [IconEnum.AtomUtilityCExpression] = "AtomUtilityCExpression",
                [IconEnum.AtomUtilityCScript] = "AtomUtilityCScript",
                [IconEnum.AtomUtilityCounter] = "AtomUtilityCounter",
                [IconEnum.AtomUtilityCPUStatus] = "AtomUtilityCPUStatus",
                [IconEnum.AtomUtilityMemoryStatus] = "AtomUtilityMemoryStatus",
                [IconEnum.AtomUtilityTimeCountor] = "AtomUtilityTimeCountor",
                [IconEnum.AtomUtilityDelay] = "AtomUtilityDelay",
                [IconEnum.AtomUtilityTickCount] = "AtomUtilityTickCount",
                [IconEnum.AtomUtilityDialogConfirm] = "AtomUtilityDialogConfirm",
                [IconEnum.AtomUtilityDialogOpen] = "AtomUtilityDialogOpen",
                [IconEnum.AtomUtilityAlgoWriteVariable] = "AtomUtilityAlgoWriteVariable",
                [IconEnum.AtomVisionMasterProcedure] = "AtomVisionMasterProcedure",
				[IconEnum.AtomFileCsvWriter] = "AtomFileCsvWriter",
				[IconEnum.AtomFileReadText] = "AtomFileReadText",
				[IconEnum.AtomFileWriteText] = "AtomFileWriteText",
				[IconEnum.AtomFileFileMove] = "AtomFileFileMove",
				[IconEnum.AtomFileFolderMove] = "AtomFileFolderMove",
				[IconEnum.AtomFileDeleteFolder] = "AtomFileDeleteFolder",
				[IconEnum.AtomFileDeleteFile] = "AtomFileDeleteFile",
				[IconEnum.AtomUtilitySaveVariableRecipe] = "AtomUtilitySaveVariableRecipe",
                [IconEnum.AtomModuleIdoc] = "AtomModuleIdoc",
                [IconEnum.AtomGroupStart] = "AtomGroupStart",
                [IconEnum.AtomAlgorithmGroup] = "AtomAlgorithmGroup",
                [IconEnum.AtomLogicBranchStart] = "AtomLogicBranchStart",
                [IconEnum.AtomLogicBranchEnd] = "AtomLogicBranchEnd",
                [IconEnum.AtomLogicWhileStart] = "AtomLogicWhileStart",
                [IconEnum.AtomLogicWhileEnd] = "AtomLogicWhileEnd",
                [IconEnum.AtomLogicQueue] = "AtomLogicQueue",
                [IconEnum.AtomLogicSummary] = "AtomLogicSummary",
                [IconEnum.AtomFake] = "AtomFake",

                [IconEnum.AtomModuleSetPassword] = "SetPassword",

                [IconEnum.HMIWinApp] = "WinApp",
                [IconEnum.AtomFindLine] = "AtomFindLine",
                [IconEnum.AtomSnapVP] = "AtomSnapVP",
                [IconEnum.AtomPMAlign] = "AtomPMAlign",
                [IconEnum.AtomBlob] = "AtomBlob",
                [IconEnum.AtomNPoint] = "AtomNPoint",
                [IconEnum.AtomCoordinateTransform] = "AtomCoordinateTransform",
                [IconEnum.AtomFitLine] = "AtomFitLine",
                [IconEnum.AtomFitCircle] = "AtomFitCircle",
                [IconEnum.AtomFitEllipse] = "AtomFitEllipse",
                [IconEnum.AtomFindCircle] = "AtomFindCircle",
                [IconEnum.AtomCheckerBoard] = "AtomCheckerBoard",
                [IconEnum.AtomUseCheckerBoard] = "AtomUseCheckerBoard",
                [IconEnum.AtomColorMatcher] = "AtomColorMatcher",
                [IconEnum.AtomColorPicker] = "AtomColorPicker",
                [IconEnum.AtomConvertImage] = "AtomConvertImage",
                [IconEnum.AtomHistogram] = "AtomHistogram",
                [IconEnum.AtomImageFilter] = "AtomImageFilter",
                [IconEnum.AtomQRDecoder] = "AtomQRDecoder",
                [IconEnum.AtomBRADADEXDecoder] = "AtomBRADADEXDecoder",
                [IconEnum.AtomImageRotation] = "AtomImageRotation",
                [IconEnum.AtomPixelMap] = "AtomPixelMap",
                [IconEnum.AtomLabelGraphicsVP] = "AtomLabelGraphicsVP",
                [IconEnum.AtomImageCropping] = "AtomImageCropping",
                [IconEnum.AtomBlobEx] = "AtomBlobEx",
                [IconEnum.AtomCaliperTool] = "AtomCaliperTool",
                [IconEnum.AtomGeometryCreation] = "AtomGeometryCreation",
                [IconEnum.AtomGeometryIntersection] = "AtomGeometryIntersection",
                [IconEnum.AtomGeometryGuideLine] = "AtomGeometryGuideLine",
                [IconEnum.AtomGeometryDistance] = "AtomGeometryDistance",
                [IconEnum.AtomCreateResultRecord] = "AtomCreateResultRecord",
                [IconEnum.AtomResultRecordLabel] = "AtomResultRecordLabel",
                [IconEnum.AtomInvertSpace] = "AtomInvertSpace",
                [IconEnum.AtomDLClassifyCPU] = "AtomDLClassifyCPU",
                [IconEnum.AtomDLOCRCPU] = "AtomDLOCRCPU",
                [IconEnum.AtomDLDetectionCPU] = "AtomDLDetectionCPU",
                [IconEnum.AtomDLSegmentCPU] = "AtomDLSegmentCPU",
                [IconEnum.AtomDLClassifyGPU] = "AtomDLClassifyGPU",
                [IconEnum.AtomDLOCRGPU] = "AtomDLOCRGPU",
                [IconEnum.AtomDLDetectionGPU] = "AtomDLDetectionGPU",
                [IconEnum.AtomDLSegmentGPU] = "AtomDLSegmentGPU",
                [IconEnum.AtomELClassify] = "AtomELClassify",
                [IconEnum.AtomVolumeCalculator] = "AtomVolumeCalculator",
                [IconEnum.AtomPlaneEstimator] = "AtomPlaneEstimator",
                [IconEnum.AtomAnglePlanePlane] = "AtomAnglePlanePlane",
                [IconEnum.AtomHeightCalculator] = "AtomHeightCalculator",
                [IconEnum.AtomPyramidCalibration] = "AtomPyramidCalibration",
                [IconEnum.AtomUsePyramidCalibration] = "AtomUsePyramidCalibration",
                [IconEnum.AtomMergePyramid] = "AtomMergePyramid",
                [IconEnum.AtomPowerLine] = "AtomPowerLine",
                //Basic
                [IconEnum.HMIBasicRunButton] = "HMIBasicRunButton",
                [IconEnum.HMIBasicButton] = "HMIBasicButton",
                [IconEnum.HMIBasicSwitchButton] = "HMIBasicSwitchButton",
                [IconEnum.HMIBasicOnline] = "HMIBasicOnline",
                [IconEnum.HMIBasicNumericUpDown] = "HMIBasicNumericUpDown",
                [IconEnum.HMIBasicVariableComboBox] = "HMIBasicVariableComboBox",
                [IconEnum.HMIBasicVariableString] = "HMIBasicVariableString",
                [IconEnum.HMIBasicTextBlock] = "HMIBasicTextBlock",
                [IconEnum.HMIBasicLine] = "HMIBasicLine",
                [IconEnum.HMIBasicHMIShape] = "HMIBasicHMIShape",
                [IconEnum.HMIBasicStaticImage] = "HMIBasicStaticImage",
                [IconEnum.HMIBasicDeviceStatus] = "HMIBasicDeviceStatus",
                [IconEnum.HMIBasicStatusLight] = "HMIBasicStatusLight",
                [IconEnum.HMIBasicPLCPinStatus] = "HMIBasicPLCPinStatus",
                [IconEnum.HMIBasicIOCardPinStatus] = "HMIBasicIOCardPinStatus",
                //Result       
                [IconEnum.HMIResultOKNG] = "HMIResultOKNG",
                [IconEnum.HMIResultHMIOKNGPanel] = "HMIResultHMIOKNGPanel",
                [IconEnum.HMIResultLabel] = "HMIResultLabel",
                [IconEnum.HMIResultImage] = "HMIResultImage",
                [IconEnum.HMIResultCogRecordDisplay] = "HMIResultCogRecordDisplay",
                [IconEnum.HMIResultVPRecord] = "HMIResultVPRecord",
                [IconEnum.HMIVMRecordDisplay] = "HMIVMRecordDisplay",
                [IconEnum.HMIOverviewmap] = "HMIOverviewmap",
                [IconEnum.HMIResultLogViewer] = "HMIResultLogViewer",
                //Table
                [IconEnum.HMITableCommonReport] = "HMITableCommonReport",
                [IconEnum.HMITableConnectorReport] = "HMITableConnectorReport",
                [IconEnum.HMITableCombineReport] = "HMITableCombineReport",
                //Advance
                [IconEnum.HMIAdvanceImitateImage] = "HMIAdvanceImitateImage",
                [IconEnum.HMIAdvanceHMIDialogOpen] = "HMIAdvanceHMIDialogOpen",
                [IconEnum.HMIAdvanceTabControl] = "HMIAdvanceTabControl",
                [IconEnum.HMIAdvanceMappingReport] = "HMIAdvanceMappingReport",
                [IconEnum.HMIAdvanceToolBlockEditor] = "HMIAdvanceToolBlockEditor",
                //Chart
                [IconEnum.HMIChartBarChart] = "HMIChartBarChart",
                [IconEnum.HMIChartLineChart] = "HMIChartLineChart",
                [IconEnum.HMIAnalysisLineChart] = "HMIAnalysisLineChart",
                [IconEnum.HMIBasicVisionControler] = "HMIBasicVisionControler",
                [IconEnum.HMIAdvanceCommonAtomEditor] = "HMIAdvanceCommonAtomEditor",
                [IconEnum.HMIAdvanceAddProduct] = "HMIAdvanceAddProduct",
                [IconEnum.HMIExternalPlugin] = "HMIExternalPlugin",
                [IconEnum.HMIResultHalconRecordDisplay] = "HMIResultHalconRecordDisplay",


                //Device, 
                [IconEnum.DeviceCameraTestDevice] = "DeviceCameraTestDevice",
                [IconEnum.DeviceCameraELLEVEL] = "DeviceCameraELLEVEL",
                [IconEnum.DeviceCameraBasler] = "DeviceCameraBasler",
                [IconEnum.DeviceCameraCognex] = "DeviceCameraCognex",
                [IconEnum.DeviceCameraGigEProxy] = "DeviceCameraGigEProxy",
                [IconEnum.DeviceCameraDorderixVision] = "DeviceCameraDorderixVision",
                [IconEnum.DeviceCameraDorderix] = "DeviceCameraDorderix",
                [IconEnum.DeviceCameraHuaray] = "DeviceCameraHuaray",
                [IconEnum.DeviceCameraDALSA] = "DeviceCameraDALSA",
                [IconEnum.DeviceCameraLinkHou] = "DeviceCameraLinkHou",
                [IconEnum.DeviceCameraDo3Think] = "DeviceCameraDo3Think",
                [IconEnum.DeviceCameraFlir] = "DeviceCameraFlir",
                [IconEnum.DeviceCameraSpinnaker] = "DeviceCameraSpinnaker",
                [IconEnum.DeviceCameraUVC] = "DeviceCameraUVC",
                [IconEnum.DeviceCameraMindVision] = "DeviceCameraMindVision",
                [IconEnum.DeviceCameraIKap] = "DeviceCameraIKap",
                [IconEnum.DeviceCameraOPT] = "DeviceCameraOPT",
                [IconEnum.Device3DZendaDex] = "Device3DZendaDex",
                [IconEnum.Device3DSSZN] = "Device3DSSZN",
                [IconEnum.Device3DLVM] = "Device3DLVM",
                [IconEnum.Device3DLMI] = "Device3DLMI",
                [IconEnum.Device3DObvoToS] = "Device3DObvoToS",
                [IconEnum.Device3DZendaDexCustomized] = "Device3DZendaDexCustomized",
                [IconEnum.Device3DKeyence] = "Device3DKeyence",
				[IconEnum.Device3DDorderixRobot] = "Device3DDorderixRobot",
				[IconEnum.Device3DWonsor] = "Device3DWonsor",
				[IconEnum.Device3DPhoskey] = "Device3DPhoskey",
				[IconEnum.Device3DRVC] = "Device3DRVC",
				[IconEnum.Device3DWonsorSL] = "Device3DWonsorSL",
                [IconEnum.DevicePLCKeyence] = "DevicePLCKeyence",
                [IconEnum.DevicePLCSiemens] = "DevicePLCSiemens",
                [IconEnum.DevicePLCInovance] = "DevicePLCInovance",
                [IconEnum.DevicePLCMitsubishi] = "DevicePLCMitsubishi",
                [IconEnum.DevicePLCOrmron] = "DevicePLCOrmron",
                [IconEnum.DevicePLCBeckhoff] = "DevicePLCBeckhoff",
                [IconEnum.DevicePLCAllenBradley] = "DevicePLCAllenBradley",
                [IconEnum.DeviceCommunicationCognexCC24] = "DeviceCommunicationCognexCC24",
                [IconEnum.DeviceCommunicationRobot] = "DeviceCommunicationRobot",
                [IconEnum.DeviceCommunicationSerialPort] = "DeviceCommunicationSerialPort",
                [IconEnum.DeviceCommunicationTCP] = "DeviceCommunicationTCP",
                [IconEnum.DeviceCommunicationTCPStream] = "DeviceCommunicationTCPStream",
                [IconEnum.DeviceCommunicationModbus] = "DeviceCommunicationModbus",
                [IconEnum.DeviceCommunicationNamedpipe] = "DeviceCommunicationNamedpipe",
                [IconEnum.DeviceIOCardAdlink] = "DeviceIOCardAdlink",
                [IconEnum.DeviceIOCardAdvantechIO] = "DeviceIOCardAdvantechIO",
                [IconEnum.DeviceIOCardICPNASIO] = "DeviceIOCardICPNASIO",
                [IconEnum.DeviceIOCardKAGO] = "DeviceIOCardKAGO",
                [IconEnum.DeviceIOCardPCIOCard] = "DeviceIOCardPCIOCard",
                [IconEnum.DeviceIOCardIOC0640] = "DeviceIOCardIOC0640",
                [IconEnum.DeviceIOCardSybeLor] = "DeviceIOCardSybeLor",
                [IconEnum.DeviceIOCardMivoLia] = "DeviceIOCardMivoLia",
                [IconEnum.DeviceIOCardLeadShine] = "DeviceIOCardLeadShine",
                [IconEnum.DeviceLightELLEVELLight] = "DeviceLightELLEVELLight",
                [IconEnum.DeviceLightCST] = "DeviceLightCST",
                [IconEnum.DeviceLightLinkHou] = "DeviceLightLinkHou",
                [IconEnum.DeviceLightOPT] = "DeviceLightOPT",
                [IconEnum.DeviceLightLux] = "DeviceLightLux",
                [IconEnum.DeviceLensOptics] = "DeviceLensOptics",
                [IconEnum.DeviceComponentUserLog] = "DeviceComponentUserLog",
                [IconEnum.DevicePLCOpcUA] = "DevicePLCOpcUA",
                [IconEnum.DeviceFake] = "DeviceFake",
                [IconEnum.DeviceLightJiaLi] = "DeviceLightJiaLi",
                [IconEnum.DeviceLightVisionLight] = "DeviceLightVisionLight",
                [IconEnum.DevicePLCModBus] = "DevicePLCModbus",
                //DBManager
                [IconEnum.DBManagerDataTable] = "DBManagerDataTable",
                [IconEnum.DBManagerCollectDataTable] = "DBManagerCollectDataTable",

                //new icons
                [IconEnum.HMIGroupAdvanced] = "HMIGroupAdvanced",
                [IconEnum.HMIGroupBasic] = "HMIGroupBasic",
                [IconEnum.HMIGroupResult] = "HMIGroupResult",
                [IconEnum.HMIGroupTable] = "HMIGroupTable",
                [IconEnum.HMIGroupChart] = "HMIGroupChart",
                [IconEnum.Undo] = "Undo",
                [IconEnum.Redo] = "Redo",
                [IconEnum.StringToolCombine] ="StringToolCombine",
                [IconEnum.StringToolSplit] = "StringToolSplit",
                [IconEnum.StringToolReplace] = "StringToolReplace",
                [IconEnum.StringToolCase] = "StringToolCase",
                [IconEnum.StringToolTrim] = "StringToolTrim",
                [IconEnum.StringToolRemove] ="StringToolRemove",
                [IconEnum.StringToolSubString] = "StringToolSubString",
                [IconEnum.StringToolInsert] = "StringToolInsert",
                [IconEnum.StringToolFind] = "StringToolFind",
                [IconEnum.StringToolGetLength] = "StringToolGetLength",
                [IconEnum.StringToolPreview] = "StringToolPreview",
                [IconEnum.StringToolMoveUp] ="StringToolMoveUp",
                [IconEnum.StringToolMoveDown] = "StringToolMoveDown",
                [IconEnum.StringToolAddParameter] ="StringToolAddParameter",
                [IconEnum.StringToolRemoveParameter] ="StringToolRemoveParameter",
                [IconEnum.StringToolItemDelete] = "StringToolItemDelete",
                [IconEnum.StringToolItemSetOutput] = "StringToolItemSetOutput",
				[IconEnum.AtomCollectionToolAddToEnd] = "AtomCollectionToolAddToEnd",
				[IconEnum.AtomCollectionToolInsert] = "AtomCollectionToolInsert",
                [IconEnum.AtomCollectionToolRemoveByValue] = "AtomCollectionToolRemoveByValue",
				[IconEnum.AtomCollectionToolRemoveByIndex] = "AtomCollectionToolRemoveByIndex",
				[IconEnum.AtomCollectionToolRemoveEnd] = "AtomCollectionToolRemoveEnd",
                [IconEnum.AtomCollectionToolClear] = "AtomCollectionToolClear",
                [IconEnum.AtomCollectionToolTakeCollection] = "AtomCollectionToolTakeCollection",
                [IconEnum.AtomCollectionToolGetIndex] = "AtomCollectionToolGetIndex",
                [IconEnum.AtomCollectionToolGetValue] = "AtomCollectionToolGetValue",
				[IconEnum.AtomCollectionToolGetProperty] = "AtomCollectionToolGetProperty",
				[IconEnum.AtomCollectionToolAscendingOrder] = "AtomCollectionToolAscendingOrder",
				[IconEnum.AtomCollectionToolDescendingOrder] = "AtomCollectionToolDescendingOrder" ,
				[IconEnum.AtomCollectionToolDataSelect] = "AtomCollectionToolDataSelect",
                [IconEnum.LogicalToolStringCompare] = "LogicalToolStringCompare",
                [IconEnum.LogicalToolNumericCompare] = "LogicalToolNumericCompare",
                [IconEnum.LogicalToolAnd] = "LogicalToolAnd",
                [IconEnum.LogicalToolOR] = "LogicalToolOR",
                [IconEnum.LogicalToolXOR] = "LogicalToolXOR",
                [IconEnum.LogicalToolNot] = "LogicalToolNot",

                [IconEnum.FlowPageContextMenuRun] = "CMRun",
                [IconEnum.FlowPageContextMenuStop] = "CMStop",
                [IconEnum.FlowPageContextMenuCopy] = "CMCopy",
                [IconEnum.FlowPageContextMenuCut] = "CMCut",
                [IconEnum.FlowPageContextMenuPaste] = "CMPaste",
                [IconEnum.FlowPageContextMenuDelete] = "CMDelete",
                [IconEnum.FlowPageContextMenuZoomin] = "CMZoomin",
                [IconEnum.FlowPageContextMenuZoomout] = "CMZoomout",
                [IconEnum.FlowPageContextMenuFitscreen] = "CMFitscreen",
                [IconEnum.FlowPageContextMenuReset] = "CMReset",
                [IconEnum.FlowPageContextMenuCursor] = "CMCursor",
                [IconEnum.FlowPageContextMenuHand] = "CMHand",
                [IconEnum.FlowPageContextMenuDisconnect] = "CMDisconnect",
                [IconEnum.FlowPageContextMenuEnable] = "CMEnable",
                [IconEnum.FlowPageContextMenuRename] = "CMRename",
                [IconEnum.FlowPageContextMenuNote] = "CMNote",
                [IconEnum.FlowPageContextMenuEditNote] = "CMEditNote",
                [IconEnum.InnerAtomFindLine] = "InnerAtomFindLine",
                [IconEnum.InnerAtomFindCircle] = "InnerAtomFindCircle",
              
                [IconEnum.InnerAtomAngularBisector] = "InnerAtomAngularBisector",
                [IconEnum.InnerAtomIntersectLineLine] = "InnerAtomIntersectLineLine",
                [IconEnum.InnerAtomFitLineWithPoints] = "InnerAtomFitLineWithPoints",
                [IconEnum.InnerAtomFitLineWithSegments] = "InnerAtomFitLineWithSegments",
                [IconEnum.InnerAtomMiddleLine] = "InnerAtomMiddleLine",
                [IconEnum.InnerAtomParallelPointLine] = "InnerAtomParallelPointLine",
                [IconEnum.InnerAtomVerticalPointLine] = "InnerAtomVerticalPointLine",
                [IconEnum.InnerAtomPMAlign] = "InnerAtomPMAlign",
                [IconEnum.InnerAtomCalibFroRunMode] = "InnerAtomCalibFroRunMode",
                [IconEnum.InnerAtomDistancePointLine] = "InnerAtomDistancePointLine",
                [IconEnum.InnerAtomDistancePointPoint] = "InnerAtomDistancePointPoint",

                [IconEnum.InnerAtomBeadInspect] = "InnerAtomBeadInspect",

				[IconEnum.IconTemplate] = "IconTemplate",
				[IconEnum.TemplateBlank] = "TemplateBlank",
				[IconEnum.TemplateOpen] = "TemplateOpen",
				[IconEnum.TemplateAlignment] = "TemplateAlignment",
				[IconEnum.TemplateDetection] = "TemplateDetection",
				[IconEnum.TemplateGague] = "TemplateGague",
				[IconEnum.TemplateCommon] = "TemplateCommon",
				[IconEnum.TemplateVTT] = "TemplateVTT",
				[IconEnum.TemplateConnector] ="TemplateConnector",
                [IconEnum.UserIcon] = "UserIcon",
                [IconEnum.Authorities] = "Authorities",
                [IconEnum.OpenUser] = "OpenUser",
                [IconEnum.OpenRoles] = "OpenRoles",
                [IconEnum.EditAccount] = "EditAccount",
                [IconEnum.GoBack] = "GoBack",
                [IconEnum.Submit] = "Submit",
                [IconEnum.LoginIcon] = "LoginIcon",
                [IconEnum.GlueNeedle] = "GlueNeedle",
                [IconEnum.DetectionAfterGlue] = "DetectionAfterGlue",
                [IconEnum.GlueGuide] = "GlueGuide",
                [IconEnum.GlueLayout] = "GlueLayout",
                [IconEnum.NeedleModule] = "NeedleModule",
                [IconEnum.GlueLayoutPreview] = "GlueLayoutPreview",
                [IconEnum.ResetRunningTimes] = "ResetRunningTimes",
                [IconEnum.GrayRect] = "GrayRect",
                [IconEnum.GrayCircle] = "GrayCircle",
                [IconEnum.SharpnessRect] = "SharpnessRect",
                [IconEnum.SharpnessCircle] = "SharpnessCircle",
                [IconEnum.SimilarityCircle] = "SimilarityCircle",
                [IconEnum.SimilarityRect] = "SimilarityRect",
                [IconEnum.DeviceSetting] = "DeviceSetting",
                [IconEnum.Input] = "Input",
                [IconEnum.Output] = "Output",
                [IconEnum.CutAtom] = "CutAtom",
                [IconEnum.AboutQRCode] = "AboutQRCode",
                [IconEnum.FeedbackQRCode] = "FeedbackQRCode",
                [IconEnum.ImportWhite] = "ImportWhite",
                [IconEnum.ImageWhite] = "ImageWhite",
                [IconEnum.CheckboardWhite] = "CheckboardWhite",

                //演算法組件圖標
                [IconEnum.AlgoIF] = "AlgoIF",
                [IconEnum.AlgoELSEIF] = "AlgoELSEIF",
                [IconEnum.AlgoELSE] = "AlgoELSE",
                [IconEnum.AlgoLoop] = "AlgoLoop",
                [IconEnum.AlgoBreak] = "AlgoBreak",
                [IconEnum.AlgoGroup] = "AlgoGroup",
                [IconEnum.AlgoSwitch] = "AlgoSwitch",
                [IconEnum.AlgoCase] = "AlgoCase",
                [IconEnum.CognexCC24CommunicationSpecification] = "CognexCC24CommunicationSpecification",
                [IconEnum.ELMod] = "ELMod",
                [IconEnum.AppSmartCombineDiagram] = "AppSmartCombineDiagram",
                [IconEnum.AIHelper] = "AIHelper"
            };
        }

        /// <summary>
        /// 初始化外掛圖標路徑
        /// </summary>
        private static void InitializeExternalPluginIcons()
        {
            // The setting can be relative. Path.Combine keeps the setting unchanged when it is
            // rooted and otherwise resolves it against the application root.
            string externalPluginFolder = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"));
            // When the folder does not exist, the plug-in map stays empty and set-up goes on
            // without an error.
            if (Directory.Exists(externalPluginFolder))
            {
                //檢查裡面每個屬性作者底下的外掛圖標
                var authors = Directory.GetDirectories(externalPluginFolder, searchPattern: "*");
                // Only PNG files placed directly in each plug-in's Icons folder are picked up.
                // Sub-folders are ignored.
                var searchOption = SearchOption.TopDirectoryOnly;
                // Each sub-folder is handled as one plug-in. The file system does not promise any
                // order for GetDirectories. When two plug-ins ship a file with the same name, the
                // entry that ends up in the map depends on that order.
                foreach (string author in authors)
                {
                    // Directory.GetDirectories returns paths that already include the plug-in
                    // folder. When that path is rooted, Path.Combine drops the earlier parts, so
                    // this gives the same directory.
                    var extDllPath = Path.Combine(ServiceManager.RootPath, externalPluginFolder, author);
                    // Checked again because the folder could be removed between listing it and
                    // reaching it here. A missing folder is skipped, not reported.
                    if (Directory.Exists(extDllPath))
                    {
                        // extDllPath is already the full sub-folder path, so adding "Icons" gives
                        // <plug-in folder>/Icons.
                        var authorIconsPath = Path.Combine(ServiceManager.RootPath, extDllPath, "Icons");
                        // A plug-in without an Icons folder adds nothing to the map.
                        if (Directory.Exists(authorIconsPath))
                        {
                            // The pattern keeps only files with a png extension. TopDirectoryOnly
                            // means files in deeper folders are not listed.
                            var pngFiles =
                            Directory.GetFiles(authorIconsPath, "*.png", searchOption);
                            // An empty Icons folder leaves the map as it was.
                            if (pngFiles.Length > 0)
                            {
                                // Every file found is stored, so one plug-in can add many icons.
                                foreach (var file in pngFiles)
                                {
                                    // The key is the bare file name, so "Icons/Gauge.png" is
                                    // stored under "Gauge". A second file with the same name from
                                    // another plug-in folder replaces the earlier entry.
                                    string filename = Path.GetFileNameWithoutExtension(Path.GetFileName(file));
                                    // Indexer assignment, not Add, so a repeated name replaces the
                                    // earlier path instead of throwing an ArgumentException that
                                    // would abort the set-up.
                                    _externalPluginIconsPath[filename] = file;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 確認全所有主題下圖標存在, 將圖標資訊傳至主題類別
        /// </summary>
        private static void InitialImageIconsFilePath(Dictionary<IconEnum, string> enumToIconUrls)
        {
            // Each supported theme is checked against its own folders, so an icon can exist in one
            // theme and be missing from another.
            foreach (var themeIconPath in ThemeManager.SupportedThemes)
            {
                // Every theme gets the same enum-to-name map, but each call builds its own
                // IconInfo list. No IconInfo object is shared between two themes.
                InitialThemeImageIconsFilePath(themeIconPath, enumToIconUrls);
            }
        }

        /// <summary>
        /// 確認該主題下圖標存在, 將圖標資訊傳至主題類別
        /// </summary>
        private static void InitialThemeImageIconsFilePath(ITheme theme, Dictionary<IconEnum, string> enumToIconUrls)
        {
            // Second root for product-specific overrides. For each theme, its folder is searched
            // after the standard theme folder.
            string redefineFolderPath = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("ProductPath_Redefine", "UIThemesFolder", "../etc/SpecialProduct/"));
            // Standard theme root. Each theme's own folder is this root plus the theme name. The
            // default setting is relative and is resolved against the application root when the
            // setting is not rooted.
            string themeFolderBase = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "UIThemesFolder", "../etc/themes"));

            // Order matters: a later folder overwrites paths already found in an earlier one. A
            // file in the redefine folder therefore replaces the standard one, and an icon found
            // only there is still added.
            List<string> themeFolders = new List<string>
            {
                Path.Combine(themeFolderBase, theme.Name),
                Path.Combine(redefineFolderPath, theme.Name) // 自定義路徑，可能有重複部分
            };

            // Collects one IconInfo per icon for this theme only. It is filled across both theme
            // folders and handed to the theme at the end.
            var iconInfos = new List<IconInfo>();
            // "Modern" is always searched as the fallback style when the theme's current style has
            // no file.
            string defaultStyle = "Modern";
            // The style name from the enum's text form is used as the folder name under Icons, so
            // style folders must be named exactly like the enum members.
            var currentTheme = theme.CurrentIconStyle.ToString();

            // Holds the fallback first and the current style last. CombineIconFilePath reverses
            // this list, so the current style is tried first. For example, with style "Flat" it
            // tries Icons/Flat/Save.png and then Icons/Modern/Save.png.
            var styles = new List<string> { currentTheme };
            // When the current style is already Modern, only that one style folder is searched.
            if (currentTheme != defaultStyle)
            {
                // Putting the fallback at index 0 means it is tried last after CombineIconFilePath
                // reverses the list. When no file matches, the returned path points into this
                // fallback folder.
                styles.Insert(0, defaultStyle);
            }

            // Runs twice, standard folder first and override folder second. That order is what
            // lets an override replace a standard path.
            foreach (var iconThemeFolder in themeFolders)
            {
                // Every icon in the map is looked up in every folder, so the work grows with icons
                // × folders × styles × states.
                foreach (var enumToIconUrl in enumToIconUrls)
                {
                    // Reuses the entry from an earlier theme folder so an override updates it in
                    // place and no second entry is made for the same icon.
                    var icon = iconInfos.FirstOrDefault(x => x.Name == enumToIconUrl.Key);
                    // Marks whether the entry still has to be added to the list at the end of this
                    // pass.
                    bool isNewItem = false;
                    // Null means no earlier folder had this icon, either because this is the first
                    // folder or because the first folder had no normal image for it.
                    if (icon == null)
                    {
                        // The new entry holds only the enum key until the paths below are set.
                        icon = new IconInfo(enumToIconUrl.Key);
                        // A new entry whose normal file is missing is dropped by the continue
                        // below, because the add step is never reached.
                        isNewItem = true;
                    }

                    // The base name from the image map, for example "Save".
                    string fileUrl = enumToIconUrl.Value;
                    // This is the path for the normal state. It may point to a file that does not
                    // exist, which is why it is checked next.
                    string normalPath = CombineIconFilePath(iconThemeFolder, fileUrl, styles);
                    // With no normal image in this folder, the icon is skipped for this folder.
                    // Paths found in an earlier folder stay as they were, and an icon with no
                    // normal image in any folder never reaches the theme.
                    if (!VPFile.Exists(normalPath)) continue;

                    // If both folders have a normal image, the override folder runs second, and
                    // its path replaces the standard one.
                    icon.NormalPath = normalPath;

                    // The highlight and disabled images are searched with the same style order as
                    // the normal one. Each missing one falls back to the normal image, so every
                    // stored icon has all three paths set.
                    foreach (var postFile in _iconStatePostfix)
                    {
                        // The normal state was handled above. Resolving it again here would only
                        // repeat the same search.
                        if (postFile.Key == IconStateEnums.Normal) continue;
                        // Uses the same folder and style order as the normal image, so a highlight
                        // image found in the current style wins over one found in the fallback
                        // style.
                        string iconPath = CombineIconFilePath(iconThemeFolder, fileUrl, styles, postFile.Key);
                        // Per folder, a state image that is missing in this folder is reset to
                        // this folder's normal image. A highlight file from an earlier folder is
                        // not kept once a later folder supplies a normal image.
                        if (!VPFile.Exists(iconPath)) iconPath = normalPath;
                        // Only Highlight and Disabled reach this point with the current map. Any
                        // state other than Highlight is stored as the disabled path.
                        if (postFile.Key == IconStateEnums.Highlight)
                            icon.HighlightPath = iconPath;
                        else
                            icon.DisabledPath = iconPath;
                    }

                    // An entry already in the list was changed in place above, so adding it again
                    // would only duplicate it.
                    if (isNewItem)
                    {
                        // Added only after a normal image was found, so every entry in the list
                        // has its normal path set.
                        iconInfos.Add(icon);
                    }
                }
            }

            // Called once per theme with every icon that has a normal image in at least one
            // folder.
            theme.AddIcons(iconInfos);
        }


        /// <summary>
        /// 合併圖標路徑
        /// </summary>
        private static string CombineIconFilePath(string folder, string iconName, List<string> iconStylesFolders, IconStateEnums iconState = IconStateEnums.Normal)
        {
            // Returns the last path it tried even when no file exists. With no match, this is the
            // path under the first style in the list, the fallback style. Callers must check that
            // the file exists.
            var path = string.Empty;
            // The copy is needed because the list is reversed next.
            var allFolders = new List<string>(iconStylesFolders);
            // Works on a reversed copy so the caller's style list keeps its order.
            allFolders.Reverse();

            // The first style whose file exists stops the search. Otherwise the loop ends with the
            // path for the last style tried.
            foreach (var themeIconFileName in allFolders)
            {
                // Builds the path for one style. The state suffix is part of the file name.
                path = CombineIconFilePath(folder, iconName, themeIconFileName, iconState);
                // File.Exists returns false, not an exception, for a missing file or an invalid
                // path, so a bad name just leads to the next style.
                if (System.IO.File.Exists(path))
                    break;
            }

            // An empty style list gives string.Empty, which is not an existing file, so the
            // callers skip the icon.
            return path;
        }

        /// <summary>
        /// Reads the suffix with the indexer, not TryGetValue, so a state missing from the suffix
        /// map throws KeyNotFoundException here. For example, the folder
        /// "&lt;root&gt;/themes/&lt;theme&gt;", the style "Modern", the name "Save" and the state
        /// Highlight give "&lt;root&gt;/themes/&lt;theme&gt;/Icons/Modern/Save_Highlight.png".
        /// </summary>
        private static string CombineIconFilePath(string folder, string iconName, string iconStyleFolder, IconStateEnums iconState = IconStateEnums.Normal)
        {
            // Layout is <theme folder>/Icons/<style>/<name><state suffix>.
            return Path.Combine(folder, "Icons", iconStyleFolder, iconName + _iconStatePostfix[iconState]);
        }


        /// <summary>
        /// 取得圖標資訊 影像圖標
        /// </summary>
        public static object GetIcon(string iconName)
        {
            // Enum names are matched ignoring case. A name that gives None then falls back to
            // plug-in icons.
            var iconTarget = TypeHelper.CastFromString<IconEnum>(iconName, true);
            // The plug-in check below is reached both for strings the conversion maps to None and
            // for the text "None" itself, which can still be matched against a plug-in file of
            // that name.
            if (iconTarget == IconEnum.None)
            {
                // Plug-in names are matched case-sensitively with the default string comparer.
                // This method does not start the set-up, so before initialisation the plug-in map
                // is empty and every unknown name gives None.
                if (_externalPluginIconsPath.ContainsKey(iconName))
                {
                    // The return value is the full file path string, not an enum value. Callers
                    // must therefore handle a string result as well as an IconEnum.
                    return _externalPluginIconsPath[iconName];
                }
                // Plug-in miss: the None enum value is returned, not null, so callers get an enum
                // and not a null check.
                return IconEnum.None;
            }
            // Enum-name match: the matching IconEnum value is returned, boxed as object. A plug-in
            // file with the same name is never reached in this case.
            return iconTarget;
        }

        /// <summary>
        /// 取得圖標資訊
        /// </summary>
        public static object GetIcon(object iconObj)
        {
            // Accepts an IconEnum value or a name string. Null and any other type give
            // IconEnum.None.
            var iconTarget = IconEnum.None;
            // Null is handled before the type checks.
            if (iconObj == null)
            {
                // Null gives the enum value None, not null.
                return IconEnum.None;
            }
            // Enum input is returned unchanged, with no check that the value has an entry in any
            // catalogue.
            if (iconObj is IconEnum)
            {
                // Unboxes the enum value.
                iconTarget = (IconEnum)iconObj;
                // Returned boxed as object, like every result of this method.
                return iconTarget;
            }
            else if (iconObj is string)
            {
                // Same rule as GetIcon(string): ignore case for enum names, then an exact-case
                // plug-in file name, else None.
                iconTarget = TypeHelper.CastFromString<IconEnum>((string)iconObj, true);
                // None here means the string is not usable as an enum name, or is "None" itself.
                // Either way the plug-in map is tried next.
                if (iconTarget == IconEnum.None)
                {
                    // Cast once so the same text is used for the lookup and the read below.
                    var iconName = (string)iconObj;
                    // The map is filled only during set-up, so before that every lookup here
                    // fails.
                    if (_externalPluginIconsPath.ContainsKey(iconName))
                    {
                        // Like the string overload, this returns the plug-in file path as a
                        // string.
                        return _externalPluginIconsPath[iconName];
                    }
                    // No enum match and no plug-in file.
                    return IconEnum.None;
                }
                // The enum value found from the name.
                return iconTarget;
            }
            // Any other input type, for example a number or another enum type, gives None and is
            // not converted.
            return IconEnum.None;
        }

        // 初始化普通 文本圖標
        private static Dictionary<IconEnum, string> InitializeTextIcons()
        {
            // Glyph icon map. Each value is a single character written as a Unicode escape, not a
            // file name, and what it draws depends on the font used to render it. Values need not
            // be unique: SFAdd and SFPreviewCross share the same character. No file checks are
            // made for these entries.
            return new Dictionary<IconEnum, string>
            {
                [IconEnum.SFAdd] = "\uE710",
                [IconEnum.SFApp] = "\uE707",
                [IconEnum.SFAsteriskBadge] = "\uEDAD",
                [IconEnum.SFBold] = "\uE8DD",
                [IconEnum.SFCalculator] = "\uE8EF",
                [IconEnum.SFCalculatorAddition] = "\uE948",
                [IconEnum.SFCalculatorSubtract] = "\uE949",
                [IconEnum.SFCamera] = "\uE722",
                [IconEnum.SFCast] = "\uEC15",
                [IconEnum.SFCheck] = "\uF13E",
                [IconEnum.SFChevronDown] = "\uE70D",
                [IconEnum.SFChevronLeft] = "\uE76B",
                [IconEnum.SFChevronRight] = "\uE76C",
                [IconEnum.SFChevronUp] = "\uE70E",
                [IconEnum.SFClose] = "\uE711",
                [IconEnum.SFClock] = "\uE823",
                [IconEnum.SFCopy] = "\uE8C8",
                [IconEnum.SFDot] = "\uECCC",
                [IconEnum.SFDeleteAll] = "\uE74D",
                [IconEnum.SFDown] = "\uE74B",
                [IconEnum.SFDownload] = "\uE896",
                [IconEnum.SFEdit] = "\uE70F",
                [IconEnum.SFError] = "\uEB90",
                [IconEnum.SFEye] = "\uE7B3",
                [IconEnum.SFEyedropper] = "\uEF3C",
                [IconEnum.SFFile] = "\uE7C3",
                [IconEnum.SFFilter] = "\uE71C",
                [IconEnum.SFFolder] = "\uE8B7",
                [IconEnum.SFFolderOpen] = "\uE838",
                [IconEnum.SFFont] = "\uE8E9",
                [IconEnum.SFForeground] = "\uE97E",
                [IconEnum.SFGlobalNavButton] = "\uE700",
                [IconEnum.SFGridView] = "\uF0E2",
                [IconEnum.SFHelp] = "\uE9CE",
                [IconEnum.SFHome] = "\uE80F",
                [IconEnum.SFImage] = "\uE91B",
                [IconEnum.SFInfo] = "\uE946",
                [IconEnum.SFInfoChar] = "\uF13F",
                [IconEnum.SFItalic] = "\uE8DB",
                [IconEnum.SFLeft] = "\uE72B",
                [IconEnum.SFLeftTriangle] = "\uF08D",
                [IconEnum.SFList] = "\uEA40",
                [IconEnum.SFLocation] = "\uE81D",
                [IconEnum.SFMegaphone] = "\uE789",
                [IconEnum.SFMoveToGroup] = "\uEA62",
                [IconEnum.SFNote] = "\uE70B",
                [IconEnum.SFOffline] = "\uEA14",
                [IconEnum.SFOnline] = "\uEC77",
                [IconEnum.SFOpenFile] = "\uE8E5",
                [IconEnum.SFPin] = "\uE718",
                [IconEnum.SFPopup] = "\uEE49",
                [IconEnum.SFPreviewCross] = "\uE710",
                [IconEnum.SFPreviewFitScreen] = "\uE9A6",
                [IconEnum.SFPreviewFullScreen] = "\uE740",
                [IconEnum.SFPreviewLock] = "\uE72E",
                [IconEnum.SFPreviewUnlock] = "\uE785",
                [IconEnum.SFQuestionChar] = "\uF142",
                [IconEnum.SFRefresh] = "\uE72C",
                [IconEnum.SFRemove] = "\uECC9",
                [IconEnum.SFRevToggleKey] = "\uE845",
                [IconEnum.SFReset] = "\uE777",
                [IconEnum.SFRight] = "\uE72A",
                [IconEnum.SFRightTriangle] = "\uF08F",
                [IconEnum.SFRinger] = "\uEA8F",
                [IconEnum.SFRingerSilent] = "\uE7ED",
                [IconEnum.SFRobot] = "\uE99A",
                [IconEnum.SFSamples] = "\uE81E",
                [IconEnum.SFSetting] = "\uE713",
                [IconEnum.SFSettingSolid] = "\uF8B0",
                [IconEnum.SFSort] = "\uE8CB",
                [IconEnum.SFStart] = "\uE768",
                [IconEnum.SFStartSolid] = "\uF5B0",
                [IconEnum.SFSwitch] = "\uE8AB",
                [IconEnum.SFTextCenter] = "\uE8E3",
                [IconEnum.SFTextLeft] = "\uE8E4",
                [IconEnum.SFTextRight] = "\uE8E2",
                [IconEnum.SFUnderScore] = "\uE8DC",
                [IconEnum.SFUnpin] = "\uE77A",
                [IconEnum.SFUp] = "\uE74A",
                [IconEnum.SFUpload] = "\uE898",
                [IconEnum.SFUpDown] = "\uEC8F",
                [IconEnum.SFUser] = "\uE77B",
                [IconEnum.SFWarning] = "\uE814",
                [IconEnum.SFWarningChar] = "\uF13C",
                [IconEnum.SFWindow] = "\uE737",
                [IconEnum.SFX] = "\uF13D",
                [IconEnum.SFZoomIn] = "\uE8A3",
                [IconEnum.SFZoomOut] = "\uE71F",
                [IconEnum.FAAlignBottom] = "\uF2EC",
                [IconEnum.FAAlignHorzontalCenter] = "\uF2E8",
                [IconEnum.FAAlignLeft] = "\uF2E7",
                [IconEnum.FAAlignRight] = "\uF2E9",
                [IconEnum.FAAlignTop] = "\uF2EA",
                [IconEnum.FAAlignVerticalCenter] = "\uF2EB",
                [IconEnum.FABuild] = "\uF2E2",
                [IconEnum.FAEqualHeight] = "\uF2E4",
                [IconEnum.FAEqualWidth] = "\uF2E5",
                [IconEnum.FAHorizontalDistribute] = "\uF2EE",
                [IconEnum.FALink] = "\uF2E6",
                [IconEnum.FALock] = "\uF023",
                [IconEnum.FAPlug] = "\uF2F2",
                [IconEnum.FAPreviewOriginSize] = "\uF2FA",
                [IconEnum.FARedo] = "\uF2DF",
                [IconEnum.FARead] = "\uF2F0",
                [IconEnum.FAWrite] = "\uF2F1",
                [IconEnum.FATextBottom] = "\uF2E3",
                [IconEnum.FATextCenterVertical] = "\uF2E1",
                [IconEnum.FATextTop] = "\uF2E0",
                [IconEnum.FAUndo] = "\uF2DE",
                [IconEnum.FAUnlink] = "\uF2EF",
                [IconEnum.FAUnlock] = "\uF09C",
                [IconEnum.FAUnplug] = "\uF2F3",
                [IconEnum.FAVerticalDistribute] = "\uF2ED"
            };
        }

        /// <summary>
        /// Glyph icons are the same in every theme, so each supported theme gets its own list built
        /// from the same map.
        /// </summary>
        private static void InitialTextIconsPath(Dictionary<IconEnum, string> textIcons)
        {
            // Every supported theme gets the glyph icons, after its image icons from the earlier
            // step.
            foreach (var themeIconPath in ThemeManager.SupportedThemes)
            {
                // The capacity is set to the map size because exactly one IconInfo is added for
                // each entry.
                var infos = new List<IconInfo>(textIcons.Count);
                // Every entry is added. Unlike image icons, none are skipped.
                foreach (KeyValuePair<IconEnum, string> enumToIconUrl in textIcons)
                {
                    // Uses the two-argument IconInfo constructor with the glyph text. Image icons
                    // instead use the one-argument constructor and have their three path
                    // properties set afterwards.
                    infos.Add(new IconInfo(enumToIconUrl.Key, enumToIconUrl.Value));
                }
                // Each theme receives its own new list of new IconInfo objects, so a change a
                // theme makes to its entries does not reach the others.
                themeIconPath.AddIcons(infos);
            }
        }
    }
}
