/*
 * Sets ranges, defaults and change handlers for the numeric inputs, then resumes the suspended
 * layouts of the panels.
 */
using System;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin
{
    public partial class MPSettingModule : System.Windows.Forms.UserControl
    {
        private void InitializeComponentPart7()
        {
            this.ExposureI3D1stMPFloat.Size = new System.Drawing.Size(337, 45);
            this.ExposureI3D1stMPFloat.TabIndex = 0;
            this.ExposureI3D1stMPFloat.TbxLocation = 94;
            this.ExposureI3D1stMPFloat.TotalIndex = 1000;
            this.ExposureI3D1stMPFloat.Value = float.NaN;
            this.ExposureI3D1stMPFloat.ValueIncrement = 0.1f;
            this.ExposureI3D1stMPFloat.ValueChanged += new System.EventHandler(this.ExposureI_ValueChanged);
            // 
            // GainMPInt
            // 
            this.GainMPInt.AutoSize = true;
            this.GainMPInt.BackColor = System.Drawing.Color.White;
            this.GainMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GainMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.GainMPInt.IsReadOnly = false;
            this.GainMPInt.LabelLocation = 40;
            this.GainMPInt.LabelText = "Gain";
            this.GainMPInt.Location = new System.Drawing.Point(0, 0);
            this.GainMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GainMPInt.MaxValue = 5;
            this.GainMPInt.MinValue = 0;
            this.GainMPInt.Name = "GainMPInt";
            this.GainMPInt.Size = new System.Drawing.Size(337, 45);
            this.GainMPInt.TabIndex = 0;
            this.GainMPInt.TbxLocation = 94;
            this.GainMPInt.Value = 0;
            this.GainMPInt.ValueChanged += new System.EventHandler(this.GainIsi_ValueChanged);
            // 
            // MergeParameters3MPInt
            // 
            this.MergeParameters3MPInt.AutoSize = true;
            this.MergeParameters3MPInt.BackColor = System.Drawing.Color.White;
            this.MergeParameters3MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeParameters3MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeParameters3MPInt.IsReadOnly = false;
            this.MergeParameters3MPInt.LabelLocation = 40;
            this.MergeParameters3MPInt.LabelText = "Param3:";
            this.MergeParameters3MPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeParameters3MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeParameters3MPInt.MaxValue = 7;
            this.MergeParameters3MPInt.MinValue = 0;
            this.MergeParameters3MPInt.Name = "MergeParameters3MPInt";
            this.MergeParameters3MPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeParameters3MPInt.TabIndex = 31;
            this.MergeParameters3MPInt.TbxLocation = 94;
            this.MergeParameters3MPInt.Value = 3;
            this.MergeParameters3MPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // MergeParameters2MPInt
            // 
            this.MergeParameters2MPInt.AutoSize = true;
            this.MergeParameters2MPInt.BackColor = System.Drawing.Color.White;
            this.MergeParameters2MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeParameters2MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeParameters2MPInt.IsReadOnly = false;
            this.MergeParameters2MPInt.LabelLocation = 40;
            this.MergeParameters2MPInt.LabelText = "Param2:";
            this.MergeParameters2MPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeParameters2MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeParameters2MPInt.MaxValue = 7;
            this.MergeParameters2MPInt.MinValue = 0;
            this.MergeParameters2MPInt.Name = "MergeParameters2MPInt";
            this.MergeParameters2MPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeParameters2MPInt.TabIndex = 31;
            this.MergeParameters2MPInt.TbxLocation = 94;
            this.MergeParameters2MPInt.Value = 3;
            this.MergeParameters2MPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // MergeParameters1MPInt
            // 
            this.MergeParameters1MPInt.AutoSize = true;
            this.MergeParameters1MPInt.BackColor = System.Drawing.Color.White;
            this.MergeParameters1MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeParameters1MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeParameters1MPInt.IsReadOnly = false;
            this.MergeParameters1MPInt.LabelLocation = 40;
            this.MergeParameters1MPInt.LabelText = "Param1:";
            this.MergeParameters1MPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeParameters1MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeParameters1MPInt.MaxValue = 7;
            this.MergeParameters1MPInt.MinValue = 0;
            this.MergeParameters1MPInt.Name = "MergeParameters1MPInt";
            this.MergeParameters1MPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeParameters1MPInt.TabIndex = 31;
            this.MergeParameters1MPInt.TbxLocation = 94;
            this.MergeParameters1MPInt.Value = 3;
            this.MergeParameters1MPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // MergeParameters0MPInt
            // 
            this.MergeParameters0MPInt.AutoSize = true;
            this.MergeParameters0MPInt.BackColor = System.Drawing.Color.White;
            this.MergeParameters0MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeParameters0MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeParameters0MPInt.IsReadOnly = false;
            this.MergeParameters0MPInt.LabelLocation = 40;
            this.MergeParameters0MPInt.LabelText = "Param0:";
            this.MergeParameters0MPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeParameters0MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeParameters0MPInt.MaxValue = 7;
            this.MergeParameters0MPInt.MinValue = 0;
            this.MergeParameters0MPInt.Name = "MergeParameters0MPInt";
            this.MergeParameters0MPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeParameters0MPInt.TabIndex = 31;
            this.MergeParameters0MPInt.TbxLocation = 94;
            this.MergeParameters0MPInt.Value = 3;
            this.MergeParameters0MPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // MergeNumberMPInt
            // 
            this.MergeNumberMPInt.AutoSize = true;
            this.MergeNumberMPInt.BackColor = System.Drawing.Color.White;
            this.MergeNumberMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeNumberMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeNumberMPInt.IsReadOnly = false;
            this.MergeNumberMPInt.LabelLocation = 40;
            this.MergeNumberMPInt.LabelText = "Num:";
            this.MergeNumberMPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeNumberMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeNumberMPInt.MaxValue = 4;
            this.MergeNumberMPInt.MinValue = 1;
            this.MergeNumberMPInt.Name = "MergeNumberMPInt";
            this.MergeNumberMPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeNumberMPInt.TabIndex = 31;
            this.MergeNumberMPInt.TbxLocation = 94;
            this.MergeNumberMPInt.Value = 1;
            this.MergeNumberMPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // MergeThresholdMPInt
            // 
            this.MergeThresholdMPInt.AutoSize = true;
            this.MergeThresholdMPInt.BackColor = System.Drawing.Color.White;
            this.MergeThresholdMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MergeThresholdMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MergeThresholdMPInt.IsReadOnly = false;
            this.MergeThresholdMPInt.LabelLocation = 40;
            this.MergeThresholdMPInt.LabelText = "Th:";
            this.MergeThresholdMPInt.Location = new System.Drawing.Point(0, 0);
            this.MergeThresholdMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MergeThresholdMPInt.MaxValue = 7;
            this.MergeThresholdMPInt.MinValue = 0;
            this.MergeThresholdMPInt.Name = "MergeThresholdMPInt";
            this.MergeThresholdMPInt.Size = new System.Drawing.Size(337, 65);
            this.MergeThresholdMPInt.TabIndex = 31;
            this.MergeThresholdMPInt.TbxLocation = 94;
            this.MergeThresholdMPInt.Value = 3;
            this.MergeThresholdMPInt.ValueChanged += new System.EventHandler(this.MergeParameters_ValueChanged);
            // 
            // ROIHeightMPInt
            // 
            this.ROIHeightMPInt.AutoSize = true;
            this.ROIHeightMPInt.BackColor = System.Drawing.Color.White;
            this.ROIHeightMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ROIHeightMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ROIHeightMPInt.IsReadOnly = false;
            this.ROIHeightMPInt.LabelLocation = 40;
            this.ROIHeightMPInt.LabelText = "Height:";
            this.ROIHeightMPInt.Location = new System.Drawing.Point(0, 0);
            this.ROIHeightMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ROIHeightMPInt.MaxValue = 255;
            this.ROIHeightMPInt.MinValue = 0;
            this.ROIHeightMPInt.Name = "ROIHeightMPInt";
            this.ROIHeightMPInt.Size = new System.Drawing.Size(337, 65);
            this.ROIHeightMPInt.TabIndex = 31;
            this.ROIHeightMPInt.TbxLocation = 94;
            this.ROIHeightMPInt.Value = 255;
            this.ROIHeightMPInt.ValueChanged += new System.EventHandler(this.RegionOfInterest_ValuedChanged);
            // 
            // ROIWidthMPInt
            // 
            this.ROIWidthMPInt.AutoSize = true;
            this.ROIWidthMPInt.BackColor = System.Drawing.Color.White;
            this.ROIWidthMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ROIWidthMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ROIWidthMPInt.IsReadOnly = false;
            this.ROIWidthMPInt.LabelLocation = 40;
            this.ROIWidthMPInt.LabelText = "Width:";
            this.ROIWidthMPInt.Location = new System.Drawing.Point(0, 0);
            this.ROIWidthMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ROIWidthMPInt.MaxValue = 255;
            this.ROIWidthMPInt.MinValue = 0;
            this.ROIWidthMPInt.Name = "ROIWidthMPInt";
            this.ROIWidthMPInt.Size = new System.Drawing.Size(337, 65);
            this.ROIWidthMPInt.TabIndex = 31;
            this.ROIWidthMPInt.TbxLocation = 94;
            this.ROIWidthMPInt.Value = 255;
            this.ROIWidthMPInt.ValueChanged += new System.EventHandler(this.RegionOfInterest_ValuedChanged);
            // 
            // ROIY0MPInt
            // 
            this.ROIY0MPInt.AutoSize = true;
            this.ROIY0MPInt.BackColor = System.Drawing.Color.White;
            this.ROIY0MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ROIY0MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ROIY0MPInt.IsReadOnly = false;
            this.ROIY0MPInt.LabelLocation = 40;
            this.ROIY0MPInt.LabelText = "Y Start:";
            this.ROIY0MPInt.Location = new System.Drawing.Point(0, 0);
            this.ROIY0MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ROIY0MPInt.MaxValue = 255;
            this.ROIY0MPInt.MinValue = 0;
            this.ROIY0MPInt.Name = "ROIY0MPInt";
            this.ROIY0MPInt.Size = new System.Drawing.Size(337, 65);
            this.ROIY0MPInt.TabIndex = 31;
            this.ROIY0MPInt.TbxLocation = 94;
            this.ROIY0MPInt.Value = 0;
            this.ROIY0MPInt.ValueChanged += new System.EventHandler(this.RegionOfInterest_ValuedChanged);
            // 
            // ROIX0MPInt
            // 
            this.ROIX0MPInt.AutoSize = true;
            this.ROIX0MPInt.BackColor = System.Drawing.Color.White;
            this.ROIX0MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ROIX0MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ROIX0MPInt.IsReadOnly = false;
            this.ROIX0MPInt.LabelLocation = 40;
            this.ROIX0MPInt.LabelText = "X Start:";
            this.ROIX0MPInt.Location = new System.Drawing.Point(0, 0);
            this.ROIX0MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ROIX0MPInt.MaxValue = 255;
            this.ROIX0MPInt.MinValue = 0;
            this.ROIX0MPInt.Name = "ROIX0MPInt";
            this.ROIX0MPInt.Size = new System.Drawing.Size(337, 65);
            this.ROIX0MPInt.TabIndex = 31;
            this.ROIX0MPInt.TbxLocation = 94;
            this.ROIX0MPInt.Value = 0;
            this.ROIX0MPInt.ValueChanged += new System.EventHandler(this.RegionOfInterest_ValuedChanged);
            // 
            // ZMinMPFloat
            // 
            this.ZMinMPFloat.AutoSize = true;
            this.ZMinMPFloat.BackColor = System.Drawing.Color.White;
            this.ZMinMPFloat.Digits = 1;
            this.ZMinMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZMinMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ZMinMPFloat.IsReadOnly = false;
            this.ZMinMPFloat.LabelLocation = 40;
            this.ZMinMPFloat.LabelText = "ZMin";
            this.ZMinMPFloat.Location = new System.Drawing.Point(3, 4);
            this.ZMinMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ZMinMPFloat.MinValue = -1000F;
            this.ZMinMPFloat.Name = "ZMinMPFloat";
            this.ZMinMPFloat.Size = new System.Drawing.Size(331, 59);
            this.ZMinMPFloat.TabIndex = 12;
            this.ZMinMPFloat.TbxLocation = 94;
            this.ZMinMPFloat.TotalIndex = 20000;
            this.ZMinMPFloat.Value = float.NaN;
            this.ZMinMPFloat.ValueIncrement = 0.1F;
            this.ZMinMPFloat.ValueChanged += new System.EventHandler(this.ExpertParam_ValueChanged);
            // 
            // ZMaxMPFloat
            // 
            this.ZMaxMPFloat.AutoSize = true;
            this.ZMaxMPFloat.BackColor = System.Drawing.Color.White;
            this.ZMaxMPFloat.Digits = 1;
            this.ZMaxMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZMaxMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ZMaxMPFloat.IsReadOnly = false;
            this.ZMaxMPFloat.LabelLocation = 40;
            this.ZMaxMPFloat.LabelText = "ZMax";
            this.ZMaxMPFloat.Location = new System.Drawing.Point(3, 71);
            this.ZMaxMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ZMaxMPFloat.MinValue = -1000F;
            this.ZMaxMPFloat.Name = "ZMaxMPFloat";
            this.ZMaxMPFloat.Size = new System.Drawing.Size(331, 59);
            this.ZMaxMPFloat.TabIndex = 13;
            this.ZMaxMPFloat.TbxLocation = 94;
            this.ZMaxMPFloat.TotalIndex = 20000;
            this.ZMaxMPFloat.Value = float.NaN;
            this.ZMaxMPFloat.ValueIncrement = 0.1F;
            this.ZMaxMPFloat.ValueChanged += new System.EventHandler(this.ExpertParam_ValueChanged);
            // 
            // AntiNoiseMPInt
            // 
            this.AntiNoiseMPInt.AutoSize = true;
            this.AntiNoiseMPInt.BackColor = System.Drawing.Color.White;
            this.AntiNoiseMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AntiNoiseMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AntiNoiseMPInt.IsReadOnly = false;
            this.AntiNoiseMPInt.LabelLocation = 40;
            this.AntiNoiseMPInt.LabelText = "Anti-Noise";
            this.AntiNoiseMPInt.Location = new System.Drawing.Point(0, 0);
            this.AntiNoiseMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AntiNoiseMPInt.MaxValue = 3;
            this.AntiNoiseMPInt.MinValue = 0;
            this.AntiNoiseMPInt.Name = "AntiNoiseMPInt";
            this.AntiNoiseMPInt.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.AntiNoiseMPInt.Size = new System.Drawing.Size(331, 61);
            this.AntiNoiseMPInt.TabIndex = 0;
            this.AntiNoiseMPInt.TbxLocation = 94;
            this.AntiNoiseMPInt.Value = 1;
            this.AntiNoiseMPInt.ValueChanged += new System.EventHandler(this.ExpertParam_ValueChanged);
            // 
            // MPSettingModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainPnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPSettingModule";
            this.Size = new System.Drawing.Size(378, 975);
            this.MainPnl.ResumeLayout(false);
            this.MainPnl.PerformLayout();
            this.ExpertPnl.ResumeLayout(false);
            this.ExpertPnl.PerformLayout();
            this.ExpertOtherSettingsPnl.ResumeLayout(false);
            this.ExpertOtherSettingsPnl.PerformLayout();
            this.MonitorPositionSettingsPnl.ResumeLayout(false);
            this.MonitorPositionSettingsPnl.PerformLayout();
            this.panel84.ResumeLayout(false);
            this.panel84.PerformLayout();
            this.panel90.ResumeLayout(false);
            this.AntiLampFlickerModePnl.ResumeLayout(false);
            this.panel86.ResumeLayout(false);
            this.panel86.PerformLayout();
            this.panel79.ResumeLayout(false);
            this.ExpertFlipSettingsPnl.ResumeLayout(false);
            this.ExpertFlipSettingsPnl.PerformLayout();
            this.panel69.ResumeLayout(false);
            this.panel69.PerformLayout();
            this.FlipSettingsPnl.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.panel87.ResumeLayout(false);
            this.ExpertExposurePnl.ResumeLayout(false);
            this.ExpertExposurePnl.PerformLayout();
            this.tPrejudgePatternGainPnl.ResumeLayout(false);
            this.tPrejudgePatternGainPnl.PerformLayout();
            this.panel67.ResumeLayout(false);
            this.DiffPrejudgePatternEnablePnl.ResumeLayout(false);
            this.DiffPrejudgePatternEnablePnl.PerformLayout();
            this.panel58.ResumeLayout(false);
            this.AutoHDRAdvanceSettingsPnl.ResumeLayout(false);
            this.AutoHDRAdvanceSettingsPnl.PerformLayout();
            this.panel50.ResumeLayout(false);
            this.SuppressExposureSettingsPnl.ResumeLayout(false);
            this.SuppressExposureSettingsPnl.PerformLayout();
            this.SuppressExpInfoPnl.ResumeLayout(false);
            this.panel60.ResumeLayout(false);
            this.panel60.PerformLayout();
            this.ExpROISettingsPnl.ResumeLayout(false);
            this.panel72.ResumeLayout(false);
            this.panel72.PerformLayout();
            this.ExpROIInfoPnl.ResumeLayout(false);
            this.ExpertCorrectDistortionPnl.ResumeLayout(false);
            this.ExpertCorrectDistortionPnl.PerformLayout();
            this.CorrectDistortionParamFilePnl.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel89.ResumeLayout(false);
            this.panel52.ResumeLayout(false);
            this.panel52.PerformLayout();
            this.CorrectDistortionParamsPnl.ResumeLayout(false);
            this.CorrectDistortionParamsPnl.PerformLayout();
            this.CorrectDistortionParamPnl.ResumeLayout(false);
            this.CorrectDistortionParamTPnl.ResumeLayout(false);
            this.CorrectDistortionParamProj3Pnl.ResumeLayout(false);
            this.CorrectDistortionParamProj3Pnl.PerformLayout();
            this.CorrectDistortionParamProj2Pnl.ResumeLayout(false);
            this.CorrectDistortionParamProj2Pnl.PerformLayout();
            this.CorrectDistortionParamProj1Pnl.ResumeLayout(false);
            this.CorrectDistortionParamProj1Pnl.PerformLayout();
            this.CorrectDistortionParamProj0Pnl.ResumeLayout(false);
            this.CorrectDistortionParamProj0Pnl.PerformLayout();
            this.CorrectDistortionInfoPnl.ResumeLayout(false);
            this.FramePnl.ResumeLayout(false);
            this.FramePnl.PerformLayout();
            this.SaveLoadPnl.ResumeLayout(false);
            this.SaveLoadPnl.PerformLayout();
            this.panel40.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.CorrectDistortionPnl.ResumeLayout(false);
            this.CorrectDistortionPnl.PerformLayout();
            this.panel56.ResumeLayout(false);
            this.panel56.PerformLayout();
            this.panel36.ResumeLayout(false);
            this.panel39.ResumeLayout(false);
            this.panel39.PerformLayout();
            this.panel37.ResumeLayout(false);
            this.panel37.PerformLayout();
            this.IOSettingPnl.ResumeLayout(false);
            this.HWTriggerSettingPnl.ResumeLayout(false);
            this.HWTriggerSettingPnl.PerformLayout();
            this.panel43.ResumeLayout(false);
            this.panel43.PerformLayout();
            this.O1SettingPnl.ResumeLayout(false);
            this.O1SettingPnl.PerformLayout();
            this.O0SettingPnl.ResumeLayout(false);
            this.O0SettingPnl.PerformLayout();
            this.PinValuePnl.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.DataRangePnl.ResumeLayout(false);
            this.DataRangePnl.PerformLayout();
            this.DataScalePnl.ResumeLayout(false);
            this.DataScalePnl.PerformLayout();
            this.RTMatrixPnl.ResumeLayout(false);
            this.panel35.ResumeLayout(false);
            this.panel35.PerformLayout();
            this.panel34.ResumeLayout(false);
            this.panel34.PerformLayout();
            this.panel30.ResumeLayout(false);
            this.panel30.PerformLayout();
            this.panel27.ResumeLayout(false);
            this.panel27.PerformLayout();
            this.panel24.ResumeLayout(false);
            this.panel24.PerformLayout();
            this.panel22.ResumeLayout(false);
            this.panel22.PerformLayout();
            this.panel20.ResumeLayout(false);
            this.panel20.PerformLayout();
            this.panel16.ResumeLayout(false);
            this.panel16.PerformLayout();
            this.panel15.ResumeLayout(false);
            this.panel15.PerformLayout();
            this.panel14.ResumeLayout(false);
            this.panel14.PerformLayout();
            this.panel13.ResumeLayout(false);
            this.panel13.PerformLayout();
            this.panel12.ResumeLayout(false);
            this.panel12.PerformLayout();
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.DataFormatPnl.ResumeLayout(false);
            this.DataFormatPnl.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.PreProcessPnl.ResumeLayout(false);
            this.panel31.ResumeLayout(false);
            this.panel31.PerformLayout();
            this.panel32.ResumeLayout(false);
            this.panel32.PerformLayout();
            this.BurrRemovalFilterPnl.ResumeLayout(false);
            this.panel28.ResumeLayout(false);
            this.panel28.PerformLayout();
            this.panel29.ResumeLayout(false);
            this.panel29.PerformLayout();
            this.ValidPointJudgementPnl.ResumeLayout(false);
            this.panel26.ResumeLayout(false);
            this.panel26.PerformLayout();
            this.panel25.ResumeLayout(false);
            this.panel25.PerformLayout();
            this.OverExposureFilterPnl.ResumeLayout(false);
            this.OverExposureFilterPnl.PerformLayout();
            this.ExternalExposurePnl.ResumeLayout(false);
            this.ExternalExposurePnl.PerformLayout();
            this.ExternalExposureGainPnl.ResumeLayout(false);
            this.panel45.ResumeLayout(false);
            this.panel45.PerformLayout();
            this.panel44.ResumeLayout(false);
            this.panel44.PerformLayout();
            this.panel42.ResumeLayout(false);
            this.panel42.PerformLayout();
            this.panel41.ResumeLayout(false);
            this.panel41.PerformLayout();
            this.ExternalExposureTimePnl.ResumeLayout(false);
            this.panel49.ResumeLayout(false);
            this.panel49.PerformLayout();
            this.panel48.ResumeLayout(false);
            this.panel48.PerformLayout();
            this.panel47.ResumeLayout(false);
            this.panel47.PerformLayout();
            this.panel46.ResumeLayout(false);
            this.panel46.PerformLayout();
            this.ExternalExposureEnablePnl.ResumeLayout(false);
            this.ExternalExposureEnablePnl.PerformLayout();
            this.ExposurePnl.ResumeLayout(false);
            this.ExposurePnl.PerformLayout();
            this.MultiHeadExpoVarPnl.ResumeLayout(false);
            this.MultiHeadExpoVarPnl.PerformLayout();
            this.MultiHeadExpoVarRatioPnl.ResumeLayout(false);
            this.MultiHeadExpoVarRatioPnl.PerformLayout();
            this.AutoHDRResultPnl.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.AutoHDRSettingPnl.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ExposureI2DPnl.ResumeLayout(false);
            this.panel23.ResumeLayout(false);
            this.panel23.PerformLayout();
            this.ExposureI3DPnl.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.panel19.PerformLayout();
            this.panel18.ResumeLayout(false);
            this.panel18.PerformLayout();
            this.panel17.ResumeLayout(false);
            this.panel17.PerformLayout();
            this.GainPnl.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel10.PerformLayout();
            this.ExposureNumberPnl.ResumeLayout(false);
            this.ExposureNumberPnl.PerformLayout();
            this.ExposureModePnl.ResumeLayout(false);
            this.ExposureModePnl.PerformLayout();
            this.MultiHeadSettingsBackPnl.ResumeLayout(false);
            this.MultiHeadSettingsBackPnl.PerformLayout();
            this.MultiHeadSettingsRightPnl.ResumeLayout(false);
            this.MultiHeadSettingsRightPnl.PerformLayout();
            this.MergeParametersPnl.ResumeLayout(false);
            this.MergeParameters3Pnl.ResumeLayout(false);
            this.MergeParameters3Pnl.PerformLayout();
            this.MergeParameters2Pnl.ResumeLayout(false);
            this.MergeParameters2Pnl.PerformLayout();
            this.MergeParameters1Pnl.ResumeLayout(false);
            this.MergeParameters1Pnl.PerformLayout();
            this.MergeParameters0Pnl.ResumeLayout(false);
            this.MergeParameters0Pnl.PerformLayout();
            this.AdvancedSettingPnl.ResumeLayout(false);
            this.AdvancedSettingPnl.PerformLayout();
            this.panel57.ResumeLayout(false);
            this.panel57.PerformLayout();
            this.panel53.ResumeLayout(false);
            this.panel53.PerformLayout();
            this.ProjectionModePnl.ResumeLayout(false);
            this.ProjectionModePnl.PerformLayout();
            this.BasicSettingsBackPnl.ResumeLayout(false);
            this.BasicSettingsBackPnl.PerformLayout();
            this.BasicSettingsRightPnl.ResumeLayout(false);
            this.BasicSettingsRightPnl.PerformLayout();
            this.TriggerSourcePnl.ResumeLayout(false);
            this.TriggerSourcePnl.PerformLayout();
            this.ROIPnl.ResumeLayout(false);
            this.panel61.ResumeLayout(false);
            this.panel61.PerformLayout();
            this.panel62.ResumeLayout(false);
            this.panel62.PerformLayout();
            this.panel63.ResumeLayout(false);
            this.panel63.PerformLayout();
            this.panel64.ResumeLayout(false);
            this.panel64.PerformLayout();
            this.PixelBinningPnl.ResumeLayout(false);
            this.PixelBinningPnl.PerformLayout();
            this.WorkingModePnl.ResumeLayout(false);
            this.WorkingModePnl.PerformLayout();
            this.ExpertModeEnablePnl.ResumeLayout(false);
            this.ExpertModeEnablePnl.PerformLayout();
            this.GeneralWorkingModePnl.ResumeLayout(false);
            this.GeneralWorkingModePnl.PerformLayout();
            this.ExpertSettingPnl.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ZRangePnl.ResumeLayout(false);
            this.ZRangePnl.PerformLayout();
            this.panel76.ResumeLayout(false);
            this.panel76.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
