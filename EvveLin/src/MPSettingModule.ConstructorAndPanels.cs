/*
 * Manages the collapsible settings sections of a device settings control and sends a few expert
 * options straight to the connected device. Each section has a header label that works as a
 * toggle. Its click handler compares the label text with the expanded heading, translated for both
 * the current and the previous language, then calls a Set…Pnl method. That method shows or hides
 * the section's panels, rewrites the arrow heading and recolours the label. The constructor builds
 * and translates the UI, starts the Auto HDR UI update thread, rearranges MainPnl so the expert
 * panel sits inside NoScrollOnFocusPnl, and collapses four sections. The flip, anti-lamp-flicker
 * and monitor-position handlers write to Device only while IsDeviceUpdateNeeded returns true, and
 * a table of English/Chinese pairs covers the headings and labels.
 */
#pragma warning disable CS4014 // Suppress warnings that Task(async method) isn't awaited
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace EvveLin
{
    public partial class MPSettingModule :UserControl
    {
        /// <summary>
        /// Current UI language code; starts as "en-us".
        /// </summary>
        string m_Language = "en-us";
        /// <summary>
        /// Language in use before the latest switch. The toggle handlers also compare heading text
        /// against this language. A label still showing the previous language's ▼ heading is
        /// therefore read as expanded and gets collapsed, not reopened.
        /// </summary>
        string m_LastLanguage = "en-us";

        List<Label> CorrDisParamValLblList = new List<Label>();
        List<Panel> CorrDisParamPnlList = new List<Panel>();

        // Variables for expert settings panel
        PanelNoScrollOnFocus NoScrollOnFocusPnl = new PanelNoScrollOnFocus();
        /// <summary>
        /// English key for the X label of the exposure ROI controls. SetExpROISettingUI sets it to
        /// "X0:" or "XCenter:" depending on firmware, then passes it through Translate for
        /// XCenterMPInt.
        /// </summary>
        string m_ExpROIXStr = "X0:";
        /// <summary>
        /// Y counterpart of m_ExpROIXStr. SetExpROISettingUI sets it to "Y0:" or "YCenter:" and
        /// translates it for YCenterMPInt.
        /// </summary>
        string m_ExpROIYStr = "Y0:";
        /// <summary>
        /// Base Y limit. On older firmware, SetExpROISettingUI doubles it and uses 2280 as the
        /// maximum of both YCenterMPInt and HeightMPInt.
        /// </summary>
        int ExpROIYBasicUIMaxVal = 1140;

        /// <summary>
        /// Shared by both flip check boxes, which are told apart by sender. Checking a box asks for
        /// confirmation with an OK/Cancel box whose default button is Cancel (Button2), so pressing
        /// Enter declines. OK writes 1 to the device flag; Cancel unchecks the box again and writes
        /// 0. Unchecking writes 0 without asking. Nothing reaches Device unless
        /// IsDeviceUpdateNeeded returns true.
        /// </summary>
        private void Filp_ValueChanged(System.Object sender, System.EventArgs e)
        {
            if (IsDeviceUpdateNeeded())
            {
                if (sender == SetXFlipCb)
                {
                    if (SetXFlipCb.Checked)
                    {
                        MessageBoxButtons messButton = MessageBoxButtons.OKCancel;
                        // The prompt warns that with this flip enabled, the 3D display of some
                        // data will not be flipped. Only an explicit OK counts as consent.
                        DialogResult dr = MessageBox.Show("启用该设置对部分数据3D显示不会翻转!", "提示", messButton, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                        if (dr == DialogResult.OK)
                        {
                            Device.FlipXEnable = 1;
                        }
                        else
                        {
                            // Unchecking the box keeps the UI in step with the 0 written to
                            // FlipXEnable on the next line.
                            SetXFlipCb.Checked = false;
                            Device.FlipXEnable = 0;
                        }
                    }
                    else
                    {
                        Device.FlipXEnable = 0;
                    }
                }

                // A separate if rather than else-if. Since sender can equal only one box, at most
                // one of the two blocks runs per event.
                if (sender == SetYFlipCb)
                {
                    if (SetYFlipCb.Checked)
                    {
                        MessageBoxButtons messButton = MessageBoxButtons.OKCancel;
                        // Same confirmation as for X, with the same Cancel default.
                        DialogResult dr = MessageBox.Show("启用该设置对部分数据3D显示不会翻转!", "提示", messButton, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
                        if (dr == DialogResult.OK)
                        {
                            Device.FlipYEnable = 1;
                        }
                        else
                        {
                            // Unchecking on Cancel keeps the box in step with FlipYEnable = 0.
                            SetYFlipCb.Checked = false;
                            Device.FlipYEnable = 0;
                        }
                    }
                    else
                    {
                        Device.FlipYEnable = 0;
                    }
                }
            }
        }

        /// <summary>
        /// SelectedIndex is -1 while the list is empty or just cleared, for example during
        /// Items.Clear in InitComboBox, and the guard ignores that case. The cast uses the list
        /// position as the enum's numeric value. It matches the right member only while the members
        /// are numbered 0, 1, 2… in the order InitComboBox adds them.
        /// </summary>
        private void AntilampFlickerModeCbx_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (IsDeviceUpdateNeeded() && (AntilampFlickerModeCbx.SelectedIndex >= 0))
            {
                Device.AntiLampFlickerMode = (BraveTro.AntiLampFlickerModeType)AntilampFlickerModeCbx.SelectedIndex;
            }
        }

        /// <summary>
        /// Shared by the eight position boxes. A change to either the X or the Y box of a position
        /// sends both current values for that index (0–3) in one SetMonitorPosition call. For
        /// example, editing Pos2YTb to 300 while Pos2XTb holds 120 sends (2, 120, 300).
        /// </summary>
        private void MonitorPosition_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (IsDeviceUpdateNeeded() == true)
                {
                    // Starts false, so a sender that matches none of the four pairs also ends in
                    // the failure message below.
                    bool bValidFlag = false;
                    ushort usPosX, usPosY;
                    if ((object)sender == (object)Pos0XTb || (object)sender == (object)Pos0YTb)
                    {
                        usPosX = (ushort)Pos0XTb.Value;
                        usPosY = (ushort)Pos0YTb.Value;
                        // The device call's boolean result becomes the success flag; the box
                        // values are cast to ushort before sending.
                        bValidFlag = Device.SetMonitorPosition(0, usPosX, usPosY);
                    }
                    else if ((object)sender == (object)Pos1XTb || (object)sender == (object)Pos1YTb)
                    {
                        usPosX = (ushort)Pos1XTb.Value;
                        usPosY = (ushort)Pos1YTb.Value;
                        bValidFlag = Device.SetMonitorPosition(1, usPosX, usPosY);
                    }
                    else if ((object)sender == (object)Pos2XTb || (object)sender == (object)Pos2YTb)
                    {
                        usPosX = (ushort)Pos2XTb.Value;
                        usPosY = (ushort)Pos2YTb.Value;
                        bValidFlag = Device.SetMonitorPosition(2, usPosX, usPosY);
                    }
                    else if ((object)sender == (object)Pos3XTb || (object)sender == (object)Pos3YTb)
                    {
                        usPosX = (ushort)Pos3XTb.Value;
                        usPosY = (ushort)Pos3YTb.Value;
                        bValidFlag = Device.SetMonitorPosition(3, usPosX, usPosY);
                    }

                    // A false return from SetMonitorPosition shows the "setting failed" message;
                    // the boxes keep their new values either way.
                    if (!bValidFlag)
                    {
                        MessageBox.Show("设置失败!");
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Any exception thrown while reading the boxes or calling the device ends in the
                // same failure message instead of leaving the handler.
                MessageBox.Show("设置失败!");
            }
        }

        // Basic UI hide & show control

        void SetBasicPnl(bool Show)
        {
            // When expanding, ROIPnl follows m_ROIVisible, so ROI stays hidden while that flag is
            // false; the other three panels are always shown. Collapsing hides all four regardless
            // of flags. Basic sections use ColorMediumMain when open and SlateGray when closed.
            if (Show == true)
            {
                WorkingModePnl.Visible = true;
                PixelBinningPnl.Visible = true;
                TriggerSourcePnl.Visible = true;
                ROIPnl.Visible = m_ROIVisible;
                // The ▼/► prefix written here is what the click handler reads back to decide the
                // state. This string must match the one in BasicLbl_Click and the entries in the
                // translation table exactly.
                BasicLbl.Text = Translate(" ▼ Basic");
                BasicLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                WorkingModePnl.Visible = false;
                PixelBinningPnl.Visible = false;
                TriggerSourcePnl.Visible = false;
                ROIPnl.Visible = false;
                BasicLbl.Text = Translate(" ► Basic");
                BasicLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void BasicLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetBasicPnl(BasicLbl.Text != Translate(" ▼ Basic") && BasicLbl.Text != Translate(" ▼ Basic", m_LastLanguage));
        }

        /// <summary>
        /// Per-panel flags, all starting true. SetPostProcessPnl and SetExposurePnl read them when
        /// expanding instead of forcing those panels visible, so a panel hidden for another reason
        /// stays hidden after the section is reopened.
        /// </summary>
        bool m_RTMatrixPnlVisible = true;
        bool m_DataRangePnlVisible = true;
        bool m_ExposureModePnlVisible = true;
        bool m_AutoHDRSettingPnlVisible = true;
        bool m_AutoHDRResultPnlVisible = true;

        // Multihead UI hide & show control
        void SetMultiHeadPnl(bool Show)
        {
            // Expanding shows the merge-parameter and projection-mode panels together; collapsing
            // hides both. The heading is translated each time so it follows the current language.
            if (Show == true)
            {
                MergeParametersPnl.Visible = true;
                ProjectionModePnl.Visible = true;
                // Must match the text tested in MultiHeadLbl_Click, or clicks would no longer
                // recognise the expanded state.
                MultiHeadLbl.Text = Translate(" ▼ Multi Head");
                MultiHeadLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                MergeParametersPnl.Visible = false;
                ProjectionModePnl.Visible = false;
                MultiHeadLbl.Text = Translate(" ► Multi Head");
                MultiHeadLbl.BackColor = Color.SlateGray;
            }
        }


        // Function in UI label click event
        private void MultiHeadLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetMultiHeadPnl(MultiHeadLbl.Text != Translate(" ▼ Multi Head") && MultiHeadLbl.Text != Translate(" ▼ Multi Head", m_LastLanguage));
        }


        // Exposure UI hide & show control
        void SetExposurePnl(bool Show)
        {
            // Of the eight exposure panels, four follow their flags when expanding: AutoHDRResult,
            // AutoHDRSetting, ExposureMode and MultiHeadExpoVar. The 2D, 3D, gain and
            // exposure-number panels are always shown. Collapsing hides all eight.
            if (Show == true)
            {
                AutoHDRResultPnl.Visible = m_AutoHDRResultPnlVisible;
                AutoHDRSettingPnl.Visible = m_AutoHDRSettingPnlVisible;
                ExposureI2DPnl.Visible = true;
                ExposureI3DPnl.Visible = true;
                GainPnl.Visible = true;
                ExposureNumberPnl.Visible = true;
                ExposureModePnl.Visible = m_ExposureModePnlVisible;
                MultiHeadExpoVarPnl.Visible = m_MultiHeadExpoVarVisible;
                // The expanded heading text is what ExposureLbl_Click compares against, in both
                // the current and the last language.
                ExposureLbl.Text = Translate(" ▼ Exposure");
                ExposureLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                AutoHDRResultPnl.Visible = false;
                AutoHDRSettingPnl.Visible = false;
                ExposureI2DPnl.Visible = false;
                ExposureI3DPnl.Visible = false;
                GainPnl.Visible = false;
                ExposureNumberPnl.Visible = false;
                ExposureModePnl.Visible = false;
                MultiHeadExpoVarPnl.Visible = false;
                ExposureLbl.Text = Translate(" ► Exposure");
                ExposureLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void ExposureLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetExposurePnl(ExposureLbl.Text != Translate(" ▼ Exposure") && ExposureLbl.Text != Translate(" ▼ Exposure", m_LastLanguage));
        }

        // External Exposure UI hide & show control
        void SetExternalExposurePnl(bool Show)
        {
            // Shows or hides the gain, time and enable panels as a group. The constructor starts
            // this section collapsed.
            if (Show == true)
            {
                ExternalExposureGainPnl.Visible = true;
                ExternalExposureTimePnl.Visible = true;
                ExternalExposureEnablePnl.Visible = true;
                ExternalExposureLbl.Text = Translate(" ▼ External Exposure");
                ExternalExposureLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                ExternalExposureGainPnl.Visible = false;
                ExternalExposureTimePnl.Visible = false;
                ExternalExposureEnablePnl.Visible = false;
                ExternalExposureLbl.Text = Translate(" ► External Exposure");
                ExternalExposureLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void ExternalExposureLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetExternalExposurePnl(ExternalExposureLbl.Text != Translate(" ▼ External Exposure") && ExternalExposureLbl.Text != Translate(" ▼ External Exposure", m_LastLanguage));
        }

        // 3D Reconstruction UI hide & show control
        void SetReconstructionPnl(bool Show)
        {
            // Shows or hides the four reconstruction panels as a group. The constructor starts
            // this section collapsed.
            if (Show == true)
            {
                PreProcessPnl.Visible = true;
                BurrRemovalFilterPnl.Visible = true;
                ValidPointJudgementPnl.Visible = true;
                OverExposureFilterPnl.Visible = true;
                ReconstructionLbl.Text = Translate(" ▼ Reconstruction");
                ReconstructionLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                PreProcessPnl.Visible = false;
                BurrRemovalFilterPnl.Visible = false;
                ValidPointJudgementPnl.Visible = false;
                OverExposureFilterPnl.Visible = false;
                ReconstructionLbl.Text = Translate(" ► Reconstruction");
                ReconstructionLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void ReconstructionLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetReconstructionPnl(ReconstructionLbl.Text != Translate(" ▼ Reconstruction") && ReconstructionLbl.Text != Translate(" ▼ Reconstruction", m_LastLanguage));
        }

        //Post-Process UI hide & show control
        void SetPostProcessPnl(bool Show)
        {
            // DataRangePnl and RTMatrixPnl follow their flags when expanding; DataScalePnl and
            // DataFormatPnl are always shown. The constructor starts this section collapsed.
            if (Show)
            {
                DataRangePnl.Visible = m_DataRangePnlVisible;
                DataScalePnl.Visible = true;
                RTMatrixPnl.Visible = m_RTMatrixPnlVisible;
                DataFormatPnl.Visible = true;
                PostProcessLbl.Text = Translate(" ▼ Post-Process");
                PostProcessLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                DataRangePnl.Visible = false;
                DataScalePnl.Visible = false;
                RTMatrixPnl.Visible = false;
                DataFormatPnl.Visible = false;
                PostProcessLbl.Text = Translate(" ► Post-Process");
                PostProcessLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void PostProcessLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetPostProcessPnl(PostProcessLbl.Text != Translate(" ▼ Post-Process") && PostProcessLbl.Text != Translate(" ▼ Post-Process", m_LastLanguage));
        }

        // I/O UI Pin Setting hide & show control
        void SetIOPnl(bool Show)
        {
            // Unlike the other sections, the I/O heading is not passed through Translate, and the
            // table has no I/O heading pair. The label therefore reads " ▼ I/O" or " ► I/O" in
            // every language.
            if (Show == true)
            {
                HWTriggerSettingPnl.Visible = true;
                O1SettingPnl.Visible = true;
                O0SettingPnl.Visible = true;
                PinValuePnl.Visible = true;
                IOLbl.Text = " ▼ I/O";
                IOLbl.BackColor = UIUtils.ColorMediumMain;
            }
            else
            {
                HWTriggerSettingPnl.Visible = false;
                O1SettingPnl.Visible = false;
                O0SettingPnl.Visible = false;
                PinValuePnl.Visible = false;
                IOLbl.Text = " ► I/O";
                IOLbl.BackColor = Color.SlateGray;
            }
        }

        // Function in UI label click event
        private void IOLbl_Click(object sender, System.EventArgs e)
        {
            // Because the heading is never translated, one plain comparison is enough. Any text
            // other than the expanded heading causes an expand.
            SetIOPnl(IOLbl.Text != " ▼ I/O");
        }

        /// <summary>
        /// Expert-area section: ColorExpert when open and DimGray when closed, unlike the basic
        /// sections' ColorMediumMain/SlateGray. Shows or hides the parameter and parameter-file
        /// panels together.
        /// </summary>
        void SetCorrectDistortionPnl(bool Show)
        {
            if (Show == true)
            {
                CorrectDistortionParamsPnl.Visible = true;
                CorrectDistortionParamFilePnl.Visible = true;
                CorrectDistortionLbl.Text = Translate(" ▼ Correct Distortion Settings");
                CorrectDistortionLbl.BackColor = UIUtils.ColorExpert;
            }
            else
            {
                CorrectDistortionParamsPnl.Visible = false;
                CorrectDistortionParamFilePnl.Visible = false;
                CorrectDistortionLbl.Text = Translate(" ► Correct Distortion Settings");
                CorrectDistortionLbl.BackColor = Color.DimGray;
            }
        }

        // Function in UI label click event
        private void CorrectDistortionLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetCorrectDistortionPnl(CorrectDistortionLbl.Text != Translate(" ▼ Correct Distortion Settings") && CorrectDistortionLbl.Text != Translate(" ▼ Correct Distortion Settings", m_LastLanguage));
        }

        // Exposure UI hide & show control
        void SetExpertExposurePnl(bool Show)
        {
            // Expert exposure section grouping the exposure ROI panel and the suppress-exposure
            // panel; both are always shown together when expanded.
            if (Show == true)
            {
                ExpROISettingsPnl.Visible = true;
                SuppressExposureSettingsPnl.Visible = true;
                ExpertExposureLbl.Text = Translate(" ▼ Exposure Settings");
                ExpertExposureLbl.BackColor = UIUtils.ColorExpert;
            }
            else
            {
                ExpROISettingsPnl.Visible = false;
                SuppressExposureSettingsPnl.Visible = false;
                ExpertExposureLbl.Text = Translate(" ► Exposure Settings");
                ExpertExposureLbl.BackColor = Color.DimGray;
            }
        }

        // Function in UI label click event
        private void ExpertExposureLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetExpertExposurePnl(ExpertExposureLbl.Text != Translate(" ▼ Exposure Settings") && ExpertExposureLbl.Text != Translate(" ▼ Exposure Settings", m_LastLanguage));
        }

        /// <summary>
        /// Expert section with a single flip panel, whose check boxes are handled by
        /// Filp_ValueChanged above.
        /// </summary>
        void SetExpertFlipSettingsPnl(bool Show)
        {
            if (Show == true)
            {
                FlipSettingsPnl.Visible = true;
                ExpertFlipSettingsLbl.Text = Translate(" ▼ Flip Settings");
                ExpertFlipSettingsLbl.BackColor = UIUtils.ColorExpert;
            }
            else
            {
                FlipSettingsPnl.Visible = false;
                ExpertFlipSettingsLbl.Text = Translate(" ► Flip Settings");
                ExpertFlipSettingsLbl.BackColor = Color.DimGray;
            }
        }

        // Function in UI label click event
        private void ExpertFlipSettingsLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetExpertFlipSettingsPnl(ExpertFlipSettingsLbl.Text != Translate(" ▼ Flip Settings") && ExpertFlipSettingsLbl.Text != Translate(" ▼ Flip Settings", m_LastLanguage));
        }

        // Other settings UI hide & show control
        void SetExpertOtherBasicSettingsPnl(bool Show)
        {
            // Expert section holding the anti-lamp-flicker and monitor-position panels, whose
            // controls are handled by AntilampFlickerModeCbx_SelectedIndexChanged and
            // MonitorPosition_TextChanged.
            if (Show == true)
            {
                AntiLampFlickerModePnl.Visible = true;
                MonitorPositionSettingsPnl.Visible = true;

                ExpertOtherBasicSettingsLbl.Text = Translate(" ▼ Other Settings");
                ExpertOtherBasicSettingsLbl.BackColor = UIUtils.ColorExpert;
            }
            else
            {
                AntiLampFlickerModePnl.Visible = false;
                MonitorPositionSettingsPnl.Visible = false;
                ExpertOtherBasicSettingsLbl.Text = Translate(" ► Other Settings");
                ExpertOtherBasicSettingsLbl.BackColor = Color.DimGray;
            }
        }

        // Function in UI label click event
        private void ExpertOtherBasicSettingsLbl_Click(object sender, System.EventArgs e)
        {
            // UI Language Setting
            SetExpertOtherBasicSettingsPnl(ExpertOtherBasicSettingsLbl.Text != Translate(" ▼ Other Settings") && ExpertOtherBasicSettingsLbl.Text != Translate(" ▼ Other Settings", m_LastLanguage));
        }

        // Translate Setting
        string[] zh_cnLan = new string[]{
            " ▼ Basic", " ▼ 基本",       
            " ► Basic",  " ► 基本",
            " ● Working Mode", " ● 工作模式",
            "Fast", "快速",
            "Standard", "标准",
            "Precise", "精准",
            "Super-Precise","超准",
            "White", "白照明",
            "Black", "无照明",
            "Grid", "网格投影",
            "Exposure Prediction", "曝光强度预测",
            "Expert:", "    专业:",
            "Super Fast", "超快",
            "SDynamic", "超动态",
            "ZMin", "高度下限",
            "ZMax", "高度上限",
            "AntiNoiseLevel","抗噪系数",
            " ● Pixel Binning", " ● 像素合并功能",
            "Binning Enable", "启用像素合并",
            " ● Region Of Interest", " ● 兴趣区域",
            "X Start:", "X起始:",
            "Y Start:", "Y起始:",
            "← Left", "← 左",
            "Right →", "   右 →",
            "← Up", "← 上",
            "Down →", "   下 →",
            "← Small", "← 小",
            "Large →", "   大 →",
            "Width:", "宽度:",
            "Height:", "高度:",
            " ● Trigger Source", " ● 触发模式", 
            "Software Trigger Only", "软件触发",
            "Keep Running(Auto Trigger)", "自动连续触发",
            "External Hard Trigger I(0)", "硬件触发 I(0)",
            "External Hard Trigger I(1)", "硬件触发 I(1)",
            " ▼ Multi Head", " ▼ 多头",  
            " ► Multi Head",  " ► 多头",
            " ● Projection Mode", " ● 投影模式",
            "Projector 0 Enable",  "启用投影0",
            "Projector 1 Enable",  "启用投影1",
            "Projector 2 Enable",  "启用投影2",
            "Projector 3 Enable",  "启用投影3",
            " ● Merge Parameters",  " ● 合并参数",
            "Param0:", "参数0:",
            "Param1:", "参数1:",
            "Param2:", "参数2:",
            "Param3:", "参数3:",
            "Th:", "阈值:",
            "Num:", "数量:",
            "Professional Setting", "专业设置",
            " ▼ Exposure", " ▼ 曝光",
            " ► Exposure", " ► 曝光",
            " ● Exposure Mode", " ● 曝光模式",
            "Manual", "手动模式",
            "Manual Repeat", "手动多次平均模式",
            "Auto NHDR", "指定次数自动曝光",
            "Auto PHDR", "指定质量自动曝光",
            " ● Exposure Number", " ● 曝光次数",
            "Single Exposure", "1次曝光",
            "Double Exposure", "2次曝光",
            "Triple Exposure", "3次曝光",
            " ● Gain", " ● 用户增益",
            "Gain", "用户增益",
            " ● 3D Exposure Intensity (Manual)", " ● 3D曝光强度(手动模式)",
             "1st", "第1次",
             "2nd", "第2次",
             "3rd", "第3次",
             " ● 2D Exposure Intensity", " ● 2D曝光强度",
             "2D", "2D",
             " ● Multi Head Exposure Variance", " ● 多头曝光差异",
             "Mode", "差异模式",
             "Ratio", "差异比",
             "Close", "关闭",
             " ● Auto HDR Setting", " ● 自动曝光设置",
             "Priority", "优先级",
             "← Cmplt.", "← 完整性",
             "Rpt. →", "重复精度 →",
             "Quality", "质量阈值",
             "(For Auto PHDR)", "(对指定质量自动曝光)",
             "← Loose", "← 宽松",
             "Tight →", "严格 →",
             "Loose →", "宽松 →",
             "← Tight", "← 严格",
             " ● Auto HDR Result", " ● 自动曝光结果反馈",
             "Score : ", "质量得分: ",
             "Apply to Manual", "应用到手动模式",
             " ● External Exposure Enable", " ● 外部曝光使能",
             "White Enable", "白光使能",
             "RGB Enable", "RGB使能",
             " ▼ External Exposure", " ▼ 外部曝光",
             " ► External Exposure", " ► 外部曝光",
             " ● External Exposure Time (us)", " ● 外部曝光时间 (单位：us)",
             "Red", "红照明",
             "Green", "绿照明",
             "Blue", "蓝照明",
             " ● External Exposure Gain", " ● 外部曝光增益",
             " ▼ Reconstruction", " ▼ 重构",
             " ► Reconstruction", " ► 重构",
             " ● Over-Exposure Filter", " ● 过曝滤除",
             "Auto", "自动模式",
             "Th:", "阈值:",
             " ● Valid Point Judgement", " ● 有效点判断",
             "Th0:", "阈值0:",
             "Th1:", "阈值1:",
             " ● Burr Removal Filter", " ● 飞点剔除",
             " ● Pre-Process", " ● 预处理",
             "N:", "次数:",
            " ▼ Post-Process", " ▼ 后处理",
            " ► Post-Process", " ► 后处理",
             " ● 3D Data Format", " ● 3D点云格式",
             "Float Point Cloud", "浮点数点云",
             "Fix Point Cloud", "定点数点云",
             "Fix Z Map", "深度图",
             "Fix Z Map Simple", "简化的深度图",
             " ● RT Matrix (unit: mm)", " ● 矩阵变换 (单位: mm)",
             "RT Matrix Enabled", "启用矩阵变换",
             "Set by Parameter:", "通过参数设置:",
             "Set by Matrix:", "通过矩阵设置:",
             " ● Fix Point Data Scale (unit: mm)", " ● 定点数转换 (单位: mm)",
             "X0 Position", "X0坐标值",
             "Y0 Position", "Y0坐标值",
             "Z0 Position", "Z0坐标值",
             "X Increment", "X增量",
             "Y Increment", "Y增量",
             "Z Increment", "Z增量",
             " ● Range Check (unit: mm)", " ● 范围检查 (单位: mm)",
             "Range Check Enabled", "启用范围检查",
             "X Min", "X最小值",
             "Y Min", "Y最小值",
             "Z Min", "Z最小值",
             "X Max", "X最大值",
             "Y Max", "Y最大值",
             "Z Max", "Z最大值",
             " ● I/O Pin Value", " ● I/O管脚值",
             "Manual Refresh", "手动刷新",
             "Toggle", "翻转",
             " ● Output Pin 0 Setting", " ● 输出管脚0的设置",
             "User Controlled", "用户控制",
             "Special Function : Init. Done", "特殊功能 : 初始化状态",
             "Special Function : During Exposure", "特殊功能 : 正在曝光状态",
             "Special Function : Busy", "特殊功能 : 繁忙状态",
             "Special Function : Trigger External Exposure", "特殊功能 : 触发外部曝光",
             "Polarity Reversed for Special Function", "反转特殊功能信号极性",
             " ● Output Pin 1 Setting", " ● 输出管脚1的设置",
             " ● Hardware Trigger Pin Setting", " ● 硬件触发管脚的设置",
             "Delay:", "延时:",
             "(delay time = value * 0.1ms)", "(延时 = 数值 * 0.1ms)",
             "Polarity Reversed", "反转极性",
             "  General", "  通用",
             " ● Auto Sleep Setting (unit: ms)", " ● 自动休眠设置 (单位: ms)",
             "Enable", "启用",
             " ● Correct Distortion Setting", " ● 矫正畸变设置",
             " ● Default Setting", " ● 默认设置",
             "Save as Default", "上传为设备默认设置",
             "Load Default", "载入设备默认设置",
             "Set SuperFast mode fail : Can't satisfy height range or anti-noise level.", "设置超快模式失败：无法满足当前高度范围或抗噪系数。",
             "Check correct distortion param error, can not enable correct distortion!", "检查矫正畸变参数无效, 无法启用矫正畸变",
             "Device Disconnected.", "设备未连接",
             " ▼ Correct Distortion Settings", " ▼ 矫正畸变设置",
             " ► Correct Distortion Settings", " ► 矫正畸变设置",
             " ● Correct Distortion Params", " ● 矫正畸变参数",
             " * Correct Distortion can make data converges to a plane by calculating parameters", " * 矫正畸变通过计算参数使相机拍摄的数据趋近于一个平面",
             "Proj0", "投影0",
             "Proj1", "投影1",
             "Proj2", "投影2",
             "Proj3", "投影3",
             "Read Correct Param", "读取矫正参数",
             "Do Correct Distortion", "矫正畸变",
             " ● Correct Distortion Param File", " ● 矫正畸变参数文件",
             " * Save or load Correct Distortion Params File", " * 保存或读取矫正畸变参数文件",
             "Save Correct File", "保存矫正参数文件",
             "Load Correct File", "加载矫正参数文件",
             " ▼ Exposure Settings", " ▼ 曝光设置",
             " ► Exposure Settings", " ► 曝光设置",
             " ● Exposure ROI Settings", " ● 曝光区域设置",
             " * You can set exposure ROI regiom of the projector (based on projector coordinates)", " * 可调整投影的曝光区域(基于投影坐标)",
             "Shape:", "形状:",
             "Num:",  "数量:",
             "Index:", "序号:",
             "Is Base", "基准面",
             "Property:", "极性:",
             "Positive", "正",
             "Negative", "负",
             "Exposure ROI Shape:", "形状",
             "X0:", "X起始:",
             "Y0:", "Y起始:",
             "XCenter:", "中心X:",
             "YCenter:", "中心Y:",
             "Width:", "宽度:",
             "Height:", "高度:",
             " * You can adjust the power level of the projector to change the brightness of the image", " * 可调整投影的功率大小,改变图像的亮度",
             " ● Suppress Exposure Settings", " ● 曝光抑制设置",
             " * Enable the suppress Exposure params can improved 3D images after overexposure", " * 曝光抑制开关，开启后可优化过曝后的3D图像",
             "Suppress 1", "抑制1",
             "Suppress 2", "抑制2",
             "Suppress 3", "抑制3",
             "Rect", "矩形",
             "Circle", "圆形",
             " ● Auto HDR Advance Settings Enable", "自动HDR高级设置使能",
             " * Auto HDR Advance Settings Enable", " * 自动HDR高级设置使能",
              "Enable Auto HDR Advance Settings", "自动HDR高级设置使能",
              " ● Diff Prejudge Pattern Enable", "● 差分预测图使能",
              "Diff Prejudge Pattern Enable", "差分预测图使能",
              " ● Prejudge Pattern Gain", " ● 预测图增益",
              "Prejudge Pattern Gain", "预测图增益",
              "Enable Diff Prejudge Pattern", "差分预测图使能",
              "Set Prejudge Pattern Gain:", "设置预测图增益",
              "Use Same Gain As 3D", "使用与3D相同的增益",
              "Manual Set", "手动设置",
              " ▼ Flip Settings", " ▼ 翻转设置",
              " ► Flip Settings", " ► 翻转设置",
              " ● Flip Settings", " ● 翻转设置",
              "Flip the direction of X or Y", " * 翻转X或Y的方向",
              "X Flip", "X翻转",
              "Y Flip", "Y翻转",
              " ▼ Other Settings", " ▼ 其他设置",
              " ► Other Settings", " ► 其他设置",
              " ● Anti-lamp Flicker Mode", " ● 抗频闪模式",
              " * Anti-lamp Flicker Mode, you can use it to reduce the interference of ambient light", " * 抗频闪模式，开启后能减小环境光对拍摄造成的干扰",
              "Anti-lamp Flicker Mode:", "抗频闪模式:",
              " ● MonitorPostion Settings", " ● 位置监控设置",
              " * Monitor postion params, you can use them to monitor the position of projectors", " * 高度监控参数，用于监视投影的三维高度, 有四个监视的位置可设置,单位为像素单位",
              "Pos0 X:", "位置0 X:",
              "Pos0 Y:", "位置0 Y:",
              "Pos1 X:", "位置1 X:",
              "Pos1 Y:", "位置1 Y:",
              "Pos2 X:", "位置2 X:",
              "Pos2 Y:", "位置2 Y:",
              "Pos3 X:", "位置3 X:",
              "Pos3 Y:", "位置3 Y:",
        };

        /// <summary>
        /// InitializeComponent runs first because every later step uses the designer-created
        /// controls.
        /// </summary>
        public MPSettingModule()
            : base()
        {
            InitializeComponent();
            BuildLanguage();
            ApplyLanguage();
            // Set after the language steps so this header carries the expert colour from the
            // start, matching its expanded state in SetCorrectDistortionPnl.
            CorrectDistortionLbl.BackColor = UIUtils.ColorExpert;

            // Initial URT parameter values: the three Theta values are 0, the three k values 1 and
            // the three b values 0.
            URTParamThetaXMPFloat.Value = 0;
            URTParamThetaYMPFloat.Value = 0;
            URTParamThetaZMPFloat.Value = 0;
            URTParamkXMPFloat.Value = 1;
            URTParamkYMPFloat.Value = 1;
            URTParamkZMPFloat.Value = 1;
            URTParambXMPFloat.Value = 0;
            URTParambYMPFloat.Value = 0;
            URTParambZMPFloat.Value = 0;
            // The enable flag is set after the thread is created and before Start, so it is
            // already true when AutoHDRUIUpdateThreadFn begins. Close clears the same flag.
            AutoHDRUIUpdateThread = new Thread(AutoHDRUIUpdateThreadFn);
            AutoHDRUIUpdateThreadEn = true;
            AutoHDRUIUpdateThread.Start();

            // Put UI in correct order
            MainPnl.Controls.Clear();
            // After MainPnl is cleared, NoScrollOnFocusPnl is added before FramePnl. ExpertPnl is
            // then moved into NoScrollOnFocusPnl, so it lies outside FramePnl and EnabledEx does
            // not reach it.
            MainPnl.Controls.Add(NoScrollOnFocusPnl);
            NoScrollOnFocusPnl.Dock = DockStyle.Top;
            // AutoSize together with Dock Top lets this panel's height follow its content, the
            // expert panel, inside MainPnl.
            NoScrollOnFocusPnl.AutoSize = true;
            NoScrollOnFocusPnl.AutoScroll = true;
            MainPnl.Controls.Add(FramePnl);

            // From here on, ExpertPnl's parent is NoScrollOnFocusPnl. ExpertSettingPnlParent moves
            // this wrapper, not ExpertPnl directly.
            ExpertPnl.Parent = NoScrollOnFocusPnl;

            InitCorrectDistortionControlList();
            // The correction parameter buffer is created with a fixed 40 floats, all zero until
            // filled.
            CorrectionParamStruct.CorrectionParam = new float[40];

            // These four sections start collapsed; the remaining sections keep their designer
            // visibility. Each call also writes its translated ► heading and the collapsed colour.
            SetExternalExposurePnl(false);
            SetReconstructionPnl(false);
            SetPostProcessPnl(false);
            SetIOPnl(false);
        }

        /// <summary>
        /// Does nothing while Device is null. Firmware 15.35 or lower, or above 100 up to 102.18,
        /// uses "X0:"/"Y0:" labels and raises the Y maxima to 2280. Any other version uses
        /// "XCenter:"/"YCenter:". For example: 15.35 is old style, 15.36 new, exactly 100 new,
        /// 101.0 old, 102.18 old, 102.19 new.
        /// </summary>
        public void SetExpROISettingUI()
        {
            if (Device != null)
            {
                if (Device.CurrentDeviceInfo.FWVersion <= 15.35f || (Device.CurrentDeviceInfo.FWVersion > 100 && Device.CurrentDeviceInfo.FWVersion <= 102.18f))
                {
                    // Computes 1140 * 2 = 2280. The else branch does not touch these maxima, so
                    // they keep whatever value they already had.
                    YCenterMPInt.MaxValue = (ExpROIYBasicUIMaxVal * 2);
                    HeightMPInt.MaxValue = (ExpROIYBasicUIMaxVal * 2);
                    m_ExpROIXStr = "X0:";
                    m_ExpROIYStr = "Y0:";
                }
                else
                {
                    m_ExpROIXStr = "XCenter:";
                    m_ExpROIYStr = "YCenter:";
                }
                // Runs in both branches, translating the stored key so the labels match the chosen
                // layout and the current language.
                XCenterMPInt.LabelText = Translate(m_ExpROIXStr);
                YCenterMPInt.LabelText = Translate(m_ExpROIYStr);
            }
        }

        /// <summary>
        /// Rebuilds both lists while keeping their selections. Each index is saved before
        /// Items.Clear, because clearing resets the selection to -1. Both lists are refilled from
        /// the same enums, so the saved index is still in range, and a saved -1 stays -1.
        /// </summary>
        void InitComboBox()
        {
            int cbxIndex = ExpROIShapeCbx.SelectedIndex;
            ExpROIShapeCbx.Items.Clear();
            foreach (var item in Enum.GetValues(typeof(BraveTro.ExpROIShapeType)))
            {
                // Shape names go through Translate, and the table has pairs such as "Rect" and
                // "Circle". The anti-lamp items below are added as the enum values themselves and
                // appear as their untranslated ToString text.
                ExpROIShapeCbx.Items.Add(Translate(item.ToString()));
            }
            ExpROIShapeCbx.SelectedIndex = cbxIndex;

            cbxIndex = AntilampFlickerModeCbx.SelectedIndex;
            AntilampFlickerModeCbx.Items.Clear();
            foreach (var item in Enum.GetValues(typeof(BraveTro.AntiLampFlickerModeType)))
            {
                AntilampFlickerModeCbx.Items.Add(item);
            }
            AntilampFlickerModeCbx.SelectedIndex = cbxIndex;
        }

        /// <summary>
        /// Only clears the flag the Auto HDR update thread was started with, then returns at once.
        /// </summary>
        public void Close()
        {
            AutoHDRUIUpdateThreadEn = false;
        }
        /// <summary>
        /// Plain wrapper over m_Device with no checks on set. SetExpROISettingUI skips its work
        /// while this is null.
        /// </summary>
        public BraveTro.ObvoToS Device
        {
            get { return m_Device; }
            set { m_Device = value; }
        }
        /// <summary>
        /// ExpertPnl is touched only when the value actually changes; setting the same value twice
        /// does nothing.
        /// </summary>
        public bool ExpertSettingVisible
        {
            get { return m_ExpertSettingVisible; }
            set
            {
                if (m_ExpertSettingVisible != value)
                {
                    m_ExpertSettingVisible = value;
                    ExpertPnl.Visible = m_ExpertSettingVisible;
                }
            }
        }
        /// <summary>
        /// Needed separately from EnabledEx because ExpertPnl lives under NoScrollOnFocusPnl,
        /// outside FramePnl. It also writes only when the value changes.
        /// </summary>
        public bool ExpertSettingEnabled
        {
            get { return m_ExpertSettingEnabled; }
            set
            {
                if (m_ExpertSettingEnabled != value)
                {
                    m_ExpertSettingEnabled = value;
                    ExpertPnl.Enabled = m_ExpertSettingEnabled;
                }
            }
        }
        /// <summary>
        /// After the constructor, the getter returns NoScrollOnFocusPnl. The setter moves that
        /// wrapper, carrying ExpertPnl with it, into the given control and docks it Fill instead of
        /// Top. The move is skipped only when value equals ExpertPnl's current parent.
        /// </summary>
        public Control ExpertSettingPnlParent
        {
            get { return ExpertPnl.Parent; }
            set
            {
                if (ExpertPnl.Parent != value)
                {
                    NoScrollOnFocusPnl.Parent = value;
                    NoScrollOnFocusPnl.Dock = DockStyle.Fill;
                }
            }
        }
        /// <summary>
        /// The stored value is readable at once. From another thread, BeginInvoke queues
        /// UpdateUIAccordingtoSettings on the UI thread without waiting. On that path the setter
        /// returns, and IsMirroredSettingsNull turns false, before the UI reflects the new
        /// settings.
        /// </summary>
        public BraveTro.SettingsStructType MirroredSettings
        {
            get { return m_MirroredSettings; }
            set {
                m_MirroredSettings = value;
                if (this.InvokeRequired)
                {
                    this.BeginInvoke((Action)(() =>
                    {
                        UpdateUIAccordingtoSettings(value);
                    }));
                }
                else
                {
                    UpdateUIAccordingtoSettings(value);
                }
                IsMirroredSettingsNull = false;
            }
        }
        /// <summary>
        /// True until MirroredSettings is first assigned; no code shown sets it back to true.
        /// </summary>
        public bool IsMirroredSettingsNull = true;
        /// <summary>
        /// Enables or disables FramePnl and its children only. The expert panel is not under
        /// FramePnl and is controlled through ExpertSettingEnabled instead.
        /// </summary>
        public bool EnabledEx
        {
            get { return FramePnl.Enabled; }
            set { FramePnl.Enabled = value; }
        }
    }
}
#pragma warning restore CS4014 // Suppress warnings that Task(async method) isn't awaited
