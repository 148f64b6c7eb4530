namespace EvveLin
{
    public partial class MPSettingModule : System.Windows.Forms.UserControl
    {
        private void InitializeComponent()
        {
            MainPnl = new System.Windows.Forms.Panel();
            ExpertPnl = new System.Windows.Forms.Panel();
            ExpertOtherSettingsPnl = new System.Windows.Forms.Panel();
            panel81 = new System.Windows.Forms.Panel();
            MonitorPositionSettingsPnl = new System.Windows.Forms.Panel();
            panel83 = new System.Windows.Forms.Panel();
            panel84 = new System.Windows.Forms.Panel();
            panel90 = new System.Windows.Forms.Panel();
            SetMonitorPostionInfoLbl = new System.Windows.Forms.Label();
            Pos3YLbl = new System.Windows.Forms.Label();
            Pos3XLbl = new System.Windows.Forms.Label();
            Pos2YLbl = new System.Windows.Forms.Label();
            Pos2XLbl = new System.Windows.Forms.Label();
            Pos1YLbl = new System.Windows.Forms.Label();
            Pos1XLbl = new System.Windows.Forms.Label();
            Pos0YLbl = new System.Windows.Forms.Label();
            Pos0XLbl = new System.Windows.Forms.Label();
            SetMonitorPostionLbl = new System.Windows.Forms.Label();
            AntiLampFlickerModePnl = new System.Windows.Forms.Panel();
            panel86 = new System.Windows.Forms.Panel();
            AntilampFlickerModeCbx = new System.Windows.Forms.ComboBox();
            AntilampFlickerLbl = new System.Windows.Forms.Label();
            panel79 = new System.Windows.Forms.Panel();
            AntiLampFlickerInfoLbl = new System.Windows.Forms.Label();
            AntilampFlickerModeLbl = new System.Windows.Forms.Label();
            panel88 = new System.Windows.Forms.Panel();
            ExpertOtherBasicSettingsLbl = new System.Windows.Forms.Label();
            ExpertFlipSettingsPnl = new System.Windows.Forms.Panel();
            panel68 = new System.Windows.Forms.Panel();
            panel69 = new System.Windows.Forms.Panel();
            panel70 = new System.Windows.Forms.Panel();
            FlipSettingsPnl = new System.Windows.Forms.Panel();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            SetYFlipCb = new System.Windows.Forms.CheckBox();
            SetXFlipCb = new System.Windows.Forms.CheckBox();
            panel87 = new System.Windows.Forms.Panel();
            FlipSettingsInfoLbl = new System.Windows.Forms.Label();
            FlipSettingsLbl = new System.Windows.Forms.Label();
            panel75 = new System.Windows.Forms.Panel();
            ExpertFlipSettingsLbl = new System.Windows.Forms.Label();
            ExpertExposurePnl = new System.Windows.Forms.Panel();
            tPrejudgePatternGainPnl = new System.Windows.Forms.Panel();
            ManualSetGainRatio = new System.Windows.Forms.RadioButton();
            UseSameGainAs3DRatio = new System.Windows.Forms.RadioButton();
            panel67 = new System.Windows.Forms.Panel();
            SetPrejudgePatternGainInfoLbl = new System.Windows.Forms.Label();
            SetPrejudgePatternGainLbl = new System.Windows.Forms.Label();
            DiffPrejudgePatternEnablePnl = new System.Windows.Forms.Panel();
            panel58 = new System.Windows.Forms.Panel();
            DiffPrejudgePatternEnableInfoLbl = new System.Windows.Forms.Label();
            DiffPrejudgePatternEnableLbl = new System.Windows.Forms.Label();
            DiffPrejudgePatternEnableCkb = new System.Windows.Forms.CheckBox();
            AutoHDRAdvanceSettingsPnl = new System.Windows.Forms.Panel();
            AutoHDRAdvanceSettingsEnableCkb = new System.Windows.Forms.CheckBox();
            panel50 = new System.Windows.Forms.Panel();
            AutoHDRAdvanceSettingsInfoLbl = new System.Windows.Forms.Label();
            AutoHDRAdvanceSettingsLbl = new System.Windows.Forms.Label();
            SuppressExposureSettingsPnl = new System.Windows.Forms.Panel();
            SuppressExpo3EnableCkb = new System.Windows.Forms.CheckBox();
            SuppressExpo2EnableCkb = new System.Windows.Forms.CheckBox();
            SuppressExpInfoPnl = new System.Windows.Forms.Panel();
            SuppressExposureSettingsInfoLbl = new System.Windows.Forms.Label();
            SuppressExpo1EnableCkb = new System.Windows.Forms.CheckBox();
            SuppressExposureSettingsLbl = new System.Windows.Forms.Label();
            panel60 = new System.Windows.Forms.Panel();
            panel65 = new System.Windows.Forms.Panel();
            ExpROISettingsPnl = new System.Windows.Forms.Panel();
            panel72 = new System.Windows.Forms.Panel();
            NegativeRBtn = new System.Windows.Forms.RadioButton();
            PositiveRBtn = new System.Windows.Forms.RadioButton();
            ExpROIPropertyLbl = new System.Windows.Forms.Label();
            ExpRoIIsBaseCkb = new System.Windows.Forms.CheckBox();
            ExpROIShapeCbx = new System.Windows.Forms.ComboBox();
            ExpROIShapeLbl = new System.Windows.Forms.Label();
            ExpROIInfoPnl = new System.Windows.Forms.Panel();
            ExpROIInfoLbl = new System.Windows.Forms.Label();
            ExpROIParamLbl = new System.Windows.Forms.Label();
            panel73 = new System.Windows.Forms.Panel();
            ExpertExposureLbl = new System.Windows.Forms.Label();
            ExpertCorrectDistortionPnl = new System.Windows.Forms.Panel();
            CorrectDistortionParamFilePnl = new System.Windows.Forms.Panel();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            SaveCorrectFileBtn = new System.Windows.Forms.Button();
            LoadCorrectFileBtn = new System.Windows.Forms.Button();
            panel89 = new System.Windows.Forms.Panel();
            CorrectDistortionFileInfoLbl = new System.Windows.Forms.Label();
            CorrectDistortionFileLbl = new System.Windows.Forms.Label();
            panel52 = new System.Windows.Forms.Panel();
            panel54 = new System.Windows.Forms.Panel();
            CorrectDistortionParamsPnl = new System.Windows.Forms.Panel();
            CorrectDistortionParamPnl = new System.Windows.Forms.Panel();
            CorrectDistortionParamTPnl = new System.Windows.Forms.TableLayoutPanel();
            ReadCorrectDistortionParamBtn = new System.Windows.Forms.Button();
            CorrectDistortionBtn = new System.Windows.Forms.Button();
            CorrectDistortionParamProj3Pnl = new System.Windows.Forms.Panel();
            CorrDisParamValProj3DownLbl = new System.Windows.Forms.Label();
            CorrDisParamValProj3UpLbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj3Lbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj2Pnl = new System.Windows.Forms.Panel();
            CorrDisParamValProj2DownLbl = new System.Windows.Forms.Label();
            CorrDisParamValProj2UpLbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj2Lbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj1Pnl = new System.Windows.Forms.Panel();
            CorrDisParamValProj1DownLbl = new System.Windows.Forms.Label();
            CorrDisParamValProj1UpLbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj1Lbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj0Pnl = new System.Windows.Forms.Panel();
            CorrDisParamValProj0DownLbl = new System.Windows.Forms.Label();
            CorrDisParamValProj0UpLbl = new System.Windows.Forms.Label();
            CorrectDistortionParamProj0Lbl = new System.Windows.Forms.Label();
            CorrectDistortionInfoPnl = new System.Windows.Forms.Panel();
            CorrectDistortionInfoLbl = new System.Windows.Forms.Label();
            CorrectDistortionParamLbl = new System.Windows.Forms.Label();
            panel66 = new System.Windows.Forms.Panel();
            CorrectDistortionLbl = new System.Windows.Forms.Label();
            FramePnl = new System.Windows.Forms.Panel();
            SaveLoadPnl = new System.Windows.Forms.Panel();
            panel40 = new System.Windows.Forms.Panel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            SaveDefaultSettingsBtn = new System.Windows.Forms.Button();
            LoadDefaultSettingsBtn = new System.Windows.Forms.Button();
            DefaultSettingLbl = new System.Windows.Forms.Label();
            CorrectDistortionPnl = new System.Windows.Forms.Panel();
            panel55 = new System.Windows.Forms.Panel();
            panel56 = new System.Windows.Forms.Panel();
            CorrectDistortionEnableCb = new System.Windows.Forms.CheckBox();
            CorrectDistortionSettingLbl = new System.Windows.Forms.Label();
            panel36 = new System.Windows.Forms.Panel();
            panel39 = new System.Windows.Forms.Panel();
            panel37 = new System.Windows.Forms.Panel();
            AutoSleepEnableCkb = new System.Windows.Forms.CheckBox();
            AutoSleepSettingLbl = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            GeneralLbl = new System.Windows.Forms.Label();
            IOSettingPnl = new System.Windows.Forms.Panel();
            HWTriggerSettingPnl = new System.Windows.Forms.Panel();
            panel43 = new System.Windows.Forms.Panel();
            DelayTimeHintLbl = new System.Windows.Forms.Label();
            HWTriggerPolarityReversedCkb = new System.Windows.Forms.CheckBox();
            HardwareTriggerPinSettingLbl = new System.Windows.Forms.Label();
            O1SettingPnl = new System.Windows.Forms.Panel();
            O1TriggerWRGBRbt = new System.Windows.Forms.RadioButton();
            O1PolarityReversedCkb = new System.Windows.Forms.CheckBox();
            O1BusyRbt = new System.Windows.Forms.RadioButton();
            O1UnderExposureRbt = new System.Windows.Forms.RadioButton();
            O1InitDoneRbt = new System.Windows.Forms.RadioButton();
            O1UserControlledRbt = new System.Windows.Forms.RadioButton();
            OutputPin1SettingLbl = new System.Windows.Forms.Label();
            O0SettingPnl = new System.Windows.Forms.Panel();
            O0TriggerWRGBRbt = new System.Windows.Forms.RadioButton();
            O0PolarityReversedCkb = new System.Windows.Forms.CheckBox();
            O0BusyRbt = new System.Windows.Forms.RadioButton();
            O0UnderExposureRbt = new System.Windows.Forms.RadioButton();
            O0InitDoneRbt = new System.Windows.Forms.RadioButton();
            O0UserControlledRbt = new System.Windows.Forms.RadioButton();
            OutputPin0SettingLbl = new System.Windows.Forms.Label();
            PinValuePnl = new System.Windows.Forms.Panel();
            RefreshIOBtn = new System.Windows.Forms.Button();
            ToogleO1Btn = new System.Windows.Forms.Button();
            ToogleO0Btn = new System.Windows.Forms.Button();
            O1Lbl = new System.Windows.Forms.Label();
            O0Lbl = new System.Windows.Forms.Label();
            I1Lbl = new System.Windows.Forms.Label();
            I0Lbl = new System.Windows.Forms.Label();
            IOPinValueLbl = new System.Windows.Forms.Label();
            panel38 = new System.Windows.Forms.Panel();
            IOLbl = new System.Windows.Forms.Label();
            panel5 = new System.Windows.Forms.Panel();
            DataRangePnl = new System.Windows.Forms.Panel();
            RangeCheckEnableCkb = new System.Windows.Forms.CheckBox();
            ZMaxLbl = new System.Windows.Forms.Label();
            ZMinLbl = new System.Windows.Forms.Label();
            YMaxLbl = new System.Windows.Forms.Label();
            YMinLbl = new System.Windows.Forms.Label();
            XMaxLbl = new System.Windows.Forms.Label();
            XMinLbl = new System.Windows.Forms.Label();
            RangeCheckLbl = new System.Windows.Forms.Label();
            DataScalePnl = new System.Windows.Forms.Panel();
            ZIncrementLbl = new System.Windows.Forms.Label();
            Z0PositionLbl = new System.Windows.Forms.Label();
            YIncrementLbl = new System.Windows.Forms.Label();
            Y0PositionLbl = new System.Windows.Forms.Label();
            XIncrementLbl = new System.Windows.Forms.Label();
            X0PositionLbl = new System.Windows.Forms.Label();
            FixPointDataScaleLbl = new System.Windows.Forms.Label();
            RTMatrixPnl = new System.Windows.Forms.Panel();
            panel35 = new System.Windows.Forms.Panel();
            label37 = new System.Windows.Forms.Label();
            label38 = new System.Windows.Forms.Label();
            label39 = new System.Windows.Forms.Label();
            label42 = new System.Windows.Forms.Label();
            label41 = new System.Windows.Forms.Label();
            label40 = new System.Windows.Forms.Label();
            label45 = new System.Windows.Forms.Label();
            label44 = new System.Windows.Forms.Label();
            label43 = new System.Windows.Forms.Label();
            label48 = new System.Windows.Forms.Label();
            label47 = new System.Windows.Forms.Label();
            label46 = new System.Windows.Forms.Label();
            panel34 = new System.Windows.Forms.Panel();
            SetbyMatrixLbl = new System.Windows.Forms.Label();
            panel30 = new System.Windows.Forms.Panel();
            panel27 = new System.Windows.Forms.Panel();
            panel24 = new System.Windows.Forms.Panel();
            panel22 = new System.Windows.Forms.Panel();
            panel20 = new System.Windows.Forms.Panel();
            panel16 = new System.Windows.Forms.Panel();
            panel15 = new System.Windows.Forms.Panel();
            panel14 = new System.Windows.Forms.Panel();
            panel13 = new System.Windows.Forms.Panel();
            panel12 = new System.Windows.Forms.Panel();
            SetbyParameterUnitLbl = new System.Windows.Forms.Label();
            SetbyParameterLbl = new System.Windows.Forms.Label();
            panel11 = new System.Windows.Forms.Panel();
            RTMatrixEnableCkb = new System.Windows.Forms.CheckBox();
            RTMatrixLbl = new System.Windows.Forms.Label();
            DataFormatPnl = new System.Windows.Forms.Panel();
            DataOutModeZMapSimpleRbt = new System.Windows.Forms.RadioButton();
            DataOutModeZMapRbt = new System.Windows.Forms.RadioButton();
            DataOutModeFixRbt = new System.Windows.Forms.RadioButton();
            DataOutModeFloatRbt = new System.Windows.Forms.RadioButton();
            Data3DFormatLbl = new System.Windows.Forms.Label();
            panel33 = new System.Windows.Forms.Panel();
            PostProcessLbl = new System.Windows.Forms.Label();
            panel4 = new System.Windows.Forms.Panel();
            PreProcessPnl = new System.Windows.Forms.Panel();
            panel31 = new System.Windows.Forms.Panel();
            RLooseLbl = new System.Windows.Forms.Label();
            LTightLbl = new System.Windows.Forms.Label();
            panel32 = new System.Windows.Forms.Panel();
            PreProcessLbl = new System.Windows.Forms.Label();
            BurrRemovalFilterPnl = new System.Windows.Forms.Panel();
            panel28 = new System.Windows.Forms.Panel();
            TightLbl6 = new System.Windows.Forms.Label();
            LooseLbl6 = new System.Windows.Forms.Label();
            panel29 = new System.Windows.Forms.Panel();
            TightLbl5 = new System.Windows.Forms.Label();
            LooseLbl5 = new System.Windows.Forms.Label();
            BurrRemovalFilterLbl = new System.Windows.Forms.Label();
            ValidPointJudgementPnl = new System.Windows.Forms.Panel();
            panel26 = new System.Windows.Forms.Panel();
            TightLbl4 = new System.Windows.Forms.Label();
            LooseLbl4 = new System.Windows.Forms.Label();
            panel25 = new System.Windows.Forms.Panel();
            TightLbl3 = new System.Windows.Forms.Label();
            LooseLbl3 = new System.Windows.Forms.Label();
            ValidPointJudgementLbl = new System.Windows.Forms.Label();
            OverExposureFilterPnl = new System.Windows.Forms.Panel();
            TightLbl2 = new System.Windows.Forms.Label();
            LooseLbl2 = new System.Windows.Forms.Label();
            OverExposureFilterManualRbt = new System.Windows.Forms.RadioButton();
            OverExposureFilterAutoRbt = new System.Windows.Forms.RadioButton();
            OverExposureFilterLbl = new System.Windows.Forms.Label();
            panel21 = new System.Windows.Forms.Panel();
            ReconstructionLbl = new System.Windows.Forms.Label();
            ExternalExposurePnl = new System.Windows.Forms.Panel();
            ExternalExposureGainPnl = new System.Windows.Forms.Panel();
            panel45 = new System.Windows.Forms.Panel();
            panel44 = new System.Windows.Forms.Panel();
            panel42 = new System.Windows.Forms.Panel();
            panel41 = new System.Windows.Forms.Panel();
            ExternalExposureGainLbl = new System.Windows.Forms.Label();
            ExternalExposureTimePnl = new System.Windows.Forms.Panel();
            panel49 = new System.Windows.Forms.Panel();
            panel48 = new System.Windows.Forms.Panel();
            panel47 = new System.Windows.Forms.Panel();
            panel46 = new System.Windows.Forms.Panel();
            ExternalExposureTimeLbl = new System.Windows.Forms.Label();
            ExternalExposureEnablePnl = new System.Windows.Forms.Panel();
            AuxRGBEnableCkb = new System.Windows.Forms.CheckBox();
            AuxWhiteEnableCkb = new System.Windows.Forms.CheckBox();
            ExternalExposureEnableLbl = new System.Windows.Forms.Label();
            ExternalExposureLeftPnl = new System.Windows.Forms.Panel();
            ExternalExposureLbl = new System.Windows.Forms.Label();
            ExposurePnl = new System.Windows.Forms.Panel();
            MultiHeadExpoVarPnl = new System.Windows.Forms.Panel();
            MultiHeadExpoVarMode3 = new System.Windows.Forms.RadioButton();
            MultiHeadExpoVarModeLbl = new System.Windows.Forms.Label();
            MultiHeadExpoVarMode2 = new System.Windows.Forms.RadioButton();
            MultiHeadExpoVarMode0 = new System.Windows.Forms.RadioButton();
            MultiHeadExpoVarMode1 = new System.Windows.Forms.RadioButton();
            MultiHeadExpoVarEnable = new System.Windows.Forms.RadioButton();
            MultiHeadExpoVarRatioPnl = new System.Windows.Forms.Panel();
            MultiHeadVarLbl = new System.Windows.Forms.Label();
            AutoHDRResultPnl = new System.Windows.Forms.Panel();
            AutoHDRApplyToManualBtn = new System.Windows.Forms.Button();
            AutoHDRResultScoreLbl = new System.Windows.Forms.Label();
            ScoreLbl = new System.Windows.Forms.Label();
            panel7 = new System.Windows.Forms.Panel();
            panel8 = new System.Windows.Forms.Panel();
            panel9 = new System.Windows.Forms.Panel();
            AutoHDRResultLbl = new System.Windows.Forms.Label();
            AutoHDRSettingPnl = new System.Windows.Forms.Panel();
            panel3 = new System.Windows.Forms.Panel();
            TightLbl = new System.Windows.Forms.Label();
            LooseLbl = new System.Windows.Forms.Label();
            ForAutoPHDRLbl = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            RptLbl = new System.Windows.Forms.Label();
            CmpltLbl = new System.Windows.Forms.Label();
            AutoHDRSettingLbl = new System.Windows.Forms.Label();
            ExposureI2DPnl = new System.Windows.Forms.Panel();
            panel23 = new System.Windows.Forms.Panel();
            ExposureI2DLbl = new System.Windows.Forms.Label();
            ExposureI3DPnl = new System.Windows.Forms.Panel();
            panel19 = new System.Windows.Forms.Panel();
            panel18 = new System.Windows.Forms.Panel();
            panel17 = new System.Windows.Forms.Panel();
            ExposureI3DLbl = new System.Windows.Forms.Label();
            GainPnl = new System.Windows.Forms.Panel();
            panel10 = new System.Windows.Forms.Panel();
            GainLbl = new System.Windows.Forms.Label();
            ExposureNumberPnl = new System.Windows.Forms.Panel();
            TripleExposureRbt = new System.Windows.Forms.RadioButton();
            DoubleExposureRbt = new System.Windows.Forms.RadioButton();
            SingleExposureRbt = new System.Windows.Forms.RadioButton();
            ExposureNumberLbl = new System.Windows.Forms.Label();
            ExposureModePnl = new System.Windows.Forms.Panel();
            ExposureModeAutoPHDRRbt = new System.Windows.Forms.RadioButton();
            ExposureModeAutoNHDRRbt = new System.Windows.Forms.RadioButton();
            ExposureModeManualRepeatRbt = new System.Windows.Forms.RadioButton();
            ExposureModeManualRbt = new System.Windows.Forms.RadioButton();
            ExposureModeLbl = new System.Windows.Forms.Label();
            ExposureLeftPnl = new System.Windows.Forms.Panel();
            ExposureLbl = new System.Windows.Forms.Label();
            MultiHeadSettingsBackPnl = new System.Windows.Forms.Panel();
            MultiHeadSettingsRightPnl = new System.Windows.Forms.Panel();
            MergeParametersPnl = new System.Windows.Forms.Panel();
            MergeParameters3Pnl = new System.Windows.Forms.Panel();
            Param3TightLbl = new System.Windows.Forms.Label();
            Param3LooseLbl = new System.Windows.Forms.Label();
            MergeParameters2Pnl = new System.Windows.Forms.Panel();
            Param2TightLbl = new System.Windows.Forms.Label();
            Param2LooseLbl = new System.Windows.Forms.Label();
            MergeParameters1Pnl = new System.Windows.Forms.Panel();
            Param1TightLbl = new System.Windows.Forms.Label();
            Param1LooseLbl = new System.Windows.Forms.Label();
            MergeParameters0Pnl = new System.Windows.Forms.Panel();
            Param0TightLbl = new System.Windows.Forms.Label();
            Param0LooseLbl = new System.Windows.Forms.Label();
            AdvancedSettingPnl = new System.Windows.Forms.Panel();
            AdvancedSettingCb = new System.Windows.Forms.CheckBox();
            panel57 = new System.Windows.Forms.Panel();
            NumTightLbl = new System.Windows.Forms.Label();
            NumLooseLbl = new System.Windows.Forms.Label();
            panel53 = new System.Windows.Forms.Panel();
            ThLooseLbl = new System.Windows.Forms.Label();
            ThTightLbl = new System.Windows.Forms.Label();
            MergeParametersLbl = new System.Windows.Forms.Label();
            ProjectionModePnl = new System.Windows.Forms.Panel();
            Proj3EnableCbx = new System.Windows.Forms.CheckBox();
            Proj2EnableCbx = new System.Windows.Forms.CheckBox();
            Proj1EnableCbx = new System.Windows.Forms.CheckBox();
            Proj0EnableCbx = new System.Windows.Forms.CheckBox();
            ProjectionModeLbl = new System.Windows.Forms.Label();
            MultiHeadLeftPnl = new System.Windows.Forms.Panel();
            MultiHeadLbl = new System.Windows.Forms.Label();
            BasicSettingsBackPnl = new System.Windows.Forms.Panel();
            BasicSettingsRightPnl = new System.Windows.Forms.Panel();
            TriggerSourcePnl = new System.Windows.Forms.Panel();
            TriggerSourceI1Rbt = new System.Windows.Forms.RadioButton();
            TriggerSourceI0Rbt = new System.Windows.Forms.RadioButton();
            TriggerSourceATRbt = new System.Windows.Forms.RadioButton();
            TriggerSourceSWRbt = new System.Windows.Forms.RadioButton();
            TriggerSourceLbl = new System.Windows.Forms.Label();
            ROIPnl = new System.Windows.Forms.Panel();
            panel61 = new System.Windows.Forms.Panel();
            LargeLbl2 = new System.Windows.Forms.Label();
            SmallLbl2 = new System.Windows.Forms.Label();
            panel62 = new System.Windows.Forms.Panel();
            LargeLbl = new System.Windows.Forms.Label();
            SmallLbl = new System.Windows.Forms.Label();
            panel63 = new System.Windows.Forms.Panel();
            DownLbl = new System.Windows.Forms.Label();
            UpLbl = new System.Windows.Forms.Label();
            panel64 = new System.Windows.Forms.Panel();
            RightLbl = new System.Windows.Forms.Label();
            LeftLbl = new System.Windows.Forms.Label();
            ROILbl = new System.Windows.Forms.Label();
            PixelBinningPnl = new System.Windows.Forms.Panel();
            BinningStateCkb = new System.Windows.Forms.CheckBox();
            BinningLbl = new System.Windows.Forms.Label();
            WorkingModePnl = new System.Windows.Forms.Panel();
            ExpertModeEnablePnl = new System.Windows.Forms.Panel();
            WorkingModeSuperDynamicRbt = new System.Windows.Forms.RadioButton();
            ExpertLbl = new System.Windows.Forms.Label();
            ExpertSettingCkb = new System.Windows.Forms.CheckBox();
            WorkingModeSuperFastRbt = new System.Windows.Forms.RadioButton();
            panel51 = new System.Windows.Forms.Panel();
            GeneralWorkingModePnl = new System.Windows.Forms.Panel();
            WorkingModeExposurePredictionRbt = new System.Windows.Forms.RadioButton();
            label9 = new System.Windows.Forms.Label();
            label10 = new System.Windows.Forms.Label();
            WorkingModeGridRbt = new System.Windows.Forms.RadioButton();
            WorkingModePreciseRbt = new System.Windows.Forms.RadioButton();
            WorkingModeBlackRbt = new System.Windows.Forms.RadioButton();
            WorkingModeFastRbt = new System.Windows.Forms.RadioButton();
            WorkingModeWhiteRbt = new System.Windows.Forms.RadioButton();
            WorkingModeSuperPreciseRbt = new System.Windows.Forms.RadioButton();
            WorkingModeStandardRbt = new System.Windows.Forms.RadioButton();
            ExpertSettingPnl = new System.Windows.Forms.Panel();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            ZRangePnl = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            WorkingModeLbl = new System.Windows.Forms.Label();
            BasicLeftPnl = new System.Windows.Forms.Panel();
            BasicLbl = new System.Windows.Forms.Label();
            panel74 = new System.Windows.Forms.Panel();
            panel76 = new System.Windows.Forms.Panel();
            panel77 = new System.Windows.Forms.Panel();
            panel78 = new System.Windows.Forms.Panel();
            panel80 = new System.Windows.Forms.Panel();
            PrejudgePatternGainLbl = new System.Windows.Forms.Label();
            Pos3YTb = new MPIntValidationTextBox();
            Pos3XTb = new MPIntValidationTextBox();
            Pos2YTb = new MPIntValidationTextBox();
            Pos2XTb = new MPIntValidationTextBox();
            Pos1YTb = new MPIntValidationTextBox();
            Pos1XTb = new MPIntValidationTextBox();
            Pos0YTb = new MPIntValidationTextBox();
            Pos0XTb = new MPIntValidationTextBox();
            PrejudgePatternGainMpIntSettingItem = new MPIntSettingItem();
            ExpROINumMPInt = new MPIntSettingItem();
            ExpROIIndexMPInt = new MPIntSettingItem();
            HeightMPInt = new MPIntSettingItem();
            WidthMPInt = new MPIntSettingItem();
            YCenterMPInt = new MPIntSettingItem();
            XCenterMPInt = new MPIntSettingItem();
            AutoSleepDelayMPInt = new MPIntSettingItem();
            HWTriggerDelayMPInt = new MPIntSettingItem();
            RangeCheckZMaxFVTbx = new MPFloatValidationTextBox();
            RangeCheckYMaxFVTbx = new MPFloatValidationTextBox();
            RangeCheckXMaxFVTbx = new MPFloatValidationTextBox();
            RangeCheckZMinFVTbx = new MPFloatValidationTextBox();
            RangeCheckYMinFVTbx = new MPFloatValidationTextBox();
            RangeCheckXMinFVTbx = new MPFloatValidationTextBox();
            DataScaleZIncFVTbx = new MPFloatValidationTextBox();
            DataScaleYIncFVTbx = new MPFloatValidationTextBox();
            DataScaleXIncFVTbx = new MPFloatValidationTextBox();
            DataScaleZ0FVTbx = new MPFloatValidationTextBox();
            DataScaleY0FVTbx = new MPFloatValidationTextBox();
            DataScaleX0FVTbx = new MPFloatValidationTextBox();
            UR00FVTbx = new MPFloatValidationTextBox();
            UR01FVTbx = new MPFloatValidationTextBox();
            UT2FVTbx = new MPFloatValidationTextBox();
            UR02FVTbx = new MPFloatValidationTextBox();
            UT1FVTbx = new MPFloatValidationTextBox();
            UR10FVTbx = new MPFloatValidationTextBox();
            UT0FVTbx = new MPFloatValidationTextBox();
            UR11FVTbx = new MPFloatValidationTextBox();
            UR22FVTbx = new MPFloatValidationTextBox();
            UR12FVTbx = new MPFloatValidationTextBox();
            UR21FVTbx = new MPFloatValidationTextBox();
            UR20FVTbx = new MPFloatValidationTextBox();
            URTParambZMPFloat = new MPFloatSettingItem();
            URTParambYMPFloat = new MPFloatSettingItem();
            URTParambXMPFloat = new MPFloatSettingItem();
            URTParamkZMPFloat = new MPFloatSettingItem();
            URTParamkYMPFloat = new MPFloatSettingItem();
            URTParamkXMPFloat = new MPFloatSettingItem();
            URTParamThetaZMPFloat = new MPFloatSettingItem();
            URTParamThetaYMPFloat = new MPFloatSettingItem();
            URTParamThetaXMPFloat = new MPFloatSettingItem();
            PreProcessThMPInt = new MPIntSettingItem();
            PreProcessLoopNumMPInt = new MPIntSettingItem();
            BurrRemovalTh1MPInt = new MPIntSettingItem();
            BurrRemovalTh0MPInt = new MPIntSettingItem();
            ValidPointTh1MPInt = new MPIntSettingItem();
            ValidPointTh0MPInt = new MPIntSettingItem();
            OverExposureFilterManualMPint = new MPIntSettingItem();
            ExtExpBlueGainMPInt = new MPIntSettingItem();
            ExtExpGreenGainMPInt = new MPIntSettingItem();
            ExtExpRedGainMPInt = new MPIntSettingItem();
            ExtExpWhiteGainMPInt = new MPIntSettingItem();
            ExtExpTimeBlueMPInt = new MPIntSettingItem();
            ExtExpTimeGreenMPInt = new MPIntSettingItem();
            ExtExpTimeRedMPInt = new MPIntSettingItem();
            ExtExpTimeWhiteMPInt = new MPIntSettingItem();
            MultiHeadExpoVarRatioMPInt = new MPIntSettingItem();
            AutoHDRResult3rdMPFloat = new MPFloatSettingItem();
            AutoHDRResult2ndMPFloat = new MPFloatSettingItem();
            AutoHDRResult1stMPFloat = new MPFloatSettingItem();
            AutoPHDRQualityMPInt = new MPIntSettingItem();
            AutoHDRPriorityMPInt = new MPIntSettingItem();
            ExposureI2DMPFloat = new MPFloatSettingItem();
            ExposureI3D3rdMPFloat = new MPFloatSettingItem();
            ExposureI3D2ndMPFloat = new MPFloatSettingItem();
            ExposureI3D1stMPFloat = new MPFloatSettingItem();
            GainMPInt = new MPIntSettingItem();
            MergeParameters3MPInt = new MPIntSettingItem();
            MergeParameters2MPInt = new MPIntSettingItem();
            MergeParameters1MPInt = new MPIntSettingItem();
            MergeParameters0MPInt = new MPIntSettingItem();
            MergeNumberMPInt = new MPIntSettingItem();
            MergeThresholdMPInt = new MPIntSettingItem();
            ROIHeightMPInt = new MPIntSettingItem();
            ROIWidthMPInt = new MPIntSettingItem();
            ROIY0MPInt = new MPIntSettingItem();
            ROIX0MPInt = new MPIntSettingItem();
            ZMinMPFloat = new MPFloatSettingItem();
            ZMaxMPFloat = new MPFloatSettingItem();
            AntiNoiseMPInt = new MPIntSettingItem();
            MainPnl.SuspendLayout();
            ExpertPnl.SuspendLayout();
            ExpertOtherSettingsPnl.SuspendLayout();
            MonitorPositionSettingsPnl.SuspendLayout();
            panel84.SuspendLayout();
            panel90.SuspendLayout();
            AntiLampFlickerModePnl.SuspendLayout();
            panel86.SuspendLayout();
            panel79.SuspendLayout();
            ExpertFlipSettingsPnl.SuspendLayout();
            panel69.SuspendLayout();
            FlipSettingsPnl.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            panel87.SuspendLayout();
            ExpertExposurePnl.SuspendLayout();
            tPrejudgePatternGainPnl.SuspendLayout();
            panel67.SuspendLayout();
            DiffPrejudgePatternEnablePnl.SuspendLayout();
            panel58.SuspendLayout();
            AutoHDRAdvanceSettingsPnl.SuspendLayout();
            panel50.SuspendLayout();
            SuppressExposureSettingsPnl.SuspendLayout();
            SuppressExpInfoPnl.SuspendLayout();
            panel60.SuspendLayout();
            ExpROISettingsPnl.SuspendLayout();
            panel72.SuspendLayout();
            ExpROIInfoPnl.SuspendLayout();
            ExpertCorrectDistortionPnl.SuspendLayout();
            CorrectDistortionParamFilePnl.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            panel89.SuspendLayout();
            panel52.SuspendLayout();
            CorrectDistortionParamsPnl.SuspendLayout();
            CorrectDistortionParamPnl.SuspendLayout();
            CorrectDistortionParamTPnl.SuspendLayout();
            CorrectDistortionParamProj3Pnl.SuspendLayout();
            CorrectDistortionParamProj2Pnl.SuspendLayout();
            CorrectDistortionParamProj1Pnl.SuspendLayout();
            CorrectDistortionParamProj0Pnl.SuspendLayout();
            CorrectDistortionInfoPnl.SuspendLayout();
            FramePnl.SuspendLayout();
            SaveLoadPnl.SuspendLayout();
            panel40.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            CorrectDistortionPnl.SuspendLayout();
            panel56.SuspendLayout();
            panel36.SuspendLayout();
            panel39.SuspendLayout();
            panel37.SuspendLayout();
            IOSettingPnl.SuspendLayout();
            HWTriggerSettingPnl.SuspendLayout();
            panel43.SuspendLayout();
            O1SettingPnl.SuspendLayout();
            O0SettingPnl.SuspendLayout();
            PinValuePnl.SuspendLayout();
            panel5.SuspendLayout();
            DataRangePnl.SuspendLayout();
            DataScalePnl.SuspendLayout();
            RTMatrixPnl.SuspendLayout();
            panel35.SuspendLayout();
            panel34.SuspendLayout();
            panel30.SuspendLayout();
            panel27.SuspendLayout();
            panel24.SuspendLayout();
            panel22.SuspendLayout();
            panel20.SuspendLayout();
            panel16.SuspendLayout();
            panel15.SuspendLayout();
            panel14.SuspendLayout();
            panel13.SuspendLayout();
            panel12.SuspendLayout();
            panel11.SuspendLayout();
            DataFormatPnl.SuspendLayout();
            panel4.SuspendLayout();
            PreProcessPnl.SuspendLayout();
            panel31.SuspendLayout();
            panel32.SuspendLayout();
            BurrRemovalFilterPnl.SuspendLayout();
            panel28.SuspendLayout();
            panel29.SuspendLayout();
            ValidPointJudgementPnl.SuspendLayout();
            panel26.SuspendLayout();
            panel25.SuspendLayout();
            OverExposureFilterPnl.SuspendLayout();
            ExternalExposurePnl.SuspendLayout();
            ExternalExposureGainPnl.SuspendLayout();
            panel45.SuspendLayout();
            panel44.SuspendLayout();
            panel42.SuspendLayout();
            panel41.SuspendLayout();
            ExternalExposureTimePnl.SuspendLayout();
            panel49.SuspendLayout();
            panel48.SuspendLayout();
            panel47.SuspendLayout();
            panel46.SuspendLayout();
            ExternalExposureEnablePnl.SuspendLayout();
            ExposurePnl.SuspendLayout();
            MultiHeadExpoVarPnl.SuspendLayout();
            MultiHeadExpoVarRatioPnl.SuspendLayout();
            AutoHDRResultPnl.SuspendLayout();
            panel7.SuspendLayout();
            panel8.SuspendLayout();
            panel9.SuspendLayout();
            AutoHDRSettingPnl.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            ExposureI2DPnl.SuspendLayout();
            panel23.SuspendLayout();
            ExposureI3DPnl.SuspendLayout();
            panel19.SuspendLayout();
            panel18.SuspendLayout();
            panel17.SuspendLayout();
            GainPnl.SuspendLayout();
            panel10.SuspendLayout();
            ExposureNumberPnl.SuspendLayout();
            ExposureModePnl.SuspendLayout();
            MultiHeadSettingsBackPnl.SuspendLayout();
            MultiHeadSettingsRightPnl.SuspendLayout();
            MergeParametersPnl.SuspendLayout();
            MergeParameters3Pnl.SuspendLayout();
            MergeParameters2Pnl.SuspendLayout();
            MergeParameters1Pnl.SuspendLayout();
            MergeParameters0Pnl.SuspendLayout();
            AdvancedSettingPnl.SuspendLayout();
            panel57.SuspendLayout();
            panel53.SuspendLayout();
            ProjectionModePnl.SuspendLayout();
            BasicSettingsBackPnl.SuspendLayout();
            BasicSettingsRightPnl.SuspendLayout();
            TriggerSourcePnl.SuspendLayout();
            ROIPnl.SuspendLayout();
            panel61.SuspendLayout();
            panel62.SuspendLayout();
            panel63.SuspendLayout();
            panel64.SuspendLayout();
            PixelBinningPnl.SuspendLayout();
            WorkingModePnl.SuspendLayout();
            ExpertModeEnablePnl.SuspendLayout();
            GeneralWorkingModePnl.SuspendLayout();
            ExpertSettingPnl.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ZRangePnl.SuspendLayout();
            panel76.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPnl
            // 
            MainPnl.AutoScroll = true;
            MainPnl.AutoSize = true;
            MainPnl.BackColor = System.Drawing.Color.White;
            MainPnl.Controls.Add(ExpertPnl);
            MainPnl.Controls.Add(FramePnl);
            MainPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            MainPnl.Location = new System.Drawing.Point(0, 0);
            MainPnl.Name = "MainPnl";
            MainPnl.Size = new System.Drawing.Size(378, 975);
            MainPnl.TabIndex = 1;
            MainPnl.Scroll += new System.Windows.Forms.ScrollEventHandler(MainPnl_Scroll);
            // 
            // ExpertPnl
            // 
            ExpertPnl.AutoSize = true;
            ExpertPnl.Controls.Add(ExpertOtherSettingsPnl);
            ExpertPnl.Controls.Add(ExpertFlipSettingsPnl);
            ExpertPnl.Controls.Add(ExpertExposurePnl);
            ExpertPnl.Controls.Add(ExpertCorrectDistortionPnl);
            ExpertPnl.Dock = System.Windows.Forms.DockStyle.Top;
            ExpertPnl.Enabled = false;
            ExpertPnl.Location = new System.Drawing.Point(0, 5730);
            ExpertPnl.Name = "ExpertPnl";
            ExpertPnl.Size = new System.Drawing.Size(361, 2021);
            ExpertPnl.TabIndex = 0;
            // 
            // ExpertOtherSettingsPnl
            // 
            ExpertOtherSettingsPnl.AutoSize = true;
            ExpertOtherSettingsPnl.Controls.Add(panel81);
            ExpertOtherSettingsPnl.Controls.Add(MonitorPositionSettingsPnl);
            ExpertOtherSettingsPnl.Controls.Add(AntiLampFlickerModePnl);
            ExpertOtherSettingsPnl.Controls.Add(panel88);
            ExpertOtherSettingsPnl.Controls.Add(ExpertOtherBasicSettingsLbl);
            ExpertOtherSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            ExpertOtherSettingsPnl.Location = new System.Drawing.Point(0, 1652);
            ExpertOtherSettingsPnl.Name = "ExpertOtherSettingsPnl";
            ExpertOtherSettingsPnl.Size = new System.Drawing.Size(361, 369);
            ExpertOtherSettingsPnl.TabIndex = 20;
            // 
            // panel81
            // 
            panel81.AutoSize = true;
            panel81.Dock = System.Windows.Forms.DockStyle.Top;
            panel81.ForeColor = System.Drawing.SystemColors.ControlText;
            panel81.Location = new System.Drawing.Point(24, 369);
            panel81.Name = "panel81";
            panel81.Size = new System.Drawing.Size(337, 0);
            panel81.TabIndex = 14;
            // 
            // MonitorPositionSettingsPnl
            // 
            MonitorPositionSettingsPnl.AutoSize = true;
            MonitorPositionSettingsPnl.Controls.Add(panel83);
            MonitorPositionSettingsPnl.Controls.Add(panel84);
            MonitorPositionSettingsPnl.Controls.Add(SetMonitorPostionLbl);
            MonitorPositionSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            MonitorPositionSettingsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            MonitorPositionSettingsPnl.Location = new System.Drawing.Point(24, 147);
            MonitorPositionSettingsPnl.Name = "MonitorPositionSettingsPnl";
            MonitorPositionSettingsPnl.Size = new System.Drawing.Size(337, 222);
            MonitorPositionSettingsPnl.TabIndex = 15;
            // 
            // panel83
            // 
            panel83.AutoSize = true;
            panel83.Dock = System.Windows.Forms.DockStyle.Top;
            panel83.Location = new System.Drawing.Point(0, 222);
            panel83.Name = "panel83";
            panel83.Size = new System.Drawing.Size(337, 0);
            panel83.TabIndex = 50;
            // 
            // panel84
            // 
            panel84.Controls.Add(Pos3YTb);
            panel84.Controls.Add(Pos3XTb);
            panel84.Controls.Add(Pos2YTb);
            panel84.Controls.Add(Pos2XTb);
            panel84.Controls.Add(Pos1YTb);
            panel84.Controls.Add(Pos1XTb);
            panel84.Controls.Add(Pos0YTb);
            panel84.Controls.Add(Pos0XTb);
            panel84.Controls.Add(panel90);
            panel84.Controls.Add(Pos3YLbl);
            panel84.Controls.Add(Pos3XLbl);
            panel84.Controls.Add(Pos2YLbl);
            panel84.Controls.Add(Pos2XLbl);
            panel84.Controls.Add(Pos1YLbl);
            panel84.Controls.Add(Pos1XLbl);
            panel84.Controls.Add(Pos0YLbl);
            panel84.Controls.Add(Pos0XLbl);
            panel84.Dock = System.Windows.Forms.DockStyle.Top;
            panel84.Location = new System.Drawing.Point(0, 25);
            panel84.Name = "panel84";
            panel84.Size = new System.Drawing.Size(337, 197);
            panel84.TabIndex = 49;
            // 
            // panel90
            // 
            panel90.BackColor = System.Drawing.Color.LightGray;
            panel90.Controls.Add(SetMonitorPostionInfoLbl);
            panel90.Dock = System.Windows.Forms.DockStyle.Top;
            panel90.Location = new System.Drawing.Point(0, 0);
            panel90.Name = "panel90";
            panel90.Size = new System.Drawing.Size(337, 44);
            panel90.TabIndex = 52;
            // 
            // SetMonitorPostionInfoLbl
            // 
            SetMonitorPostionInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            SetMonitorPostionInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            SetMonitorPostionInfoLbl.Location = new System.Drawing.Point(0, 0);
            SetMonitorPostionInfoLbl.Name = "SetMonitorPostionInfoLbl";
            SetMonitorPostionInfoLbl.Size = new System.Drawing.Size(337, 44);
            SetMonitorPostionInfoLbl.TabIndex = 0;
            SetMonitorPostionInfoLbl.Text = " * 高度监控参数，用于监控投影仪位置";
            SetMonitorPostionInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Pos3YLbl
            // 
            Pos3YLbl.AutoSize = true;
            Pos3YLbl.Location = new System.Drawing.Point(174, 168);
            Pos3YLbl.Name = "Pos3YLbl";
            Pos3YLbl.Size = new System.Drawing.Size(50, 17);
            Pos3YLbl.TabIndex = 16;
            Pos3YLbl.Text = "Pos3 Y:";
            // 
            // Pos3XLbl
            // 
            Pos3XLbl.AutoSize = true;
            Pos3XLbl.Location = new System.Drawing.Point(6, 168);
            Pos3XLbl.Name = "Pos3XLbl";
            Pos3XLbl.Size = new System.Drawing.Size(51, 17);
            Pos3XLbl.TabIndex = 14;
            Pos3XLbl.Text = "Pos3 X:";
            // 
            // Pos2YLbl
            // 
            Pos2YLbl.AutoSize = true;
            Pos2YLbl.Location = new System.Drawing.Point(174, 131);
            Pos2YLbl.Name = "Pos2YLbl";
            Pos2YLbl.Size = new System.Drawing.Size(50, 17);
            Pos2YLbl.TabIndex = 12;
            Pos2YLbl.Text = "Pos2 Y:";
            // 
            // Pos2XLbl
            // 
            Pos2XLbl.AutoSize = true;
            Pos2XLbl.Location = new System.Drawing.Point(6, 131);
            Pos2XLbl.Name = "Pos2XLbl";
            Pos2XLbl.Size = new System.Drawing.Size(51, 17);
            Pos2XLbl.TabIndex = 10;
            Pos2XLbl.Text = "Pos2 X:";
            // 
            // Pos1YLbl
            // 
            Pos1YLbl.AutoSize = true;
            Pos1YLbl.Location = new System.Drawing.Point(174, 94);
            Pos1YLbl.Name = "Pos1YLbl";
            Pos1YLbl.Size = new System.Drawing.Size(50, 17);
            Pos1YLbl.TabIndex = 8;
            Pos1YLbl.Text = "Pos1 Y:";
            // 
            // Pos1XLbl
            // 
            Pos1XLbl.AutoSize = true;
            Pos1XLbl.Location = new System.Drawing.Point(6, 94);
            Pos1XLbl.Name = "Pos1XLbl";
            Pos1XLbl.Size = new System.Drawing.Size(51, 17);
            Pos1XLbl.TabIndex = 6;
            Pos1XLbl.Text = "Pos1 X:";
            // 
            // Pos0YLbl
            // 
            Pos0YLbl.AutoSize = true;
            Pos0YLbl.Location = new System.Drawing.Point(174, 57);
            Pos0YLbl.Name = "Pos0YLbl";
            Pos0YLbl.Size = new System.Drawing.Size(50, 17);
            Pos0YLbl.TabIndex = 4;
            Pos0YLbl.Text = "Pos0 Y:";
            // 
            // Pos0XLbl
            // 
            Pos0XLbl.AutoSize = true;
            Pos0XLbl.Location = new System.Drawing.Point(6, 57);
            Pos0XLbl.Name = "Pos0XLbl";
            Pos0XLbl.Size = new System.Drawing.Size(51, 17);
            Pos0XLbl.TabIndex = 2;
            Pos0XLbl.Text = "Pos0 X:";
            // 
            // SetMonitorPostionLbl
            // 
            SetMonitorPostionLbl.BackColor = System.Drawing.Color.DarkGray;
            SetMonitorPostionLbl.Dock = System.Windows.Forms.DockStyle.Top;
            SetMonitorPostionLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            SetMonitorPostionLbl.ForeColor = System.Drawing.Color.White;
            SetMonitorPostionLbl.Location = new System.Drawing.Point(0, 0);
            SetMonitorPostionLbl.Name = "SetMonitorPostionLbl";
            SetMonitorPostionLbl.Size = new System.Drawing.Size(337, 25);
            SetMonitorPostionLbl.TabIndex = 2;
            SetMonitorPostionLbl.Text = " ● MonitorPostion Settings";
            SetMonitorPostionLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AntiLampFlickerModePnl
            // 
            AntiLampFlickerModePnl.AutoSize = true;
            AntiLampFlickerModePnl.Controls.Add(panel86);
            AntiLampFlickerModePnl.Controls.Add(panel79);
            AntiLampFlickerModePnl.Controls.Add(AntilampFlickerModeLbl);
            AntiLampFlickerModePnl.Dock = System.Windows.Forms.DockStyle.Top;
            AntiLampFlickerModePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            AntiLampFlickerModePnl.Location = new System.Drawing.Point(24, 30);
            AntiLampFlickerModePnl.Name = "AntiLampFlickerModePnl";
            AntiLampFlickerModePnl.Size = new System.Drawing.Size(337, 117);
            AntiLampFlickerModePnl.TabIndex = 13;
            // 
            // panel86
            // 
            panel86.Controls.Add(AntilampFlickerModeCbx);
            panel86.Controls.Add(AntilampFlickerLbl);
            panel86.Dock = System.Windows.Forms.DockStyle.Top;
            panel86.Location = new System.Drawing.Point(0, 69);
            panel86.Name = "panel86";
            panel86.Size = new System.Drawing.Size(337, 48);
            panel86.TabIndex = 50;
            // 
            // AntilampFlickerModeCbx
            // 
            AntilampFlickerModeCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            AntilampFlickerModeCbx.FormattingEnabled = true;
            AntilampFlickerModeCbx.Location = new System.Drawing.Point(186, 13);
            AntilampFlickerModeCbx.Name = "AntilampFlickerModeCbx";
            AntilampFlickerModeCbx.Size = new System.Drawing.Size(121, 25);
            AntilampFlickerModeCbx.TabIndex = 16;
            AntilampFlickerModeCbx.SelectedIndexChanged += new System.EventHandler(AntilampFlickerModeCbx_SelectedIndexChanged);
            // 
            // AntilampFlickerLbl
            // 
            AntilampFlickerLbl.AutoSize = true;
            AntilampFlickerLbl.Location = new System.Drawing.Point(30, 16);
            AntilampFlickerLbl.Name = "AntilampFlickerLbl";
            AntilampFlickerLbl.Size = new System.Drawing.Size(147, 17);
            AntilampFlickerLbl.TabIndex = 15;
            AntilampFlickerLbl.Text = "Anti-lamp Flicker Mode:";
            // 
            // panel79
            // 
            panel79.BackColor = System.Drawing.Color.LightGray;
            panel79.Controls.Add(AntiLampFlickerInfoLbl);
            panel79.Dock = System.Windows.Forms.DockStyle.Top;
            panel79.Location = new System.Drawing.Point(0, 25);
            panel79.Name = "panel79";
            panel79.Size = new System.Drawing.Size(337, 44);
            panel79.TabIndex = 51;
            // 
            // AntiLampFlickerInfoLbl
            // 
            AntiLampFlickerInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            AntiLampFlickerInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            AntiLampFlickerInfoLbl.Location = new System.Drawing.Point(0, 0);
            AntiLampFlickerInfoLbl.Name = "AntiLampFlickerInfoLbl";
            AntiLampFlickerInfoLbl.Size = new System.Drawing.Size(337, 44);
            AntiLampFlickerInfoLbl.TabIndex = 0;
            AntiLampFlickerInfoLbl.Text = " * 抗频闪模式，开启后能减小环境光对拍摄造成的干扰";
            AntiLampFlickerInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AntilampFlickerModeLbl
            // 
            AntilampFlickerModeLbl.BackColor = System.Drawing.Color.DarkGray;
            AntilampFlickerModeLbl.Dock = System.Windows.Forms.DockStyle.Top;
            AntilampFlickerModeLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            AntilampFlickerModeLbl.ForeColor = System.Drawing.Color.White;
            AntilampFlickerModeLbl.Location = new System.Drawing.Point(0, 0);
            AntilampFlickerModeLbl.Name = "AntilampFlickerModeLbl";
            AntilampFlickerModeLbl.Size = new System.Drawing.Size(337, 25);
            AntilampFlickerModeLbl.TabIndex = 2;
            AntilampFlickerModeLbl.Text = " ● Anti-lamp Flicker Mode";
            AntilampFlickerModeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel88
            // 
            panel88.BackColor = System.Drawing.SystemColors.Control;
            panel88.Dock = System.Windows.Forms.DockStyle.Left;
            panel88.Location = new System.Drawing.Point(0, 30);
            panel88.Name = "panel88";
            panel88.Size = new System.Drawing.Size(24, 339);
            panel88.TabIndex = 6;
            // 
            // ExpertOtherBasicSettingsLbl
            // 
            ExpertOtherBasicSettingsLbl.BackColor = System.Drawing.Color.FromArgb(194, 153, 108);
            ExpertOtherBasicSettingsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            ExpertOtherBasicSettingsLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            ExpertOtherBasicSettingsLbl.ForeColor = System.Drawing.Color.White;
            ExpertOtherBasicSettingsLbl.Location = new System.Drawing.Point(0, 0);
            ExpertOtherBasicSettingsLbl.Name = "ExpertOtherBasicSettingsLbl";
            ExpertOtherBasicSettingsLbl.Size = new System.Drawing.Size(361, 30);
            ExpertOtherBasicSettingsLbl.TabIndex = 1;
            ExpertOtherBasicSettingsLbl.Text = " ▼ Other Settings";
            ExpertOtherBasicSettingsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ExpertOtherBasicSettingsLbl.Click += new System.EventHandler(ExpertOtherBasicSettingsLbl_Click);
            // 
            // ExpertFlipSettingsPnl
            // 
            ExpertFlipSettingsPnl.AutoSize = true;
            ExpertFlipSettingsPnl.Controls.Add(panel68);
            ExpertFlipSettingsPnl.Controls.Add(panel69);
            ExpertFlipSettingsPnl.Controls.Add(FlipSettingsPnl);
            ExpertFlipSettingsPnl.Controls.Add(panel75);
            ExpertFlipSettingsPnl.Controls.Add(ExpertFlipSettingsLbl);
            ExpertFlipSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            ExpertFlipSettingsPnl.Location = new System.Drawing.Point(0, 1508);
            ExpertFlipSettingsPnl.Name = "ExpertFlipSettingsPnl";
            ExpertFlipSettingsPnl.Size = new System.Drawing.Size(361, 144);
            ExpertFlipSettingsPnl.TabIndex = 18;
            // 
            // panel68
            // 
            panel68.AutoSize = true;
            panel68.Dock = System.Windows.Forms.DockStyle.Top;
            panel68.ForeColor = System.Drawing.SystemColors.ControlText;
            panel68.Location = new System.Drawing.Point(24, 144);
            panel68.Name = "panel68";
            panel68.Size = new System.Drawing.Size(337, 0);
            panel68.TabIndex = 14;
            // 
            // panel69
            // 
            panel69.AutoSize = true;
            panel69.Controls.Add(panel70);
            panel69.Dock = System.Windows.Forms.DockStyle.Top;
            panel69.ForeColor = System.Drawing.SystemColors.ControlText;
            panel69.Location = new System.Drawing.Point(24, 144);
            panel69.Name = "panel69";
            panel69.Size = new System.Drawing.Size(337, 0);
            panel69.TabIndex = 15;
            // 
            // panel70
            // 
            panel70.AutoSize = true;
            panel70.Dock = System.Windows.Forms.DockStyle.Top;
            panel70.Location = new System.Drawing.Point(0, 0);
            panel70.Name = "panel70";
            panel70.Size = new System.Drawing.Size(337, 0);
            panel70.TabIndex = 50;
            // 
            // FlipSettingsPnl
            // 
            FlipSettingsPnl.AutoSize = true;
            FlipSettingsPnl.Controls.Add(tableLayoutPanel5);
            FlipSettingsPnl.Controls.Add(panel87);
            FlipSettingsPnl.Controls.Add(FlipSettingsLbl);
            FlipSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            FlipSettingsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            FlipSettingsPnl.Location = new System.Drawing.Point(24, 30);
            FlipSettingsPnl.Name = "FlipSettingsPnl";
            FlipSettingsPnl.Size = new System.Drawing.Size(337, 114);
            FlipSettingsPnl.TabIndex = 13;
            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.ColumnCount = 2;
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel5.Controls.Add(SetYFlipCb, 0, 0);
            tableLayoutPanel5.Controls.Add(SetXFlipCb, 0, 0);
            tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel5.Location = new System.Drawing.Point(0, 69);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 1;
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            tableLayoutPanel5.Size = new System.Drawing.Size(337, 45);
            tableLayoutPanel5.TabIndex = 8;
            // 
            // SetYFlipCb
            // 
            SetYFlipCb.AutoSize = true;
            SetYFlipCb.Dock = System.Windows.Forms.DockStyle.Fill;
            SetYFlipCb.Location = new System.Drawing.Point(203, 3);
            SetYFlipCb.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
            SetYFlipCb.Name = "SetYFlipCb";
            SetYFlipCb.Size = new System.Drawing.Size(131, 39);
            SetYFlipCb.TabIndex = 2;
            SetYFlipCb.Text = "Enable Y Flip";
            SetYFlipCb.UseVisualStyleBackColor = true;
            SetYFlipCb.CheckedChanged += new System.EventHandler(Filp_ValueChanged);
            // 
            // SetXFlipCb
            // 
            SetXFlipCb.AutoSize = true;
            SetXFlipCb.Dock = System.Windows.Forms.DockStyle.Fill;
            SetXFlipCb.Location = new System.Drawing.Point(35, 3);
            SetXFlipCb.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
            SetXFlipCb.Name = "SetXFlipCb";
            SetXFlipCb.Size = new System.Drawing.Size(130, 39);
            SetXFlipCb.TabIndex = 1;
            SetXFlipCb.Text = "Enable X Flip";
            SetXFlipCb.UseVisualStyleBackColor = true;
            SetXFlipCb.CheckedChanged += new System.EventHandler(Filp_ValueChanged);
            // 
            // panel87
            // 
            panel87.BackColor = System.Drawing.Color.LightGray;
            panel87.Controls.Add(FlipSettingsInfoLbl);
            panel87.Dock = System.Windows.Forms.DockStyle.Top;
            panel87.Location = new System.Drawing.Point(0, 25);
            panel87.Name = "panel87";
            panel87.Size = new System.Drawing.Size(337, 44);
            panel87.TabIndex = 52;
            // 
            // FlipSettingsInfoLbl
            // 
            FlipSettingsInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            FlipSettingsInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            FlipSettingsInfoLbl.Location = new System.Drawing.Point(0, 0);
            FlipSettingsInfoLbl.Name = "FlipSettingsInfoLbl";
            FlipSettingsInfoLbl.Size = new System.Drawing.Size(337, 44);
            FlipSettingsInfoLbl.TabIndex = 0;
            FlipSettingsInfoLbl.Text = " * 翻转X或Y的方向";
            FlipSettingsInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FlipSettingsLbl
            // 
            FlipSettingsLbl.BackColor = System.Drawing.Color.DarkGray;
            FlipSettingsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            FlipSettingsLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            FlipSettingsLbl.ForeColor = System.Drawing.Color.White;
            FlipSettingsLbl.Location = new System.Drawing.Point(0, 0);
            FlipSettingsLbl.Name = "FlipSettingsLbl";
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
            InitializeComponentPart7();
        }
    }
}
