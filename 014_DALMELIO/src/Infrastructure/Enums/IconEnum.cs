namespace DALMELIO.Infrastructure.Enums
{
    /// <summary>
    /// Icon identifiers grouped into numeric ranges. Each "Section" or "Start" member marks the
    /// base of a range, and the members after it count up from that base. Values are not unique by
    /// construction: when an implicitly numbered run grows past the next explicit value, two names
    /// share one number. Check any new member against the next explicit value.
    /// </summary>
    public enum IconEnum
    {
        None = 0,
        VPSection = 1,
        AtomGroupSection = 800,
        AtomSignalSection = 1000,
        AtomImageAcqSection = 2000,
        AtomCommonIOSection = 3000,
        AtomCognexSection = 4000,
        AtomTwoDSection = 5000,
        AtomResultSection = 6000,
        AtomConnectorSection = 7000,
        AtomGuideSection = 8000,
        AtomSettingSection = 9000,
        AtomUtilitySection = 10000,
        AtomFileSection = 11000,
        AtomModuleSection = 12000,
        AtomLogicSection = 13000,
        AtomGlueSection = 14000,
        AtomAlgorithmSection = 15000,
        AtomVisionMasterSection = 16000,
        AtomUserCustomSection = 17000,

        HMISection = 20000,
        HMIToolSection = 25000,
        HMIUserCustomSection = 26000,
        DeviceSection = 30000,
        VariableSection = 40000,
        RefSection = 50000,
        RecipeSection = 60000,
        AtomItemSettingStart = 70000,
        TemplateProjectStart = 80000,

        DBManagerSection = 90000,

        GeometryStart = 1000000,

        IconTextSFStart = 2000000,
        IconTextFAStart = 3000000,
        /// <summary>
        /// VPNew is 2, so the implicit run that follows takes 3, 4, 5 and so on. It has to stay
        /// below 800, where AtomGroupSection starts.
        /// </summary>
        VPNew = 2,
        VPLogo,
        VPOpen,
        VPSave,
        VPStart,
        VPStop,
        VPHMI,
        VPVariable,
        VPRecipe,
        VPDevice,
        VPDBManager,
        VPAdjustImage,
        VPLog,
        Undo,
        Redo,
        Add,
        Clear,
        Export,
        ExportAll,
        Import,
        Foreward,
        Backward,
        Duplicate,
        Remove,
        Cursor,
        Move,
        MainPageLogo,
        MainDiagram,
        VPSearch,
        VPMenu,
        VPDebug,
        VPCTAnalysis,
        Delete,
        LiteNote,
        AddNote,
        CollapseNote,
        ExpandNote,
        DesktopDownload,
        AddMultiItems,
        ArrowDown,
        MultiPaste,
        Compile,
        RunContinous,
        /// <summary>
        /// Flowchart start-node icon; implicit value 44, counting up from VPNew = 2.
        /// </summary>
        FlowStart,  // 添加Flowchart开始节点
        FlowEnd,    // 添加Flowchart结束节点
        MenuNew,
        MenuOpen,
        MenuSave,
        MenuTools,
        MenuSettings,
        MenuExit,
        IdocSearch,
        IdocNav,
        AddWatch,
        RemoveWatch,
        Insert,
        ObjectViewer,
        FullScreen,
        OpenImageManager,
        /// <summary>
        /// ResponseManager is the last implicit value of this run, VPNew + 59 = 61.
        /// </summary>
        ResponseManager,

        /// <summary>
        /// RefSection is 50000, so the reference-control icons start at 50001.
        /// </summary>
        RefControlAtom = 50001,
        RefControlAtoms,
        RefControlClear,
        RefControlData,
        RefControlRecipe,
        RefControlRecipes,
        RefControlVariables,
        RefControlGroupInputs,

        /// <summary>
        /// These follow on from RefControlGroupInputs (50008) and take 50009 to 50016, still inside
        /// the RefSection range.
        /// </summary>
        UserIcon,
        Authorities,
        OpenUser,
        OpenRoles,
        EditAccount,
        GoBack,
        Submit,
        LoginIcon,
        /// <summary>
        /// DeviceSection is 30000, and the device icons count up from 30001 in declaration order.
        /// Inserting a member here shifts every implicit value after it.
        /// </summary>
        DeviceCameraTestDevice = 30001,
        DeviceCameraELLEVEL,
        DeviceCameraBasler,
        DeviceCameraCognex,
        DeviceCameraGigEProxy,
        DeviceCameraDorderix,
        DeviceCameraDorderixVision,
        DeviceCameraHuaray,
        DeviceCameraDALSA,
        DeviceCameraLinkHou,
        DeviceCameraDo3Think,
        DeviceCameraFlir,
        DeviceCameraSpinnaker,
        DeviceCameraUVC,
        DeviceCameraMindVision,
        DeviceCameraIKap,
        DeviceCameraOPT,

        Device3DZendaDex,
        Device3DSSZN,
        Device3DLVM,
        Device3DLMI,
        Device3DObvoToS,
        Device3DZendaDexCustomized,
        Device3DKeyence,
        Device3DDorderixRobot,
        Device3DWonsor,
        Device3DPhoskey,
        Device3DRVC,
        Device3DWonsorSL,

        DevicePLCKeyence,
        DevicePLCSiemens,
        DevicePLCInovance,
        DevicePLCMitsubishi,
        DevicePLCOrmron,
        DevicePLCBeckhoff,
        DevicePLCAllenBradley,

        DeviceCommunicationCognexCC24,
        DeviceCommunicationSerialPort,
        DeviceCommunicationTCP,
        DeviceCommunicationTCPStream,
        DeviceCommunicationModbus,
        DeviceCommunicationNamedpipe,
        DeviceCommunicationRobot,

        DeviceIOCardAdlink,

        DeviceIOCardAdvantechIO,

        DeviceIOCardICPNASIO,

        DeviceIOCardKAGO,

        DeviceIOCardPCIOCard,

        DeviceIOCardIOC0640,

        DeviceIOCardSybeLor,

        DeviceIOCardMivoLia,
        DeviceIOCardLeadShine,

        DeviceLightELLEVELLight,

        DeviceLightCST,

        DeviceLightLinkHou,

        DeviceLightOPT,

        /// <summary>
        /// DeviceLightLux comes out at 30057 only if no member is added above it. The explicit
        /// 30058 that follows then continues the run without a gap.
        /// </summary>
        DeviceLightLux,

        /// <summary>
        /// From here on the device values are explicit, so later additions cannot shift them.
        /// </summary>
        DeviceLensOptics = 30058,

        DeviceComponentUserLog = 30059,

        DevicePLCOpcUA = 30060,

        DeviceFake = 30061,

        DeviceLightJiaLi = 30062,

        DeviceLightVisionLight = 30063,

        DevicePLCModBus = 30064,

        /// <summary>
        /// DBManagerSection is 90000; DBManagerCollectDataTable takes 90002.
        /// </summary>
        DBManagerDataTable = 90001,
        DBManagerCollectDataTable,

        /// <summary>
        /// These toolbar and HMI group values sit in the HMISection range, 20000 to 24999.
        /// </summary>
        ToolBarZoomIn = 20001,
        ToolBarZoomOut = 20002,
        ToolBarAlignCenter = 20003, //ToolBarAlignHorizontalCenter
        ToolBarAlignLeft = 20004,
        ToolBarAlignMiddle = 20005, //ToolBarAlignVerticalCenter
        ToolBarAlignRight = 20006,
        ToolBarAlignTop = 20007,
        ToolBarDistributeHorizontal = 20008,
        ToolBarDistributeVertical = 20009,
        ToolBarAlignBottom = 20010,
        ToolBarEqualHeight = 20011,
        ToolBarEqualWidth = 20012,
        ToolBarFont = 20013,
        AboutQRCode = 20014,
        FeedbackQRCode = 20015,
        FrontContextMenu = 20016,
        BackContextMenu = 20017,
        BackwardContextMenu = 20018,
        ForwardContextMenu = 20019,

        HMIGroupAdvanced = 20020,

        HMIGroupBasic = 20021,

        HMIGroupResult = 20022,

        HMIGroupTable = 20023,

        HMIGroupChart = 20024,
        /// <summary>
        /// AtomGroupSection is 800. Group icons use 801 to 829 and must stay below VPSection's
        /// implicit run ceiling of 1000, where AtomSignalSection starts.
        /// </summary>
        AtomGroupCognex = 801,
        AtomGroupCommonIO = 802,
        AtomGroupConnector = 803,
        AtomGroupELLEVEL = 804,
        AtomGroupFile = 805,
        AtomGroupGuide = 806,
        AtomGroupImageAcq = 807,
        AtomGroupLogic = 808,
        AtomGroupModule = 809,
        AtomGroupResultDataAnalysis = 810,
        AtomGroupSetting = 811,
        AtomGroupSignal = 812,
        AtomGroupUtility = 813,
        AtomGroupGlue = 814, //粘胶
        AtomGroupRobot = 815,
        AtomGroupAlgorithm = 816,
        AtomGroupVisionMaster = 817,
        AtomGroupHalcon = 818,
        AtomGroupExternalPlugin = 819,
        GroupAlgorithm2D_VPImage = 820,   //VP算法模块“图像”
        GroupAlgorithm2D_VPFixture = 821, //VP算法模块“夹具定位”
        GroupAlgorithm2D_VPMeasurement = 822, //VP算法模块“检测测量”
        GroupAlgorithm2D_VPCalibration = 823, //VP算法模块“标定”
        GroupAlgorithm2D_VPGeometry = 824,    //VP算法模块“几何”
        GroupAlgorithm2D_DeepLearning = 825,//VP算法模块“深度学习”
        GroupAlgorithm2D_VPColor = 826,       //VP算法模块“颜色”
        GroupAlgorithm2D_VPPretreatment = 827, //VP算法模块“预处理器”
        GroupAlgorithm2D_VPIdentify = 828,    //VP算法模块“识别”
        GroupAlgorithm3D_VPMeasurement = 829, //VP算法模块“检测测量(3D)”

        AtomSignalInitialize = 1001,
        AtomSignalUnInitialize = 1002,
        AtomSignalDataReceived = 1003,
        AtomSignalButton = 1004,
        AtomSignalIOScan = 1005,
        AtomSignalPLCScan = 1006,
        AtomSignalSchedule = 1007,
        AtomSignalTimer = 1008,
        AtomSignalOpcSubscription = 1009,

        AtomImageAcqSnapUniversal = 2001,
        AtomImageAcqSaveBitmap = 2002,
        AtomImageAcqResertHardSnap = 2003,
        AtomImageAcqSetCurrent = 2004,
        AtomImageAcqLight = 2005,
        AtomImageAcqLaser3DSnap = 2006,
        AtomImageAcqSetCameraParameter = 2007,
        AtomImageAcqSet3DCameraParameter = 2008,
        AtomImageAcqZmapToImage = 2009,
        AtomImageAcqSaveZmap = 2010,
        AtomImageAcqSnapMpa = 2011,
        AtomImageAcqUseMpa = 2012,

        AtomCommonIOReadData = 3001,
        AtomCommonIOWriteData = 3002,
        AtomCommonIOClearData = 3003,
        AtomCommonIOPLCRead = 3004,
        AtomCommonIOPLCWrite = 3005,
        AtomCommonIOReadIO = 3006,
        AtomCommonIOWaitIO = 3007,
        AtomCommonIOWriteIO = 3008,
        AtomCommonIOCognexCommCardNotify = 3009,

        AtomCognexSnapCog = 4001,
        AtomCognexBitmapToICogImage = 4002,
        AtomCognexICogImageToBitmap = 4003,
        AtomCognexToolBlock = 4004,
        AtomCognexToolBlockDynamic = 4005,
        AtomCognexEvrinexCache = 4006,
        AtomCognexMergeRecords = 4007,
        AtomCognexRecordToBitmap = 4008,
        AtomCognexImageToIDB = 4009,
        AtomCognexSave2DImage = 4010,
        AtomCognexCalib = 4011,
        AtomCognexCalibForRunMode = 4012,
        AtomCognexZToCogImage16Range = 4013,
        AtomCognexLabelGraphics = 4014,

        /// <summary>
        /// These two continue the Cognex range at 4015 and 4016.
        /// </summary>
        AtomHdvpengineExcutor = 4015,
        AtomHalconRecordCreator = 4016,

        AtomTwoDSnapELLEVEL = 5001,
        AtomTwoDImageFormatConvert = 5002,
        AtomTwoDEdgePattern = 5003,
        AtomTwoDRigidFixtureOperator = 5004,
        AtomTwoDBlob = 5005,
        AtomTwoDNP2NP = 5006,
        AtomTwoDCheckerboard = 5007,
        AtomTwoDUseCheckerboardCalibration = 5008,
        AtomTwoDCaliperTool = 5009,
        AtomTwoDFindLine = 5010,
        AtomTwoDFindCircle = 5011,
        AtomTwoDFitLine = 5012,
        AtomTwoDFitCircle = 5013,
        AtomTwoDFitEllipse = 5014,
        AtomTwoDGuideLine = 5015,
        AtomTwoDGeometryIntersection = 5016,
        AtomTwoDGeometryCreation = 5017,
        AtomTwoDDistanceMeasurement = 5018,
        AtomTwoDHistogramTool = 5019,
        AtomTwoDColorExtractor = 5020,
        AtomTwoDColorMatch = 5021,
        AtomTwoDOCR = 5022,
        AtomTwoDImageFilter = 5023,
        AtomTwoDDecoder = 5024,
        AtomTwoDRecordImage = 5025,
        AtomTwoDRecordLabel = 5026,

        AtomResultResultDataAnalysis = 6001,
        AtomResultResultDataConnection = 6002,
        AtomResultDataCompensation = 6003,
        AtomResultExportCSV = 6004,

        AtomConnectorCalib = 7001,
        AtomConnectorCalibForRunMode = 7002,
        AtomConnectorFitFixture = 7003,
        AtomConnectorSetFixture = 7004,
        AtomConnectorSetPin = 7005,
        AtomConnectorSetLocationSpec = 7006,
        /// <summary>
        /// AtomGuideSection is 8000.
        /// </summary>
        AtomGuideCalibration = 8001,
        AtomGuideCalibForRunMode = 8002,
        AtomGuideTransform = 8003,
        AtomGuideAxisCalibration = 8004,
        AtomGuideAxisCalibrationForRunMode = 8005,
        AtomGuideFeatureTraining = 8006,
        AtomGuideFeatureGrabbing = 8007,
        AtomGuideGuideCalculation = 8008,
        AtomGuideMachinery = 8009,
        AtomGuideMoveGrab = 8010,
        AtomGuideCorrect = 8011,
        AtomGuideAssemble = 8012,
        AtomGuideGrab = 8013,
        AtomGuideGantry = 8014,
        AtomGuideHandEye = 8015,


        AtomGlueGuide = 14001,
        AtomGlueInspect,

        /// <summary>
        /// Runs from 15001. AtomMergePyramid lands at 15049, below AtomVisionMasterSection at
        /// 16000.
        /// </summary>
        AtomFindLine = 15001,
        AtomSnapVP,
        AtomPMAlign,
        AtomBlob,
        AtomNPoint,
        AtomCoordinateTransform,
        AtomFitLine,
        AtomFitCircle,
        AtomFitEllipse,
        AtomUseCheckerBoard,
        AtomCheckerBoard,
        AtomFindCircle,
        AtomColorMatcher,
        AtomColorPicker,
        AtomConvertImage,
        AtomHistogram,
        AtomImageFilter,
        AtomQRDecoder,
        AtomBRADADEXDecoder,
        AtomImageRotation,
        AtomBlobEx,
        AtomPixelMap,
        AtomCaliperTool,
        AtomGeometryCreation,
        AtomGeometryIntersection,
        AtomGeometryGuideLine,
        AtomGeometryDistance,
        AtomCreateResultRecord,
        AtomResultRecordLabel,
        AtomDLClassifyCPU,
        AtomDLOCRCPU,
        AtomDLDetectionCPU,
        AtomDLSegmentCPU,
        AtomDLClassifyGPU,
        AtomDLOCRGPU,
        AtomDLDetectionGPU,
        AtomDLSegmentGPU,
        AtomInvertSpace,
        AtomLabelGraphicsVP,
        AtomImageCropping,
        AtomELClassify,
        AtomPowerLine,
        AtomVolumeCalculator,
        AtomPlaneEstimator,
        AtomAnglePlanePlane,
        AtomHeightCalculator,
        AtomPyramidCalibration,
        AtomUsePyramidCalibration,
        AtomMergePyramid,

        AtomVisionMasterProcedure = 16001,

        /// <summary>
        /// These run from 9001 to 9010.
        /// </summary>
        AtomSettingConstant = 9001,
        AtomSettingNumericExpression,
        AtomSettingLogicalOperation,
        AtomSettingStringTool,
        AtomSettingListTool,
        AtomSettingReadObject,
        AtomSettingCaseSelect,
        AtomSettingDataConvertor,
        AtomSettingMultiConvertor,
        AtomSettingDataAcquisition,

        /// <summary>
        /// These run from 10001 up to AtomCollectionToolDataSelect at 10030, below AtomFileSection
        /// at 11000.
        /// </summary>
        AtomUtilityLog = 10001,
        AtomUtilityWriteVariable,
        AtomUtilityWriteVariableAdvanced,
        AtomUtilitySwitchRecipe,
        AtomUtilityGarbageCollector,
        AtomUtilityCExpression,
        AtomUtilityCScript,
        AtomUtilityCounter,
        AtomUtilityCPUStatus,
        AtomUtilityMemoryStatus,
        AtomUtilityTimeCountor,
        AtomUtilityDelay,
        AtomUtilityTickCount,
        AtomUtilityDialogConfirm,
        AtomUtilityDialogOpen,
        AtomUtilitySaveVariableRecipe,
        AtomUtilityAlgoWriteVariable,
        AtomCollectionToolAddToEnd,
        AtomCollectionToolInsert,
        AtomCollectionToolRemoveByValue,
        AtomCollectionToolRemoveByIndex,
        AtomCollectionToolRemoveEnd,
        AtomCollectionToolClear,
        AtomCollectionToolTakeCollection,
        AtomCollectionToolGetIndex,
        AtomCollectionToolGetValue,
        AtomCollectionToolGetProperty,
        AtomCollectionToolAscendingOrder,
        AtomCollectionToolDescendingOrder,
        AtomCollectionToolDataSelect,

        AtomFileCsvWriter = 11001,
        AtomFileReadText,
        AtomFileWriteText,
        AtomFileFileMove,
        AtomFileFolderMove,
        AtomFileDeleteFolder,
        AtomFileDeleteFile,

        AtomModuleIdoc = 12001,
        /// <summary>
        /// AtomGroupStart lies inside AtomModuleSection (12000), not AtomGroupSection (800).
        /// </summary>
        AtomGroupStart = 12002,
        AtomAlgorithmGroup,

        /// <summary>
        /// The logic run ends at AtomModuleSetPassword = 13008, which is why the explicit white
        /// icons start at 13009.
        /// </summary>
        AtomLogicBranchEnd = 13001,
        AtomLogicBranchStart,
        AtomLogicWhileEnd,
        AtomLogicWhileStart,
        AtomLogicQueue,
        AtomLogicSummary,
        AtomFake,
        AtomModuleSetPassword,

        ImportWhite = 13009,
        ImageWhite = 13010,
        CheckboardWhite = 13011,

        /// <summary>
        /// AtomItemSettingStart is 70000. The string-tool run ends at StringToolItemSetOutput =
        /// 70018, so the next explicit value is 70019.
        /// </summary>
        StringTool = 70001,
        StringToolCombine,
        StringToolSplit,
        StringToolReplace,
        StringToolCase,
        StringToolTrim,
        StringToolRemove,
        StringToolSubString,
        StringToolInsert,
        StringToolFind,
        StringToolGetLength,
        StringToolPreview,
        StringToolMoveUp,
        StringToolMoveDown,
        StringToolAddParameter,
        StringToolRemoveParameter,
        StringToolItemDelete,
        StringToolItemSetOutput,

        /// <summary>
        /// LogicalToolNot = 70024, so 70025 continues the run without a gap.
        /// </summary>
        LogicalToolStringCompare = 70019,
        LogicalToolNumericCompare,
        LogicalToolAnd,
        LogicalToolOR,
        LogicalToolXOR,
        LogicalToolNot,

        FlowPageContextMenuRun = 70025,
        FlowPageContextMenuStop,
        FlowPageContextMenuCopy,
        FlowPageContextMenuCut,
        FlowPageContextMenuPaste,
        FlowPageContextMenuDelete,
        FlowPageContextMenuZoomin,
        FlowPageContextMenuZoomout,
        FlowPageContextMenuFitscreen,
        FlowPageContextMenuReset,
        FlowPageContextMenuCursor,
        FlowPageContextMenuHand,
        FlowPageContextMenuDisconnect,
        FlowPageContextMenuEnable,
        FlowPageContextMenuRename,
        FlowPageContextMenuNote,
        FlowPageContextMenuEditNote,
        /// <summary>
        /// The implicit run continues from FlowPageContextMenuEditNote (70041), giving
        /// InnerAtomFindLine 70042 and on up to IconLarge = 70058.
        /// </summary>
        InnerAtomFindLine,
        InnerAtomFindCircle,
        InnerAtomAngularBisector,
        InnerAtomIntersectLineLine,
        InnerAtomFitLineWithPoints,
        InnerAtomFitLineWithSegments,
        InnerAtomMiddleLine,
        InnerAtomParallelPointLine,
        InnerAtomVerticalPointLine,
        InnerAtomPMAlign,
        InnerAtomCalibFroRunMode,
        InnerAtomDistancePointLine,
        InnerAtomDistancePointPoint,
        InnerAtomBeadInspect,
        IconTemplate,
        IconMedium,
        IconLarge,

        /// <summary>
        /// TemplateProjectStart is 80000.
        /// </summary>
        TemplateBlank = 80001,
        TemplateOpen,
        TemplateAlignment,
        TemplateDetection,
        TemplateGague,
        TemplateCommon,
        TemplateVTT,
        TemplateConnector,

        /// <summary>
        /// HMIToolSection is 25000. HMIResultHalconRecordDisplay lands at 25041, which the explicit
        /// GlueNeedle = 25042 then continues.
        /// </summary>
        HMIBasicRunButton = 25001,
        HMIBasicButton,
        HMIBasicSwitchButton,
        HMIBasicOnline,
        HMIBasicNumericUpDown,
        HMIBasicVariableComboBox,
        HMIBasicVariableString,
        HMIBasicTextBlock,
        HMIBasicLine,
        HMIBasicHMIShape,
        HMIBasicStaticImage,
        HMIBasicDeviceStatus,
        HMIBasicStatusLight,
        HMIBasicPLCPinStatus,
        HMIBasicIOCardPinStatus,
        HMIResultOKNG,
        HMIResultHMIOKNGPanel,
        HMIResultLabel,
        HMIResultImage,
        HMIResultCogRecordDisplay,
        HMIResultVPRecord,
        HMIOverviewmap,
        HMIVMRecordDisplay,
        HMIResultLogViewer,
        HMITableCommonReport,
        HMITableConnectorReport,
        HMITableCombineReport,
        HMIChartBarChart,
        HMIChartLineChart,
        HMIAnalysisLineChart,
        HMIAdvanceImitateImage,
        HMIAdvanceHMIDialogOpen,
        HMIAdvanceTabControl,
        HMIAdvanceMappingReport,
        HMIAdvanceToolBlockEditor,
        HMIAdvanceCommonAtomEditor,
        HMIBasicVisionControler,
        HMIWinApp,
        HMIAdvanceAddProduct,
        HMIExternalPlugin,
        HMIResultHalconRecordDisplay,

        GlueNeedle = 25042,
        DetectionAfterGlue = 25043,
        GlueGuide = 25044,
        GlueLayout = 25045,
        NeedleModule = 25046,
        GlueLayoutPreview = 25047,

        /// <summary>
        /// From 25048 onward, values count up implicitly through AIHelper at 25085. They stay
        /// within 25000 to 25999, below HMIUserCustomSection at 26000.
        /// </summary>
        AtomRobotGetPosition = 25048,
        AtomRobotMoveAbs,
        AtomRobotVGC,
        AtomRobotReturnHome,
        ResetRunningTimes,

        Output,
        Input,
        CutAtom,
        ExpandAll,
        CollapseAll,

        MaskRectAffine,
        MaskCircle,
        Image,
        GrabTrainImage,
        SelectImageFile,
        GrayRect,
        GrayCircle,
        SharpnessRect,
        SharpnessCircle,
        SimilarityRect,
        SimilarityCircle,

        DeviceSetting,

        AlgoIF,
        AlgoELSEIF,
        AlgoELSE,
        AlgoLoop,
        AlgoBreak,
        AlgoGroup,
        AlgoSwitch,
        AlgoCase,

        CognexCC24CommunicationSpecification,
        ELMod,
        AppSmartCombineDiagram,
        AIHelper,

        #region SF
        /// <summary>
        /// Offsets from IconTextSFStart (2000000): SFAdd is 2000001, and each member after it adds
        /// one.
        /// </summary>
        SFAdd = IconTextSFStart + 1,
        SFApp,
        SFAsteriskBadge,
        SFBold,
        SFCalculator,
        SFCalculatorAddition,
        SFCalculatorSubtract,
        SFCamera,
        SFCast,
        SFCheck,
        SFChevronDown,
        SFChevronLeft,
        SFChevronRight,
        SFChevronUp,
        SFClock,
        SFClose,
        SFCopy,
        SFDeleteAll,
        SFDot,
        SFDown,
        SFDownload,
        SFEdit,
        SFError,
        SFEye,
        SFEyedropper,
        SFFile,
        SFFilter,
        SFFolder,
        SFFolderOpen,
        SFFont,
        SFForeground,
        SFGlobalNavButton,
        SFGridView,
        SFHelp,
        SFHome,
        SFImage,
        SFInfo,
        SFInfoChar,
        SFItalic,
        SFLeft,
        SFLeftTriangle,
        SFList,
        SFLocation,
        SFMegaphone,
        SFMoveToGroup,
        SFNote,
        SFOffline,
        SFOnline,
        SFOpenFile,
        SFPin,
        SFPopup,
        SFPreviewCross,
        SFPreviewFitScreen,
        SFPreviewFullScreen,
        SFPreviewLock,
        SFPreviewUnlock,
        SFQuestionChar,
        SFRefresh,
        SFRemove,
        SFReset,
        SFRevToggleKey,
        SFRight,
        SFRightTriangle,
        SFRinger,
        SFRingerSilent,
        SFRobot,
        SFSamples,
        SFSetting,
        SFSettingSolid,
        SFSort,
        SFStart,
        SFStartSolid,
        SFSwitch,
        SFTextCenter,
        SFTextLeft,
        SFTextRight,
        SFUnderScore,
        SFUnpin,
        SFUp,
        SFUpload,
        SFUpDown,
        SFUser,
        SFWarning,
        SFWarningChar,
        SFWindow,
        SFX,
        SFZoomIn,
        SFZoomOut,
        #endregion

        #region FontAwesome
        /// <summary>
        /// Offsets from IconTextFAStart (3000000): FAAlignBottom is 3000001.
        /// </summary>
        FAAlignBottom = IconTextFAStart + 1,
        FAAlignHorzontalCenter,
        FAAlignLeft,
        FAAlignRight,
        FAAlignTop,
        FAAlignVerticalCenter,
        FABuild,
        FAEqualHeight,
        FAEqualWidth,
        FAHorizontalDistribute,
        FALink,
        FALock,
        FAPlug,
        FAPreviewOriginSize,
        FARedo,
        FARead,
        FAWrite,
        FATextBottom,
        FATextCenterVertical,
        FATextTop,
        FAUndo,
        FAUnlink,
        FAUnlock,
        FAUnplug,
        FAVerticalDistribute,
        #endregion
    }
}
