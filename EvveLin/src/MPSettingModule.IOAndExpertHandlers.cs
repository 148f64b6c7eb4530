/*
 * Backs a WinForms settings panel by copying each edited value into the mirrored settings object
 * (m_MirroredSettings) and then writing the affected settings group to the device. Shared handlers
 * tell controls apart by comparing `sender` with each field, so one method serves a whole group of
 * editors. Most handlers act only when IsDeviceUpdateNeeded() returns true, but the matrix, scale
 * and range handlers write on every change. Other paths read external IO bits, read, save and load
 * distortion-correction parameters through XML files, and edit expert ROIs at the index held in
 * m_CurIndex. Expert ROI edits go to the device through ObvoToS calls before the mirror is
 * updated.
 */
using System;
using System.Windows.Forms;
using BraveTro;
using System.Xml;
using System.IO;
using System.Threading.Tasks;

namespace EvveLin
{
    /// <summary>
    /// The MP Settings Modules
    /// </summary>
    public partial class MPSettingModule : UserControl
    {
        #region Private Methods

        /// <summary>
        /// Splits the 3x3 user matrix into three rotation angles and three axis scales, plus a
        /// translation. It assumes the form scaled rotation Rz·Ry·Rx. Angles are shown in degrees,
        /// and the translation is copied unchanged. Worked identity case: r21=0 and r22=1 give
        /// thetaX=0; r20=0 gives thetaY=0; kz=1; thetaZ=atan(0)=0; kx=1; and since sin(thetaZ)=0,
        /// ky falls back to 1.
        /// </summary>
        private void UpdateRTUIAccordingtoTbxValue()
        {
            float r00 = UR00FVTbx.Value;
            float r01 = UR01FVTbx.Value;
            float r02 = UR02FVTbx.Value;
            float r10 = UR10FVTbx.Value;
            float r11 = UR11FVTbx.Value;
            float r12 = UR12FVTbx.Value;
            float r20 = UR20FVTbx.Value;
            float r21 = UR21FVTbx.Value;
            float r22 = UR22FVTbx.Value;
            float t0 = UT0FVTbx.Value;
            float t1 = UT1FVTbx.Value;
            float t2 = UT2FVTbx.Value;

            // Atan2 keeps the quadrant from the signs of r21 and r22, so thetaX can be anywhere in
            // -180..180 degrees.
            double thetaX = Math.Atan2(r21, r22);
            // The denominator is never negative, so thetaY always lies within -90..90 degrees.
            double thetaY = Math.Atan2(-r20, Math.Sqrt(r21 * r21 + r22 * r22));
            double kz = r22 / Math.Cos(thetaX) / Math.Cos(thetaY);
            // Math.Atan returns only -90..90 degrees, so thetaZ is limited to that range, unlike
            // thetaX.
            double thetaZ = Math.Atan((Math.Sin(thetaX) * Math.Sin(thetaY) * r00 - Math.Cos(thetaY) * r01) / (Math.Cos(thetaX) * r00));
            double kx = r00 / (Math.Cos(thetaY) * Math.Cos(thetaZ));
            // When sin(thetaZ) is 0, r10 cannot give ky without dividing by zero, so 1 is used
            // instead.
            double ky = Math.Sin(thetaZ) == 0 ? 1 : r10 / (Math.Cos(thetaY) * Math.Sin(thetaZ));

            // Converts radians to degrees. For example, a thetaX of π/2 is shown as 90.
            URTParamThetaXMPFloat.Value = (float)(thetaX / Math.PI * 180);
            URTParamThetaYMPFloat.Value = (float)(thetaY / Math.PI * 180);
            URTParamThetaZMPFloat.Value = (float)(thetaZ / Math.PI * 180);
            URTParamkXMPFloat.Value = (float)kx;
            URTParamkYMPFloat.Value = (float)ky;
            URTParamkZMPFloat.Value = (float)kz;
            URTParambXMPFloat.Value = t0;
            URTParambYMPFloat.Value = t1;
            URTParambZMPFloat.Value = t2;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Shared ValueChanged handler for the nine rotation boxes and three translation boxes.
        /// Only the field that matches `sender` is updated in the mirror.
        /// </summary>
        private void URTFVTbx_ValueChanged(object sender, EventArgs e)
        {
            if (sender == UR00FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R00 = UR00FVTbx.Value;
            }
            else if (sender == UR01FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R01 = UR01FVTbx.Value;
            }
            else if (sender == UR02FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R02 = UR02FVTbx.Value;
            }
            else if (sender == UR10FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R10 = UR10FVTbx.Value;
            }
            else if (sender == UR11FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R11 = UR11FVTbx.Value;
            }
            else if (sender == UR12FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R12 = UR12FVTbx.Value;
            }
            else if (sender == UR20FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R20 = UR20FVTbx.Value;
            }
            else if (sender == UR21FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R21 = UR21FVTbx.Value;
            }
            else if (sender == UR22FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.R22 = UR22FVTbx.Value;
            }
            else if (sender == UT0FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T0 = UT0FVTbx.Value;
            }
            else if (sender == UT1FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T1 = UT1FVTbx.Value;
            }
            else if (sender == UT2FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.UserRTMatrix.T2 = UT2FVTbx.Value;
            }

            // Writes the whole matrix to the device, not just the edited cell, so every other cell
            // must already be correct in the mirror.
            m_Device.UserRTMatrix = m_MirroredSettings.PostProcessSettings.UserRTMatrix;

            // Runs after the mirror and device are updated, so the angle and scale display
            // reflects the new cell.
            UpdateRTUIAccordingtoTbxValue();

        }   

        /// <summary>
        /// Shared handler for the six point-scale boxes: an origin and an increment per axis.
        /// Unlike the IO handlers, it writes to the device without checking IsDeviceUpdateNeeded.
        /// </summary>
        private void DataScaleFVTbx_ValueChanged(object sender, EventArgs e)
        {
            if (sender == DataScaleX0FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.X0Pos = DataScaleX0FVTbx.Value;
            }
            else if (sender == DataScaleXIncFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.XIncrement = DataScaleXIncFVTbx.Value;
            }
            else if (sender == DataScaleY0FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.Y0Pos = DataScaleY0FVTbx.Value;
            }
            else if (sender == DataScaleYIncFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.YIncrement = DataScaleYIncFVTbx.Value;
            }
            else if (sender == DataScaleZ0FVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.Z0Pos = DataScaleZ0FVTbx.Value;
            }
            else if (sender == DataScaleZIncFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.PointScaleSetting.ZIncrement = DataScaleZIncFVTbx.Value;
            }

            // Sends the whole point-scale group, so the untouched origins and increments go to the
            // device as well.
            m_Device.PointScaleSetting = m_MirroredSettings.PostProcessSettings.PointScaleSetting;

        }

        /// <summary>
        /// Shared handler for the per-axis min/max range boxes. No check is made here that a min
        /// stays below its max.
        /// </summary>
        private void RangeCheckFVTbx_ValueChanged(object sender, EventArgs e)
        {
            if (sender == RangeCheckXMinFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UXmin = RangeCheckXMinFVTbx.Value;
            }
            else if (sender == RangeCheckXMaxFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UXmax = RangeCheckXMaxFVTbx.Value;
            }
            else if (sender == RangeCheckYMinFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UYmin = RangeCheckYMinFVTbx.Value;
            }
            else if (sender == RangeCheckYMaxFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UYmax = RangeCheckYMaxFVTbx.Value;
            }
            else if (sender == RangeCheckZMinFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UZmin = RangeCheckZMinFVTbx.Value;
            }
            else if (sender == RangeCheckZMaxFVTbx)
            {
                m_MirroredSettings.PostProcessSettings.RangeCheckSetting.UZmax = RangeCheckZMaxFVTbx.Value;
            }

            // Writes the full range group to the device after the one edited bound changes.
            m_Device.RangeCheckSetting = m_MirroredSettings.PostProcessSettings.RangeCheckSetting;
        }

        /// <summary>
        /// Takes a head packet and shows its external input bits on the I0 and I1 labels. The label
        /// work is posted to the UI thread, so this can be called from a thread that does not own
        /// the control.
        /// </summary>
        public void HandleHeadPack(HeadPackStructType HeadPack)
        {
            Action action = null;
            try
            {
                // `action` was set to null just above, so this branch always builds the delegate.
                if ((action == null))
                {
                    action = delegate ()
                    {

                        // Bit 0 (mask 0x01) drives I0 and bit 1 (mask 0x02) drives I1. For
                        // example, an EXTIOInput of 0x02 colours I0 red and I1 green.
                        if (((HeadPack.DebugInfo.EXTIOInput & 0x01) == 0x01))
                        {
                            this.I0Lbl.BackColor = UIUtils.ColorMediumGreen;
                        }
                        else
                        {
                            this.I0Lbl.BackColor = UIUtils.ColorMediumRed;
                        }
                        if (((HeadPack.DebugInfo.EXTIOInput & 0x02) == 0x02))
                        {
                            this.I1Lbl.BackColor = UIUtils.ColorMediumGreen;
                        }
                        else
                        {
                            this.I1Lbl.BackColor = UIUtils.ColorMediumRed;
                        }

                    };
                }
                // BeginInvoke queues the delegate and returns without waiting. The catch therefore
                // covers only failures to post, such as a missing window handle, and not
                // exceptions raised inside the delegate.
                this.BeginInvoke(action);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the external inputs directly from the device on the UI thread. It uses the same
        /// bit-to-label mapping as HandleHeadPack.
        /// </summary>
        private void RefreshIOBtn_Click(object sender, EventArgs e)
        {
            try
            {
                byte Data = this.Device.EXTIOInput;
                if (((Data & 0x01) == 0x01))
                {
                    this.I0Lbl.BackColor = UIUtils.ColorMediumGreen;
                }
                else
                {
                    this.I0Lbl.BackColor = UIUtils.ColorMediumRed;
                }
                if (((Data & 0x02) == 0x02))
                {
                    this.I1Lbl.BackColor = UIUtils.ColorMediumGreen;
                }
                else
                {
                    this.I1Lbl.BackColor = UIUtils.ColorMediumRed;
                }
            }
            catch
            {
                // Any exception from the device read ends up here, and the labels keep their
                // previous colours.
                MessageBox.Show("IO state update failed");
            }
        }

        /// <summary>
        /// Flips output bit 0 in the mirrored output byte and leaves the other bits as they are.
        /// </summary>
        private void ToogleO0Btn_Click(object sender, EventArgs e)
        {
            if ((this.m_MirroredSettings.IOSettings.EXTIOOutput & 0x01) == 0)
            {
                // Sets only bit 0. For example, 0x02 becomes 0x03.
                this.m_MirroredSettings.IOSettings.EXTIOOutput |= (byte)0x01;
                this.O0Lbl.BackColor = UIUtils.ColorMediumGreen;
            }
            else
            {
                // The 0xFE mask clears only bit 0. For example, 0x03 becomes 0x02.
                this.m_MirroredSettings.IOSettings.EXTIOOutput &= (byte)0xFE;
                this.O0Lbl.BackColor = UIUtils.ColorMediumRed;
            }
            // Writes the whole output byte, so the current state of O1 is sent as well.
            this.m_Device.EXTIOOutput = this.m_MirroredSettings.IOSettings.EXTIOOutput;
        }

        /// <summary>
        /// Same toggle as for O0, but on bit 1 (mask 0x02).
        /// </summary>
        private void ToogleO1Btn_Click(object sender, EventArgs e)
        {
            if ((this.m_MirroredSettings.IOSettings.EXTIOOutput & 0x02) == 0)
            {
                this.m_MirroredSettings.IOSettings.EXTIOOutput |= (byte)0x02;
                this.O1Lbl.BackColor = UIUtils.ColorMediumGreen;
            }
            else
            {
                // The 0xFD mask clears only bit 1. For example, 0x03 becomes 0x01.
                this.m_MirroredSettings.IOSettings.EXTIOOutput &= (byte)0xFD;
                this.O1Lbl.BackColor = UIUtils.ColorMediumRed;
            }
            this.m_Device.EXTIOOutput = this.m_MirroredSettings.IOSettings.EXTIOOutput;
        }

        /// <summary>
        /// Shared handler for the O0 pin-mode radio buttons. `sender` must be a RadioButton, or the
        /// cast throws.
        /// </summary>
        private void O0Rbt_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being cleared as well as for the one being
            // selected. Acting only on the checked one gives a single device write per selection.
            if (((RadioButton)sender).Checked)
            {
                if (IsDeviceUpdateNeeded())
                {
                    // These are separate ifs rather than else-ifs, but each button is a different
                    // object, so at most one branch sets PinMode.
                    if (sender == this.O0UserControlledRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode = OutputPinModeType.UserControlled;
                    }
                    if (sender == this.O0InitDoneRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode = OutputPinModeType.InitDone;
                    }
                    if (sender == this.O0UnderExposureRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode = OutputPinModeType.UnderExposure;
                    }
                    if (sender == this.O0BusyRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode = OutputPinModeType.Busy;
                    }
                    if (sender == this.O0TriggerWRGBRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO0Setting.PinMode = OutputPinModeType.TriggerExternalExposure;
                    }
                    // Written even if `sender` matched none of the buttons, in which case the
                    // unchanged O0 setting is sent.
                    this.m_Device.EXTIO0Setting = this.m_MirroredSettings.IOSettings.EXTIOO0Setting;
                }
            }
        }

        /// <summary>
        /// Same selection logic as O0Rbt_CheckedChanged, applied to the O1 mirror and device
        /// setting.
        /// </summary>
        private void O1Rbt_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                if (IsDeviceUpdateNeeded())
                {
                    if (sender == this.O1UserControlledRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode = OutputPinModeType.UserControlled;
                    }
                    if (sender == this.O1InitDoneRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode = OutputPinModeType.InitDone;
                    }
                    if (sender == this.O1UnderExposureRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode = OutputPinModeType.UnderExposure;
                    }
                    if (sender == this.O1BusyRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode = OutputPinModeType.Busy;
                    }
                    if (sender == this.O1TriggerWRGBRbt)
                    {
                        this.m_MirroredSettings.IOSettings.EXTIOO1Setting.PinMode = OutputPinModeType.TriggerExternalExposure;
                    }
                    this.m_Device.EXTIO1Setting = this.m_MirroredSettings.IOSettings.EXTIOO1Setting;
                }
            }
        }
        /// <summary>
        /// Shared handler for the polarity checkboxes and the hardware-trigger delay. Each branch
        /// changes one field and writes back the whole group that contains it.
        /// </summary>
        private void IO_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == O0PolarityReversedCkb)
                {
                    // The device field is a byte flag, so the checkbox maps to 1 when checked and
                    // 0 otherwise.
                    this.m_MirroredSettings.IOSettings.EXTIOO0Setting.IsReversedForSpecialFunction = (byte)(O0PolarityReversedCkb.Checked ? 1 : 0);
                    this.m_Device.EXTIO0Setting = this.m_MirroredSettings.IOSettings.EXTIOO0Setting;
                }
                else if (sender == O1PolarityReversedCkb)
                {
                    this.m_MirroredSettings.IOSettings.EXTIOO1Setting.IsReversedForSpecialFunction = (byte)(O1PolarityReversedCkb.Checked ? 1 : 0);
                    this.m_Device.EXTIO1Setting = this.m_MirroredSettings.IOSettings.EXTIOO1Setting;
                }
                else if (sender == HWTriggerDelayMPInt)
                {
                    // Narrows the editor's value to ushort for the DelayIn100us field.
                    this.m_MirroredSettings.IOSettings.HWTriggerSeting.DelayIn100us = (ushort)HWTriggerDelayMPInt.Value;
                    this.m_Device.HWTriggerSeting = this.m_MirroredSettings.IOSettings.HWTriggerSeting;
                }
                else if (sender == HWTriggerPolarityReversedCkb)
                {
                    this.m_MirroredSettings.IOSettings.HWTriggerSeting.IsReversed = (byte)(HWTriggerPolarityReversedCkb.Checked ? 1 : 0);
                    this.m_Device.HWTriggerSeting = this.m_MirroredSettings.IOSettings.HWTriggerSeting;
                }
            }

        }
        /// <summary>
        /// Handles auto-sleep options and the distortion-correction switch. Each one is written
        /// both to the mirror and to the device, except the correction mode, which goes only to the
        /// device.
        /// </summary>
        private void General_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == AutoSleepEnableCkb)
                {
                    this.m_MirroredSettings.GeneralSettings.AutoSleepEnableState = (byte)(AutoSleepEnableCkb.Checked ? 1 : 0);
                    this.m_Device.AutoSleepEnableState = this.m_MirroredSettings.GeneralSettings.AutoSleepEnableState;
                }
                else if (sender == AutoSleepDelayMPInt)
                {
                    this.m_MirroredSettings.GeneralSettings.AutoSleepDelayMS = (ushort)AutoSleepDelayMPInt.Value;
                    this.m_Device.AutoSleepDelayMS = this.m_MirroredSettings.GeneralSettings.AutoSleepDelayMS;
                }
                else if (sender == CorrectDistortionEnableCb)
                {
                    if (CorrectDistortionEnableCb.Checked)
                    {
                        float param;
                        // Probes correction parameter 0 of projector 0. A NaN result is taken to
                        // mean no usable correction data, so enabling is refused.
                        Device.GetCorrectionParam(0, 0, out param);
                        if (Single.IsNaN(param))
                        {
                            // Unchecks the box so it does not show correction as enabled while the
                            // device mode is left unchanged.
                            CorrectDistortionEnableCb.Checked = false;
                            MessageBox.Show(Translate("Check correct distortion param error, can not enable correct distortion!"));
                        }
                        else
                        {
                            // Writes mode 0xAA when correction is enabled, and 0x00 when it is
                            // disabled.
                            m_Device.CorrectionMode = 0xAA;
                        }

                    }
                    else
                    {
                        m_Device.CorrectionMode = 0x00;
                    }

                }
            }
        }

        /// <summary>
        /// Asks the device to store its current settings as defaults. A false return and an
        /// exception both show the same failure message.
        /// </summary>
        private void SaveDefaultSettingsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Device.SaveSettingsAsDefault())
                {
                    MessageBox.Show("Default settings saved successfully.");
                }
                else
                {
                    MessageBox.Show("Default settings saving failed.");
                }
            }
            catch
            {
                MessageBox.Show("Default settings saving failed.");
            }
        }

        /// <summary>
        /// On success, replaces the mirrored settings with the device's settings so that later
        /// edits start from the loaded values. On failure, the mirror is left unchanged.
        /// </summary>
        private void LoadDefaultSettingsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Device.LoadDefaultSettings())
                {
                    this.MirroredSettings = this.Device.Settings;
                    MessageBox.Show("Default settings loaded successfully.");
                }
                else
                {
                    MessageBox.Show("Default settings loading failed.");
                }
            }
            catch
            {
                MessageBox.Show("Default settings loading failed.");
            }
        }

        /// <summary>
        /// Builds the index lists used by the distortion-parameter display. Each projector p has
        /// its upper label at 2p, its lower label at 2p+1, and its panel at p, so the order of
        /// these Adds must match that layout.
        /// </summary>
        private void InitCorrectDistortionControlList()
        {
            // Clearing first means repeated calls rebuild the lists instead of appending
            // duplicates.
            CorrDisParamValLblList.Clear();
            CorrDisParamValLblList.Add(CorrDisParamValProj0UpLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj0DownLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj1UpLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj1DownLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj2UpLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj2DownLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj3UpLbl);
            CorrDisParamValLblList.Add(CorrDisParamValProj3DownLbl);

            CorrDisParamPnlList.Clear();
            CorrDisParamPnlList.Add(CorrectDistortionParamProj0Pnl);
            CorrDisParamPnlList.Add(CorrectDistortionParamProj1Pnl);
            CorrDisParamPnlList.Add(CorrectDistortionParamProj2Pnl);
            CorrDisParamPnlList.Add(CorrectDistortionParamProj3Pnl);
        }

        /// <summary>
        /// Resets the display before a read, so panels for projectors that are not read stay hidden
        /// and their labels show placeholders.
        /// </summary>
        private void InitCorrectDistortionParam()
        {
            //Hide the Panel List
            for (int projInd = 0; projInd < CorrDisParamPnlList.Count; projInd++)
            {
                CorrDisParamPnlList[projInd].Visible = false;
            }
            //Fill the Label List with nan
            for (int labInd = 0; labInd < CorrDisParamValLblList.Count; labInd++)
            {
                CorrDisParamValLblList[labInd].Text = "nan, nan, nan, nan, nan";
            }

        }

        /// <summary>
        /// Reads 10 correction parameters for each active projector. Parameters 0–4 go on the upper
        /// label and 5–9 on the lower one, separated by commas.
        /// </summary>
        private void ReadCorrectDistortionParamBtn_Click(object sender, EventArgs e)
        {
            if (Device != null && Device.DeviceState != DeviceStateType.Disconnected)
            {
                //Init Distortion Param Label
                InitCorrectDistortionParam();
                int loop = 0;
                // Any configuration other than TwoHead or FourHead is treated as a single
                // projector.
                switch (this.Device.MultiHeadConfig)
                {
                    case (uint)MultiHeadConfigType.TwoHead:
                        loop = 2;
                        break;
                    case (uint)MultiHeadConfigType.FourHead:
                        loop = 4;
                        break;
                    default:
                        loop = 1;
                        break;
                }
                for (int projInd = 0; projInd < loop; projInd++)
                {
                    CorrDisParamPnlList[projInd].Visible = true;
                    // Picks the label pair for this projector. For example, projector 1 uses
                    // labels 2 and 3.
                    int projIndLabBE = projInd * 2;
                    // Clears the placeholder text, because the loop below appends to it.
                    CorrDisParamValLblList[projIndLabBE].Text = "";
                    CorrDisParamValLblList[projIndLabBE + 1].Text = "";
                    for (int paramInd = 0; paramInd < 10; paramInd++)
                    {
                        float readValue = 0;
                        Device.GetCorrectionParam(projInd, paramInd, out readValue);
                        // With Round to clear the unnecessary displays
                        readValue = (float)Math.Round(readValue, 5);

                        // Index 4 and index 9 are the last values on their labels, so they get no
                        // trailing comma. For example, the upper label reads "a,b,c,d,e".
                        if (paramInd < 4)
                        {
                            CorrDisParamValLblList[projIndLabBE].Text += readValue.ToString() + ",";
                        }
                        else if (paramInd == 4)
                        {
                            CorrDisParamValLblList[projIndLabBE].Text += readValue.ToString();
                        }
                        else if (paramInd < 9)
                        {
                            CorrDisParamValLblList[projIndLabBE + 1].Text += readValue.ToString() + ",";
                        }
                        else if (paramInd == 9)
                        {
                            CorrDisParamValLblList[projIndLabBE + 1].Text += readValue.ToString();
                        }
                    }
                }
            }
            else
                MessageBox.Show(Translate("Device Disconnected."));
        }

        /// <summary>
        /// The returned Task is discarded, so the click neither waits for CorrectDistortion nor
        /// sees any exception it raises.
        /// </summary>
        private void CorrectDistortionBtn_Click(object sender, EventArgs e)
        {
            // This runs on a thread-pool task, so CorrectDistortion must marshal any UI
            // access itself.
            Task.Factory.StartNew(CorrectDistortion);
        }


        /// <summary>
        /// Reads all 40 parameter slots from the device, serializes them to XML, and lets the user
        /// choose where to save. The device is read before the dialog opens, even if the user then
        /// cancels.
        /// </summary>
        private void SaveCorrectFileBtn_Click(object sender, EventArgs e)
        {
            if (Device != null && Device.DeviceState != DeviceStateType.Disconnected)
            {
                // 40 slots are laid out as 4 projectors × 10 parameters and are read whatever the
                // MultiHeadConfig is.
                for (int paraInd = 0; paraInd < 40; paraInd++)
                {
                    // Splits the flat index. For example, 23 becomes projector 2, parameter 3.
                    int projInd = paraInd / 10;
                    int paraIndPerProj = paraInd % 10;
                    Device.GetCorrectionParam(projInd, paraIndPerProj, out CorrectionParamStruct.CorrectionParam[paraInd]);
                }
            }
            else
            {
                MessageBox.Show(Translate("Device Disconnected."));
                return;
            }
            // The document is built from CorrectionParamStruct, which the loop just filled from
            // the device.
            XmlDocument doc = UIUtils.GetXmlDocumentFromObject(CorrectionParamStruct, 1f);

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = @"MP Correction Param File|*.mpcp";
            saveFileDialog.FileName = @"SizectorS_CorrectionParam.mpcp";
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                // A write failure here is reported, and the parameters already read stay in
                // CorrectionParamStruct.
                doc.Save(saveFileDialog.FileName);
                MessageBox.Show(Translate("Correction Param file saved successfully."));
            }
            catch
            {
                MessageBox.Show(Translate("Correction Param file save failed."));
            }
        }

        /// <summary>
        /// Loads an XML parameter file into CorrectionParamStruct and writes all 40 slots to the
        /// device, using the same slot layout as saving. Parse, cast and device errors all lead to
        /// the same failure message.
        /// </summary>
        private void LoadCorrectFileBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = @"MP Correction Param File|*.mpcp";
            openFileDialog.FileName = @"SizectorS_CorrectionParam.mpcp";
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                XmlDocument doc = null;
                XmlReaderSettings setting = null;
                XmlReader reader = null;
                doc = new XmlDocument();
                setting = new XmlReaderSettings();
                // Skips any comments in the file, so only element data reaches the deserializer.
                setting.IgnoreComments = true;
                setting.CloseInput = true;
                reader = XmlReader.Create(openFileDialog.FileName, setting);
                doc.Load(reader);
                // The field is replaced before the connection check, so a disconnected device
                // still leaves the loaded values in memory.
                CorrectionParamStruct = (CorrectionParamStructType)UIUtils.GetObjectFromXmlDocument(doc, 1f);

                if (Device != null && Device.DeviceState != DeviceStateType.Disconnected)
                {
                    for (int paraInd = 0; paraInd < 40; paraInd++)
                    {
                        int projInd = paraInd / 10;
                        int paraIndPerProj = paraInd % 10;
                        // Slot paraInd goes to projector paraInd / 10, parameter paraInd % 10. For
                        // example, slot 15 becomes projector 1, parameter 5.
                        Device.SetCorrectionParam(projInd, paraIndPerProj, CorrectionParamStruct.CorrectionParam[paraInd]);
                    }
                }
                else
                {
                    MessageBox.Show(Translate("Device Disconnected."));
                    return;
                }
                MessageBox.Show(Translate("Correction Param file load successfully."));
            }
            catch
            {
                MessageBox.Show(Translate("Correction Param file load failed."));
            }
        }

        /// <summary>
        /// Sets how many expert ROIs the device uses, then limits the ROI index selector to that
        /// count.
        /// </summary>
        private void ExpROINumMPInt_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                byte UIContenetValue = (byte)ExpROINumMPInt.Value;

                float fwVersion = Device.CurrentDeviceInfo.FWVersion;
                // A count above 1 is refused on firmware 15.35 or below, and on firmware above 100
                // up to 102.18. For example, 15.30 or 101.0 is refused, while 15.40 is accepted.
                if (UIContenetValue > 1)
                {
                    if ((fwVersion <= 15.35f) || ((fwVersion > 100f) && (fwVersion <= 102.18f)))
                    {
                        //In this FW version, only one expert ROI is supported...
                        ExpROINumMPInt.Value = 1;
                        // Returns after resetting the editor to 1, so the refused count is never
                        // sent. Any event raised by the reset passes through this handler again
                        // with the value 1.
                        return;
                    }
                }
                // The device is updated before the index selector is limited, so the selector
                // always follows the count just sent.
                ObvoToS.ObvoToS_SetExpROINum(this.Device.m_SizectorS_Instance, UIContenetValue);
                UpdateExpROIIndexMaxNum(UIContenetValue);
            }
        }

        /// <summary>
        /// Converts the 1-based ROI number to the 0-based m_CurIndex used by ExpROI_ValueChanged
        /// and the UI refresh. Values outside 1–4 are ignored, and the previous index is kept.
        /// </summary>
        private void ExpROIIndexMPInt_ValueChanged(object sender, EventArgs e)
        {
            int temp = ExpROIIndexMPInt.Value;
            if (temp < 1 || temp > 4)
            {
                return;
            }
            this.m_CurIndex = temp - 1;
            UpdateExpertExpROISettingsUIAccordingtoIndexChange();
        }

        /// <summary>
        /// A count of 0 disables the index selector and leaves its MaxValue unchanged. Otherwise
        /// the selector is enabled and its current value is lowered to the new maximum before that
        /// maximum is set. For example, a maximum of 2 with a current value of 4 gives 2.
        /// </summary>
        private void UpdateExpROIIndexMaxNum(int maxNum)
        {
            if (maxNum == 0)
            {
                ExpROIIndexMPInt.Enabled = false;
                return;
            }
            else
            {
                ExpROIIndexMPInt.Enabled = true;
                if (ExpROIIndexMPInt.Value > maxNum)
                {
                    ExpROIIndexMPInt.Value = maxNum;
                }
            }
            ExpROIIndexMPInt.MaxValue = maxNum;
        }

        /// <summary>
        /// Applies one expert-ROI property for the ROI at m_CurIndex. Each branch calls the device
        /// first and then records the value in the mirror at that index. Nothing is done while
        /// InUpdatExpROISettingsUI is true.
        /// </summary>
        private void ExpROI_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded() && (!InUpdatExpROISettingsUI))
            {
                // Both polarity buttons route here. The mirror is taken from NegativeRBtn.Checked,
                // so anything other than Negative is stored as Positive.
                if ((sender == NegativeRBtn) || (sender == PositiveRBtn))
                {
                    if (NegativeRBtn.Checked)
                    {
                        ObvoToS.ObvoToS_SetExpROIPolarity(this.Device.m_SizectorS_Instance, ExpROIPropertyType.Negative, m_CurIndex);
                    }
                    else if (PositiveRBtn.Checked)
                    {
                        ObvoToS.ObvoToS_SetExpROIPolarity(this.Device.m_SizectorS_Instance, ExpROIPropertyType.Positive, m_CurIndex);
                    }
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].Polarity = NegativeRBtn.Checked ? ExpROIPropertyType.Negative : ExpROIPropertyType.Positive;
                }
                else if (sender == ExpRoIIsBaseCkb)
                {
                    byte setValue = 0;
                    if (ExpRoIIsBaseCkb.Checked)
                    {
                        setValue = 1;
                    }
                    // The device takes the base flag as a byte, 1 when checked and 0 when not. The
                    // mirror stores the same value.
                    ObvoToS.ObvoToS_SetExpROIBaseEnable(this.Device.m_SizectorS_Instance, setValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].IsBase = ExpRoIIsBaseCkb.Checked ? (byte)1 : (byte)0;

                }
                else if (sender == ExpROIShapeCbx)
                {
                    // The combo box's SelectedIndex is cast straight to ExpROIShapeType, so the
                    // item order must match the enum's numeric values.
                    ExpROIShapeType setTypeValue = (ExpROIShapeType)ExpROIShapeCbx.SelectedIndex;
                    ObvoToS.ObvoToS_SetExpROIShape(this.Device.m_SizectorS_Instance, setTypeValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].shapeType = setTypeValue;

                }
                else if (sender == XCenterMPInt)
                {
                    ushort setXValue = (ushort)XCenterMPInt.Value;
                    ObvoToS.ObvoToS_SetExpROIXCenter(this.Device.m_SizectorS_Instance, setXValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].ExpROIXCenter = setXValue;

                }
                else if (sender == YCenterMPInt)
                {
                    ushort setYValue = (ushort)YCenterMPInt.Value;
                    ObvoToS.ObvoToS_SetExpROIYCenter(this.Device.m_SizectorS_Instance, setYValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].ExpROIYCenter = setYValue;

                }
                else if (sender == WidthMPInt)
                {
                    // A width below 2 is replaced by 2 and is not sent. The corrected value
                    // reaches the device only if the reset raises this handler again.
                    if (WidthMPInt.Value < 2)
                    {
                        WidthMPInt.Value = 2;
                        return;
                    }
                    ushort setWidthValue = (ushort)WidthMPInt.Value;
                    ObvoToS.ObvoToS_SetExpROIWidth(this.Device.m_SizectorS_Instance, setWidthValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].ExpROIWidth = setWidthValue;

                }
                else if (sender == HeightMPInt)
                {
                    ushort setHeightValue = (ushort)HeightMPInt.Value;
                    ObvoToS.ObvoToS_SetExpROIHeight(this.Device.m_SizectorS_Instance, setHeightValue, m_CurIndex);
                    m_MirroredSettings.ExpertSettings.ExpROIs[m_CurIndex].ExpROIHeight = setHeightValue;

                }
            }
        }

        /// <summary>
        /// Turns the LED-suppression options for exposures 1–3 on or off on the device. These
        /// values are written only to the device, not to the mirror.
        /// </summary>
        private void LEDSuppress_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == SuppressExpo1EnableCkb)
                {
                    if (SuppressExpo1EnableCkb.Checked)
                    {
                        Device.SuppressExpo1Enable = 1;
                    }
                    else
                    {
                        Device.SuppressExpo1Enable = 0;
                    }
                }
                else if (sender == SuppressExpo2EnableCkb)
                {
                    if (SuppressExpo2EnableCkb.Checked)
                    {
                        Device.SuppressExpo2Enable = 1;
                    }
                    else
                    {
                        Device.SuppressExpo2Enable = 0;
                    }
                }
                else if (sender == SuppressExpo3EnableCkb)
                {
                    if (SuppressExpo3EnableCkb.Checked)
                    {
                        // Exposure 3 can be enabled only on firmware from 15.39 up to but not
                        // including 100, or from 102.24 up to but not including 200. For example,
                        // 15.39 is accepted and 102.20 is refused.
                        if ((Device.CurrentDeviceInfo.FWVersion >= 15.39f && Device.CurrentDeviceInfo.FWVersion < 100f) ||
                            (Device.CurrentDeviceInfo.FWVersion >= 102.24f && Device.CurrentDeviceInfo.FWVersion < 200f))
                        {
                            Device.SuppressExpo3Enable = 1;
                        }
                        else
                        {
                            // On refused firmware, the device is given 0 and the box is unchecked,
                            // so the UI matches the device.
                            Device.SuppressExpo3Enable = 0;
                            SuppressExpo3EnableCkb.Checked = false;
                        }
                    }
                    else
                    {
                        Device.SuppressExpo3Enable = 0;
                        SuppressExpo3EnableCkb.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the advanced auto-HDR flags and the source of the prejudge-pattern gain. The
        /// gain source is either the fixed value or the gain editor's value, which is used only
        /// when manual mode is checked.
        /// </summary>
        private void AutoHDRAdvanceSettings_ValueChanged(object sender, EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == AutoHDRAdvanceSettingsEnableCkb)
                {
                    if (AutoHDRAdvanceSettingsEnableCkb.Checked)
                    {
                        Device.AutoHDRAdvanceSettingsEnable = 1;
                    }
                    else
                    {
                        Device.AutoHDRAdvanceSettingsEnable = 0;
                    }
                }
                else if (sender == DiffPrejudgePatternEnableCkb)
                {
                    if (DiffPrejudgePatternEnableCkb.Checked)
                    {
                        Device.DiffPrejudgePatternEnable = 1;
                    }
                    else
                    {
                        Device.DiffPrejudgePatternEnable = 0;
                    }
                }
                else if (sender == UseSameGainAs3DRatio)
                {
                    // Only the radio button becoming checked acts. It sends gain 7 and locks the
                    // gain editor.
                    if (UseSameGainAs3DRatio.Checked)
                    {
                        Device.PrejudgePatternGain = 7;
                        PrejudgePatternGainMpIntSettingItem.Enabled = false;
                    }
                }
                else if (sender == ManualSetGainRatio)
                {
                    // Switching to manual mode re-enables the editor and sends its current value
                    // straight away.
                    if (ManualSetGainRatio.Checked)
                    {
                        PrejudgePatternGainMpIntSettingItem.Enabled = true;
                        Device.PrejudgePatternGain = (byte)PrejudgePatternGainMpIntSettingItem.Value;
                    }
                }
                else if (sender == PrejudgePatternGainMpIntSettingItem)
                {
                    // Edits in the gain editor are sent only in manual mode. Otherwise the fixed
                    // gain stays on the device.
                    if(ManualSetGainRatio.Checked)
                        Device.PrejudgePatternGain = (byte)PrejudgePatternGainMpIntSettingItem.Value;
                }
            }
        }

        #endregion
    }
}
