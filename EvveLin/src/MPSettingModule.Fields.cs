using System.Collections.Generic;
using System.Threading;
using BraveTro;

namespace EvveLin
{
    // The fields of MPSettingModule: the controls that InitializeComponent and its parts
    // (MPSettingModule.Designer.*.cs) create, and the state the other pieces share.
    public partial class MPSettingModule
    {
        private System.ComponentModel.IContainer components = null;
        private ObvoToS m_Device;
        private SettingsStructType m_MirroredSettings;
        // Set by the host so the hold-state buttons follow the device after distortion correction.
        public UpdateHoldStateUICallbackType UpdateHoldStateUICallback;
        private CorrectionParamStructType CorrectionParamStruct;
        private Dictionary<string, Dictionary<string, string>> m_LanguageDictionary;
        private Thread AutoHDRUIUpdateThread;
        private bool AutoHDRUIUpdateThreadEn;
        private AutoHDRResultStructType NewAutoHDRResult;
        private bool NewAutoHDRResultArrived;
        private AutoHDRResultStructType AutoHDRResultForApply;
        private bool InUpdateUI;
        private bool InUpdatExpROISettingsUI;
        private bool IsLoadingFormDevice;
        private int m_CurIndex;
        private bool m_ExpertSettingVisible = true;
        private bool m_ExpertSettingEnabled = true;
        private bool m_ROIVisible = true;
        private bool m_MultiHeadExpoVarVisible = true;

        private MPFloatSettingItem AutoHDRResult1stMPFloat, AutoHDRResult2ndMPFloat, AutoHDRResult3rdMPFloat,
            ExposureI2DMPFloat, ExposureI3D1stMPFloat, ExposureI3D2ndMPFloat, ExposureI3D3rdMPFloat,
            URTParamThetaXMPFloat, URTParamThetaYMPFloat, URTParamThetaZMPFloat, URTParambXMPFloat,
            URTParambYMPFloat, URTParambZMPFloat, URTParamkXMPFloat, URTParamkYMPFloat, URTParamkZMPFloat,
            ZMaxMPFloat, ZMinMPFloat;
        private MPFloatValidationTextBox DataScaleX0FVTbx, DataScaleXIncFVTbx, DataScaleY0FVTbx,
            DataScaleYIncFVTbx, DataScaleZ0FVTbx, DataScaleZIncFVTbx, RangeCheckXMaxFVTbx,
            RangeCheckXMinFVTbx, RangeCheckYMaxFVTbx, RangeCheckYMinFVTbx, RangeCheckZMaxFVTbx,
            RangeCheckZMinFVTbx, UR00FVTbx, UR01FVTbx, UR02FVTbx, UR10FVTbx, UR11FVTbx, UR12FVTbx, UR20FVTbx,
            UR21FVTbx, UR22FVTbx, UT0FVTbx, UT1FVTbx, UT2FVTbx;
        private MPIntSettingItem AntiNoiseMPInt, AutoHDRPriorityMPInt, AutoPHDRQualityMPInt,
            AutoSleepDelayMPInt, BurrRemovalTh0MPInt, BurrRemovalTh1MPInt, ExpROIIndexMPInt, ExpROINumMPInt,
            ExtExpBlueGainMPInt, ExtExpGreenGainMPInt, ExtExpRedGainMPInt, ExtExpTimeBlueMPInt,
            ExtExpTimeGreenMPInt, ExtExpTimeRedMPInt, ExtExpTimeWhiteMPInt, ExtExpWhiteGainMPInt, GainMPInt,
            HWTriggerDelayMPInt, HeightMPInt, MergeNumberMPInt, MergeParameters0MPInt, MergeParameters1MPInt,
            MergeParameters2MPInt, MergeParameters3MPInt, MergeThresholdMPInt, MultiHeadExpoVarRatioMPInt,
            OverExposureFilterManualMPint, PreProcessLoopNumMPInt, PreProcessThMPInt,
            PrejudgePatternGainMpIntSettingItem, ROIHeightMPInt, ROIWidthMPInt, ROIX0MPInt, ROIY0MPInt,
            ValidPointTh0MPInt, ValidPointTh1MPInt, WidthMPInt, XCenterMPInt, YCenterMPInt;
        private MPIntValidationTextBox Pos0XTb, Pos0YTb, Pos1XTb, Pos1YTb, Pos2XTb, Pos2YTb, Pos3XTb, Pos3YTb;
        private System.Windows.Forms.Button AutoHDRApplyToManualBtn, CorrectDistortionBtn,
            LoadCorrectFileBtn, LoadDefaultSettingsBtn, ReadCorrectDistortionParamBtn, RefreshIOBtn,
            SaveCorrectFileBtn, SaveDefaultSettingsBtn, ToogleO0Btn, ToogleO1Btn;
        private System.Windows.Forms.CheckBox AdvancedSettingCb, AutoHDRAdvanceSettingsEnableCkb,
            AutoSleepEnableCkb, AuxRGBEnableCkb, AuxWhiteEnableCkb, BinningStateCkb,
            CorrectDistortionEnableCb, DiffPrejudgePatternEnableCkb, ExpRoIIsBaseCkb, ExpertSettingCkb,
            HWTriggerPolarityReversedCkb, O0PolarityReversedCkb, O1PolarityReversedCkb, Proj0EnableCbx,
            Proj1EnableCbx, Proj2EnableCbx, Proj3EnableCbx, RTMatrixEnableCkb, RangeCheckEnableCkb,
            SetXFlipCb, SetYFlipCb, SuppressExpo1EnableCkb, SuppressExpo2EnableCkb, SuppressExpo3EnableCkb;
        private System.Windows.Forms.ComboBox AntilampFlickerModeCbx, ExpROIShapeCbx;
        private System.Windows.Forms.Label AntiLampFlickerInfoLbl, AntilampFlickerLbl,
            AntilampFlickerModeLbl, AutoHDRAdvanceSettingsInfoLbl, AutoHDRAdvanceSettingsLbl,
            AutoHDRResultLbl, AutoHDRResultScoreLbl, AutoHDRSettingLbl, AutoSleepSettingLbl, BasicLbl,
            BinningLbl, BurrRemovalFilterLbl, CmpltLbl, CorrDisParamValProj0DownLbl,
            CorrDisParamValProj0UpLbl, CorrDisParamValProj1DownLbl, CorrDisParamValProj1UpLbl,
            CorrDisParamValProj2DownLbl, CorrDisParamValProj2UpLbl, CorrDisParamValProj3DownLbl,
            CorrDisParamValProj3UpLbl, CorrectDistortionFileInfoLbl, CorrectDistortionFileLbl,
            CorrectDistortionInfoLbl, CorrectDistortionLbl, CorrectDistortionParamLbl,
            CorrectDistortionParamProj0Lbl, CorrectDistortionParamProj1Lbl, CorrectDistortionParamProj2Lbl,
            CorrectDistortionParamProj3Lbl, CorrectDistortionSettingLbl, Data3DFormatLbl, DefaultSettingLbl,
            DelayTimeHintLbl, DiffPrejudgePatternEnableInfoLbl, DiffPrejudgePatternEnableLbl, DownLbl,
            ExpROIInfoLbl, ExpROIParamLbl, ExpROIPropertyLbl, ExpROIShapeLbl, ExpertExposureLbl,
            ExpertFlipSettingsLbl, ExpertLbl, ExpertOtherBasicSettingsLbl, ExposureI2DLbl, ExposureI3DLbl,
            ExposureLbl, ExposureModeLbl, ExposureNumberLbl, ExternalExposureEnableLbl,
            ExternalExposureGainLbl, ExternalExposureLbl, ExternalExposureTimeLbl, FixPointDataScaleLbl,
            FlipSettingsInfoLbl, FlipSettingsLbl, ForAutoPHDRLbl, GainLbl, GeneralLbl,
            HardwareTriggerPinSettingLbl, I0Lbl, I1Lbl, IOLbl, IOPinValueLbl, LTightLbl, LargeLbl, LargeLbl2,
            LeftLbl, LooseLbl, LooseLbl2, LooseLbl3, LooseLbl4, LooseLbl5, LooseLbl6, MergeParametersLbl,
            MultiHeadExpoVarModeLbl, MultiHeadLbl, MultiHeadVarLbl, NumLooseLbl, NumTightLbl, O0Lbl, O1Lbl,
            OutputPin0SettingLbl, OutputPin1SettingLbl, OverExposureFilterLbl, Param0LooseLbl,
            Param0TightLbl, Param1LooseLbl, Param1TightLbl, Param2LooseLbl, Param2TightLbl, Param3LooseLbl,
            Param3TightLbl, Pos0XLbl, Pos0YLbl, Pos1XLbl, Pos1YLbl, Pos2XLbl, Pos2YLbl, Pos3XLbl, Pos3YLbl,
            PostProcessLbl, PreProcessLbl, PrejudgePatternGainLbl, ProjectionModeLbl, RLooseLbl, ROILbl,
            RTMatrixLbl, RangeCheckLbl, ReconstructionLbl, RightLbl, RptLbl, ScoreLbl,
            SetMonitorPostionInfoLbl, SetMonitorPostionLbl, SetPrejudgePatternGainInfoLbl,
            SetPrejudgePatternGainLbl, SetbyMatrixLbl, SetbyParameterLbl, SetbyParameterUnitLbl, SmallLbl,
            SmallLbl2, SuppressExposureSettingsInfoLbl, SuppressExposureSettingsLbl, ThLooseLbl, ThTightLbl,
            TightLbl, TightLbl2, TightLbl3, TightLbl4, TightLbl5, TightLbl6, TriggerSourceLbl, UpLbl,
            ValidPointJudgementLbl, WorkingModeLbl, X0PositionLbl, XIncrementLbl, XMaxLbl, XMinLbl,
            Y0PositionLbl, YIncrementLbl, YMaxLbl, YMinLbl, Z0PositionLbl, ZIncrementLbl, ZMaxLbl, ZMinLbl,
            label1, label10, label2, label37, label38, label39, label40, label41, label42, label43, label44,
            label45, label46, label47, label48, label9;
        private System.Windows.Forms.Panel AdvancedSettingPnl, AntiLampFlickerModePnl,
            AutoHDRAdvanceSettingsPnl, AutoHDRResultPnl, AutoHDRSettingPnl, BasicLeftPnl,
            BasicSettingsBackPnl, BasicSettingsRightPnl, BurrRemovalFilterPnl, CorrectDistortionInfoPnl,
            CorrectDistortionParamFilePnl, CorrectDistortionParamPnl, CorrectDistortionParamProj0Pnl,
            CorrectDistortionParamProj1Pnl, CorrectDistortionParamProj2Pnl, CorrectDistortionParamProj3Pnl,
            CorrectDistortionParamsPnl, CorrectDistortionPnl, DataFormatPnl, DataRangePnl, DataScalePnl,
            DiffPrejudgePatternEnablePnl, ExpROIInfoPnl, ExpROISettingsPnl, ExpertCorrectDistortionPnl,
            ExpertExposurePnl, ExpertFlipSettingsPnl, ExpertModeEnablePnl, ExpertOtherSettingsPnl, ExpertPnl,
            ExpertSettingPnl, ExposureI2DPnl, ExposureI3DPnl, ExposureLeftPnl, ExposureModePnl,
            ExposureNumberPnl, ExposurePnl, ExternalExposureEnablePnl, ExternalExposureGainPnl,
            ExternalExposureLeftPnl, ExternalExposurePnl, ExternalExposureTimePnl, FlipSettingsPnl, FramePnl,
            GainPnl, GeneralWorkingModePnl, HWTriggerSettingPnl, IOSettingPnl, MainPnl, MergeParameters0Pnl,
            MergeParameters1Pnl, MergeParameters2Pnl, MergeParameters3Pnl, MergeParametersPnl,
            MonitorPositionSettingsPnl, MultiHeadExpoVarPnl, MultiHeadExpoVarRatioPnl, MultiHeadLeftPnl,
            MultiHeadSettingsBackPnl, MultiHeadSettingsRightPnl, O0SettingPnl, O1SettingPnl,
            OverExposureFilterPnl, PinValuePnl, PixelBinningPnl, PreProcessPnl, ProjectionModePnl, ROIPnl,
            RTMatrixPnl, SaveLoadPnl, SuppressExpInfoPnl, SuppressExposureSettingsPnl, TriggerSourcePnl,
            ValidPointJudgementPnl, WorkingModePnl, ZRangePnl, panel1, panel10, panel11, panel12, panel13,
            panel14, panel15, panel16, panel17, panel18, panel19, panel2, panel20, panel21, panel22, panel23,
            panel24, panel25, panel26, panel27, panel28, panel29, panel3, panel30, panel31, panel32, panel33,
            panel34, panel35, panel36, panel37, panel38, panel39, panel4, panel40, panel41, panel42, panel43,
            panel44, panel45, panel46, panel47, panel48, panel49, panel5, panel50, panel51, panel52, panel53,
            panel54, panel55, panel56, panel57, panel58, panel60, panel61, panel62, panel63, panel64,
            panel65, panel66, panel67, panel68, panel69, panel7, panel70, panel72, panel73, panel74, panel75,
            panel76, panel77, panel78, panel79, panel8, panel80, panel81, panel83, panel84, panel86, panel87,
            panel88, panel89, panel9, panel90, tPrejudgePatternGainPnl;
        private System.Windows.Forms.RadioButton DataOutModeFixRbt, DataOutModeFloatRbt, DataOutModeZMapRbt,
            DataOutModeZMapSimpleRbt, DoubleExposureRbt, ExposureModeAutoNHDRRbt, ExposureModeAutoPHDRRbt,
            ExposureModeManualRbt, ExposureModeManualRepeatRbt, ManualSetGainRatio, MultiHeadExpoVarEnable,
            MultiHeadExpoVarMode0, MultiHeadExpoVarMode1, MultiHeadExpoVarMode2, MultiHeadExpoVarMode3,
            NegativeRBtn, O0BusyRbt, O0InitDoneRbt, O0TriggerWRGBRbt, O0UnderExposureRbt,
            O0UserControlledRbt, O1BusyRbt, O1InitDoneRbt, O1TriggerWRGBRbt, O1UnderExposureRbt,
            O1UserControlledRbt, OverExposureFilterAutoRbt, OverExposureFilterManualRbt, PositiveRBtn,
            SingleExposureRbt, TriggerSourceATRbt, TriggerSourceI0Rbt, TriggerSourceI1Rbt,
            TriggerSourceSWRbt, TripleExposureRbt, UseSameGainAs3DRatio, WorkingModeBlackRbt,
            WorkingModeExposurePredictionRbt, WorkingModeFastRbt, WorkingModeGridRbt, WorkingModePreciseRbt,
            WorkingModeStandardRbt, WorkingModeSuperDynamicRbt, WorkingModeSuperFastRbt,
            WorkingModeSuperPreciseRbt, WorkingModeWhiteRbt;
        private System.Windows.Forms.TableLayoutPanel CorrectDistortionParamTPnl, tableLayoutPanel1,
            tableLayoutPanel2, tableLayoutPanel3, tableLayoutPanel5;
    }
}
