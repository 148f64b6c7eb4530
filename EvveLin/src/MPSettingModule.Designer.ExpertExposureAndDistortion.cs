namespace EvveLin
{
    public partial class MPSettingModule : System.Windows.Forms.UserControl
    {
        private void InitializeComponentPart2()
        {
            this.FlipSettingsLbl.Size = new System.Drawing.Size(337, 25);
            this.FlipSettingsLbl.TabIndex = 2;
            this.FlipSettingsLbl.Text = " ● Flip Settings";
            this.FlipSettingsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel75
            // 
            this.panel75.BackColor = System.Drawing.SystemColors.Control;
            this.panel75.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel75.Location = new System.Drawing.Point(0, 30);
            this.panel75.Name = "panel75";
            this.panel75.Size = new System.Drawing.Size(24, 114);
            this.panel75.TabIndex = 6;
            // 
            // ExpertFlipSettingsLbl
            // 
            this.ExpertFlipSettingsLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(153)))), ((int)(((byte)(108)))));
            this.ExpertFlipSettingsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpertFlipSettingsLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExpertFlipSettingsLbl.ForeColor = System.Drawing.Color.White;
            this.ExpertFlipSettingsLbl.Location = new System.Drawing.Point(0, 0);
            this.ExpertFlipSettingsLbl.Name = "ExpertFlipSettingsLbl";
            this.ExpertFlipSettingsLbl.Size = new System.Drawing.Size(361, 30);
            this.ExpertFlipSettingsLbl.TabIndex = 1;
            this.ExpertFlipSettingsLbl.Text = " ▼ Flip Settings";
            this.ExpertFlipSettingsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ExpertFlipSettingsLbl.Click += new System.EventHandler(this.ExpertFlipSettingsLbl_Click);
            //
            // ExpertExposurePnl
            // 
            this.ExpertExposurePnl.AutoSize = true;
            this.ExpertExposurePnl.Controls.Add(this.tPrejudgePatternGainPnl);
            this.ExpertExposurePnl.Controls.Add(this.DiffPrejudgePatternEnablePnl);
            this.ExpertExposurePnl.Controls.Add(this.AutoHDRAdvanceSettingsPnl);
            this.ExpertExposurePnl.Controls.Add(this.SuppressExposureSettingsPnl);
            this.ExpertExposurePnl.Controls.Add(this.panel60);
            this.ExpertExposurePnl.Controls.Add(this.ExpROISettingsPnl);
            this.ExpertExposurePnl.Controls.Add(this.panel73);
            this.ExpertExposurePnl.Controls.Add(this.ExpertExposureLbl);
            this.ExpertExposurePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpertExposurePnl.Location = new System.Drawing.Point(0, 518);
            this.ExpertExposurePnl.Name = "ExpertExposurePnl";
            this.ExpertExposurePnl.Size = new System.Drawing.Size(361, 990);
            this.ExpertExposurePnl.TabIndex = 17;
            //
            // tPrejudgePatternGainPnl
            // 
            this.tPrejudgePatternGainPnl.Controls.Add(this.PrejudgePatternGainMpIntSettingItem);
            this.tPrejudgePatternGainPnl.Controls.Add(this.ManualSetGainRatio);
            this.tPrejudgePatternGainPnl.Controls.Add(this.UseSameGainAs3DRatio);
            this.tPrejudgePatternGainPnl.Controls.Add(this.panel67);
            this.tPrejudgePatternGainPnl.Controls.Add(this.SetPrejudgePatternGainLbl);
            this.tPrejudgePatternGainPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.tPrejudgePatternGainPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tPrejudgePatternGainPnl.Location = new System.Drawing.Point(24, 798);
            this.tPrejudgePatternGainPnl.Name = "tPrejudgePatternGainPnl";
            this.tPrejudgePatternGainPnl.Size = new System.Drawing.Size(337, 192);
            this.tPrejudgePatternGainPnl.TabIndex = 19;
            // 
            // ManualSetGainRatio
            // 
            this.ManualSetGainRatio.AutoSize = true;
            this.ManualSetGainRatio.Location = new System.Drawing.Point(37, 109);
            this.ManualSetGainRatio.Name = "ManualSetGainRatio";
            this.ManualSetGainRatio.Size = new System.Drawing.Size(91, 21);
            this.ManualSetGainRatio.TabIndex = 22;
            this.ManualSetGainRatio.TabStop = true;
            this.ManualSetGainRatio.Text = "Manual Set";
            this.ManualSetGainRatio.UseVisualStyleBackColor = true;
            this.ManualSetGainRatio.CheckedChanged += new System.EventHandler(this.AutoHDRAdvanceSettings_ValueChanged);
            // 
            // UseSameGainAs3DRatio
            // 
            this.UseSameGainAs3DRatio.AutoSize = true;
            this.UseSameGainAs3DRatio.Location = new System.Drawing.Point(37, 80);
            this.UseSameGainAs3DRatio.Name = "UseSameGainAs3DRatio";
            this.UseSameGainAs3DRatio.Size = new System.Drawing.Size(152, 21);
            this.UseSameGainAs3DRatio.TabIndex = 21;
            this.UseSameGainAs3DRatio.TabStop = true;
            this.UseSameGainAs3DRatio.Text = "Use Same Gain As 3D";
            this.UseSameGainAs3DRatio.UseVisualStyleBackColor = true;
            this.UseSameGainAs3DRatio.CheckedChanged += new System.EventHandler(this.AutoHDRAdvanceSettings_ValueChanged);
            // 
            // panel67
            // 
            this.panel67.BackColor = System.Drawing.Color.LightGray;
            this.panel67.Controls.Add(this.SetPrejudgePatternGainInfoLbl);
            this.panel67.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel67.Location = new System.Drawing.Point(0, 25);
            this.panel67.Name = "panel67";
            this.panel67.Size = new System.Drawing.Size(337, 44);
            this.panel67.TabIndex = 0;
            // 
            // SetPrejudgePatternGainInfoLbl
            // 
            this.SetPrejudgePatternGainInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SetPrejudgePatternGainInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.SetPrejudgePatternGainInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.SetPrejudgePatternGainInfoLbl.Name = "SetPrejudgePatternGainInfoLbl";
            this.SetPrejudgePatternGainInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.SetPrejudgePatternGainInfoLbl.TabIndex = 0;
            this.SetPrejudgePatternGainInfoLbl.Text = " * 预测图增益";
            this.SetPrejudgePatternGainInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SetPrejudgePatternGainLbl
            // 
            this.SetPrejudgePatternGainLbl.BackColor = System.Drawing.Color.DarkGray;
            this.SetPrejudgePatternGainLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.SetPrejudgePatternGainLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SetPrejudgePatternGainLbl.ForeColor = System.Drawing.Color.White;
            this.SetPrejudgePatternGainLbl.Location = new System.Drawing.Point(0, 0);
            this.SetPrejudgePatternGainLbl.Name = "SetPrejudgePatternGainLbl";
            this.SetPrejudgePatternGainLbl.Size = new System.Drawing.Size(337, 25);
            this.SetPrejudgePatternGainLbl.TabIndex = 2;
            this.SetPrejudgePatternGainLbl.Text = " ● Prejudge Pattern Gain";
            this.SetPrejudgePatternGainLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DiffPrejudgePatternEnablePnl
            // 
            this.DiffPrejudgePatternEnablePnl.Controls.Add(this.panel58);
            this.DiffPrejudgePatternEnablePnl.Controls.Add(this.DiffPrejudgePatternEnableLbl);
            this.DiffPrejudgePatternEnablePnl.Controls.Add(this.DiffPrejudgePatternEnableCkb);
            this.DiffPrejudgePatternEnablePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DiffPrejudgePatternEnablePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DiffPrejudgePatternEnablePnl.Location = new System.Drawing.Point(24, 685);
            this.DiffPrejudgePatternEnablePnl.Name = "DiffPrejudgePatternEnablePnl";
            this.DiffPrejudgePatternEnablePnl.Size = new System.Drawing.Size(337, 113);
            this.DiffPrejudgePatternEnablePnl.TabIndex = 18;
            // 
            // panel58
            // 
            this.panel58.BackColor = System.Drawing.Color.LightGray;
            this.panel58.Controls.Add(this.DiffPrejudgePatternEnableInfoLbl);
            this.panel58.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel58.Location = new System.Drawing.Point(0, 25);
            this.panel58.Name = "panel58";
            this.panel58.Size = new System.Drawing.Size(337, 44);
            this.panel58.TabIndex = 0;
            // 
            // DiffPrejudgePatternEnableInfoLbl
            // 
            this.DiffPrejudgePatternEnableInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DiffPrejudgePatternEnableInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.DiffPrejudgePatternEnableInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.DiffPrejudgePatternEnableInfoLbl.Name = "DiffPrejudgePatternEnableInfoLbl";
            this.DiffPrejudgePatternEnableInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.DiffPrejudgePatternEnableInfoLbl.TabIndex = 0;
            this.DiffPrejudgePatternEnableInfoLbl.Text = " * 差分预测图使能";
            this.DiffPrejudgePatternEnableInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DiffPrejudgePatternEnableLbl
            // 
            this.DiffPrejudgePatternEnableLbl.BackColor = System.Drawing.Color.DarkGray;
            this.DiffPrejudgePatternEnableLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DiffPrejudgePatternEnableLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DiffPrejudgePatternEnableLbl.ForeColor = System.Drawing.Color.White;
            this.DiffPrejudgePatternEnableLbl.Location = new System.Drawing.Point(0, 0);
            this.DiffPrejudgePatternEnableLbl.Name = "DiffPrejudgePatternEnableLbl";
            this.DiffPrejudgePatternEnableLbl.Size = new System.Drawing.Size(337, 25);
            this.DiffPrejudgePatternEnableLbl.TabIndex = 2;
            this.DiffPrejudgePatternEnableLbl.Text = " ● Diff Prejudge Pattern Enable";
            this.DiffPrejudgePatternEnableLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DiffPrejudgePatternEnableCkb
            // 
            this.DiffPrejudgePatternEnableCkb.AutoSize = true;
            this.DiffPrejudgePatternEnableCkb.Location = new System.Drawing.Point(33, 82);
            this.DiffPrejudgePatternEnableCkb.Name = "DiffPrejudgePatternEnableCkb";
            this.DiffPrejudgePatternEnableCkb.Size = new System.Drawing.Size(191, 21);
            this.DiffPrejudgePatternEnableCkb.TabIndex = 4;
            this.DiffPrejudgePatternEnableCkb.Text = "Enable Diff Prejudge Pattern";
            this.DiffPrejudgePatternEnableCkb.UseVisualStyleBackColor = true;
            this.DiffPrejudgePatternEnableCkb.CheckedChanged += new System.EventHandler(this.AutoHDRAdvanceSettings_ValueChanged);
            // 
            // AutoHDRAdvanceSettingsPnl
            // 
            this.AutoHDRAdvanceSettingsPnl.Controls.Add(this.AutoHDRAdvanceSettingsEnableCkb);
            this.AutoHDRAdvanceSettingsPnl.Controls.Add(this.panel50);
            this.AutoHDRAdvanceSettingsPnl.Controls.Add(this.AutoHDRAdvanceSettingsLbl);
            this.AutoHDRAdvanceSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.AutoHDRAdvanceSettingsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.AutoHDRAdvanceSettingsPnl.Location = new System.Drawing.Point(24, 568);
            this.AutoHDRAdvanceSettingsPnl.Name = "AutoHDRAdvanceSettingsPnl";
            this.AutoHDRAdvanceSettingsPnl.Size = new System.Drawing.Size(337, 117);
            this.AutoHDRAdvanceSettingsPnl.TabIndex = 17;
            // 
            // AutoHDRAdvanceSettingsEnableCkb
            // 
            this.AutoHDRAdvanceSettingsEnableCkb.AutoSize = true;
            this.AutoHDRAdvanceSettingsEnableCkb.Location = new System.Drawing.Point(33, 83);
            this.AutoHDRAdvanceSettingsEnableCkb.Name = "AutoHDRAdvanceSettingsEnableCkb";
            this.AutoHDRAdvanceSettingsEnableCkb.Size = new System.Drawing.Size(230, 21);
            this.AutoHDRAdvanceSettingsEnableCkb.TabIndex = 3;
            this.AutoHDRAdvanceSettingsEnableCkb.Text = "Enable Auto HDR Advance Settings";
            this.AutoHDRAdvanceSettingsEnableCkb.UseVisualStyleBackColor = true;
            this.AutoHDRAdvanceSettingsEnableCkb.CheckedChanged += new System.EventHandler(this.AutoHDRAdvanceSettings_ValueChanged);
            // 
            // panel50
            // 
            this.panel50.BackColor = System.Drawing.Color.LightGray;
            this.panel50.Controls.Add(this.AutoHDRAdvanceSettingsInfoLbl);
            this.panel50.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel50.Location = new System.Drawing.Point(0, 25);
            this.panel50.Name = "panel50";
            this.panel50.Size = new System.Drawing.Size(337, 44);
            this.panel50.TabIndex = 0;
            // 
            // AutoHDRAdvanceSettingsInfoLbl
            // 
            this.AutoHDRAdvanceSettingsInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoHDRAdvanceSettingsInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.AutoHDRAdvanceSettingsInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRAdvanceSettingsInfoLbl.Name = "AutoHDRAdvanceSettingsInfoLbl";
            this.AutoHDRAdvanceSettingsInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.AutoHDRAdvanceSettingsInfoLbl.TabIndex = 0;
            this.AutoHDRAdvanceSettingsInfoLbl.Text = " * 自动HDR高级设置使能";
            this.AutoHDRAdvanceSettingsInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AutoHDRAdvanceSettingsLbl
            // 
            this.AutoHDRAdvanceSettingsLbl.BackColor = System.Drawing.Color.DarkGray;
            this.AutoHDRAdvanceSettingsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.AutoHDRAdvanceSettingsLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoHDRAdvanceSettingsLbl.ForeColor = System.Drawing.Color.White;
            this.AutoHDRAdvanceSettingsLbl.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRAdvanceSettingsLbl.Name = "AutoHDRAdvanceSettingsLbl";
            this.AutoHDRAdvanceSettingsLbl.Size = new System.Drawing.Size(337, 25);
            this.AutoHDRAdvanceSettingsLbl.TabIndex = 2;
            this.AutoHDRAdvanceSettingsLbl.Text = " ● Auto HDR Advance Settings Enable";
            this.AutoHDRAdvanceSettingsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SuppressExposureSettingsPnl
            // 
            this.SuppressExposureSettingsPnl.Controls.Add(this.SuppressExpo3EnableCkb);
            this.SuppressExposureSettingsPnl.Controls.Add(this.SuppressExpo2EnableCkb);
            this.SuppressExposureSettingsPnl.Controls.Add(this.SuppressExpInfoPnl);
            this.SuppressExposureSettingsPnl.Controls.Add(this.SuppressExpo1EnableCkb);
            this.SuppressExposureSettingsPnl.Controls.Add(this.SuppressExposureSettingsLbl);
            this.SuppressExposureSettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.SuppressExposureSettingsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SuppressExposureSettingsPnl.Location = new System.Drawing.Point(24, 453);
            this.SuppressExposureSettingsPnl.Name = "SuppressExposureSettingsPnl";
            this.SuppressExposureSettingsPnl.Size = new System.Drawing.Size(337, 115);
            this.SuppressExposureSettingsPnl.TabIndex = 16;
            // 
            // SuppressExpo3EnableCkb
            // 
            this.SuppressExpo3EnableCkb.AutoSize = true;
            this.SuppressExpo3EnableCkb.Location = new System.Drawing.Point(203, 82);
            this.SuppressExpo3EnableCkb.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.SuppressExpo3EnableCkb.Name = "SuppressExpo3EnableCkb";
            this.SuppressExpo3EnableCkb.Size = new System.Drawing.Size(64, 21);
            this.SuppressExpo3EnableCkb.TabIndex = 3;
            this.SuppressExpo3EnableCkb.Text = "Supp3";
            this.SuppressExpo3EnableCkb.UseVisualStyleBackColor = true;
            this.SuppressExpo3EnableCkb.CheckedChanged += new System.EventHandler(this.LEDSuppress_ValueChanged);
            // 
            // SuppressExpo2EnableCkb
            // 
            this.SuppressExpo2EnableCkb.AutoSize = true;
            this.SuppressExpo2EnableCkb.Location = new System.Drawing.Point(117, 82);
            this.SuppressExpo2EnableCkb.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.SuppressExpo2EnableCkb.Name = "SuppressExpo2EnableCkb";
            this.SuppressExpo2EnableCkb.Size = new System.Drawing.Size(64, 21);
            this.SuppressExpo2EnableCkb.TabIndex = 2;
            this.SuppressExpo2EnableCkb.Text = "Supp2";
            this.SuppressExpo2EnableCkb.UseVisualStyleBackColor = true;
            this.SuppressExpo2EnableCkb.CheckedChanged += new System.EventHandler(this.LEDSuppress_ValueChanged);
            // 
            // SuppressExpInfoPnl
            // 
            this.SuppressExpInfoPnl.BackColor = System.Drawing.Color.LightGray;
            this.SuppressExpInfoPnl.Controls.Add(this.SuppressExposureSettingsInfoLbl);
            this.SuppressExpInfoPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.SuppressExpInfoPnl.Location = new System.Drawing.Point(0, 25);
            this.SuppressExpInfoPnl.Name = "SuppressExpInfoPnl";
            this.SuppressExpInfoPnl.Size = new System.Drawing.Size(337, 44);
            this.SuppressExpInfoPnl.TabIndex = 0;
            // 
            // SuppressExposureSettingsInfoLbl
            // 
            this.SuppressExposureSettingsInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SuppressExposureSettingsInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.SuppressExposureSettingsInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.SuppressExposureSettingsInfoLbl.Name = "SuppressExposureSettingsInfoLbl";
            this.SuppressExposureSettingsInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.SuppressExposureSettingsInfoLbl.TabIndex = 0;
            this.SuppressExposureSettingsInfoLbl.Text = " * 曝光抑制开关，开启后可优化过曝后的3D图像";
            this.SuppressExposureSettingsInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SuppressExpo1EnableCkb
            // 
            this.SuppressExpo1EnableCkb.AutoSize = true;
            this.SuppressExpo1EnableCkb.Location = new System.Drawing.Point(33, 82);
            this.SuppressExpo1EnableCkb.Margin = new System.Windows.Forms.Padding(35, 3, 3, 3);
            this.SuppressExpo1EnableCkb.Name = "SuppressExpo1EnableCkb";
            this.SuppressExpo1EnableCkb.Size = new System.Drawing.Size(64, 21);
            this.SuppressExpo1EnableCkb.TabIndex = 1;
            this.SuppressExpo1EnableCkb.Text = "Supp1";
            this.SuppressExpo1EnableCkb.UseVisualStyleBackColor = true;
            this.SuppressExpo1EnableCkb.CheckedChanged += new System.EventHandler(this.LEDSuppress_ValueChanged);
            // 
            // SuppressExposureSettingsLbl
            // 
            this.SuppressExposureSettingsLbl.BackColor = System.Drawing.Color.DarkGray;
            this.SuppressExposureSettingsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.SuppressExposureSettingsLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SuppressExposureSettingsLbl.ForeColor = System.Drawing.Color.White;
            this.SuppressExposureSettingsLbl.Location = new System.Drawing.Point(0, 0);
            this.SuppressExposureSettingsLbl.Name = "SuppressExposureSettingsLbl";
            this.SuppressExposureSettingsLbl.Size = new System.Drawing.Size(337, 25);
            this.SuppressExposureSettingsLbl.TabIndex = 2;
            this.SuppressExposureSettingsLbl.Text = " ● Suppress Exposure Settings";
            this.SuppressExposureSettingsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel60
            // 
            this.panel60.AutoSize = true;
            this.panel60.Controls.Add(this.panel65);
            this.panel60.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel60.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel60.Location = new System.Drawing.Point(24, 453);
            this.panel60.Name = "panel60";
            this.panel60.Size = new System.Drawing.Size(337, 0);
            this.panel60.TabIndex = 15;
            // 
            // panel65
            // 
            this.panel65.AutoSize = true;
            this.panel65.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel65.Location = new System.Drawing.Point(0, 0);
            this.panel65.Name = "panel65";
            this.panel65.Size = new System.Drawing.Size(337, 0);
            this.panel65.TabIndex = 50;
            // 
            // ExpROISettingsPnl
            // 
            this.ExpROISettingsPnl.AutoSize = true;
            this.ExpROISettingsPnl.Controls.Add(this.panel72);
            this.ExpROISettingsPnl.Controls.Add(this.ExpROIInfoPnl);
            this.ExpROISettingsPnl.Controls.Add(this.ExpROIParamLbl);
            this.ExpROISettingsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpROISettingsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ExpROISettingsPnl.Location = new System.Drawing.Point(24, 30);
            this.ExpROISettingsPnl.Name = "ExpROISettingsPnl";
            this.ExpROISettingsPnl.Size = new System.Drawing.Size(337, 423);
            this.ExpROISettingsPnl.TabIndex = 13;
            // 
            // panel72
            // 
            this.panel72.Controls.Add(this.NegativeRBtn);
            this.panel72.Controls.Add(this.PositiveRBtn);
            this.panel72.Controls.Add(this.ExpROIPropertyLbl);
            this.panel72.Controls.Add(this.ExpROINumMPInt);
            this.panel72.Controls.Add(this.ExpRoIIsBaseCkb);
            this.panel72.Controls.Add(this.ExpROIIndexMPInt);
            this.panel72.Controls.Add(this.HeightMPInt);
            this.panel72.Controls.Add(this.WidthMPInt);
            this.panel72.Controls.Add(this.YCenterMPInt);
            this.panel72.Controls.Add(this.XCenterMPInt);
            this.panel72.Controls.Add(this.ExpROIShapeCbx);
            this.panel72.Controls.Add(this.ExpROIShapeLbl);
            this.panel72.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel72.Location = new System.Drawing.Point(0, 69);
            this.panel72.Name = "panel72";
            this.panel72.Size = new System.Drawing.Size(337, 354);
            this.panel72.TabIndex = 49;
            // 
            // NegativeRBtn
            // 
            this.NegativeRBtn.AutoSize = true;
            this.NegativeRBtn.Location = new System.Drawing.Point(157, 106);
            this.NegativeRBtn.Name = "NegativeRBtn";
            this.NegativeRBtn.Size = new System.Drawing.Size(51, 21);
            this.NegativeRBtn.TabIndex = 23;
            this.NegativeRBtn.TabStop = true;
            this.NegativeRBtn.Text = "Neg";
            this.NegativeRBtn.UseVisualStyleBackColor = true;
            this.NegativeRBtn.Click += new System.EventHandler(this.ExpROI_ValueChanged);
            // 
            // PositiveRBtn
            // 
            this.PositiveRBtn.AutoSize = true;
            this.PositiveRBtn.Location = new System.Drawing.Point(107, 106);
            this.PositiveRBtn.Name = "PositiveRBtn";
            this.PositiveRBtn.Size = new System.Drawing.Size(47, 21);
            this.PositiveRBtn.TabIndex = 22;
            this.PositiveRBtn.TabStop = true;
            this.PositiveRBtn.Text = "Pos";
            this.PositiveRBtn.UseVisualStyleBackColor = true;
            this.PositiveRBtn.CheckedChanged += new System.EventHandler(this.ExpROI_ValueChanged);
            // 
            // ExpROIPropertyLbl
            // 
            this.ExpROIPropertyLbl.AutoSize = true;
            this.ExpROIPropertyLbl.Location = new System.Drawing.Point(39, 108);
            this.ExpROIPropertyLbl.Name = "ExpROIPropertyLbl";
            this.ExpROIPropertyLbl.Size = new System.Drawing.Size(58, 17);
            this.ExpROIPropertyLbl.TabIndex = 21;
            this.ExpROIPropertyLbl.Text = "Property";
            // 
            // ExpRoIIsBaseCkb
            // 
            this.ExpRoIIsBaseCkb.AutoSize = true;
            this.ExpRoIIsBaseCkb.Location = new System.Drawing.Point(233, 107);
            this.ExpRoIIsBaseCkb.Name = "ExpRoIIsBaseCkb";
            this.ExpRoIIsBaseCkb.Size = new System.Drawing.Size(69, 21);
            this.ExpRoIIsBaseCkb.TabIndex = 19;
            this.ExpRoIIsBaseCkb.Text = "Is Base";
            this.ExpRoIIsBaseCkb.UseVisualStyleBackColor = true;
            this.ExpRoIIsBaseCkb.CheckedChanged += new System.EventHandler(this.ExpROI_ValueChanged);
            // 
            // ExpROIShapeCbx
            // 
            this.ExpROIShapeCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ExpROIShapeCbx.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ExpROIShapeCbx.FormattingEnabled = true;
            this.ExpROIShapeCbx.Location = new System.Drawing.Point(152, 145);
            this.ExpROIShapeCbx.Name = "ExpROIShapeCbx";
            this.ExpROIShapeCbx.Size = new System.Drawing.Size(152, 25);
            this.ExpROIShapeCbx.TabIndex = 3;
            this.ExpROIShapeCbx.SelectedIndexChanged += new System.EventHandler(this.ExpROI_ValueChanged);
            // 
            // ExpROIShapeLbl
            // 
            this.ExpROIShapeLbl.AutoSize = true;
            this.ExpROIShapeLbl.Location = new System.Drawing.Point(39, 148);
            this.ExpROIShapeLbl.Name = "ExpROIShapeLbl";
            this.ExpROIShapeLbl.Size = new System.Drawing.Size(44, 17);
            this.ExpROIShapeLbl.TabIndex = 2;
            this.ExpROIShapeLbl.Text = "Shape";
            // 
            // ExpROIInfoPnl
            // 
            this.ExpROIInfoPnl.BackColor = System.Drawing.Color.LightGray;
            this.ExpROIInfoPnl.Controls.Add(this.ExpROIInfoLbl);
            this.ExpROIInfoPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpROIInfoPnl.ForeColor = System.Drawing.SystemColors.Control;
            this.ExpROIInfoPnl.Location = new System.Drawing.Point(0, 25);
            this.ExpROIInfoPnl.Name = "ExpROIInfoPnl";
            this.ExpROIInfoPnl.Size = new System.Drawing.Size(337, 44);
            this.ExpROIInfoPnl.TabIndex = 50;
            // 
            // ExpROIInfoLbl
            // 
            this.ExpROIInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExpROIInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ExpROIInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.ExpROIInfoLbl.Name = "ExpROIInfoLbl";
            this.ExpROIInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.ExpROIInfoLbl.TabIndex = 0;
            this.ExpROIInfoLbl.Text = " * 可调整投影仪的曝光区域(基于投影仪坐标)";
            this.ExpROIInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExpROIParamLbl
            // 
            this.ExpROIParamLbl.BackColor = System.Drawing.Color.DarkGray;
            this.ExpROIParamLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpROIParamLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExpROIParamLbl.ForeColor = System.Drawing.Color.White;
            this.ExpROIParamLbl.Location = new System.Drawing.Point(0, 0);
            this.ExpROIParamLbl.Name = "ExpROIParamLbl";
            this.ExpROIParamLbl.Size = new System.Drawing.Size(337, 25);
            this.ExpROIParamLbl.TabIndex = 2;
            this.ExpROIParamLbl.Text = " ● Exposure ROI Settings";
            this.ExpROIParamLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel73
            // 
            this.panel73.BackColor = System.Drawing.SystemColors.Control;
            this.panel73.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel73.Location = new System.Drawing.Point(0, 30);
            this.panel73.Name = "panel73";
            this.panel73.Size = new System.Drawing.Size(24, 960);
            this.panel73.TabIndex = 6;
            // 
            // ExpertExposureLbl
            // 
            this.ExpertExposureLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(153)))), ((int)(((byte)(108)))));
            this.ExpertExposureLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpertExposureLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExpertExposureLbl.ForeColor = System.Drawing.Color.White;
            this.ExpertExposureLbl.Location = new System.Drawing.Point(0, 0);
            this.ExpertExposureLbl.Name = "ExpertExposureLbl";
            this.ExpertExposureLbl.Size = new System.Drawing.Size(361, 30);
            this.ExpertExposureLbl.TabIndex = 1;
            this.ExpertExposureLbl.Text = " ▼ Exposure Settings";
            this.ExpertExposureLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ExpertExposureLbl.Click += new System.EventHandler(this.ExpertExposureLbl_Click);
            // 
            // ExpertCorrectDistortionPnl
            // 
            this.ExpertCorrectDistortionPnl.AutoSize = true;
            this.ExpertCorrectDistortionPnl.Controls.Add(this.CorrectDistortionParamFilePnl);
            this.ExpertCorrectDistortionPnl.Controls.Add(this.panel52);
            this.ExpertCorrectDistortionPnl.Controls.Add(this.CorrectDistortionParamsPnl);
            this.ExpertCorrectDistortionPnl.Controls.Add(this.panel66);
            this.ExpertCorrectDistortionPnl.Controls.Add(this.CorrectDistortionLbl);
            this.ExpertCorrectDistortionPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ExpertCorrectDistortionPnl.Location = new System.Drawing.Point(0, 0);
            this.ExpertCorrectDistortionPnl.Name = "ExpertCorrectDistortionPnl";
            this.ExpertCorrectDistortionPnl.Size = new System.Drawing.Size(361, 518);
            this.ExpertCorrectDistortionPnl.TabIndex = 16;
            // 
            // CorrectDistortionParamFilePnl
            // 
            this.CorrectDistortionParamFilePnl.Controls.Add(this.tableLayoutPanel3);
            this.CorrectDistortionParamFilePnl.Controls.Add(this.panel89);
            this.CorrectDistortionParamFilePnl.Controls.Add(this.CorrectDistortionFileLbl);
            this.CorrectDistortionParamFilePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamFilePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CorrectDistortionParamFilePnl.Location = new System.Drawing.Point(24, 395);
            this.CorrectDistortionParamFilePnl.Name = "CorrectDistortionParamFilePnl";
            this.CorrectDistortionParamFilePnl.Size = new System.Drawing.Size(337, 123);
            this.CorrectDistortionParamFilePnl.TabIndex = 14;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.SaveCorrectFileBtn, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.LoadCorrectFileBtn, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 69);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(337, 56);
            this.tableLayoutPanel3.TabIndex = 7;
            // 
            // SaveCorrectFileBtn
            // 
            this.SaveCorrectFileBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveCorrectFileBtn.Location = new System.Drawing.Point(10, 10);
            this.SaveCorrectFileBtn.Margin = new System.Windows.Forms.Padding(10);
            this.SaveCorrectFileBtn.Name = "SaveCorrectFileBtn";
            this.SaveCorrectFileBtn.Size = new System.Drawing.Size(148, 36);
            this.SaveCorrectFileBtn.TabIndex = 1;
            this.SaveCorrectFileBtn.Text = "Save Correct File";
            this.SaveCorrectFileBtn.UseVisualStyleBackColor = true;
            this.SaveCorrectFileBtn.Click += new System.EventHandler(this.SaveCorrectFileBtn_Click);
            // 
            // LoadCorrectFileBtn
            // 
            this.LoadCorrectFileBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoadCorrectFileBtn.Location = new System.Drawing.Point(178, 10);
            this.LoadCorrectFileBtn.Margin = new System.Windows.Forms.Padding(10);
            this.LoadCorrectFileBtn.Name = "LoadCorrectFileBtn";
            this.LoadCorrectFileBtn.Size = new System.Drawing.Size(149, 36);
            this.LoadCorrectFileBtn.TabIndex = 0;
            this.LoadCorrectFileBtn.Text = "Load Correct File";
            this.LoadCorrectFileBtn.UseVisualStyleBackColor = true;
            this.LoadCorrectFileBtn.Click += new System.EventHandler(this.LoadCorrectFileBtn_Click);
            // 
            // panel89
            // 
            this.panel89.BackColor = System.Drawing.Color.LightGray;
            this.panel89.Controls.Add(this.CorrectDistortionFileInfoLbl);
            this.panel89.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel89.ForeColor = System.Drawing.SystemColors.Control;
            this.panel89.Location = new System.Drawing.Point(0, 25);
            this.panel89.Name = "panel89";
            this.panel89.Size = new System.Drawing.Size(337, 44);
            this.panel89.TabIndex = 52;
            // 
            // CorrectDistortionFileInfoLbl
            // 
            this.CorrectDistortionFileInfoLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CorrectDistortionFileInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.CorrectDistortionFileInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionFileInfoLbl.Name = "CorrectDistortionFileInfoLbl";
            this.CorrectDistortionFileInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.CorrectDistortionFileInfoLbl.TabIndex = 0;
            this.CorrectDistortionFileInfoLbl.Text = " * 保存或读取矫正畸变参数文件";
            this.CorrectDistortionFileInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CorrectDistortionFileLbl
            // 
            this.CorrectDistortionFileLbl.BackColor = System.Drawing.Color.DarkGray;
            this.CorrectDistortionFileLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionFileLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CorrectDistortionFileLbl.ForeColor = System.Drawing.Color.White;
            this.CorrectDistortionFileLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionFileLbl.Name = "CorrectDistortionFileLbl";
            this.CorrectDistortionFileLbl.Size = new System.Drawing.Size(337, 25);
            this.CorrectDistortionFileLbl.TabIndex = 2;
            this.CorrectDistortionFileLbl.Text = " ● Correct Distortion Param File";
            this.CorrectDistortionFileLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel52
            // 
            this.panel52.AutoSize = true;
            this.panel52.Controls.Add(this.panel54);
            this.panel52.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel52.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel52.Location = new System.Drawing.Point(24, 395);
            this.panel52.Name = "panel52";
            this.panel52.Size = new System.Drawing.Size(337, 0);
            this.panel52.TabIndex = 15;
            // 
            // panel54
            // 
            this.panel54.AutoSize = true;
            this.panel54.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel54.Location = new System.Drawing.Point(0, 0);
            this.panel54.Name = "panel54";
            this.panel54.Size = new System.Drawing.Size(337, 0);
            this.panel54.TabIndex = 50;
            // 
            // CorrectDistortionParamsPnl
            // 
            this.CorrectDistortionParamsPnl.AutoSize = true;
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamPnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamProj3Pnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamProj2Pnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamProj1Pnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamProj0Pnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionInfoPnl);
            this.CorrectDistortionParamsPnl.Controls.Add(this.CorrectDistortionParamLbl);
            this.CorrectDistortionParamsPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamsPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CorrectDistortionParamsPnl.Location = new System.Drawing.Point(24, 30);
            this.CorrectDistortionParamsPnl.Name = "CorrectDistortionParamsPnl";
            this.CorrectDistortionParamsPnl.Size = new System.Drawing.Size(337, 365);
            this.CorrectDistortionParamsPnl.TabIndex = 13;
            // 
            // CorrectDistortionParamPnl
            // 
            this.CorrectDistortionParamPnl.Controls.Add(this.CorrectDistortionParamTPnl);
            this.CorrectDistortionParamPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamPnl.Location = new System.Drawing.Point(0, 309);
            this.CorrectDistortionParamPnl.Name = "CorrectDistortionParamPnl";
            this.CorrectDistortionParamPnl.Size = new System.Drawing.Size(337, 56);
            this.CorrectDistortionParamPnl.TabIndex = 50;
            // 
            // CorrectDistortionParamTPnl
            // 
            this.CorrectDistortionParamTPnl.ColumnCount = 2;
            this.CorrectDistortionParamTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CorrectDistortionParamTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.CorrectDistortionParamTPnl.Controls.Add(this.ReadCorrectDistortionParamBtn, 0, 0);
            this.CorrectDistortionParamTPnl.Controls.Add(this.CorrectDistortionBtn, 1, 0);
            this.CorrectDistortionParamTPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CorrectDistortionParamTPnl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionParamTPnl.Name = "CorrectDistortionParamTPnl";
            this.CorrectDistortionParamTPnl.RowCount = 1;
            this.CorrectDistortionParamTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.CorrectDistortionParamTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.CorrectDistortionParamTPnl.Size = new System.Drawing.Size(337, 56);
            this.CorrectDistortionParamTPnl.TabIndex = 8;
            // 
            // ReadCorrectDistortionParamBtn
            // 
            this.ReadCorrectDistortionParamBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadCorrectDistortionParamBtn.Location = new System.Drawing.Point(10, 10);
            this.ReadCorrectDistortionParamBtn.Margin = new System.Windows.Forms.Padding(10);
            this.ReadCorrectDistortionParamBtn.Name = "ReadCorrectDistortionParamBtn";
            this.ReadCorrectDistortionParamBtn.Size = new System.Drawing.Size(148, 36);
            this.ReadCorrectDistortionParamBtn.TabIndex = 1;
            this.ReadCorrectDistortionParamBtn.Text = "Read Correct Param";
            this.ReadCorrectDistortionParamBtn.UseVisualStyleBackColor = true;
            this.ReadCorrectDistortionParamBtn.Click += new System.EventHandler(this.ReadCorrectDistortionParamBtn_Click);
            // 
            // CorrectDistortionBtn
            // 
            this.CorrectDistortionBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CorrectDistortionBtn.Location = new System.Drawing.Point(178, 10);
            this.CorrectDistortionBtn.Margin = new System.Windows.Forms.Padding(10);
            this.CorrectDistortionBtn.Name = "CorrectDistortionBtn";
            this.CorrectDistortionBtn.Size = new System.Drawing.Size(149, 36);
            this.CorrectDistortionBtn.TabIndex = 0;
            this.CorrectDistortionBtn.Text = "Do Correct Distortion";
            this.CorrectDistortionBtn.UseVisualStyleBackColor = true;
            this.CorrectDistortionBtn.Click += new System.EventHandler(this.CorrectDistortionBtn_Click);
            // 
            // CorrectDistortionParamProj3Pnl
            // 
            this.CorrectDistortionParamProj3Pnl.Controls.Add(this.CorrDisParamValProj3DownLbl);
            this.CorrectDistortionParamProj3Pnl.Controls.Add(this.CorrDisParamValProj3UpLbl);
            this.CorrectDistortionParamProj3Pnl.Controls.Add(this.CorrectDistortionParamProj3Lbl);
            this.CorrectDistortionParamProj3Pnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamProj3Pnl.Location = new System.Drawing.Point(0, 249);
            this.CorrectDistortionParamProj3Pnl.Name = "CorrectDistortionParamProj3Pnl";
            this.CorrectDistortionParamProj3Pnl.Size = new System.Drawing.Size(337, 60);
            this.CorrectDistortionParamProj3Pnl.TabIndex = 50;
            // 
            // CorrDisParamValProj3DownLbl
            // 
            this.CorrDisParamValProj3DownLbl.AutoSize = true;
            this.CorrDisParamValProj3DownLbl.Location = new System.Drawing.Point(103, 30);
            this.CorrDisParamValProj3DownLbl.Name = "CorrDisParamValProj3DownLbl";
            this.CorrDisParamValProj3DownLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj3DownLbl.TabIndex = 5;
            this.CorrDisParamValProj3DownLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrDisParamValProj3UpLbl
            // 
            this.CorrDisParamValProj3UpLbl.AutoSize = true;
            this.CorrDisParamValProj3UpLbl.Location = new System.Drawing.Point(103, 13);
            this.CorrDisParamValProj3UpLbl.Name = "CorrDisParamValProj3UpLbl";
            this.CorrDisParamValProj3UpLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj3UpLbl.TabIndex = 4;
            this.CorrDisParamValProj3UpLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrectDistortionParamProj3Lbl
            // 
            this.CorrectDistortionParamProj3Lbl.AutoSize = true;
            this.CorrectDistortionParamProj3Lbl.Location = new System.Drawing.Point(41, 23);
            this.CorrectDistortionParamProj3Lbl.Name = "CorrectDistortionParamProj3Lbl";
            this.CorrectDistortionParamProj3Lbl.Size = new System.Drawing.Size(41, 17);
            this.CorrectDistortionParamProj3Lbl.TabIndex = 3;
            this.CorrectDistortionParamProj3Lbl.Text = "Proj3:";
            // 
            // CorrectDistortionParamProj2Pnl
            // 
            this.CorrectDistortionParamProj2Pnl.Controls.Add(this.CorrDisParamValProj2DownLbl);
            this.CorrectDistortionParamProj2Pnl.Controls.Add(this.CorrDisParamValProj2UpLbl);
            this.CorrectDistortionParamProj2Pnl.Controls.Add(this.CorrectDistortionParamProj2Lbl);
            this.CorrectDistortionParamProj2Pnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamProj2Pnl.Location = new System.Drawing.Point(0, 189);
            this.CorrectDistortionParamProj2Pnl.Name = "CorrectDistortionParamProj2Pnl";
            this.CorrectDistortionParamProj2Pnl.Size = new System.Drawing.Size(337, 60);
            this.CorrectDistortionParamProj2Pnl.TabIndex = 50;
            // 
            // CorrDisParamValProj2DownLbl
            // 
            this.CorrDisParamValProj2DownLbl.AutoSize = true;
            this.CorrDisParamValProj2DownLbl.Location = new System.Drawing.Point(103, 31);
            this.CorrDisParamValProj2DownLbl.Name = "CorrDisParamValProj2DownLbl";
            this.CorrDisParamValProj2DownLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj2DownLbl.TabIndex = 4;
            this.CorrDisParamValProj2DownLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrDisParamValProj2UpLbl
            // 
            this.CorrDisParamValProj2UpLbl.AutoSize = true;
            this.CorrDisParamValProj2UpLbl.Location = new System.Drawing.Point(103, 14);
            this.CorrDisParamValProj2UpLbl.Name = "CorrDisParamValProj2UpLbl";
            this.CorrDisParamValProj2UpLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj2UpLbl.TabIndex = 3;
            this.CorrDisParamValProj2UpLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrectDistortionParamProj2Lbl
            // 
            this.CorrectDistortionParamProj2Lbl.AutoSize = true;
            this.CorrectDistortionParamProj2Lbl.Location = new System.Drawing.Point(41, 24);
            this.CorrectDistortionParamProj2Lbl.Name = "CorrectDistortionParamProj2Lbl";
            this.CorrectDistortionParamProj2Lbl.Size = new System.Drawing.Size(41, 17);
            this.CorrectDistortionParamProj2Lbl.TabIndex = 2;
            this.CorrectDistortionParamProj2Lbl.Text = "Proj2:";
            // 
            // CorrectDistortionParamProj1Pnl
            // 
            this.CorrectDistortionParamProj1Pnl.Controls.Add(this.CorrDisParamValProj1DownLbl);
            this.CorrectDistortionParamProj1Pnl.Controls.Add(this.CorrDisParamValProj1UpLbl);
            this.CorrectDistortionParamProj1Pnl.Controls.Add(this.CorrectDistortionParamProj1Lbl);
            this.CorrectDistortionParamProj1Pnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamProj1Pnl.Location = new System.Drawing.Point(0, 129);
            this.CorrectDistortionParamProj1Pnl.Name = "CorrectDistortionParamProj1Pnl";
            this.CorrectDistortionParamProj1Pnl.Size = new System.Drawing.Size(337, 60);
            this.CorrectDistortionParamProj1Pnl.TabIndex = 50;
            // 
            // CorrDisParamValProj1DownLbl
            // 
            this.CorrDisParamValProj1DownLbl.AutoSize = true;
            this.CorrDisParamValProj1DownLbl.Location = new System.Drawing.Point(103, 29);
            this.CorrDisParamValProj1DownLbl.Name = "CorrDisParamValProj1DownLbl";
            this.CorrDisParamValProj1DownLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj1DownLbl.TabIndex = 4;
            this.CorrDisParamValProj1DownLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrDisParamValProj1UpLbl
            // 
            this.CorrDisParamValProj1UpLbl.AutoSize = true;
            this.CorrDisParamValProj1UpLbl.Location = new System.Drawing.Point(103, 12);
            this.CorrDisParamValProj1UpLbl.Name = "CorrDisParamValProj1UpLbl";
            this.CorrDisParamValProj1UpLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj1UpLbl.TabIndex = 3;
            this.CorrDisParamValProj1UpLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrectDistortionParamProj1Lbl
            // 
            this.CorrectDistortionParamProj1Lbl.AutoSize = true;
            this.CorrectDistortionParamProj1Lbl.Location = new System.Drawing.Point(41, 22);
            this.CorrectDistortionParamProj1Lbl.Name = "CorrectDistortionParamProj1Lbl";
            this.CorrectDistortionParamProj1Lbl.Size = new System.Drawing.Size(41, 17);
            this.CorrectDistortionParamProj1Lbl.TabIndex = 1;
            this.CorrectDistortionParamProj1Lbl.Text = "Proj1:";
            // 
            // CorrectDistortionParamProj0Pnl
            // 
            this.CorrectDistortionParamProj0Pnl.Controls.Add(this.CorrDisParamValProj0DownLbl);
            this.CorrectDistortionParamProj0Pnl.Controls.Add(this.CorrDisParamValProj0UpLbl);
            this.CorrectDistortionParamProj0Pnl.Controls.Add(this.CorrectDistortionParamProj0Lbl);
            this.CorrectDistortionParamProj0Pnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamProj0Pnl.Location = new System.Drawing.Point(0, 69);
            this.CorrectDistortionParamProj0Pnl.Name = "CorrectDistortionParamProj0Pnl";
            this.CorrectDistortionParamProj0Pnl.Size = new System.Drawing.Size(337, 60);
            this.CorrectDistortionParamProj0Pnl.TabIndex = 49;
            // 
            // CorrDisParamValProj0DownLbl
            // 
            this.CorrDisParamValProj0DownLbl.AutoSize = true;
            this.CorrDisParamValProj0DownLbl.Location = new System.Drawing.Point(103, 31);
            this.CorrDisParamValProj0DownLbl.Name = "CorrDisParamValProj0DownLbl";
            this.CorrDisParamValProj0DownLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj0DownLbl.TabIndex = 2;
            this.CorrDisParamValProj0DownLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrDisParamValProj0UpLbl
            // 
            this.CorrDisParamValProj0UpLbl.AutoSize = true;
            this.CorrDisParamValProj0UpLbl.Location = new System.Drawing.Point(103, 14);
            this.CorrDisParamValProj0UpLbl.Name = "CorrDisParamValProj0UpLbl";
            this.CorrDisParamValProj0UpLbl.Size = new System.Drawing.Size(141, 17);
            this.CorrDisParamValProj0UpLbl.TabIndex = 1;
            this.CorrDisParamValProj0UpLbl.Text = "nan, nan, nan, nan, nan";
            // 
            // CorrectDistortionParamProj0Lbl
            // 
            this.CorrectDistortionParamProj0Lbl.AutoSize = true;
            this.CorrectDistortionParamProj0Lbl.Location = new System.Drawing.Point(41, 23);
            this.CorrectDistortionParamProj0Lbl.Name = "CorrectDistortionParamProj0Lbl";
            this.CorrectDistortionParamProj0Lbl.Size = new System.Drawing.Size(41, 17);
            this.CorrectDistortionParamProj0Lbl.TabIndex = 0;
            this.CorrectDistortionParamProj0Lbl.Text = "Proj0:";
            // 
            // CorrectDistortionInfoPnl
            // 
            this.CorrectDistortionInfoPnl.AutoSize = true;
            this.CorrectDistortionInfoPnl.BackColor = System.Drawing.Color.LightGray;
            this.CorrectDistortionInfoPnl.Controls.Add(this.CorrectDistortionInfoLbl);
            this.CorrectDistortionInfoPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionInfoPnl.ForeColor = System.Drawing.SystemColors.Control;
            this.CorrectDistortionInfoPnl.Location = new System.Drawing.Point(0, 25);
            this.CorrectDistortionInfoPnl.Name = "CorrectDistortionInfoPnl";
            this.CorrectDistortionInfoPnl.Size = new System.Drawing.Size(337, 44);
            this.CorrectDistortionInfoPnl.TabIndex = 51;
            // 
            // CorrectDistortionInfoLbl
            // 
            this.CorrectDistortionInfoLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionInfoLbl.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.CorrectDistortionInfoLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionInfoLbl.Name = "CorrectDistortionInfoLbl";
            this.CorrectDistortionInfoLbl.Size = new System.Drawing.Size(337, 44);
            this.CorrectDistortionInfoLbl.TabIndex = 0;
            this.CorrectDistortionInfoLbl.Text = " * 矫正畸变通过计算参数使相机拍摄的数据趋近于一个平面";
            this.CorrectDistortionInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CorrectDistortionParamLbl
            // 
            this.CorrectDistortionParamLbl.BackColor = System.Drawing.Color.DarkGray;
            this.CorrectDistortionParamLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionParamLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CorrectDistortionParamLbl.ForeColor = System.Drawing.Color.White;
            this.CorrectDistortionParamLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionParamLbl.Name = "CorrectDistortionParamLbl";
            this.CorrectDistortionParamLbl.Size = new System.Drawing.Size(337, 25);
            this.CorrectDistortionParamLbl.TabIndex = 2;
            this.CorrectDistortionParamLbl.Text = " ● Correct Distortion Params";
            this.CorrectDistortionParamLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel66
            // 
            this.panel66.BackColor = System.Drawing.SystemColors.Control;
            this.panel66.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel66.Location = new System.Drawing.Point(0, 30);
            this.panel66.Name = "panel66";
            this.panel66.Size = new System.Drawing.Size(24, 488);
            this.panel66.TabIndex = 6;
            // 
            // CorrectDistortionLbl
            // 
            this.CorrectDistortionLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(153)))), ((int)(((byte)(108)))));
            this.CorrectDistortionLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CorrectDistortionLbl.ForeColor = System.Drawing.Color.White;
            this.CorrectDistortionLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionLbl.Name = "CorrectDistortionLbl";
            this.CorrectDistortionLbl.Size = new System.Drawing.Size(361, 30);
            this.CorrectDistortionLbl.TabIndex = 1;
            this.CorrectDistortionLbl.Text = " ▼ Correct Distortion Settings";
            this.CorrectDistortionLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CorrectDistortionLbl.Click += new System.EventHandler(this.CorrectDistortionLbl_Click);
            // 
            // FramePnl
            // 
            this.FramePnl.AutoSize = true;
            this.FramePnl.Controls.Add(this.SaveLoadPnl);
            this.FramePnl.Controls.Add(this.IOSettingPnl);
            this.FramePnl.Controls.Add(this.panel5);
            this.FramePnl.Controls.Add(this.panel4);
            this.FramePnl.Controls.Add(this.ExternalExposurePnl);
            this.FramePnl.Controls.Add(this.ExposurePnl);
            this.FramePnl.Controls.Add(this.MultiHeadSettingsBackPnl);
            this.FramePnl.Controls.Add(this.BasicSettingsBackPnl);
            this.FramePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.FramePnl.Location = new System.Drawing.Point(0, 0);
            this.FramePnl.Name = "FramePnl";
            this.FramePnl.Size = new System.Drawing.Size(361, 5730);
            this.FramePnl.TabIndex = 0;
            // 
            // SaveLoadPnl
            // 
            this.SaveLoadPnl.AutoSize = true;
            this.SaveLoadPnl.Controls.Add(this.panel40);
            this.SaveLoadPnl.Controls.Add(this.CorrectDistortionPnl);
            this.SaveLoadPnl.Controls.Add(this.panel36);
            this.SaveLoadPnl.Controls.Add(this.panel1);
            this.SaveLoadPnl.Controls.Add(this.GeneralLbl);
            this.SaveLoadPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.SaveLoadPnl.Location = new System.Drawing.Point(0, 5449);
            this.SaveLoadPnl.Name = "SaveLoadPnl";
            this.SaveLoadPnl.Size = new System.Drawing.Size(361, 281);
            this.SaveLoadPnl.TabIndex = 5;
            // 
            // panel40
            // 
            this.panel40.AutoSize = true;
            this.panel40.Controls.Add(this.tableLayoutPanel1);
            this.panel40.Controls.Add(this.DefaultSettingLbl);
            this.panel40.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel40.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel40.Location = new System.Drawing.Point(24, 200);
            this.panel40.Name = "panel40";
            this.panel40.Size = new System.Drawing.Size(337, 81);
            this.panel40.TabIndex = 14;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.SaveDefaultSettingsBtn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.LoadDefaultSettingsBtn, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 25);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(337, 56);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // SaveDefaultSettingsBtn
            // 
            this.SaveDefaultSettingsBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SaveDefaultSettingsBtn.Location = new System.Drawing.Point(10, 10);
            this.SaveDefaultSettingsBtn.Margin = new System.Windows.Forms.Padding(10);
            this.SaveDefaultSettingsBtn.Name = "SaveDefaultSettingsBtn";
            this.SaveDefaultSettingsBtn.Size = new System.Drawing.Size(148, 36);
            this.SaveDefaultSettingsBtn.TabIndex = 1;
            this.SaveDefaultSettingsBtn.Text = "Save as Default";
            this.SaveDefaultSettingsBtn.UseVisualStyleBackColor = true;
            this.SaveDefaultSettingsBtn.Click += new System.EventHandler(this.SaveDefaultSettingsBtn_Click);
            // 
            // LoadDefaultSettingsBtn
            // 
            this.LoadDefaultSettingsBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoadDefaultSettingsBtn.Location = new System.Drawing.Point(178, 10);
            this.LoadDefaultSettingsBtn.Margin = new System.Windows.Forms.Padding(10);
            this.LoadDefaultSettingsBtn.Name = "LoadDefaultSettingsBtn";
            this.LoadDefaultSettingsBtn.Size = new System.Drawing.Size(149, 36);
            this.LoadDefaultSettingsBtn.TabIndex = 0;
            this.LoadDefaultSettingsBtn.Text = "Load Default";
            this.LoadDefaultSettingsBtn.UseVisualStyleBackColor = true;
            this.LoadDefaultSettingsBtn.Click += new System.EventHandler(this.LoadDefaultSettingsBtn_Click);
            // 
            // DefaultSettingLbl
            // 
            this.DefaultSettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.DefaultSettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DefaultSettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DefaultSettingLbl.ForeColor = System.Drawing.Color.White;
            this.DefaultSettingLbl.Location = new System.Drawing.Point(0, 0);
            this.DefaultSettingLbl.Name = "DefaultSettingLbl";
            this.DefaultSettingLbl.Size = new System.Drawing.Size(337, 25);
            this.DefaultSettingLbl.TabIndex = 2;
            this.DefaultSettingLbl.Text = " ● Default Setting";
            this.DefaultSettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CorrectDistortionPnl
            // 
            this.CorrectDistortionPnl.AutoSize = true;
            this.CorrectDistortionPnl.Controls.Add(this.panel55);
            this.CorrectDistortionPnl.Controls.Add(this.panel56);
            this.CorrectDistortionPnl.Controls.Add(this.CorrectDistortionSettingLbl);
            this.CorrectDistortionPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CorrectDistortionPnl.Location = new System.Drawing.Point(24, 137);
            this.CorrectDistortionPnl.Name = "CorrectDistortionPnl";
            this.CorrectDistortionPnl.Size = new System.Drawing.Size(337, 63);
            this.CorrectDistortionPnl.TabIndex = 15;
            // 
            // panel55
            // 
            this.panel55.AutoSize = true;
            this.panel55.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel55.Location = new System.Drawing.Point(0, 63);
            this.panel55.Name = "panel55";
            this.panel55.Size = new System.Drawing.Size(337, 0);
            this.panel55.TabIndex = 50;
            // 
            // panel56
            // 
            this.panel56.Controls.Add(this.CorrectDistortionEnableCb);
            this.panel56.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel56.Location = new System.Drawing.Point(0, 25);
            this.panel56.Name = "panel56";
            this.panel56.Size = new System.Drawing.Size(337, 38);
            this.panel56.TabIndex = 49;
            // 
            // CorrectDistortionEnableCb
            // 
            this.CorrectDistortionEnableCb.AutoSize = true;
            this.CorrectDistortionEnableCb.Location = new System.Drawing.Point(42, 11);
            this.CorrectDistortionEnableCb.Name = "CorrectDistortionEnableCb";
            this.CorrectDistortionEnableCb.Size = new System.Drawing.Size(66, 21);
            this.CorrectDistortionEnableCb.TabIndex = 48;
            this.CorrectDistortionEnableCb.Text = "Enable";
            this.CorrectDistortionEnableCb.UseVisualStyleBackColor = true;
            this.CorrectDistortionEnableCb.CheckedChanged += new System.EventHandler(this.General_ValueChanged);
            // 
            // CorrectDistortionSettingLbl
            // 
            this.CorrectDistortionSettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.CorrectDistortionSettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.CorrectDistortionSettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CorrectDistortionSettingLbl.ForeColor = System.Drawing.Color.White;
            this.CorrectDistortionSettingLbl.Location = new System.Drawing.Point(0, 0);
            this.CorrectDistortionSettingLbl.Name = "CorrectDistortionSettingLbl";
            this.CorrectDistortionSettingLbl.Size = new System.Drawing.Size(337, 25);
            this.CorrectDistortionSettingLbl.TabIndex = 2;
            this.CorrectDistortionSettingLbl.Text = " ● Correct Distortion Setting";
            this.CorrectDistortionSettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel36
            // 
            this.panel36.AutoSize = true;
            this.panel36.Controls.Add(this.panel39);
            this.panel36.Controls.Add(this.panel37);
            this.panel36.Controls.Add(this.AutoSleepSettingLbl);
            this.panel36.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel36.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel36.Location = new System.Drawing.Point(24, 30);
            this.panel36.Name = "panel36";
            this.panel36.Size = new System.Drawing.Size(337, 107);
            this.panel36.TabIndex = 13;
            // 
            // panel39
            // 
            this.panel39.Controls.Add(this.AutoSleepDelayMPInt);
            this.panel39.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel39.Location = new System.Drawing.Point(0, 63);
            this.panel39.Name = "panel39";
            this.panel39.Size = new System.Drawing.Size(337, 44);
            this.panel39.TabIndex = 50;
            // 
            // panel37
            // 
            this.panel37.Controls.Add(this.AutoSleepEnableCkb);
            this.panel37.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel37.Location = new System.Drawing.Point(0, 25);
            this.panel37.Name = "panel37";
        }
    }
}
