/*
 * Turns edits on this settings panel into device settings: each handler reads one or more
 * controls, writes the value into the matching section of m_MirroredSettings, and then assigns the
 * same value to a property of m_Device. Most handlers do this only when IsDeviceUpdateNeeded
 * returns true, so neither the mirror nor the device changes when that check fails; the
 * expert-mode checkbox, the advanced-settings checkbox and the matrix preview also change the UI
 * directly. Radio-button handlers act only for the button that became checked, so the event raised
 * for the button being cleared sends nothing. Some settings share packed bytes or words in the
 * mirror, so those handlers read the mirror's current value and replace only their own bits. The
 * user rotation/translation matrix is rebuilt from angles, scales and offsets whenever one of them
 * changes.
 */
using System;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin
{
    public partial class MPSettingModule : UserControl
    {
        /// <summary>
        /// Shared handler for every working-mode radio button. WinForms raises CheckedChanged both
        /// for the button being cleared and for the one being set, and the Checked test lets only
        /// the newly selected button act. The sender's identity picks the mode; a sender that
        /// matches none of the listed buttons leaves the mirrored mode unchanged, and that value is
        /// still sent at the end.
        /// </summary>
        private void WorkingModeRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked && IsDeviceUpdateNeeded())
            {
                if (sender == WorkingModeFastRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Fast3D;
                else if (sender == WorkingModeStandardRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Standard3D;
                else if (sender == WorkingModePreciseRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Precise3D;
                else if (sender == WorkingModeSuperPreciseRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.SuperPrecise3D;
                else if (sender == WorkingModeWhiteRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.White2D;
                else if (sender == WorkingModeBlackRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Black2D;
                else if (sender == WorkingModeGridRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Grid2D;
                else if (sender == WorkingModeExposurePredictionRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.ExposurePrediction2D;
                else if (sender == WorkingModeSuperFastRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.SuperFast3D;
                else if (sender == WorkingModeSuperDynamicRbt)
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.SuperDynamic3D;

                // The expert modes and the normal modes are kept mutually exclusive by hand.
                // Picking an expert mode clears the normal buttons and applies the expert
                // settings, while picking any other mode unchecks both expert buttons. Those
                // unchecks raise this handler again, but the Checked test makes those calls return
                // at once.
                if (sender == WorkingModeSuperFastRbt || sender == WorkingModeSuperDynamicRbt)
                {
                    ClearNomalModeRbt();
                    SetExpertSetting();
                } 
                else
                {
                    WorkingModeSuperFastRbt.Checked = false;
                    WorkingModeSuperDynamicRbt.Checked = false;
                }

                // Sent after the button bookkeeping, and taken from the mirror, so the device and
                // the mirror hold the same mode.
                m_Device.WorkingMode = m_MirroredSettings.BasicSetings.WorkingMode;
            }
        }
        /// <summary>
        /// Shows or hides the two expert modes and their parameter panel. Turning the box on asks
        /// the user to confirm with OK or Cancel, and Cancel is the default button.
        /// </summary>
        private void ExpertSettingCkb_CheckedChanged(object sender, EventArgs e)
        {
            if (ExpertSettingCkb.Checked)
            {
                MessageBoxButtons buttons = MessageBoxButtons.OKCancel;
                DialogResult result;
                // The warning tells the user that the super-fast mode in the professional 3D group
                // needs a suitable height range and anti-noise setting.
                result = MessageBox.Show("注意："+"专业3D中的超快模式需要设置合适的高度范围以及抗噪系数！","提示", buttons, 
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.OK)
                {
                    WorkingModeSuperFastRbt.Visible = true;
                    WorkingModeSuperDynamicRbt.Visible = true;
                    ExpertSettingPnl.Visible = true;
                }
                else
                {
                    // Clearing the box here raises this handler again with Checked false, so the
                    // else branch below runs too and unchecks the expert buttons; the hiding on
                    // the following lines repeats that work.
                    ExpertSettingCkb.Checked = false;
                    WorkingModeSuperFastRbt.Visible = false;
                    WorkingModeSuperDynamicRbt.Visible = false;
                    ExpertSettingPnl.Visible = false;
                }
            } 
            else 
            {
                // Each expert button is unchecked before it is hidden, so no hidden expert button
                // stays selected.
                WorkingModeSuperFastRbt.Checked = false;
                WorkingModeSuperFastRbt.Visible = false;
                WorkingModeSuperDynamicRbt.Checked = false;
                WorkingModeSuperDynamicRbt.Visible = false;
                ExpertSettingPnl.Visible = false;
                // Falls back to Fast3D only when the device and the mirror both report the same
                // expert mode. If they disagree, or neither is in an expert mode, the working mode
                // is left alone.
                if ((m_Device.WorkingMode == WorkingModeType.SuperFast3D && m_MirroredSettings.BasicSetings.WorkingMode == WorkingModeType.SuperFast3D) ||
                    (m_Device.WorkingMode == WorkingModeType.SuperDynamic3D && m_MirroredSettings.BasicSetings.WorkingMode == WorkingModeType.SuperDynamic3D))
                {
                    // Checking the Fast button raises WorkingModeRbt_CheckedChanged, which already
                    // sends Fast3D when IsDeviceUpdateNeeded is true. The next two lines set the
                    // mode directly, so the fallback happens either way.
                    WorkingModeFastRbt.Checked = true;
                    m_MirroredSettings.BasicSetings.WorkingMode = WorkingModeType.Fast3D;
                    m_Device.WorkingMode = m_MirroredSettings.BasicSetings.WorkingMode;
                }
            }
        }
        /// <summary>
        /// Shared handler for the expert height range and the anti-noise level. Whichever end of
        /// the range changed, an inverted range is corrected by pulling ZMin down to ZMax; for ZMin
        /// 12 and ZMax 10 both become 10. ZMax is never moved.
        /// </summary>
        private void ExpertParam_ValueChanged(object sender, EventArgs e)
        {
            if (sender == ZMinMPFloat && ZMinMPFloat.Value > ZMaxMPFloat.Value) 
            {
                ZMinMPFloat.Value = ZMaxMPFloat.Value;
            }else if (sender == ZMaxMPFloat && ZMinMPFloat.Value > ZMaxMPFloat.Value) 
            {
                ZMinMPFloat.Value = ZMaxMPFloat.Value;
            }
            // If either bound is NaN the device call is skipped and the controls keep what was
            // entered.
            if (!float.IsNaN(ZMinMPFloat.Value) && !float.IsNaN(ZMaxMPFloat.Value) && IsDeviceUpdateNeeded())
            {
                // The device checks the current working mode, anti-noise level and height range
                // together and returns false when it cannot meet them. On failure the user is
                // told, and all three controls are reset to the values the device reports, so the
                // panel shows what the device actually holds. The mirror is not written in this
                // handler.
                if (!Device.AutoSetExpertModeParam(Device.WorkingMode,(uint)AntiNoiseMPInt.Value,ZMinMPFloat.Value, ZMaxMPFloat.Value))
                {
                    MessageBox.Show(Translate("Set SuperFast mode fail : Can't satisfy height range or anti-noise level."));
                    AntiNoiseMPInt.Value = Device.AntiNoiseLevel;
                    ZMinMPFloat.Value = Device.ZMin;
                    ZMaxMPFloat.Value = Device.ZMax;
                }
            }

        }
        /// <summary>
        /// Checked maps to 1 and cleared maps to 0, written to both the mirror and the device.
        /// </summary>
        private void BinningStateCkb_CheckedChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                m_MirroredSettings.BasicSetings.BinningState = (byte)(BinningStateCkb.Checked ? 1 : 0);
                m_Device.BinningState = (byte)(BinningStateCkb.Checked ? 1 : 0);
            }
        }
        /// <summary>
        /// Each region-of-interest control updates only its own field. Values are cast to byte, so
        /// only 0 to 255 pass through unchanged.
        /// </summary>
        private void RegionOfInterest_ValuedChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == ROIX0MPInt)
                {
                    m_MirroredSettings.BasicSetings.ROIX0Ratio = (byte)ROIX0MPInt.Value;
                    m_Device.ROIX0Ratio = (byte)ROIX0MPInt.Value;
                }
                else if (sender == ROIY0MPInt)
                {
                    m_MirroredSettings.BasicSetings.ROIY0Ratio = (byte)ROIY0MPInt.Value;
                    m_Device.ROIY0Ratio = (byte)ROIY0MPInt.Value;
                }
                else if (sender == ROIWidthMPInt)
                {
                    m_MirroredSettings.BasicSetings.ROIWidthRatio = (byte)ROIWidthMPInt.Value;
                    m_Device.ROIWidthRatio = (byte)ROIWidthMPInt.Value;
                }
                else if (sender == ROIHeightMPInt)
                {
                    m_MirroredSettings.BasicSetings.ROIHeightRatio = (byte)ROIHeightMPInt.Value;
                    m_Device.ROIHeightRatio = (byte)ROIHeightMPInt.Value;
                }
            }
        }
        /// <summary>
        /// Uses the same checked-sender pattern as the working mode. An unknown sender sends
        /// whatever trigger source the mirror already holds.
        /// </summary>
        private void TriggerSourceRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked && IsDeviceUpdateNeeded())
            {
                if (sender == TriggerSourceSWRbt)
                    m_MirroredSettings.BasicSetings.TriggerSource = TriggerSourceType.SoftTriggerOnly;
                else if (sender == TriggerSourceATRbt)
                    m_MirroredSettings.BasicSetings.TriggerSource = TriggerSourceType.KeepRunning;
                else if (sender == TriggerSourceI0Rbt)
                    m_MirroredSettings.BasicSetings.TriggerSource = TriggerSourceType.HardTriggerI0;
                else if (sender == TriggerSourceI1Rbt)
                    m_MirroredSettings.BasicSetings.TriggerSource = TriggerSourceType.HardTriggerI1;

                m_Device.TriggerSource = m_MirroredSettings.BasicSetings.TriggerSource;

            }
        }
        /// <summary>
        /// The four merge-parameter panels appear only when advanced settings are checked and the
        /// merge number is exactly 1. Any other merge number hides all four panels even if the box
        /// is checked.
        /// </summary>
        private void UpdateMultiHeadAdvancedSettingVisible()
        {
            bool isVisible = AdvancedSettingCb.Checked && MergeNumberMPInt.Value == 1;
            MergeParameters1Pnl.Visible = isVisible;
            MergeParameters2Pnl.Visible = isVisible;
            MergeParameters0Pnl.Visible = isVisible;
            MergeParameters3Pnl.Visible = isVisible;
        }
        /// <summary>
        /// Builds a bitmask from the four projector checkboxes, one bit each: projector 0 is 0x1
        /// and projector 3 is 0x8. With projectors 0 and 2 checked the mask is 0x1 + 0x4 = 0x5, and
        /// with none checked it is 0. Each bit is added at most once, so addition gives the same
        /// result as OR.
        /// </summary>
        private void ProjEnableCbx_CheckedChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                byte projMode = 0x0;
                if (Proj0EnableCbx.Checked)
                    projMode += 0x1;
                if (Proj1EnableCbx.Checked)
                    projMode += 0x2;
                if (Proj2EnableCbx.Checked)
                    projMode += 0x4;
                if (Proj3EnableCbx.Checked)
                    projMode += 0x8;
                m_MirroredSettings.MultiHeadSettings.ProjectionMode = projMode;
                m_Device.ProjectionMode = projMode;
            }
        }
        /// <summary>
        /// The mirror packs two 3-bit merge parameters into each byte. Parameters 0 and 2 go in
        /// bits 0–2 of MergeParam0 and MergeParam1, and parameters 1 and 3 go in bits 4–6 of the
        /// same bytes. The device instead gets each parameter as its own unmasked byte.
        /// </summary>
        private void MergeParameters_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == MergeParameters0MPInt)
                {
                    // Keeps bits 4–6 and replaces bits 0–2. For example, if MergeParam0 is 0x30
                    // (parameter 1 = 3) and the control holds 5, the result is 0x30 | 0x5 = 0x35.
                    // The mirror keeps only the low three bits of the control value.
                    m_MirroredSettings.MultiHeadSettings.MergeParam0 = (byte)((m_MirroredSettings.MultiHeadSettings.MergeParam0 & 0x70) | ((byte)MergeParameters0MPInt.Value & 0x7));
                    m_Device.MergeParam0 = (byte)MergeParameters0MPInt.Value;
                }
                else if(sender == MergeParameters1MPInt)
                {
                    // Masks the value to three bits, shifts it into bits 4–6 and keeps bits 0–2.
                    // Starting from 0x35, a value of 2 gives 0x20 | 0x5 = 0x25.
                    m_MirroredSettings.MultiHeadSettings.MergeParam0 = (byte)(((byte)MergeParameters1MPInt.Value & 0x7) << 4 | (m_MirroredSettings.MultiHeadSettings.MergeParam0 & 0x7));
                    m_Device.MergeParam1 = (byte)MergeParameters1MPInt.Value;
                }
                else if (sender == MergeParameters2MPInt)
                {
                    // Same packing as parameter 0, applied to the low bits of MergeParam1.
                    m_MirroredSettings.MultiHeadSettings.MergeParam1 = (byte)((m_MirroredSettings.MultiHeadSettings.MergeParam1 & 0x70) | ((byte)MergeParameters2MPInt.Value & 0x7));
                    m_Device.MergeParam2 = (byte)MergeParameters2MPInt.Value;
                }
                else if(sender == MergeParameters3MPInt)
                {
                    // Same packing as parameter 1, applied to the upper bits of MergeParam1.
                    m_MirroredSettings.MultiHeadSettings.MergeParam1 = (byte)(((byte)MergeParameters3MPInt.Value & 0x7) << 4 | (m_MirroredSettings.MultiHeadSettings.MergeParam1 & 0x7));
                    m_Device.MergeParam3 = (byte)MergeParameters3MPInt.Value;
                }
                else if (sender == MergeThresholdMPInt)
                {
                    m_MirroredSettings.MultiHeadSettings.MergeThreshold = (byte)MergeThresholdMPInt.Value;
                    m_Device.MergeThreshold = (byte)MergeThresholdMPInt.Value;
                }
                else if (sender == MergeNumberMPInt)
                {
                    // The merge number is stored in the mirror's MergeParam2 field. Advanced
                    // settings can be enabled only at merge number 1, and visibility is refreshed
                    // so the panels hide as soon as the number moves away from 1.
                    m_MirroredSettings.MultiHeadSettings.MergeParam2 = (byte)MergeNumberMPInt.Value;
                    m_Device.MergeNumber = (byte)MergeNumberMPInt.Value;
                    AdvancedSettingCb.Enabled = MergeNumberMPInt.Value == 1;
                    UpdateMultiHeadAdvancedSettingVisible();
                }
            }
        }
        /// <summary>
        /// Only refreshes panel visibility; nothing is sent to the device.
        /// </summary>
        private void AdvancedSettingCb_CheckedChanged(object sender, EventArgs e)
        {
            UpdateMultiHeadAdvancedSettingVisible();
        }
        /// <summary>
        /// Builds a new exposure struct from the current UI state on every call. Radio buttons are
        /// tested in a fixed order, so the first checked one wins. If no button in a group is
        /// checked, the mode falls back to Manual and the exposure count to 1. Priority and quality
        /// are cast to byte.
        /// </summary>
        private ExposureBasicSettingStructType GetExposureBasicSettingStructFromUI()
        {
            ExposureBasicSettingStructType exposureBasicSettingStruct = new ExposureBasicSettingStructType();
            if (ExposureModeManualRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureMode = ExposureModeType.Manual;
            }
            else if (ExposureModeManualRepeatRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureMode = ExposureModeType.ManualRepeat;
            }
            else if (ExposureModeAutoNHDRRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureMode = ExposureModeType.AutoNHDR;
            } 
            else if (ExposureModeAutoPHDRRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureMode = ExposureModeType.AutoPHDR;
            }
            else
            {
                exposureBasicSettingStruct.ExposureMode = ExposureModeType.Manual;
            }

            if (SingleExposureRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureNumber = 1;
            }
            else if (DoubleExposureRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureNumber = 2;
            }
            else if (TripleExposureRbt.Checked == true)
            {
                exposureBasicSettingStruct.ExposureNumber = 3;
            }
            else
            {
                exposureBasicSettingStruct.ExposureNumber = 1;
            }
            exposureBasicSettingStruct.AutoHDRPriority = (byte)AutoHDRPriorityMPInt.Value;
            exposureBasicSettingStruct.AutoPHDRQuality = (byte)AutoPHDRQualityMPInt.Value;
            return exposureBasicSettingStruct;
        }
        /// <summary>
        /// Any exposure radio change rebuilds and sends the whole basic exposure struct. Mode and
        /// count therefore always go out together with the current priority and quality values.
        /// </summary>
        private void ExposureRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked && IsDeviceUpdateNeeded())
            {
                BraveTro.ExposureBasicSettingStructType bsetting = GetExposureBasicSettingStructFromUI();
                m_MirroredSettings.ExposureSettings.ExposureBasicSetting = bsetting;
                m_Device.ExposureBasicSetting = bsetting;
            }
        }
        /// <summary>
        /// Gain goes into the mirror first and is then sent from the mirror, so the device gets
        /// exactly the byte-cast value the mirror holds.
        /// </summary>
        private void GainIsi_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                m_MirroredSettings.ExposureSettings.UserGain = (byte)GainMPInt.Value;
                m_Device.UserGain = m_MirroredSettings.ExposureSettings.UserGain;
            }
        }
        /// <summary>
        /// Each intensity control updates only its own field. The three 3D intensities and the 2D
        /// intensity are passed on as floats without conversion.
        /// </summary>
        private void ExposureI_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == ExposureI3D1stMPFloat)
                {
                    m_MirroredSettings.ExposureSettings.ExposureIntensity3D_1st = ExposureI3D1stMPFloat.Value;
                    m_Device.ExposureIntensity3D_1st = ExposureI3D1stMPFloat.Value;
                }
                else if (sender == ExposureI3D2ndMPFloat)
                {
                    m_MirroredSettings.ExposureSettings.ExposureIntensity3D_2nd = ExposureI3D2ndMPFloat.Value;
                    m_Device.ExposureIntensity3D_2nd = ExposureI3D2ndMPFloat.Value;
                }
                else if (sender == ExposureI3D3rdMPFloat)
                {
                    m_MirroredSettings.ExposureSettings.ExposureIntensity3D_3rd = ExposureI3D3rdMPFloat.Value;
                    m_Device.ExposureIntensity3D_3rd = ExposureI3D3rdMPFloat.Value;
                }
                else if (sender == ExposureI2DMPFloat)
                {
                    m_MirroredSettings.ExposureSettings.ExposureIntensity2D = ExposureI2DMPFloat.Value;
                    m_Device.ExposureIntensity2D = ExposureI2DMPFloat.Value;
                }
                else if (sender == MultiHeadExpoVarRatioMPInt)
                {
                    // Cast to byte and sent from the mirror, the same way
                    // MultiHeadExpoVarRatioMPInt_ValueChanged does it.
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarRatio = (byte)MultiHeadExpoVarRatioMPInt.Value;
                    m_Device.MultiHeadExpoVarRatio = m_MirroredSettings.ExposureSettings.MultiHeadExpoVarRatio;
                }
            }
        }
        /// <summary>
        /// Priority and quality are stored inside the basic exposure struct. A change to either one
        /// resends the whole struct built from the UI, including the current mode and count.
        /// </summary>
        private void AutoHDRIsi_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                BraveTro.ExposureBasicSettingStructType bsetting = GetExposureBasicSettingStructFromUI();
                m_MirroredSettings.ExposureSettings.ExposureBasicSetting = bsetting;
                m_Device.ExposureBasicSetting = bsetting;
            }
        }
        /// <summary>
        /// The enable button maps to 0x0F, and buttons 0 to 3 map to their own numbers. Only the
        /// newly checked button acts; an unknown sender resends the mirror's current mode.
        /// </summary>
        private void MultiHeadExpoVarMode_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked && IsDeviceUpdateNeeded())
            {
                if (sender == MultiHeadExpoVarEnable)
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode = 0x0F;
                else if (sender == MultiHeadExpoVarMode0)
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode = 0;
                else if (sender == MultiHeadExpoVarMode1)
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode = 1;
                else if (sender == MultiHeadExpoVarMode2)
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode = 2;
                else if (sender == MultiHeadExpoVarMode3)
                    m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode = 3;

                m_Device.MultiHeadExpoVarMode = m_MirroredSettings.ExposureSettings.MultiHeadExpoVarMode;

            }
        }
        /// <summary>
        /// Same write as the ratio branch in ExposureI_ValueChanged: the value is cast to byte,
        /// stored in the mirror, and then sent from the mirror.
        /// </summary>
        private void MultiHeadExpoVarRatioMPInt_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                m_MirroredSettings.ExposureSettings.MultiHeadExpoVarRatio = (byte)MultiHeadExpoVarRatioMPInt.Value;
                m_Device.MultiHeadExpoVarRatio = m_MirroredSettings.ExposureSettings.MultiHeadExpoVarRatio;
            }
        }
        /// <summary>
        /// External exposure enable is a two-bit field, with bit 0 for white and bit 1 for RGB.
        /// Gain is one 16-bit word holding four 4-bit fields: white in bits 0–3, red in 4–7, green
        /// in 8–11 and blue in 12–15. Each branch takes the other fields from the mirror and
        /// replaces only its own, so the mirror's current value decides what the untouched fields
        /// are sent as.
        /// </summary>
        private void ExtExp_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == AuxWhiteEnableCkb)
                {
                    // Keeps the RGB bit and sets bit 0 from the checkbox. A mirror value of 0x2
                    // with white checked gives 0x3.
                    byte auxState = (byte)((m_MirroredSettings.ExternalExposureSettings.ExternalExposureEnable & 0x2) | 
                        (AuxWhiteEnableCkb.Checked == true ? 0x1 : 0x0));
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureEnable = auxState;
                    m_Device.ExternalExposureEnable = auxState;
                }
                else if (sender == AuxRGBEnableCkb)
                {
                    // Keeps the white bit and sets bit 1 from the checkbox. A mirror value of 0x1
                    // with RGB cleared stays 0x1.
                    byte auxState = (byte)((AuxRGBEnableCkb.Checked == true ? 0x2 : 0x0) |
                         (m_MirroredSettings.ExternalExposureSettings.ExternalExposureEnable & 0x1));
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureEnable = auxState;
                    m_Device.ExternalExposureEnable = auxState;
                }
                else if (sender == ExtExpWhiteGainMPInt)
                {
                    // Clears bits 0–3 and ORs in the white gain without shifting. A word of 0x1230
                    // with white 5 becomes 0x1235. The control value is not masked, so only values
                    // from 0 to 15 stay inside this field.
                    ushort gain = (ushort)((m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xFFF0) |
                             (ushort)ExtExpWhiteGainMPInt.Value);
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain = gain;
                    m_Device.ExternalExposureGain = gain;
                }
                else if (sender == ExtExpRedGainMPInt)
                {
                    // Red gain is shifted left by 4. A word of 0x1235 with red 7 becomes 0x1205 |
                    // 0x70 = 0x1275.
                    ushort gain = (ushort)((m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xFF0F) |
                             ((ushort)ExtExpRedGainMPInt.Value << 4));
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain = gain;
                    m_Device.ExternalExposureGain = gain;
                }
                else if (sender == ExtExpGreenGainMPInt)
                {
                    // Green gain is shifted left by 8 into bits 8–11, and the other three fields
                    // are kept.
                    ushort gain = (ushort)((m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0xF0FF) |
                            ((ushort)ExtExpGreenGainMPInt.Value << 8));
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain = gain;
                    m_Device.ExternalExposureGain = gain;
                }
                else if (sender == ExtExpBlueGainMPInt)
                {
                    // Blue gain is shifted left by 12 into bits 12–15. The ushort cast drops any
                    // bits shifted above bit 15.
                    ushort gain = (ushort)((m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain & 0x0FFF) |
                            ((ushort)ExtExpBlueGainMPInt.Value << 12));
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureGain = gain;
                    m_Device.ExternalExposureGain = gain;
                }
                else if (sender == ExtExpTimeWhiteMPInt)
                {
                    // Exposure times for each colour are separate ushort fields. They are written
                    // whole, with no packing.
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeWhite_us = (ushort)ExtExpTimeWhiteMPInt.Value;
                    m_Device.ExternalExposureTimeWhite_us = (ushort)ExtExpTimeWhiteMPInt.Value;
                }
                else if (sender == ExtExpTimeRedMPInt)
                {
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeRed_us = (ushort)ExtExpTimeRedMPInt.Value;
                    m_Device.ExternalExposureTimeRed_us = (ushort)ExtExpTimeRedMPInt.Value;
                }
                else if (sender == ExtExpTimeGreenMPInt)
                {
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeGreen_us = (ushort)ExtExpTimeGreenMPInt.Value;
                    m_Device.ExternalExposureTimeGreen_us = (ushort)ExtExpTimeGreenMPInt.Value;
                }
                else if (sender == ExtExpTimeBlueMPInt)
                {
                    m_MirroredSettings.ExternalExposureSettings.ExternalExposureTimeBlue_us = (ushort)ExtExpTimeBlueMPInt.Value;
                    m_Device.ExternalExposureTimeBlue_us = (ushort)ExtExpTimeBlueMPInt.Value;
                }
            }
        }
        /// <summary>
        /// The over-exposure threshold has two sources. The auto button sends a fixed 254. The
        /// manual button and its number control send the number, but only while the manual button
        /// is checked, so changing the number while auto is selected sends nothing.
        /// </summary>
        private void Reconstruction_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == OverExposureFilterAutoRbt)
                {
                    if (OverExposureFilterAutoRbt.Checked)
                    {
                        m_MirroredSettings.ReconstructionSettings.OverExposureFilterThreshold = 254;
                        m_Device.OverExposureFilterThreshold = 254;
                    }
                }
                else if (sender == OverExposureFilterManualRbt || sender == OverExposureFilterManualMPint)
                {
                    if (OverExposureFilterManualRbt.Checked)
                    {
                        m_MirroredSettings.ReconstructionSettings.OverExposureFilterThreshold = (byte)OverExposureFilterManualMPint.Value;
                        m_Device.OverExposureFilterThreshold = (byte)OverExposureFilterManualMPint.Value;
                    }
                }
                else if (sender == ValidPointTh0MPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.ValidPointThreshold0 = (byte)ValidPointTh0MPInt.Value;
                    m_Device.ValidPointThreshold0 = (byte)ValidPointTh0MPInt.Value;
                    // The preset mode is copied from Device after the threshold is written, so the
                    // mirror's preset list takes whatever value the device reports at that point.
                    // The same order is used for the burr and preprocess branches below.
                    m_MirroredSettings.HardwarePreprocessModeList.ValidPointThreshold_PresetMode = Device.ValidPointThreshold_PresetMode;
                }
                else if (sender == ValidPointTh1MPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.ValidPointThreshold1 = (byte)ValidPointTh1MPInt.Value;
                    m_Device.ValidPointThreshold1 = (byte)ValidPointTh1MPInt.Value;
                    m_MirroredSettings.HardwarePreprocessModeList.ValidPointThreshold_PresetMode = Device.ValidPointThreshold_PresetMode;
                }
                else if (sender == BurrRemovalTh0MPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold0 = (byte)BurrRemovalTh0MPInt.Value;
                    m_Device.BurrFilterThreshold0 = (byte)BurrRemovalTh0MPInt.Value;
                    m_MirroredSettings.HardwarePreprocessModeList.BurrFilter_PresetMode = Device.BurrFilter_PresetMode;

                }
                else if (sender == BurrRemovalTh1MPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.BurrFilterThreshold1 = (byte)BurrRemovalTh1MPInt.Value;
                    m_Device.BurrFilterThreshold1 = (byte)BurrRemovalTh1MPInt.Value;
                    m_MirroredSettings.HardwarePreprocessModeList.BurrFilter_PresetMode = Device.BurrFilter_PresetMode;
                }
                else if (sender == PreProcessLoopNumMPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.PreProcessLoopNum = (byte)PreProcessLoopNumMPInt.Value;
                    m_Device.PreProcessLoopNum = (byte)PreProcessLoopNumMPInt.Value;
                    m_MirroredSettings.HardwarePreprocessModeList.PreProcess_PresetMode = Device.PreProcess_PresetMode;
                }
                else if (sender == PreProcessThMPInt)
                {
                    m_MirroredSettings.ReconstructionSettings.PreProcessThreshold = (byte)PreProcessThMPInt.Value;
                    m_Device.PreProcessThreshold = (byte)PreProcessThMPInt.Value;
                    m_MirroredSettings.HardwarePreprocessModeList.PreProcess_PresetMode = Device.PreProcess_PresetMode;
                }
            }
        }
        /// <summary>
        /// Data-output radio buttons act only when they become checked, so each switch sends one
        /// mode. The RT-matrix and range-check checkboxes act in both states, mapping checked to 1
        /// and cleared to 0.
        /// </summary>
        private void PostProcess_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == DataOutModeFloatRbt)
                {
                    if(DataOutModeFloatRbt.Checked)
                    {
                        m_MirroredSettings.PostProcessSettings.DataOutMode = DataOutModeType.FloatPointCloud;
                        m_Device.DataOutMode = DataOutModeType.FloatPointCloud;
                    }
                }
                else if (sender == DataOutModeFixRbt)
                {
                    if (DataOutModeFixRbt.Checked)
                    {
                        m_MirroredSettings.PostProcessSettings.DataOutMode = DataOutModeType.FixPointCloud;
                        m_Device.DataOutMode = DataOutModeType.FixPointCloud;
                    }
                }
                else if (sender == DataOutModeZMapRbt)
                {
                    if (DataOutModeZMapRbt.Checked)
                    {
                        m_MirroredSettings.PostProcessSettings.DataOutMode = DataOutModeType.FixZMap;
                        m_Device.DataOutMode = DataOutModeType.FixZMap;
                    }
                }
                else if (sender == DataOutModeZMapSimpleRbt)
                {
                    if (DataOutModeZMapSimpleRbt.Checked)
                    {
                        m_MirroredSettings.PostProcessSettings.DataOutMode = DataOutModeType.FixZMapSimple;
                        m_Device.DataOutMode = DataOutModeType.FixZMapSimple;
                    }
                }
                else if (sender == RTMatrixEnableCkb)
                {
                    m_MirroredSettings.PostProcessSettings.UserRTMatrixEnableState = (byte)(RTMatrixEnableCkb.Checked ? 1 : 0);
                    m_Device.UserRTMatrixEnableState = (byte)(RTMatrixEnableCkb.Checked ? 1 : 0);
                }
                else if (sender == RangeCheckEnableCkb)
                {
                    m_MirroredSettings.PostProcessSettings.RangeCheckEnableState = (byte)(RangeCheckEnableCkb.Checked ? 1 : 0);
                    m_Device.RangeCheckEnableState = (byte)(RangeCheckEnableCkb.Checked ? 1 : 0);
                }
            }
        }
        /// <summary>
        /// Rebuilds the user rotation matrix and translation from three angles in degrees, three
        /// per-row scales and three offsets. Angles are converted to radians; for example, 90
        /// degrees gives 90/180·π ≈ 1.5708.
        /// </summary>
        private void URTParam_ValueChanged(object sender, EventArgs e)
        {
            float thetaX = (float)(URTParamThetaXMPFloat.Value / 180f * Math.PI);
            float thetaY = (float)(URTParamThetaYMPFloat.Value / 180f * Math.PI);
            float thetaZ = (float)(URTParamThetaZMPFloat.Value / 180f * Math.PI);
            // The rotation is the Euler product Rz(θz)·Ry(θy)·Rx(θx), with row 0 scaled by kX, row
            // 1 by kY and row 2 by kZ. With all angles 0 and all scales 1 the result is the
            // identity. With only θz = 90° and scales of 1, row 0 becomes (0, −1, 0) and row 1
            // becomes (1, 0, 0), up to rounding.
            UR00FVTbx.Value = URTParamkXMPFloat.Value * (float)(Math.Cos(thetaY) * Math.Cos(thetaZ));
            UR01FVTbx.Value = URTParamkXMPFloat.Value * (float)(Math.Sin(thetaX) * Math.Sin(thetaY) * Math.Cos(thetaZ) -
                Math.Cos(thetaX) * Math.Sin(thetaZ));
            UR02FVTbx.Value = URTParamkXMPFloat.Value * (float)(Math.Cos(thetaX) * Math.Sin(thetaY) * Math.Cos(thetaZ) +
                Math.Sin(thetaX) * Math.Sin(thetaZ));
            UR10FVTbx.Value = URTParamkYMPFloat.Value * (float)(Math.Cos(thetaY) * Math.Sin(thetaZ));
            UR11FVTbx.Value = URTParamkYMPFloat.Value * (float)(Math.Sin(thetaX) * Math.Sin(thetaY) * Math.Sin(thetaZ) +
                Math.Cos(thetaX) * Math.Cos(thetaZ));
            UR12FVTbx.Value = URTParamkYMPFloat.Value * (float)(Math.Cos(thetaX) * Math.Sin(thetaY) * Math.Sin(thetaZ) -
                Math.Sin(thetaX) * Math.Cos(thetaZ));
            // Row 2 has no θz term, so it depends only on θx, θy and kZ.
            UR20FVTbx.Value = URTParamkZMPFloat.Value * (float)(-Math.Sin(thetaY));
            UR21FVTbx.Value = URTParamkZMPFloat.Value * (float)(Math.Sin(thetaX) * Math.Cos(thetaY));
            UR22FVTbx.Value = URTParamkZMPFloat.Value * (float)(Math.Cos(thetaX) * Math.Cos(thetaY));
            // The translation is copied straight from the offsets, with no rotation or scaling.
            UT0FVTbx.Value = URTParambXMPFloat.Value;
            UT1FVTbx.Value = URTParambYMPFloat.Value;
            UT2FVTbx.Value = URTParambZMPFloat.Value;
            // The display boxes are refreshed on every call, so the preview follows the inputs.
            // The mirror and the device get the matrix only when IsDeviceUpdateNeeded is true.
            if (IsDeviceUpdateNeeded()) 
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R00 = UR00FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R01 = UR01FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R02 = UR02FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R10 = UR10FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R11 = UR11FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R12 = UR12FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R20 = UR20FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R21 = UR21FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R22 = UR22FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T0 = UT0FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T1 = UT1FVTbx.Value;
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T2 = UT2FVTbx.Value;
                // The whole matrix is sent in one assignment after all twelve mirror fields are
                // filled, so this handler never sends a partly updated matrix.
                m_Device.UserRTMatrix = m_MirroredSettings.PostProcessSettings.UserRTMatrix;
            }
        }
    }
}
