/*
 * Copies a device settings snapshot into the controls of the settings panel and adapts panel
 * layout and visibility to the connected device's firmware version. UpdateUIAccordingtoSettings
 * first shows or hides whole panels depending on the firmware version of Device. It then fills the
 * basic, exposure, reconstruction, post-processing, IO, general, expert and auto-HDR controls, in
 * that order, almost entirely from m_MirroredSettings. The Settings argument is read only for the
 * projection count and the multi-head exposure variation mode. UpdateExpROIPosSizeSettingsUI
 * separately reads the geometry of the expert ROI at m_CurIndex straight from the device and
 * clamps it into its spinners. Both methods raise a flag field while they write controls and clear
 * it when they finish.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using BraveTro;

namespace EvveLin
{
    public partial class MPSettingModule : UserControl
    {
        /// <summary>
        /// Sets every control from the mirrored settings and adapts layout to firmware. While it
        /// runs, InUpdateUI stays true from the first line to the last. IsLoadingFormDevice is true
        /// only for the span from the basic group through the general group.
        /// </summary>
        private void UpdateUIAccordingtoSettings(SettingsStructType Settings)
        {
            // Raised before any control is touched, so every assignment below, including those
            // made by the four helper calls, happens with the flag set.
            InUpdateUI = true;
            UpdateMultiHeadAdvancedSettingVisible();
            UpdateExpertSettingsUI();
            SetExpROISettingUI();
            UpdateExpertSettingsVisible();

            // Without a device, the whole visibility and layout block is skipped, and panels keep
            // whatever state an earlier pass gave them.
            if (Device != null)
            {

                DeviceInfoStructType DeviceInfo = Device.CurrentDeviceInfo;

                // Firmware from 200 up to but not including 300 gets a reduced layout. Hidden
                // items are removed and their panels shrunk to fixed heights. For example, version
                // 250.0 takes this branch, while 199.9 and 300.0 take the else branch.
                if (DeviceInfo.FWVersion >= 200f && DeviceInfo.FWVersion < 300f)
                {
                    WorkingModeExposurePredictionRbt.Visible = false;
                    WorkingModePnl.Height = 115;
                    TriggerSourceI0Rbt.Visible = false;
                    TriggerSourceI1Rbt.Visible = false;
                    TriggerSourcePnl.Height = 81;
                    MultiHeadSettingsBackPnl.Visible = false;
                    // Each m_…Visible field is written together with its panel, so the field and
                    // the panel's Visible property stay the same.
                    m_ExposureModePnlVisible = false;
                    ExposureModePnl.Visible = m_ExposureModePnlVisible;
                    TripleExposureRbt.Visible = false;
                    ExposureNumberPnl.Height = 87;
                    ExposureI3D3rdMPFloat.Visible = false;
                    ExposureI3DPnl.Height = 115;
                    m_AutoHDRSettingPnlVisible = false;
                    AutoHDRSettingPnl.Visible = m_AutoHDRSettingPnlVisible;
                    m_AutoHDRResultPnlVisible = false;
                    AutoHDRResultPnl.Visible = m_AutoHDRResultPnlVisible;
                    m_MultiHeadExpoVarVisible = false;
                    // Within the 2xx range, versions below 200.8, for example 200.5, also hide the
                    // RT matrix and data range panels. 200.8 itself keeps them as they were.
                    if (DeviceInfo.FWVersion < 200.8)
                    {
                        m_RTMatrixPnlVisible = false;
                        RTMatrixPnl.Visible = m_RTMatrixPnlVisible;
                        m_DataRangePnlVisible = false;
                        DataRangePnl.Visible = m_DataRangePnlVisible;
                    }

                    IOSettingPnl.Visible = false;
                }
                else
                {
                    // Restores the items hidden by the 2xx branch and resets the three panels to
                    // fixed sizes, with width 337 and the heights used here. RTMatrixPnl and
                    // DataRangePnl are not touched in this branch.
                    WorkingModeExposurePredictionRbt.Visible = true;
                    TriggerSourceI0Rbt.Visible = true;
                    TriggerSourceI1Rbt.Visible = true;
                    TriggerSourcePnl.Size = new Size(337, 141);
                    ExposureModePnl.Visible = true;
                    TripleExposureRbt.Visible = true;
                    ExposureNumberPnl.Size = new Size(337, 117);
                    ExposureI3D3rdMPFloat.Visible = true;
                    ExposureI3DPnl.Size = new Size(337, 160);
                    IOSettingPnl.Visible = true;
                    m_AutoHDRSettingPnlVisible = true;
                    AutoHDRSettingPnl.Visible = m_AutoHDRSettingPnlVisible;
                    m_AutoHDRResultPnlVisible = true;
                    AutoHDRResultPnl.Visible = m_AutoHDRResultPnlVisible;
                    // The multi-head back panel shows when the device is not single-head or the
                    // passed settings request more than one projection. For example, a single-head
                    // device with ProjectionNumber 2 still shows it.
                    MultiHeadSettingsBackPnl.Visible = DeviceInfo.MultiHeadConfig != MultiHeadConfigType.SingleHead || Settings.MultiHeadSettings.ProjectionNumber > 1;
                    // Projections 2 and 3 become editable on a four-head device, or when more than
                    // two projections are requested.
                    Proj2EnableCbx.Enabled = DeviceInfo.MultiHeadConfig == MultiHeadConfigType.FourHead || Settings.MultiHeadSettings.ProjectionNumber > 2;
                    Proj3EnableCbx.Enabled = DeviceInfo.MultiHeadConfig == MultiHeadConfigType.FourHead || Settings.MultiHeadSettings.ProjectionNumber > 2;

                    // These four options need firmware 14 or newer. For example, 13.9 disables
                    // them and 14.0 enables them.
                    DataOutModeZMapRbt.Enabled = DeviceInfo.FWVersion >= 14f;
                    DataOutModeZMapSimpleRbt.Enabled = DeviceInfo.FWVersion >= 14f;
                    O0TriggerWRGBRbt.Enabled = DeviceInfo.FWVersion >= 14f;
                    O1TriggerWRGBRbt.Enabled = DeviceInfo.FWVersion >= 14f;

                    // Visible on multi-head devices with firmware above 15.31 and below 100, or at
                    // 100.9 and above. The second operand also makes it visible on any device
                    // whenever the passed mode is 3 or less. For example, single-head with mode 2
                    // gives true, and single-head with mode 5 gives false.
                    m_MultiHeadExpoVarVisible = (DeviceInfo.MultiHeadConfig != MultiHeadConfigType.SingleHead && ((DeviceInfo.FWVersion > 15.31f && DeviceInfo.FWVersion < 100f) || DeviceInfo.FWVersion >= 100.9)) || (Settings.ExposureSettings.MultiHeadExpoVarMode <= 3);

                }


                // ROI shows for firmware strictly between 15 and 100, or above 100.7. This also
                // applies in the 2xx branch. For example, 15.0 hides it, 15.1 shows it, 100.7
                // hides it and 250 shows it.
                m_ROIVisible = ((DeviceInfo.FWVersion > 15f && DeviceInfo.FWVersion < 100f) || DeviceInfo.FWVersion > 100.7);
                ROIPnl.Visible = m_ROIVisible;

                // Checked only when firmware is 14 or newer and the device's CorrectionMode equals
                // 0xAA. Any other combination unchecks it.
                CorrectDistortionEnableCb.Checked = DeviceInfo.FWVersion >= 14f && Device.CorrectionMode == 0xAA;

                // In the 2xx branch this is always false. Otherwise it is the value computed
                // above.
                MultiHeadExpoVarPnl.Visible = m_MultiHeadExpoVarVisible;
            }

            IsLoadingFormDevice = true;

            //Basic
            switch (m_MirroredSettings.BasicSetings.WorkingMode)
            {
                // The switch has no default case. A mode not listed leaves the radio buttons as
                // they were.
                case WorkingModeType.Fast3D: WorkingModeFastRbt.Checked = true; break;
                case WorkingModeType.Standard3D: WorkingModeStandardRbt.Checked = true; break;
                case WorkingModeType.Precise3D: WorkingModePreciseRbt.Checked = true; break;
                case WorkingModeType.SuperPrecise3D: WorkingModeSuperPreciseRbt.Checked = true; break;
                case WorkingModeType.White2D: WorkingModeWhiteRbt.Checked = true; break;
                case WorkingModeType.Black2D: WorkingModeBlackRbt.Checked = true; break;
                case WorkingModeType.Grid2D: WorkingModeGridRbt.Checked = true; break;
                case WorkingModeType.ExposurePrediction2D: WorkingModeExposurePredictionRbt.Checked = true; break;
                // SuperFast3D and SuperDynamic3D also tick the expert checkbox, because these
                // modes are chosen among the expert settings.
                case WorkingModeType.SuperFast3D: WorkingModeSuperFastRbt.Checked = true; ExpertSettingCkb.Checked = true; break;
                case WorkingModeType.SuperDynamic3D: WorkingModeSuperDynamicRbt.Checked = true; ExpertSettingCkb.Checked = true; break;
            }
            // Any nonzero binning state counts as on.
            BinningStateCkb.Checked = m_MirroredSettings.BasicSetings.BinningState == 0 ? false : true;

            // The ROI ratios are written without the clamping used for the merge values below, so
            // they must already fit each spinner's range.
            ROIX0MPInt.Value = m_MirroredSettings.BasicSetings.ROIX0Ratio;
            ROIY0MPInt.Value = m_MirroredSettings.BasicSetings.ROIY0Ratio;
            ROIWidthMPInt.Value = m_MirroredSettings.BasicSetings.ROIWidthRatio;
            ROIHeightMPInt.Value = m_MirroredSettings.BasicSetings.ROIHeightRatio;

            switch (m_MirroredSettings.BasicSetings.TriggerSource)
            {
                case TriggerSourceType.SoftTriggerOnly: TriggerSourceSWRbt.Checked = true; break;
                case TriggerSourceType.KeepRunning: TriggerSourceATRbt.Checked = true; break;
                case TriggerSourceType.HardTriggerI0: TriggerSourceI0Rbt.Checked = true; break;
                case TriggerSourceType.HardTriggerI1: TriggerSourceI1Rbt.Checked = true; break;
            }

            // Each of the low four bits of ProjectionMode enables one projection. For example, 0x5
            // (binary 0101) checks projections 0 and 2 and unchecks 1 and 3.
            Proj0EnableCbx.Checked = (m_MirroredSettings.MultiHeadSettings.ProjectionMode & 0x1) != 0 ? true : false;
            Proj1EnableCbx.Checked = (m_MirroredSettings.MultiHeadSettings.ProjectionMode & 0x2) != 0 ? true : false;
            Proj2EnableCbx.Checked = (m_MirroredSettings.MultiHeadSettings.ProjectionMode & 0x4) != 0 ? true : false;
            Proj3EnableCbx.Checked = (m_MirroredSettings.MultiHeadSettings.ProjectionMode & 0x8) != 0 ? true : false;

            // MergeParam0 and MergeParam1 each pack two 3-bit values, one in bits 0–2 and one in
            // bits 4–6. For example, 0x35 gives 5 for the low value and (0x35 >> 4) & 7 = 3 for
            // the high one. The mask already limits each to 0..7.
            MergeParameters0MPInt.Value = Math.Max(Math.Min(m_MirroredSettings.MultiHeadSettings.MergeParam0 & 0x07, 7), 0);
            MergeParameters1MPInt.Value = Math.Max(Math.Min((m_MirroredSettings.MultiHeadSettings.MergeParam0 >> 4) & 0x07, 7), 0);
            MergeParameters2MPInt.Value = Math.Max(Math.Min(m_MirroredSettings.MultiHeadSettings.MergeParam1 & 0x07, 7), 0);
            MergeParameters3MPInt.Value = Math.Max(Math.Min((m_MirroredSettings.MultiHeadSettings.MergeParam1 >> 4) & 0x07, 7), 0);
            // The threshold is limited to 0..7, so 9 is shown as 7.
            MergeThresholdMPInt.Value = Math.Max(Math.Min((int)m_MirroredSettings.MultiHeadSettings.MergeThreshold, 7), 0);
            // The merge count is limited to 1..4. For example, 0 shows as 1 and 6 shows as 4.
            MergeNumberMPInt.Value = Math.Max(Math.Min((int)m_MirroredSettings.MultiHeadSettings.MergeParam2, 4), 1);

            //Exposure
            switch (m_MirroredSettings.ExposureSettings.ExposureBasicSetting.ExposureMode)
            {
                case ExposureModeType.Manual: ExposureModeManualRbt.Checked = true; break;
                case ExposureModeType.ManualRepeat: ExposureModeManualRepeatRbt.Checked = true; break;
                case ExposureModeType.AutoNHDR: ExposureModeAutoNHDRRbt.Checked = true; break;
                case ExposureModeType.AutoPHDR: ExposureModeAutoPHDRRbt.Checked = true; break;
                // Unknown exposure modes fall back to Manual, so one radio button is always
                // selected.
                default: ExposureModeManualRbt.Checked = true; break;
            }
            byte exposureNumber = m_MirroredSettings.ExposureSettings.ExposureBasicSetting.ExposureNumber;
            switch (exposureNumber)
            {
                case 1:
                    SingleExposureRbt.Checked = true; break;
                case 2:
                    DoubleExposureRbt.Checked = true; break;
                case 3:
                    TripleExposureRbt.Checked = true; break;
                // Counts other than 1 to 3, for example 0 or 4, show as single exposure.
                default:
                    SingleExposureRbt.Checked = true; break;
            }
            AutoHDRPriorityMPInt.Value = m_MirroredSettings.ExposureSettings.ExposureBasicSetting.AutoHDRPriority;
            AutoPHDRQualityMPInt.Value = m_MirroredSettings.ExposureSettings.ExposureBasicSetting.AutoPHDRQuality;
            GainMPInt.Value = m_MirroredSettings.ExposureSettings.UserGain;

            // Intensities above 100 are shown as 100, so 120 becomes 100. There is no lower bound,
            // so smaller values pass through unchanged.
            ExposureI3D1stMPFloat.Value = m_MirroredSettings.ExposureSettings.ExposureIntensity3D_1st <= 100 ? m_MirroredSettings.ExposureSettings.ExposureIntensity3D_1st : 100;
            ExposureI3D2ndMPFloat.Value = m_MirroredSettings.ExposureSettings.ExposureIntensity3D_2nd <= 100 ? m_MirroredSettings.ExposureSettings.ExposureIntensity3D_2nd : 100;
            ExposureI3D3rdMPFloat.Value = m_MirroredSettings.ExposureSettings.ExposureIntensity3D_3rd <= 100 ? m_MirroredSettings.ExposureSettings.ExposureIntensity3D_3rd : 100;

            ExposureI2DMPFloat.Value = m_MirroredSettings.ExposureSettings.ExposureIntensity2D <= 100 ? m_MirroredSettings.ExposureSettings.ExposureIntensity2D : 100;

            AuxWhiteEnableCkb.Checked = m_MirroredSettings.HasAuxiliaryWhiteImage;
            AuxRGBEnableCkb.Checked = m_MirroredSettings.HasAuxiliaryRGBImage;
            // ExternalExposureGain packs four 4-bit gains, one per nibble, in the order white,
            // red, green, blue from the lowest bits. For example, 0x4321 gives white 1, red 2,
            // green 3 and blue 4.
            ExtExpWhiteGainMPInt.Value = m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xF;
            ExtExpRedGainMPInt.Value = (m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xF0) >> 4;
            ExtExpGreenGainMPInt.Value = (m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xF00) >> 8;
            ExtExpBlueGainMPInt.Value = (m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xF000) >> 12;
            ExtExpTimeWhiteMPInt.Value = m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeWhite_us;
            ExtExpTimeRedMPInt.Value = m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeRed_us;
            ExtExpTimeGreenMPInt.Value = m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeGreen_us;
            ExtExpTimeBlueMPInt.Value = m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeBlue_us;

            //Reconstruction
            if (m_MirroredSettings.ReconstructionSettings.OverExposureFilterThreshold > 16)
            {
                // A threshold above 16 selects automatic filtering and leaves the manual spinner's
                // value unchanged. A value of 16 or less selects manual mode and loads that value.
                // For example, 17 gives auto and 16 gives manual 16.
                OverExposureFilterAutoRbt.Checked = true;
            }
            else
            {
                OverExposureFilterManualRbt.Checked = true;
                OverExposureFilterManualMPint.Value = m_MirroredSettings.ReconstructionSettings.OverExposureFilterThreshold;
            }
            // Each reconstruction spinner first widens its MinValue or MaxValue so that the stored
            // value fits, and only then sets Value. For example, a stored 500 with MaxValue 255
            // raises MaxValue to 500 before the assignment, so the device value is shown unaltered
            // rather than clipped. The same pattern repeats for the hardware trigger delay and the
            // auto-sleep delay.
            if (m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0 > ValidPointTh0MPInt.MaxValue)
            {
                ValidPointTh0MPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0;
            }
            if (m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0 < ValidPointTh0MPInt.MinValue)
            {
                ValidPointTh0MPInt.MinValue = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0;
            }
            ValidPointTh0MPInt.Value = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0;
            if (m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1 > ValidPointTh1MPInt.MaxValue)
            {
                ValidPointTh1MPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1;
            }
            if (m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1 < ValidPointTh1MPInt.MinValue)
            {
                ValidPointTh1MPInt.MinValue = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1;
            }
            ValidPointTh1MPInt.Value = m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1;
            if (m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0 > BurrRemovalTh0MPInt.MaxValue)
            {
                BurrRemovalTh0MPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0;
            }
            if (m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0 < BurrRemovalTh0MPInt.MinValue)
            {
                BurrRemovalTh0MPInt.MinValue = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0;
            }
            BurrRemovalTh0MPInt.Value = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0;
            if (m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1 > BurrRemovalTh1MPInt.MaxValue)
            {
                BurrRemovalTh1MPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1;
            }
            if (m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1 < BurrRemovalTh1MPInt.MinValue)
            {
                BurrRemovalTh1MPInt.MinValue = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1;
            }
            BurrRemovalTh1MPInt.Value = m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1;
            if (m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum > PreProcessLoopNumMPInt.MaxValue)
            {
                PreProcessLoopNumMPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum;
            }
            if (m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum < PreProcessLoopNumMPInt.MinValue)
            {
                PreProcessLoopNumMPInt.MinValue = m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum;
            }
            PreProcessLoopNumMPInt.Value = m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum;
            if (m_MirroredSettings.ReconstructionSettings.PreProcessThreshold > PreProcessThMPInt.MaxValue)
            {
                PreProcessThMPInt.MaxValue = m_MirroredSettings.ReconstructionSettings.PreProcessThreshold;
            }
            if (m_MirroredSettings.ReconstructionSettings.PreProcessThreshold < PreProcessThMPInt.MinValue)
            {
                PreProcessThMPInt.MinValue = m_MirroredSettings.ReconstructionSettings.PreProcessThreshold;
            }
            PreProcessThMPInt.Value = m_MirroredSettings.ReconstructionSettings.PreProcessThreshold;

            //Post-Processing
            switch (m_MirroredSettings.PostProcessSettings.DataOutMode)
            {
                // Any other output mode shows as the floating-point choice.
                case DataOutModeType.FixPointCloud: DataOutModeFixRbt.Checked = true; break;
                case DataOutModeType.FixZMap: DataOutModeZMapRbt.Checked = true; break;
                case DataOutModeType.FixZMapSimple: DataOutModeZMapSimpleRbt.Checked = true; break;
                default: DataOutModeFloatRbt.Checked = true; break;
            }
            // Any nonzero enable state counts as on, as for range checking below.
            RTMatrixEnableCkb.Checked = m_MirroredSettings.PostProcessSettings.UserRTMatrixEnableState == 0 ? false : true;
            UR00FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R00;
            UR01FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R01;
            UR02FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R02;
            UR10FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R10;
            UR11FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R11;
            UR12FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R12;
            UR20FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R20;
            UR21FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R21;
            UR22FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.R22;
            UT0FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.T0;
            UT1FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.T1;
            UT2FVTbx.Value = m_MirroredSettings.PostProcessSettings.UserRTMatrix.T2;
            // Runs after all twelve rotation and translation boxes hold the mirrored values, so it
            // works from the complete matrix.
            UpdateRTUIAccordingtoTbxValue();

            DataScaleX0FVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.X0Pos;
            DataScaleXIncFVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.XIncrement;
            DataScaleY0FVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.Y0Pos;
            DataScaleYIncFVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.YIncrement;
            DataScaleZ0FVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.Z0Pos;
            DataScaleZIncFVTbx.Value = m_MirroredSettings.PostProcessSettings.PointScaleSetting.ZIncrement;
            // The range limits are loaded even when range checking is off, so they are already
            // filled in once it is switched on.
            RangeCheckEnableCkb.Checked = m_MirroredSettings.PostProcessSettings.RangeCheckEnableState == 0 ? false : true;
            RangeCheckXMinFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UXmin;
            RangeCheckXMaxFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UXmax;
            RangeCheckYMinFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UYmin;
            RangeCheckYMaxFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UYmax;
            RangeCheckZMinFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UZmin;
            RangeCheckZMaxFVTbx.Value = m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UZmax;

            //IO Settings
            if ((m_MirroredSettings.IOSettings.EXTIOOutput & 0x01) == 0x01)
            {
                // Bit 0 of EXTIOOutput colours the O0 label green when set and red when clear. Bit
                // 1 does the same for O1. For example, 0x2 shows O0 red and O1 green.
                O0Lbl.BackColor = UIUtils.ColorMediumGreen;
            }
            else
            {
                O0Lbl.BackColor = UIUtils.ColorMediumRed;
            }
            if ((m_MirroredSettings.IOSettings.EXTIOOutput & 0x02) == 0x02)
            {
                O1Lbl.BackColor = UIUtils.ColorMediumGreen;
            }
            else
            {
                O1Lbl.BackColor = UIUtils.ColorMediumRed;
            }


            // Pin modes not listed here, for the O0 output and likewise for O1 below, show as
            // user-controlled.
            switch (m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode)
            {
                case OutputPinModeType.InitDone: O0InitDoneRbt.Checked = true; break;
                case OutputPinModeType.UnderExposure: O0UnderExposureRbt.Checked = true; break;
                case OutputPinModeType.Busy: O0BusyRbt.Checked = true; break;
                case OutputPinModeType.TriggerExternalExposure: O0TriggerWRGBRbt.Checked = true; break;
                default: O0UserControlledRbt.Checked = true; break;
            }
            // Any nonzero value counts as reversed.
            O0PolarityReversedCkb.Checked = m_MirroredSettings.IOSettings.EXTIOO0Setting.IsReversedForSpecialFunction == 0 ? false : true;

            switch (m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode)
            {
                case OutputPinModeType.InitDone: O1InitDoneRbt.Checked = true; break;
                case OutputPinModeType.UnderExposure: O1UnderExposureRbt.Checked = true; break;
                case OutputPinModeType.Busy: O1BusyRbt.Checked = true; break;
                case OutputPinModeType.TriggerExternalExposure: O1TriggerWRGBRbt.Checked = true; break;
                default: O1UserControlledRbt.Checked = true; break;
            }
            O1PolarityReversedCkb.Checked = m_MirroredSettings.IOSettings.EXTIOO1Setting.IsReversedForSpecialFunction == 0 ? false : true;

            // Same widening as the reconstruction spinners, so an out-of-range delay stretches the
            // spinner's limits instead of being clipped.
            if (m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us > HWTriggerDelayMPInt.MaxValue)
            {
                HWTriggerDelayMPInt.MaxValue = m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us;
            }
            if (m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us < HWTriggerDelayMPInt.MinValue)
            {
                HWTriggerDelayMPInt.MinValue = m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us;
            }
            HWTriggerDelayMPInt.Value = m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us;
            HWTriggerPolarityReversedCkb.Checked = m_MirroredSettings.IOSettings.HWTriggerSeting.IsReversed == 0 ? false : true;


            // Any nonzero state means auto-sleep is on. Its delay is then loaded with the same
            // range-widening steps.
            AutoSleepEnableCkb.Checked = m_MirroredSettings.GeneralSettings.AutoSleepEnableState != 0;
            if (m_MirroredSettings.GeneralSettings.AutoSleepDelayMS > AutoSleepDelayMPInt.MaxValue)
            {
                AutoSleepDelayMPInt.MaxValue = m_MirroredSettings.GeneralSettings.AutoSleepDelayMS;
            }
            if (m_MirroredSettings.GeneralSettings.AutoSleepDelayMS < AutoSleepDelayMPInt.MinValue)
            {
                AutoSleepDelayMPInt.MinValue = m_MirroredSettings.GeneralSettings.AutoSleepDelayMS;
            }
            AutoSleepDelayMPInt.Value = m_MirroredSettings.GeneralSettings.AutoSleepDelayMS;

            // Cleared here, so the multi-head, expert-ROI, expert and auto-HDR assignments below
            // run with only InUpdateUI still set.
            IsLoadingFormDevice = false;

            // Modes 0 to 3 each select their own radio button. Any other value checks
            // MultiHeadExpoVarEnable instead. The same split at 3 drives the panel visibility
            // computed earlier.
            switch (m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode)
            {
                case 0: MultiHeadExpoVarMode0.Checked = true; break;
                case 1: MultiHeadExpoVarMode1.Checked = true; break;
                case 2: MultiHeadExpoVarMode2.Checked = true; break;
                case 3: MultiHeadExpoVarMode3.Checked = true; break;
                default: MultiHeadExpoVarEnable.Checked = true; break;
            }
            MultiHeadExpoVarRatioMPInt.Value = m_MirroredSettings.ExposureSettings.MultiHeadExpoVarRatio;

            // The ROI count is set on its spinner first and then passed to the two ROI helpers, in
            // that order.
            byte expROINum = m_MirroredSettings.ExpertSettings.ExpROINum;
            ExpROINumMPInt.Value = expROINum;
            UpdateExpROIIndexMaxNum(expROINum);
            UpdateExpertExpROISettingsUIAccordingtoIndexChange();


            //expert settings
            SuppressExpo1EnableCkb.Checked = m_MirroredSettings.ExpertSettings.SuppressExpParamsEnable.SuppressExpParam1Enable == 1;
            // Each suppress flag is on only when it equals exactly 1, so 2 counts as off.
            SuppressExpo2EnableCkb.Checked = m_MirroredSettings.ExpertSettings.SuppressExpParamsEnable.SuppressExpParam2Enable == 1;
            SuppressExpo3EnableCkb.Checked = m_MirroredSettings.ExpertSettings.SuppressExpParamsEnable.SuppressExpParam3Enable == 1;
            // On firmware below 15.39, or strictly between 100 and 102.24, the third suppress
            // option is forced off whatever the stored flag says. For example, 101.0 and 15.3 both
            // clear it, while 102.24 keeps it. Without a device the stored flag stands.
            if(Device != null && (Device.CurrentDeviceInfo.FWVersion < 15.39f || (Device.CurrentDeviceInfo.FWVersion>100f && Device.CurrentDeviceInfo.FWVersion < 102.24f)))
            {
                SuppressExpo3EnableCkb.Checked = false;
            }

            AutoHDRAdvanceSettingsEnableCkb.Checked = m_MirroredSettings.AutoHDRAdvanceSettings.AutoHDRAdvanceSettingsEnable == 1;
            DiffPrejudgePatternEnableCkb.Checked = m_MirroredSettings.AutoHDRAdvanceSettings.DiffPrejudgePatternEnable == 1;
            // The gain spinner is loaded before the branch below, so it shows the stored value
            // even when the branch disables it.
            PrejudgePatternGainMpIntSettingItem.Value = m_MirroredSettings.AutoHDRAdvanceSettings.PrejudgePatternGain;

            // A gain of 5 or less means manual gain, and the spinner stays editable. A larger
            // value means the same gain as 3D, and the spinner is disabled. For example, 3 selects
            // manual and 8 selects same-as-3D.
            if( m_MirroredSettings.AutoHDRAdvanceSettings.PrejudgePatternGain <= 5)
            {
                ManualSetGainRatio.Checked = true;
                PrejudgePatternGainMpIntSettingItem.Enabled = true;
            }
            else
            {
                UseSameGainAs3DRatio.Checked = true;
                PrejudgePatternGainMpIntSettingItem.Enabled = false;
            }

            // The advanced auto-HDR panels show only for firmware from 150 up to but not including
            // 200. They are hidden when there is no device.
            if (Device != null && Device.CurrentDeviceInfo.FWVersion >= 150f && Device.CurrentDeviceInfo.FWVersion < 200f)
            {
                AutoHDRAdvanceSettingsPnl.Visible = true;
                DiffPrejudgePatternEnablePnl.Visible = true;
                tPrejudgePatternGainPnl.Visible = true;
            }
            else
            {
                AutoHDRAdvanceSettingsPnl.Visible = false;
                DiffPrejudgePatternEnablePnl.Visible = false;
                tPrejudgePatternGainPnl.Visible = false;
            }


            // The X and Y flips are each on only when their flag equals exactly 1.
            if (m_MirroredSettings.ExpertSettings.FlipEnable.FlipXEnable == 1)
            {
                SetXFlipCb.Checked = true;
            }
            else
            {
                SetXFlipCb.Checked = false;
            }

            if (m_MirroredSettings.ExpertSettings.FlipEnable.FlipYEnable == 1)
            {
                SetYFlipCb.Checked = true;
            }
            else
            {
                SetYFlipCb.Checked = false;
            }

            // The enum value is used directly as the combo index. A value outside the item range
            // makes SelectedIndex throw ArgumentOutOfRangeException.
            AntilampFlickerModeCbx.SelectedIndex = (int)m_MirroredSettings.ExpertSettings.AntiLampFlickerMode;

            //software prerocess
            Pos0XTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[0].MonitorPositionX.ToString();
            Pos0YTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[0].MonitorPositionY.ToString();

            // MonitorPositions is read at indexes 0 to 3, so it must hold at least four entries,
            // or the indexing throws IndexOutOfRangeException.
            Pos1XTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[1].MonitorPositionX.ToString();
            Pos1YTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[1].MonitorPositionY.ToString();
            Pos2XTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[2].MonitorPositionX.ToString();
            Pos2YTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[2].MonitorPositionY.ToString();
            Pos3XTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[3].MonitorPositionX.ToString();
            Pos3YTb.Text = m_MirroredSettings.ExpertSettings.MonitorPositions[3].MonitorPositionY.ToString();
            // After the controls are loaded, software preprocessing on the device is switched off
            // and cleared.
            if (Device != null)
            {
                Device.SetSoftwarePreprocessEnable(false);
                Device.SoftwarePreprocessClear();
            }
            // Cleared only after every control, including the expert and auto-HDR ones, has been
            // written.
            InUpdateUI = false;

        }
        /// <summary>
        /// Reads the center, size and shape of the expert ROI at m_CurIndex from the device through
        /// ObvoToS and shows them. Device must not be null, because it is dereferenced without a
        /// check. InUpdatExpROISettingsUI is set for the duration of the update.
        /// </summary>
        public void UpdateExpROIPosSizeSettingsUI()
        {
            InUpdatExpROISettingsUI = true;
            // Each out variable starts at 65535, the largest ushort. The call assigns it before it
            // is read.
            ushort xCenter = 0xFFFF;
            ObvoToS.ObvoToS_GetExpROIXCenter(Device.m_SizectorS_Instance, out xCenter, m_CurIndex);
            ushort yCenter = 0xFFFF;
            ObvoToS.ObvoToS_GetExpROIYCenter(Device.m_SizectorS_Instance, out yCenter, m_CurIndex);
            ushort width = 0xFFFF;
            ObvoToS.ObvoToS_GetExpROIWidth(Device.m_SizectorS_Instance, out width, m_CurIndex);
            ushort height = 0xFFFF;
            ObvoToS.ObvoToS_GetExpROIHeight(Device.m_SizectorS_Instance, out height, m_CurIndex);
            ExpROIShapeType shape = default(ExpROIShapeType);
            ObvoToS.ObvoToS_GetExpROIShape(Device.m_SizectorS_Instance, out shape, m_CurIndex);
            // The shape enum value is used directly as the combo index, as with the anti-flicker
            // mode above.
            ExpROIShapeCbx.SelectedIndex = (int)shape;
            // Values above a spinner's MaxValue are clipped rather than widening the range, unlike
            // the loader above. For example, MaxValue 1000 and a read width of 65535 show 1000.
            // There is no lower-bound check because a ushort is never negative.
            XCenterMPInt.Value = xCenter > XCenterMPInt.MaxValue ? XCenterMPInt.MaxValue : xCenter;
            YCenterMPInt.Value = yCenter > YCenterMPInt.MaxValue ? YCenterMPInt.MaxValue : yCenter;
            WidthMPInt.Value = width > WidthMPInt.MaxValue ? WidthMPInt.MaxValue : width;
            HeightMPInt.Value = height > HeightMPInt.MaxValue ? HeightMPInt.MaxValue : height;
            InUpdatExpROISettingsUI = false;
        }
    }
}
