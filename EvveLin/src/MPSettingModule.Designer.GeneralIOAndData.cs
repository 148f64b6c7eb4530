/*
 * Lays out the settings panels and wires their change events to shared handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvveLin
{
    public partial class MPSettingModule : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Controls added last dock first, so each header label sits on top.
        /// </summary>
        void InitializeComponentPart3()
        {
            this.panel37.Size = new System.Drawing.Size(337, 38);
            this.panel37.TabIndex = 49;
            // 
            // AutoSleepEnableCkb
            // 
            this.AutoSleepEnableCkb.AutoSize = true;
            this.AutoSleepEnableCkb.Location = new System.Drawing.Point(42, 11);
            this.AutoSleepEnableCkb.Name = "AutoSleepEnableCkb";
            this.AutoSleepEnableCkb.Size = new System.Drawing.Size(66, 21);
            this.AutoSleepEnableCkb.TabIndex = 48;
            this.AutoSleepEnableCkb.Text = "Enable";
            this.AutoSleepEnableCkb.UseVisualStyleBackColor = true;
            this.AutoSleepEnableCkb.CheckedChanged += new System.EventHandler(this.General_ValueChanged);
            // 
            // AutoSleepSettingLbl
            // 
            this.AutoSleepSettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.AutoSleepSettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.AutoSleepSettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoSleepSettingLbl.ForeColor = System.Drawing.Color.White;
            this.AutoSleepSettingLbl.Location = new System.Drawing.Point(0, 0);
            this.AutoSleepSettingLbl.Name = "AutoSleepSettingLbl";
            this.AutoSleepSettingLbl.Size = new System.Drawing.Size(337, 25);
            this.AutoSleepSettingLbl.TabIndex = 2;
            this.AutoSleepSettingLbl.Text = " ● Auto Sleep Setting (unit: ms)";
            this.AutoSleepSettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(24, 251);
            this.panel1.TabIndex = 6;
            // 
            // GeneralLbl
            // 
            this.GeneralLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(67)))), ((int)(((byte)(114)))));
            this.GeneralLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.GeneralLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GeneralLbl.ForeColor = System.Drawing.Color.White;
            this.GeneralLbl.Location = new System.Drawing.Point(0, 0);
            this.GeneralLbl.Name = "GeneralLbl";
            this.GeneralLbl.Size = new System.Drawing.Size(361, 30);
            this.GeneralLbl.TabIndex = 1;
            this.GeneralLbl.Text = "  General";
            this.GeneralLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IOSettingPnl
            // 
            this.IOSettingPnl.AutoSize = true;
            this.IOSettingPnl.Controls.Add(this.HWTriggerSettingPnl);
            this.IOSettingPnl.Controls.Add(this.O1SettingPnl);
            this.IOSettingPnl.Controls.Add(this.O0SettingPnl);
            this.IOSettingPnl.Controls.Add(this.PinValuePnl);
            this.IOSettingPnl.Controls.Add(this.panel38);
            this.IOSettingPnl.Controls.Add(this.IOLbl);
            this.IOSettingPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.IOSettingPnl.Location = new System.Drawing.Point(0, 4769);
            this.IOSettingPnl.Name = "IOSettingPnl";
            this.IOSettingPnl.Size = new System.Drawing.Size(361, 680);
            this.IOSettingPnl.TabIndex = 4;
            // 
            // HWTriggerSettingPnl
            // 
            this.HWTriggerSettingPnl.Controls.Add(this.panel43);
            this.HWTriggerSettingPnl.Controls.Add(this.HWTriggerPolarityReversedCkb);
            this.HWTriggerSettingPnl.Controls.Add(this.HardwareTriggerPinSettingLbl);
            this.HWTriggerSettingPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.HWTriggerSettingPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HWTriggerSettingPnl.Location = new System.Drawing.Point(24, 559);
            this.HWTriggerSettingPnl.Name = "HWTriggerSettingPnl";
            this.HWTriggerSettingPnl.Size = new System.Drawing.Size(337, 121);
            this.HWTriggerSettingPnl.TabIndex = 12;
            // 
            // panel43
            // 
            this.panel43.Controls.Add(this.DelayTimeHintLbl);
            this.panel43.Controls.Add(this.HWTriggerDelayMPInt);
            this.panel43.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel43.Location = new System.Drawing.Point(0, 25);
            this.panel43.Name = "panel43";
            this.panel43.Size = new System.Drawing.Size(337, 64);
            this.panel43.TabIndex = 49;
            // 
            // DelayTimeHintLbl
            // 
            this.DelayTimeHintLbl.AutoSize = true;
            this.DelayTimeHintLbl.Location = new System.Drawing.Point(42, 37);
            this.DelayTimeHintLbl.Name = "DelayTimeHintLbl";
            this.DelayTimeHintLbl.Size = new System.Drawing.Size(170, 17);
            this.DelayTimeHintLbl.TabIndex = 24;
            this.DelayTimeHintLbl.Text = "(delay time = value * 0.1ms)";
            // 
            // HWTriggerPolarityReversedCkb
            // 
            this.HWTriggerPolarityReversedCkb.AutoSize = true;
            this.HWTriggerPolarityReversedCkb.Location = new System.Drawing.Point(42, 95);
            this.HWTriggerPolarityReversedCkb.Name = "HWTriggerPolarityReversedCkb";
            this.HWTriggerPolarityReversedCkb.Size = new System.Drawing.Size(128, 21);
            this.HWTriggerPolarityReversedCkb.TabIndex = 48;
            this.HWTriggerPolarityReversedCkb.Text = "Polarity Reversed";
            this.HWTriggerPolarityReversedCkb.UseVisualStyleBackColor = true;
            this.HWTriggerPolarityReversedCkb.CheckedChanged += new System.EventHandler(this.IO_ValueChanged);
            // 
            // HardwareTriggerPinSettingLbl
            // 
            this.HardwareTriggerPinSettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.HardwareTriggerPinSettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.HardwareTriggerPinSettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.HardwareTriggerPinSettingLbl.ForeColor = System.Drawing.Color.White;
            this.HardwareTriggerPinSettingLbl.Location = new System.Drawing.Point(0, 0);
            this.HardwareTriggerPinSettingLbl.Name = "HardwareTriggerPinSettingLbl";
            this.HardwareTriggerPinSettingLbl.Size = new System.Drawing.Size(337, 25);
            this.HardwareTriggerPinSettingLbl.TabIndex = 2;
            this.HardwareTriggerPinSettingLbl.Text = " ● Hardware Trigger Pin Setting";
            this.HardwareTriggerPinSettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // O1SettingPnl
            // 
            this.O1SettingPnl.Controls.Add(this.O1TriggerWRGBRbt);
            this.O1SettingPnl.Controls.Add(this.O1PolarityReversedCkb);
            this.O1SettingPnl.Controls.Add(this.O1BusyRbt);
            this.O1SettingPnl.Controls.Add(this.O1UnderExposureRbt);
            this.O1SettingPnl.Controls.Add(this.O1InitDoneRbt);
            this.O1SettingPnl.Controls.Add(this.O1UserControlledRbt);
            this.O1SettingPnl.Controls.Add(this.OutputPin1SettingLbl);
            this.O1SettingPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.O1SettingPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.O1SettingPnl.Location = new System.Drawing.Point(24, 349);
            this.O1SettingPnl.Name = "O1SettingPnl";
            this.O1SettingPnl.Size = new System.Drawing.Size(337, 210);
            this.O1SettingPnl.TabIndex = 11;
            // 
            // O1TriggerWRGBRbt
            // 
            this.O1TriggerWRGBRbt.AutoSize = true;
            this.O1TriggerWRGBRbt.Location = new System.Drawing.Point(42, 142);
            this.O1TriggerWRGBRbt.Name = "O1TriggerWRGBRbt";
            this.O1TriggerWRGBRbt.Size = new System.Drawing.Size(281, 21);
            this.O1TriggerWRGBRbt.TabIndex = 49;
            this.O1TriggerWRGBRbt.TabStop = true;
            this.O1TriggerWRGBRbt.Text = "Special Function : Trigger External Exposure";
            this.O1TriggerWRGBRbt.UseVisualStyleBackColor = true;
            this.O1TriggerWRGBRbt.CheckedChanged += new System.EventHandler(this.O1Rbt_CheckedChanged);
            // 
            // O1PolarityReversedCkb
            // 
            this.O1PolarityReversedCkb.AutoSize = true;
            this.O1PolarityReversedCkb.Location = new System.Drawing.Point(42, 180);
            this.O1PolarityReversedCkb.Name = "O1PolarityReversedCkb";
            this.O1PolarityReversedCkb.Size = new System.Drawing.Size(246, 21);
            this.O1PolarityReversedCkb.TabIndex = 48;
            this.O1PolarityReversedCkb.Text = "Polarity Reversed for Special Function";
            this.O1PolarityReversedCkb.UseVisualStyleBackColor = true;
            this.O1PolarityReversedCkb.CheckedChanged += new System.EventHandler(this.IO_ValueChanged);
            // 
            // O1BusyRbt
            // 
            this.O1BusyRbt.AutoSize = true;
            this.O1BusyRbt.Location = new System.Drawing.Point(42, 115);
            this.O1BusyRbt.Name = "O1BusyRbt";
            this.O1BusyRbt.Size = new System.Drawing.Size(157, 21);
            this.O1BusyRbt.TabIndex = 22;
            this.O1BusyRbt.TabStop = true;
            this.O1BusyRbt.Text = "Special Function : Busy";
            this.O1BusyRbt.UseVisualStyleBackColor = true;
            this.O1BusyRbt.CheckedChanged += new System.EventHandler(this.O1Rbt_CheckedChanged);
            // 
            // O1UnderExposureRbt
            // 
            this.O1UnderExposureRbt.AutoSize = true;
            this.O1UnderExposureRbt.Location = new System.Drawing.Point(42, 88);
            this.O1UnderExposureRbt.Name = "O1UnderExposureRbt";
            this.O1UnderExposureRbt.Size = new System.Drawing.Size(227, 21);
            this.O1UnderExposureRbt.TabIndex = 21;
            this.O1UnderExposureRbt.TabStop = true;
            this.O1UnderExposureRbt.Text = "Special Function : During Exposure";
            this.O1UnderExposureRbt.UseVisualStyleBackColor = true;
            this.O1UnderExposureRbt.CheckedChanged += new System.EventHandler(this.O1Rbt_CheckedChanged);
            // 
            // O1InitDoneRbt
            // 
            this.O1InitDoneRbt.AutoSize = true;
            this.O1InitDoneRbt.Location = new System.Drawing.Point(42, 61);
            this.O1InitDoneRbt.Name = "O1InitDoneRbt";
            this.O1InitDoneRbt.Size = new System.Drawing.Size(186, 21);
            this.O1InitDoneRbt.TabIndex = 20;
            this.O1InitDoneRbt.TabStop = true;
            this.O1InitDoneRbt.Text = "Special Function : Init. Done";
            this.O1InitDoneRbt.UseVisualStyleBackColor = true;
            this.O1InitDoneRbt.CheckedChanged += new System.EventHandler(this.O1Rbt_CheckedChanged);
            // 
            // O1UserControlledRbt
            // 
            this.O1UserControlledRbt.AutoSize = true;
            this.O1UserControlledRbt.Location = new System.Drawing.Point(42, 34);
            this.O1UserControlledRbt.Name = "O1UserControlledRbt";
            this.O1UserControlledRbt.Size = new System.Drawing.Size(118, 21);
            this.O1UserControlledRbt.TabIndex = 19;
            this.O1UserControlledRbt.TabStop = true;
            this.O1UserControlledRbt.Text = "User Controlled";
            this.O1UserControlledRbt.UseVisualStyleBackColor = true;
            this.O1UserControlledRbt.CheckedChanged += new System.EventHandler(this.O1Rbt_CheckedChanged);
            // 
            // OutputPin1SettingLbl
            // 
            this.OutputPin1SettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.OutputPin1SettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.OutputPin1SettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OutputPin1SettingLbl.ForeColor = System.Drawing.Color.White;
            this.OutputPin1SettingLbl.Location = new System.Drawing.Point(0, 0);
            this.OutputPin1SettingLbl.Name = "OutputPin1SettingLbl";
            this.OutputPin1SettingLbl.Size = new System.Drawing.Size(337, 25);
            this.OutputPin1SettingLbl.TabIndex = 2;
            this.OutputPin1SettingLbl.Text = " ● Output Pin 1 Setting";
            this.OutputPin1SettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // O0SettingPnl
            // 
            this.O0SettingPnl.Controls.Add(this.O0TriggerWRGBRbt);
            this.O0SettingPnl.Controls.Add(this.O0PolarityReversedCkb);
            this.O0SettingPnl.Controls.Add(this.O0BusyRbt);
            this.O0SettingPnl.Controls.Add(this.O0UnderExposureRbt);
            this.O0SettingPnl.Controls.Add(this.O0InitDoneRbt);
            this.O0SettingPnl.Controls.Add(this.O0UserControlledRbt);
            this.O0SettingPnl.Controls.Add(this.OutputPin0SettingLbl);
            this.O0SettingPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.O0SettingPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.O0SettingPnl.Location = new System.Drawing.Point(24, 139);
            this.O0SettingPnl.Name = "O0SettingPnl";
            this.O0SettingPnl.Size = new System.Drawing.Size(337, 210);
            this.O0SettingPnl.TabIndex = 10;
            // 
            // O0TriggerWRGBRbt
            // 
            this.O0TriggerWRGBRbt.AutoSize = true;
            this.O0TriggerWRGBRbt.Location = new System.Drawing.Point(42, 142);
            this.O0TriggerWRGBRbt.Name = "O0TriggerWRGBRbt";
            this.O0TriggerWRGBRbt.Size = new System.Drawing.Size(281, 21);
            this.O0TriggerWRGBRbt.TabIndex = 49;
            this.O0TriggerWRGBRbt.TabStop = true;
            this.O0TriggerWRGBRbt.Text = "Special Function : Trigger External Exposure";
            this.O0TriggerWRGBRbt.UseVisualStyleBackColor = true;
            this.O0TriggerWRGBRbt.CheckedChanged += new System.EventHandler(this.O0Rbt_CheckedChanged);
            // 
            // O0PolarityReversedCkb
            // 
            this.O0PolarityReversedCkb.AutoSize = true;
            this.O0PolarityReversedCkb.Location = new System.Drawing.Point(42, 180);
            this.O0PolarityReversedCkb.Name = "O0PolarityReversedCkb";
            this.O0PolarityReversedCkb.Size = new System.Drawing.Size(246, 21);
            this.O0PolarityReversedCkb.TabIndex = 48;
            this.O0PolarityReversedCkb.Text = "Polarity Reversed for Special Function";
            this.O0PolarityReversedCkb.UseVisualStyleBackColor = true;
            this.O0PolarityReversedCkb.CheckedChanged += new System.EventHandler(this.IO_ValueChanged);
            // 
            // O0BusyRbt
            // 
            this.O0BusyRbt.AutoSize = true;
            this.O0BusyRbt.Location = new System.Drawing.Point(42, 115);
            this.O0BusyRbt.Name = "O0BusyRbt";
            this.O0BusyRbt.Size = new System.Drawing.Size(157, 21);
            this.O0BusyRbt.TabIndex = 22;
            this.O0BusyRbt.TabStop = true;
            this.O0BusyRbt.Text = "Special Function : Busy";
            this.O0BusyRbt.UseVisualStyleBackColor = true;
            this.O0BusyRbt.CheckedChanged += new System.EventHandler(this.O0Rbt_CheckedChanged);
            // 
            // O0UnderExposureRbt
            // 
            this.O0UnderExposureRbt.AutoSize = true;
            this.O0UnderExposureRbt.Location = new System.Drawing.Point(42, 88);
            this.O0UnderExposureRbt.Name = "O0UnderExposureRbt";
            this.O0UnderExposureRbt.Size = new System.Drawing.Size(227, 21);
            this.O0UnderExposureRbt.TabIndex = 21;
            this.O0UnderExposureRbt.TabStop = true;
            this.O0UnderExposureRbt.Text = "Special Function : During Exposure";
            this.O0UnderExposureRbt.UseVisualStyleBackColor = true;
            this.O0UnderExposureRbt.CheckedChanged += new System.EventHandler(this.O0Rbt_CheckedChanged);
            // 
            // O0InitDoneRbt
            // 
            this.O0InitDoneRbt.AutoSize = true;
            this.O0InitDoneRbt.Location = new System.Drawing.Point(42, 61);
            this.O0InitDoneRbt.Name = "O0InitDoneRbt";
            this.O0InitDoneRbt.Size = new System.Drawing.Size(186, 21);
            this.O0InitDoneRbt.TabIndex = 20;
            this.O0InitDoneRbt.TabStop = true;
            this.O0InitDoneRbt.Text = "Special Function : Init. Done";
            this.O0InitDoneRbt.UseVisualStyleBackColor = true;
            this.O0InitDoneRbt.CheckedChanged += new System.EventHandler(this.O0Rbt_CheckedChanged);
            // 
            // O0UserControlledRbt
            // 
            this.O0UserControlledRbt.AutoSize = true;
            this.O0UserControlledRbt.Location = new System.Drawing.Point(42, 34);
            this.O0UserControlledRbt.Name = "O0UserControlledRbt";
            this.O0UserControlledRbt.Size = new System.Drawing.Size(118, 21);
            this.O0UserControlledRbt.TabIndex = 19;
            this.O0UserControlledRbt.TabStop = true;
            this.O0UserControlledRbt.Text = "User Controlled";
            this.O0UserControlledRbt.UseVisualStyleBackColor = true;
            this.O0UserControlledRbt.CheckedChanged += new System.EventHandler(this.O0Rbt_CheckedChanged);
            // 
            // OutputPin0SettingLbl
            // 
            this.OutputPin0SettingLbl.BackColor = System.Drawing.Color.DarkGray;
            this.OutputPin0SettingLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.OutputPin0SettingLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OutputPin0SettingLbl.ForeColor = System.Drawing.Color.White;
            this.OutputPin0SettingLbl.Location = new System.Drawing.Point(0, 0);
            this.OutputPin0SettingLbl.Name = "OutputPin0SettingLbl";
            this.OutputPin0SettingLbl.Size = new System.Drawing.Size(337, 25);
            this.OutputPin0SettingLbl.TabIndex = 2;
            this.OutputPin0SettingLbl.Text = " ● Output Pin 0 Setting";
            this.OutputPin0SettingLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PinValuePnl
            // 
            this.PinValuePnl.Controls.Add(this.RefreshIOBtn);
            this.PinValuePnl.Controls.Add(this.ToogleO1Btn);
            this.PinValuePnl.Controls.Add(this.ToogleO0Btn);
            this.PinValuePnl.Controls.Add(this.O1Lbl);
            this.PinValuePnl.Controls.Add(this.O0Lbl);
            this.PinValuePnl.Controls.Add(this.I1Lbl);
            this.PinValuePnl.Controls.Add(this.I0Lbl);
            this.PinValuePnl.Controls.Add(this.IOPinValueLbl);
            this.PinValuePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.PinValuePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.PinValuePnl.Location = new System.Drawing.Point(24, 30);
            this.PinValuePnl.Name = "PinValuePnl";
            this.PinValuePnl.Size = new System.Drawing.Size(337, 109);
            this.PinValuePnl.TabIndex = 9;
            // 
            // RefreshIOBtn
            // 
            this.RefreshIOBtn.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RefreshIOBtn.Location = new System.Drawing.Point(39, 73);
            this.RefreshIOBtn.Name = "RefreshIOBtn";
            this.RefreshIOBtn.Size = new System.Drawing.Size(126, 23);
            this.RefreshIOBtn.TabIndex = 23;
            this.RefreshIOBtn.Text = "Manual Refresh";
            this.RefreshIOBtn.UseVisualStyleBackColor = true;
            this.RefreshIOBtn.Click += new System.EventHandler(this.RefreshIOBtn_Click);
            // 
            // ToogleO1Btn
            // 
            this.ToogleO1Btn.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ToogleO1Btn.Location = new System.Drawing.Point(257, 73);
            this.ToogleO1Btn.Name = "ToogleO1Btn";
            this.ToogleO1Btn.Size = new System.Drawing.Size(60, 23);
            this.ToogleO1Btn.TabIndex = 22;
            this.ToogleO1Btn.Text = "Toogle";
            this.ToogleO1Btn.UseVisualStyleBackColor = true;
            this.ToogleO1Btn.Click += new System.EventHandler(this.ToogleO1Btn_Click);
            // 
            // ToogleO0Btn
            // 
            this.ToogleO0Btn.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ToogleO0Btn.Location = new System.Drawing.Point(191, 73);
            this.ToogleO0Btn.Name = "ToogleO0Btn";
            this.ToogleO0Btn.Size = new System.Drawing.Size(60, 23);
            this.ToogleO0Btn.TabIndex = 21;
            this.ToogleO0Btn.Text = "Toogle";
            this.ToogleO0Btn.UseVisualStyleBackColor = true;
            this.ToogleO0Btn.Click += new System.EventHandler(this.ToogleO0Btn_Click);
            // 
            // O1Lbl
            // 
            this.O1Lbl.BackColor = System.Drawing.Color.DimGray;
            this.O1Lbl.ForeColor = System.Drawing.Color.White;
            this.O1Lbl.Location = new System.Drawing.Point(257, 34);
            this.O1Lbl.Name = "O1Lbl";
            this.O1Lbl.Size = new System.Drawing.Size(60, 27);
            this.O1Lbl.TabIndex = 6;
            this.O1Lbl.Text = "O(1)";
            this.O1Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // O0Lbl
            // 
            this.O0Lbl.BackColor = System.Drawing.Color.DimGray;
            this.O0Lbl.ForeColor = System.Drawing.Color.White;
            this.O0Lbl.Location = new System.Drawing.Point(191, 34);
            this.O0Lbl.Name = "O0Lbl";
            this.O0Lbl.Size = new System.Drawing.Size(60, 27);
            this.O0Lbl.TabIndex = 5;
            this.O0Lbl.Text = "O(0)";
            this.O0Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // I1Lbl
            // 
            this.I1Lbl.BackColor = System.Drawing.Color.DimGray;
            this.I1Lbl.ForeColor = System.Drawing.Color.White;
            this.I1Lbl.Location = new System.Drawing.Point(105, 34);
            this.I1Lbl.Name = "I1Lbl";
            this.I1Lbl.Size = new System.Drawing.Size(60, 27);
            this.I1Lbl.TabIndex = 4;
            this.I1Lbl.Text = "I(1)";
            this.I1Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // I0Lbl
            // 
            this.I0Lbl.BackColor = System.Drawing.Color.DimGray;
            this.I0Lbl.ForeColor = System.Drawing.Color.White;
            this.I0Lbl.Location = new System.Drawing.Point(39, 34);
            this.I0Lbl.Name = "I0Lbl";
            this.I0Lbl.Size = new System.Drawing.Size(60, 27);
            this.I0Lbl.TabIndex = 3;
            this.I0Lbl.Text = "I(0)";
            this.I0Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // IOPinValueLbl
            // 
            this.IOPinValueLbl.BackColor = System.Drawing.Color.DarkGray;
            this.IOPinValueLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.IOPinValueLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.IOPinValueLbl.ForeColor = System.Drawing.Color.White;
            this.IOPinValueLbl.Location = new System.Drawing.Point(0, 0);
            this.IOPinValueLbl.Name = "IOPinValueLbl";
            this.IOPinValueLbl.Size = new System.Drawing.Size(337, 25);
            this.IOPinValueLbl.TabIndex = 2;
            this.IOPinValueLbl.Text = " ● I/O Pin Value";
            this.IOPinValueLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel38
            // 
            this.panel38.BackColor = System.Drawing.SystemColors.Control;
            this.panel38.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel38.Location = new System.Drawing.Point(0, 30);
            this.panel38.Name = "panel38";
            this.panel38.Size = new System.Drawing.Size(24, 650);
            this.panel38.TabIndex = 5;
            // 
            // IOLbl
            // 
            this.IOLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(67)))), ((int)(((byte)(114)))));
            this.IOLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.IOLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IOLbl.ForeColor = System.Drawing.Color.White;
            this.IOLbl.Location = new System.Drawing.Point(0, 0);
            this.IOLbl.Name = "IOLbl";
            this.IOLbl.Size = new System.Drawing.Size(361, 30);
            this.IOLbl.TabIndex = 0;
            this.IOLbl.Text = " ▼ I/O";
            this.IOLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.IOLbl.Click += new System.EventHandler(this.IOLbl_Click);
            // 
            // panel5
            // 
            this.panel5.AutoSize = true;
            this.panel5.Controls.Add(this.DataRangePnl);
            this.panel5.Controls.Add(this.DataScalePnl);
            this.panel5.Controls.Add(this.RTMatrixPnl);
            this.panel5.Controls.Add(this.DataFormatPnl);
            this.panel5.Controls.Add(this.panel33);
            this.panel5.Controls.Add(this.PostProcessLbl);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 3668);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(361, 1101);
            this.panel5.TabIndex = 3;
            // 
            // DataRangePnl
            // 
            this.DataRangePnl.Controls.Add(this.RangeCheckZMaxFVTbx);
            this.DataRangePnl.Controls.Add(this.RangeCheckEnableCkb);
            this.DataRangePnl.Controls.Add(this.RangeCheckYMaxFVTbx);
            this.DataRangePnl.Controls.Add(this.ZMaxLbl);
            this.DataRangePnl.Controls.Add(this.RangeCheckXMaxFVTbx);
            this.DataRangePnl.Controls.Add(this.ZMinLbl);
            this.DataRangePnl.Controls.Add(this.RangeCheckZMinFVTbx);
            this.DataRangePnl.Controls.Add(this.YMaxLbl);
            this.DataRangePnl.Controls.Add(this.RangeCheckYMinFVTbx);
            this.DataRangePnl.Controls.Add(this.YMinLbl);
            this.DataRangePnl.Controls.Add(this.RangeCheckXMinFVTbx);
            this.DataRangePnl.Controls.Add(this.XMaxLbl);
            this.DataRangePnl.Controls.Add(this.XMinLbl);
            this.DataRangePnl.Controls.Add(this.RangeCheckLbl);
            this.DataRangePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DataRangePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DataRangePnl.Location = new System.Drawing.Point(24, 936);
            this.DataRangePnl.Name = "DataRangePnl";
            this.DataRangePnl.Size = new System.Drawing.Size(337, 165);
            this.DataRangePnl.TabIndex = 8;
            // 
            // RangeCheckEnableCkb
            // 
            this.RangeCheckEnableCkb.AutoSize = true;
            this.RangeCheckEnableCkb.Location = new System.Drawing.Point(42, 37);
            this.RangeCheckEnableCkb.Name = "RangeCheckEnableCkb";
            this.RangeCheckEnableCkb.Size = new System.Drawing.Size(154, 21);
            this.RangeCheckEnableCkb.TabIndex = 47;
            this.RangeCheckEnableCkb.Text = "Range Check Enabled";
            this.RangeCheckEnableCkb.UseVisualStyleBackColor = true;
            this.RangeCheckEnableCkb.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // ZMaxLbl
            // 
            this.ZMaxLbl.AutoSize = true;
            this.ZMaxLbl.Location = new System.Drawing.Point(186, 131);
            this.ZMaxLbl.Name = "ZMaxLbl";
            this.ZMaxLbl.Size = new System.Drawing.Size(44, 17);
            this.ZMaxLbl.TabIndex = 33;
            this.ZMaxLbl.Text = "Z Max";
            // 
            // ZMinLbl
            // 
            this.ZMinLbl.AutoSize = true;
            this.ZMinLbl.Location = new System.Drawing.Point(39, 131);
            this.ZMinLbl.Name = "ZMinLbl";
            this.ZMinLbl.Size = new System.Drawing.Size(41, 17);
            this.ZMinLbl.TabIndex = 31;
            this.ZMinLbl.Text = "Z Min";
            // 
            // YMaxLbl
            // 
            this.YMaxLbl.AutoSize = true;
            this.YMaxLbl.Location = new System.Drawing.Point(186, 102);
            this.YMaxLbl.Name = "YMaxLbl";
            this.YMaxLbl.Size = new System.Drawing.Size(44, 17);
            this.YMaxLbl.TabIndex = 29;
            this.YMaxLbl.Text = "Y Max";
            // 
            // YMinLbl
            // 
            this.YMinLbl.AutoSize = true;
            this.YMinLbl.Location = new System.Drawing.Point(39, 102);
            this.YMinLbl.Name = "YMinLbl";
            this.YMinLbl.Size = new System.Drawing.Size(41, 17);
            this.YMinLbl.TabIndex = 27;
            this.YMinLbl.Text = "Y Min";
            // 
            // XMaxLbl
            // 
            this.XMaxLbl.AutoSize = true;
            this.XMaxLbl.Location = new System.Drawing.Point(186, 73);
            this.XMaxLbl.Name = "XMaxLbl";
            this.XMaxLbl.Size = new System.Drawing.Size(45, 17);
            this.XMaxLbl.TabIndex = 25;
            this.XMaxLbl.Text = "X Max";
            // 
            // XMinLbl
            // 
            this.XMinLbl.AutoSize = true;
            this.XMinLbl.Location = new System.Drawing.Point(39, 73);
            this.XMinLbl.Name = "XMinLbl";
            this.XMinLbl.Size = new System.Drawing.Size(42, 17);
            this.XMinLbl.TabIndex = 5;
            this.XMinLbl.Text = "X Min";
            // 
            // RangeCheckLbl
            // 
            this.RangeCheckLbl.BackColor = System.Drawing.Color.DarkGray;
            this.RangeCheckLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.RangeCheckLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RangeCheckLbl.ForeColor = System.Drawing.Color.White;
            this.RangeCheckLbl.Location = new System.Drawing.Point(0, 0);
            this.RangeCheckLbl.Name = "RangeCheckLbl";
            this.RangeCheckLbl.Size = new System.Drawing.Size(337, 25);
            this.RangeCheckLbl.TabIndex = 2;
            this.RangeCheckLbl.Text = " ● Range Check (unit: mm)";
            this.RangeCheckLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DataScalePnl
            // 
            this.DataScalePnl.Controls.Add(this.DataScaleZIncFVTbx);
            this.DataScalePnl.Controls.Add(this.DataScaleYIncFVTbx);
            this.DataScalePnl.Controls.Add(this.DataScaleXIncFVTbx);
            this.DataScalePnl.Controls.Add(this.DataScaleZ0FVTbx);
            this.DataScalePnl.Controls.Add(this.DataScaleY0FVTbx);
            this.DataScalePnl.Controls.Add(this.DataScaleX0FVTbx);
            this.DataScalePnl.Controls.Add(this.ZIncrementLbl);
            this.DataScalePnl.Controls.Add(this.Z0PositionLbl);
            this.DataScalePnl.Controls.Add(this.YIncrementLbl);
            this.DataScalePnl.Controls.Add(this.Y0PositionLbl);
            this.DataScalePnl.Controls.Add(this.XIncrementLbl);
            this.DataScalePnl.Controls.Add(this.X0PositionLbl);
            this.DataScalePnl.Controls.Add(this.FixPointDataScaleLbl);
            this.DataScalePnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DataScalePnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DataScalePnl.Location = new System.Drawing.Point(24, 801);
            this.DataScalePnl.Name = "DataScalePnl";
            this.DataScalePnl.Size = new System.Drawing.Size(337, 135);
            this.DataScalePnl.TabIndex = 7;
            // 
            // ZIncrementLbl
            // 
            this.ZIncrementLbl.AutoSize = true;
            this.ZIncrementLbl.Location = new System.Drawing.Point(186, 100);
            this.ZIncrementLbl.Name = "ZIncrementLbl";
            this.ZIncrementLbl.Size = new System.Drawing.Size(77, 17);
            this.ZIncrementLbl.TabIndex = 33;
            this.ZIncrementLbl.Text = "Z Increment";
            // 
            // Z0PositionLbl
            // 
            this.Z0PositionLbl.AutoSize = true;
            this.Z0PositionLbl.Location = new System.Drawing.Point(39, 100);
            this.Z0PositionLbl.Name = "Z0PositionLbl";
            this.Z0PositionLbl.Size = new System.Drawing.Size(72, 17);
            this.Z0PositionLbl.TabIndex = 31;
            this.Z0PositionLbl.Text = "Z0 Position";
            // 
            // YIncrementLbl
            // 
            this.YIncrementLbl.AutoSize = true;
            this.YIncrementLbl.Location = new System.Drawing.Point(186, 71);
            this.YIncrementLbl.Name = "YIncrementLbl";
            this.YIncrementLbl.Size = new System.Drawing.Size(77, 17);
            this.YIncrementLbl.TabIndex = 29;
            this.YIncrementLbl.Text = "Y Increment";
            // 
            // Y0PositionLbl
            // 
            this.Y0PositionLbl.AutoSize = true;
            this.Y0PositionLbl.Location = new System.Drawing.Point(39, 71);
            this.Y0PositionLbl.Name = "Y0PositionLbl";
            this.Y0PositionLbl.Size = new System.Drawing.Size(72, 17);
            this.Y0PositionLbl.TabIndex = 27;
            this.Y0PositionLbl.Text = "Y0 Position";
            // 
            // XIncrementLbl
            // 
            this.XIncrementLbl.AutoSize = true;
            this.XIncrementLbl.Location = new System.Drawing.Point(186, 42);
            this.XIncrementLbl.Name = "XIncrementLbl";
            this.XIncrementLbl.Size = new System.Drawing.Size(78, 17);
            this.XIncrementLbl.TabIndex = 25;
            this.XIncrementLbl.Text = "X Increment";
            // 
            // X0PositionLbl
            // 
            this.X0PositionLbl.AutoSize = true;
            this.X0PositionLbl.Location = new System.Drawing.Point(39, 42);
            this.X0PositionLbl.Name = "X0PositionLbl";
            this.X0PositionLbl.Size = new System.Drawing.Size(73, 17);
            this.X0PositionLbl.TabIndex = 5;
            this.X0PositionLbl.Text = "X0 Position";
            // 
            // FixPointDataScaleLbl
            // 
            this.FixPointDataScaleLbl.BackColor = System.Drawing.Color.DarkGray;
            this.FixPointDataScaleLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.FixPointDataScaleLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FixPointDataScaleLbl.ForeColor = System.Drawing.Color.White;
            this.FixPointDataScaleLbl.Location = new System.Drawing.Point(0, 0);
            this.FixPointDataScaleLbl.Name = "FixPointDataScaleLbl";
            this.FixPointDataScaleLbl.Size = new System.Drawing.Size(337, 25);
            this.FixPointDataScaleLbl.TabIndex = 2;
            this.FixPointDataScaleLbl.Text = " ● Fix Point Data Scale (unit: mm)";
            this.FixPointDataScaleLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RTMatrixPnl
            // 
            this.RTMatrixPnl.AutoSize = true;
            this.RTMatrixPnl.Controls.Add(this.panel35);
            this.RTMatrixPnl.Controls.Add(this.panel34);
            this.RTMatrixPnl.Controls.Add(this.panel30);
            this.RTMatrixPnl.Controls.Add(this.panel27);
            this.RTMatrixPnl.Controls.Add(this.panel24);
            this.RTMatrixPnl.Controls.Add(this.panel22);
            this.RTMatrixPnl.Controls.Add(this.panel20);
            this.RTMatrixPnl.Controls.Add(this.panel16);
            this.RTMatrixPnl.Controls.Add(this.panel15);
            this.RTMatrixPnl.Controls.Add(this.panel14);
            this.RTMatrixPnl.Controls.Add(this.panel13);
            this.RTMatrixPnl.Controls.Add(this.panel12);
            this.RTMatrixPnl.Controls.Add(this.panel11);
            this.RTMatrixPnl.Controls.Add(this.RTMatrixLbl);
            this.RTMatrixPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.RTMatrixPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.RTMatrixPnl.Location = new System.Drawing.Point(24, 124);
            this.RTMatrixPnl.Name = "RTMatrixPnl";
            this.RTMatrixPnl.Size = new System.Drawing.Size(337, 677);
            this.RTMatrixPnl.TabIndex = 6;
            // 
            // panel35
            // 
            this.panel35.Controls.Add(this.label37);
            this.panel35.Controls.Add(this.label38);
            this.panel35.Controls.Add(this.label39);
            this.panel35.Controls.Add(this.label42);
            this.panel35.Controls.Add(this.label41);
            this.panel35.Controls.Add(this.label40);
            this.panel35.Controls.Add(this.label45);
            this.panel35.Controls.Add(this.label44);
            this.panel35.Controls.Add(this.label43);
            this.panel35.Controls.Add(this.label48);
            this.panel35.Controls.Add(this.label47);
            this.panel35.Controls.Add(this.label46);
            this.panel35.Controls.Add(this.UR00FVTbx);
            this.panel35.Controls.Add(this.UR01FVTbx);
            this.panel35.Controls.Add(this.UT2FVTbx);
            this.panel35.Controls.Add(this.UR02FVTbx);
            this.panel35.Controls.Add(this.UT1FVTbx);
            this.panel35.Controls.Add(this.UR10FVTbx);
            this.panel35.Controls.Add(this.UT0FVTbx);
            this.panel35.Controls.Add(this.UR11FVTbx);
            this.panel35.Controls.Add(this.UR22FVTbx);
            this.panel35.Controls.Add(this.UR12FVTbx);
            this.panel35.Controls.Add(this.UR21FVTbx);
            this.panel35.Controls.Add(this.UR20FVTbx);
            this.panel35.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel35.Location = new System.Drawing.Point(0, 524);
            this.panel35.Name = "panel35";
            this.panel35.Size = new System.Drawing.Size(337, 153);
            this.panel35.TabIndex = 73;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(39, 17);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(30, 17);
            this.label37.TabIndex = 5;
            this.label37.Text = "R00";
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(130, 17);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(30, 17);
            this.label38.TabIndex = 25;
            this.label38.Text = "R01";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(221, 17);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(30, 17);
            this.label39.TabIndex = 27;
            this.label39.Text = "R02";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(39, 47);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(30, 17);
            this.label42.TabIndex = 29;
            this.label42.Text = "R10";
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(130, 47);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(30, 17);
            this.label41.TabIndex = 31;
            this.label41.Text = "R11";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(221, 47);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(30, 17);
            this.label40.TabIndex = 33;
            this.label40.Text = "R12";
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(39, 77);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(30, 17);
            this.label45.TabIndex = 35;
            this.label45.Text = "R20";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(130, 77);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(30, 17);
            this.label44.TabIndex = 37;
            this.label44.Text = "R21";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(221, 77);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(30, 17);
            this.label43.TabIndex = 39;
            this.label43.Text = "R22";
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(38, 119);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(22, 17);
            this.label48.TabIndex = 41;
            this.label48.Text = "T0";
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(131, 119);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(22, 17);
            this.label47.TabIndex = 43;
            this.label47.Text = "T1";
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(222, 119);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(22, 17);
            this.label46.TabIndex = 45;
            this.label46.Text = "T2";
            // 
            // panel34
            // 
            this.panel34.Controls.Add(this.SetbyMatrixLbl);
            this.panel34.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel34.Location = new System.Drawing.Point(0, 492);
            this.panel34.Name = "panel34";
            this.panel34.Size = new System.Drawing.Size(337, 32);
            this.panel34.TabIndex = 72;
            // 
            // SetbyMatrixLbl
            // 
            this.SetbyMatrixLbl.AutoSize = true;
            this.SetbyMatrixLbl.Font = new System.Drawing.Font("微软雅黑", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SetbyMatrixLbl.Location = new System.Drawing.Point(35, 11);
            this.SetbyMatrixLbl.Name = "SetbyMatrixLbl";
            this.SetbyMatrixLbl.Size = new System.Drawing.Size(113, 19);
            this.SetbyMatrixLbl.TabIndex = 59;
            this.SetbyMatrixLbl.Text = "Set by Matrix:";
            // 
            // panel30
            // 
            this.panel30.Controls.Add(this.URTParambZMPFloat);
            this.panel30.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel30.Location = new System.Drawing.Point(0, 448);
            this.panel30.Name = "panel30";
            this.panel30.Size = new System.Drawing.Size(337, 44);
            this.panel30.TabIndex = 71;
            // 
            // panel27
            // 
            this.panel27.Controls.Add(this.URTParambYMPFloat);
            this.panel27.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel27.Location = new System.Drawing.Point(0, 404);
            this.panel27.Name = "panel27";
            this.panel27.Size = new System.Drawing.Size(337, 44);
            this.panel27.TabIndex = 70;
            // 
            // panel24
            // 
            this.panel24.Controls.Add(this.URTParambXMPFloat);
            this.panel24.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel24.Location = new System.Drawing.Point(0, 360);
            this.panel24.Name = "panel24";
            this.panel24.Size = new System.Drawing.Size(337, 44);
            this.panel24.TabIndex = 69;
            // 
            // panel22
            // 
            this.panel22.Controls.Add(this.URTParamkZMPFloat);
            this.panel22.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel22.Location = new System.Drawing.Point(0, 316);
            this.panel22.Name = "panel22";
            this.panel22.Size = new System.Drawing.Size(337, 44);
            this.panel22.TabIndex = 68;
            // 
            // panel20
            // 
            this.panel20.Controls.Add(this.URTParamkYMPFloat);
            this.panel20.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel20.Location = new System.Drawing.Point(0, 272);
            this.panel20.Name = "panel20";
            this.panel20.Size = new System.Drawing.Size(337, 44);
            this.panel20.TabIndex = 67;
            // 
            // panel16
            // 
            this.panel16.Controls.Add(this.URTParamkXMPFloat);
            this.panel16.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel16.Location = new System.Drawing.Point(0, 228);
            this.panel16.Name = "panel16";
            this.panel16.Size = new System.Drawing.Size(337, 44);
            this.panel16.TabIndex = 66;
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.URTParamThetaZMPFloat);
            this.panel15.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel15.Location = new System.Drawing.Point(0, 184);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(337, 44);
            this.panel15.TabIndex = 65;
            // 
            // panel14
            // 
            this.panel14.Controls.Add(this.URTParamThetaYMPFloat);
            this.panel14.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel14.Location = new System.Drawing.Point(0, 140);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(337, 44);
            this.panel14.TabIndex = 64;
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.URTParamThetaXMPFloat);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel13.Location = new System.Drawing.Point(0, 95);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(337, 45);
            this.panel13.TabIndex = 63;
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.SetbyParameterUnitLbl);
            this.panel12.Controls.Add(this.SetbyParameterLbl);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel12.Location = new System.Drawing.Point(0, 63);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(337, 32);
            this.panel12.TabIndex = 62;
            // 
            // SetbyParameterUnitLbl
            // 
            this.SetbyParameterUnitLbl.AutoSize = true;
            this.SetbyParameterUnitLbl.ForeColor = System.Drawing.Color.DimGray;
            this.SetbyParameterUnitLbl.Location = new System.Drawing.Point(266, 8);
            this.SetbyParameterUnitLbl.Name = "SetbyParameterUnitLbl";
            this.SetbyParameterUnitLbl.Size = new System.Drawing.Size(68, 17);
            this.SetbyParameterUnitLbl.TabIndex = 60;
            this.SetbyParameterUnitLbl.Text = "(deg, mm)";
            // 
            // SetbyParameterLbl
            // 
            this.SetbyParameterLbl.AutoSize = true;
            this.SetbyParameterLbl.Font = new System.Drawing.Font("微软雅黑", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.SetbyParameterLbl.Location = new System.Drawing.Point(35, 6);
            this.SetbyParameterLbl.Name = "SetbyParameterLbl";
            this.SetbyParameterLbl.Size = new System.Drawing.Size(143, 19);
            this.SetbyParameterLbl.TabIndex = 59;
            this.SetbyParameterLbl.Text = "Set by Parameter:";
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.RTMatrixEnableCkb);
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(0, 25);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(337, 38);
            this.panel11.TabIndex = 61;
            // 
            // RTMatrixEnableCkb
            // 
            this.RTMatrixEnableCkb.AutoSize = true;
            this.RTMatrixEnableCkb.Location = new System.Drawing.Point(43, 10);
            this.RTMatrixEnableCkb.Name = "RTMatrixEnableCkb";
            this.RTMatrixEnableCkb.Size = new System.Drawing.Size(134, 21);
            this.RTMatrixEnableCkb.TabIndex = 4;
            this.RTMatrixEnableCkb.Text = "RT Matrix Enabled";
            this.RTMatrixEnableCkb.UseVisualStyleBackColor = true;
            this.RTMatrixEnableCkb.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // RTMatrixLbl
            // 
            this.RTMatrixLbl.BackColor = System.Drawing.Color.DarkGray;
            this.RTMatrixLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.RTMatrixLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RTMatrixLbl.ForeColor = System.Drawing.Color.White;
            this.RTMatrixLbl.Location = new System.Drawing.Point(0, 0);
            this.RTMatrixLbl.Name = "RTMatrixLbl";
            this.RTMatrixLbl.Size = new System.Drawing.Size(337, 25);
            this.RTMatrixLbl.TabIndex = 2;
            this.RTMatrixLbl.Text = " ● RT Matrix (unit: mm)";
            this.RTMatrixLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DataFormatPnl
            // 
            this.DataFormatPnl.Controls.Add(this.DataOutModeZMapSimpleRbt);
            this.DataFormatPnl.Controls.Add(this.DataOutModeZMapRbt);
            this.DataFormatPnl.Controls.Add(this.DataOutModeFixRbt);
            this.DataFormatPnl.Controls.Add(this.DataOutModeFloatRbt);
            this.DataFormatPnl.Controls.Add(this.Data3DFormatLbl);
            this.DataFormatPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DataFormatPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DataFormatPnl.Location = new System.Drawing.Point(24, 30);
            this.DataFormatPnl.Name = "DataFormatPnl";
            this.DataFormatPnl.Size = new System.Drawing.Size(337, 94);
            this.DataFormatPnl.TabIndex = 5;
            // 
            // DataOutModeZMapSimpleRbt
            // 
            this.DataOutModeZMapSimpleRbt.AutoSize = true;
            this.DataOutModeZMapSimpleRbt.Location = new System.Drawing.Point(190, 62);
            this.DataOutModeZMapSimpleRbt.Name = "DataOutModeZMapSimpleRbt";
            this.DataOutModeZMapSimpleRbt.Size = new System.Drawing.Size(126, 21);
            this.DataOutModeZMapSimpleRbt.TabIndex = 14;
            this.DataOutModeZMapSimpleRbt.TabStop = true;
            this.DataOutModeZMapSimpleRbt.Text = "Fix Z Map Simple";
            this.DataOutModeZMapSimpleRbt.UseVisualStyleBackColor = true;
            this.DataOutModeZMapSimpleRbt.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // DataOutModeZMapRbt
            // 
            this.DataOutModeZMapRbt.AutoSize = true;
            this.DataOutModeZMapRbt.Location = new System.Drawing.Point(42, 62);
            this.DataOutModeZMapRbt.Name = "DataOutModeZMapRbt";
            this.DataOutModeZMapRbt.Size = new System.Drawing.Size(83, 21);
            this.DataOutModeZMapRbt.TabIndex = 13;
            this.DataOutModeZMapRbt.TabStop = true;
            this.DataOutModeZMapRbt.Text = "Fix Z Map";
            this.DataOutModeZMapRbt.UseVisualStyleBackColor = true;
            this.DataOutModeZMapRbt.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // DataOutModeFixRbt
            // 
            this.DataOutModeFixRbt.AutoSize = true;
            this.DataOutModeFixRbt.Location = new System.Drawing.Point(190, 34);
            this.DataOutModeFixRbt.Name = "DataOutModeFixRbt";
            this.DataOutModeFixRbt.Size = new System.Drawing.Size(112, 21);
            this.DataOutModeFixRbt.TabIndex = 12;
            this.DataOutModeFixRbt.TabStop = true;
            this.DataOutModeFixRbt.Text = "Fix Point Cloud";
            this.DataOutModeFixRbt.UseVisualStyleBackColor = true;
            this.DataOutModeFixRbt.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // DataOutModeFloatRbt
            // 
            this.DataOutModeFloatRbt.AutoSize = true;
            this.DataOutModeFloatRbt.Location = new System.Drawing.Point(42, 34);
            this.DataOutModeFloatRbt.Name = "DataOutModeFloatRbt";
            this.DataOutModeFloatRbt.Size = new System.Drawing.Size(125, 21);
            this.DataOutModeFloatRbt.TabIndex = 11;
            this.DataOutModeFloatRbt.TabStop = true;
            this.DataOutModeFloatRbt.Text = "Float Point Cloud";
            this.DataOutModeFloatRbt.UseVisualStyleBackColor = true;
            this.DataOutModeFloatRbt.CheckedChanged += new System.EventHandler(this.PostProcess_ValueChanged);
            // 
            // Data3DFormatLbl
            // 
            this.Data3DFormatLbl.BackColor = System.Drawing.Color.DarkGray;
            this.Data3DFormatLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.Data3DFormatLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Data3DFormatLbl.ForeColor = System.Drawing.Color.White;
            this.Data3DFormatLbl.Location = new System.Drawing.Point(0, 0);
            this.Data3DFormatLbl.Name = "Data3DFormatLbl";
            this.Data3DFormatLbl.Size = new System.Drawing.Size(337, 25);
            this.Data3DFormatLbl.TabIndex = 2;
            this.Data3DFormatLbl.Text = " ● 3D Data Format";
            this.Data3DFormatLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel33
            // 
            this.panel33.BackColor = System.Drawing.SystemColors.Control;
            this.panel33.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel33.Location = new System.Drawing.Point(0, 30);
            this.panel33.Name = "panel33";
            this.panel33.Size = new System.Drawing.Size(24, 1071);
            this.panel33.TabIndex = 4;
            // 
            // PostProcessLbl
            // 
            this.PostProcessLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(67)))), ((int)(((byte)(114)))));
            this.PostProcessLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.PostProcessLbl.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PostProcessLbl.ForeColor = System.Drawing.Color.White;
            this.PostProcessLbl.Location = new System.Drawing.Point(0, 0);
            this.PostProcessLbl.Name = "PostProcessLbl";
            this.PostProcessLbl.Size = new System.Drawing.Size(361, 30);
            this.PostProcessLbl.TabIndex = 0;
            this.PostProcessLbl.Text = " ▼ Post-Process";
            this.PostProcessLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.PostProcessLbl.Click += new System.EventHandler(this.PostProcessLbl_Click);
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.Controls.Add(this.PreProcessPnl);
            this.panel4.Controls.Add(this.BurrRemovalFilterPnl);
            this.panel4.Controls.Add(this.ValidPointJudgementPnl);
            this.panel4.Controls.Add(this.OverExposureFilterPnl);
            this.panel4.Controls.Add(this.panel21);
            this.panel4.Controls.Add(this.ReconstructionLbl);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 3061);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(361, 607);
            this.panel4.TabIndex = 2;
            // 
            // PreProcessPnl
            // 
            this.PreProcessPnl.AutoSize = true;
            this.PreProcessPnl.Controls.Add(this.panel31);
            this.PreProcessPnl.Controls.Add(this.panel32);
            this.PreProcessPnl.Controls.Add(this.PreProcessLbl);
            this.PreProcessPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.PreProcessPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.PreProcessPnl.Location = new System.Drawing.Point(24, 472);
            this.PreProcessPnl.Name = "PreProcessPnl";
            this.PreProcessPnl.Size = new System.Drawing.Size(337, 135);
            this.PreProcessPnl.TabIndex = 8;
            // 
            // panel31
            // 
            this.panel31.Controls.Add(this.RLooseLbl);
            this.panel31.Controls.Add(this.LTightLbl);
            this.panel31.Controls.Add(this.PreProcessThMPInt);
            this.panel31.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel31.Location = new System.Drawing.Point(0, 70);
            this.panel31.Name = "panel31";
            this.panel31.Size = new System.Drawing.Size(337, 65);
            this.panel31.TabIndex = 25;
            // 
            // RLooseLbl
            // 
            this.RLooseLbl.AutoSize = true;
            this.RLooseLbl.ForeColor = System.Drawing.Color.DimGray;
            this.RLooseLbl.Location = new System.Drawing.Point(249, 37);
            this.RLooseLbl.Name = "RLooseLbl";
            this.RLooseLbl.Size = new System.Drawing.Size(59, 17);
            this.RLooseLbl.TabIndex = 27;
            this.RLooseLbl.Text = "Loose →";
            // 
            // LTightLbl
            // 
            this.LTightLbl.AutoSize = true;
            this.LTightLbl.ForeColor = System.Drawing.Color.DimGray;
            this.LTightLbl.Location = new System.Drawing.Point(149, 37);
            this.LTightLbl.Name = "LTightLbl";
            this.LTightLbl.Size = new System.Drawing.Size(53, 17);
            this.LTightLbl.TabIndex = 26;
            this.LTightLbl.Text = "← Tight";
            // 
            // panel32
            // 
            this.panel32.Controls.Add(this.PreProcessLoopNumMPInt);
            this.panel32.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel32.Location = new System.Drawing.Point(0, 25);
            this.panel32.Name = "panel32";
            this.panel32.Size = new System.Drawing.Size(337, 45);
            this.panel32.TabIndex = 24;
            // 
            // PreProcessLbl
            // 
            this.PreProcessLbl.BackColor = System.Drawing.Color.DarkGray;
            this.PreProcessLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.PreProcessLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PreProcessLbl.ForeColor = System.Drawing.Color.White;
            this.PreProcessLbl.Location = new System.Drawing.Point(0, 0);
            this.PreProcessLbl.Name = "PreProcessLbl";
            this.PreProcessLbl.Size = new System.Drawing.Size(337, 25);
            this.PreProcessLbl.TabIndex = 2;
            this.PreProcessLbl.Text = " ● Pre-Process";
            this.PreProcessLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BurrRemovalFilterPnl
            // 
            this.BurrRemovalFilterPnl.AutoSize = true;
            this.BurrRemovalFilterPnl.Controls.Add(this.panel28);
            this.BurrRemovalFilterPnl.Controls.Add(this.panel29);
            this.BurrRemovalFilterPnl.Controls.Add(this.BurrRemovalFilterLbl);
            this.BurrRemovalFilterPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.BurrRemovalFilterPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BurrRemovalFilterPnl.Location = new System.Drawing.Point(24, 317);
            this.BurrRemovalFilterPnl.Name = "BurrRemovalFilterPnl";
            this.BurrRemovalFilterPnl.Size = new System.Drawing.Size(337, 155);
            this.BurrRemovalFilterPnl.TabIndex = 7;
            // 
            // panel28
            // 
            this.panel28.Controls.Add(this.TightLbl6);
            this.panel28.Controls.Add(this.LooseLbl6);
            this.panel28.Controls.Add(this.BurrRemovalTh1MPInt);
            this.panel28.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel28.Location = new System.Drawing.Point(0, 90);
            this.panel28.Name = "panel28";
            this.panel28.Size = new System.Drawing.Size(337, 65);
            this.panel28.TabIndex = 25;
            // 
            // TightLbl6
            // 
            this.TightLbl6.AutoSize = true;
            this.TightLbl6.ForeColor = System.Drawing.Color.DimGray;
            this.TightLbl6.Location = new System.Drawing.Point(255, 37);
            this.TightLbl6.Name = "TightLbl6";
            this.TightLbl6.Size = new System.Drawing.Size(53, 17);
            this.TightLbl6.TabIndex = 27;
            this.TightLbl6.Text = "Tight →";
            // 
            // LooseLbl6
            // 
            this.LooseLbl6.AutoSize = true;
            this.LooseLbl6.ForeColor = System.Drawing.Color.DimGray;
            this.LooseLbl6.Location = new System.Drawing.Point(149, 37);
            this.LooseLbl6.Name = "LooseLbl6";
            this.LooseLbl6.Size = new System.Drawing.Size(59, 17);
            this.LooseLbl6.TabIndex = 26;
            this.LooseLbl6.Text = "← Loose";
            // 
            // panel29
            // 
            this.panel29.Controls.Add(this.TightLbl5);
            this.panel29.Controls.Add(this.LooseLbl5);
            this.panel29.Controls.Add(this.BurrRemovalTh0MPInt);
            this.panel29.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel29.Location = new System.Drawing.Point(0, 25);
            this.panel29.Name = "panel29";
            this.panel29.Size = new System.Drawing.Size(337, 65);
            this.panel29.TabIndex = 24;
            // 
            // TightLbl5
            // 
            this.TightLbl5.AutoSize = true;
            this.TightLbl5.ForeColor = System.Drawing.Color.DimGray;
            this.TightLbl5.Location = new System.Drawing.Point(255, 37);
            this.TightLbl5.Name = "TightLbl5";
            this.TightLbl5.Size = new System.Drawing.Size(53, 17);
            this.TightLbl5.TabIndex = 27;
            this.TightLbl5.Text = "Tight →";
            // 
            // LooseLbl5
            // 
            this.LooseLbl5.AutoSize = true;
            this.LooseLbl5.ForeColor = System.Drawing.Color.DimGray;
            this.LooseLbl5.Location = new System.Drawing.Point(149, 37);
            this.LooseLbl5.Name = "LooseLbl5";
            this.LooseLbl5.Size = new System.Drawing.Size(59, 17);
            this.LooseLbl5.TabIndex = 26;
            this.LooseLbl5.Text = "← Loose";
            // 
            // BurrRemovalFilterLbl
            // 
            this.BurrRemovalFilterLbl.BackColor = System.Drawing.Color.DarkGray;
            this.BurrRemovalFilterLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.BurrRemovalFilterLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.BurrRemovalFilterLbl.ForeColor = System.Drawing.Color.White;
            this.BurrRemovalFilterLbl.Location = new System.Drawing.Point(0, 0);
            this.BurrRemovalFilterLbl.Name = "BurrRemovalFilterLbl";
            this.BurrRemovalFilterLbl.Size = new System.Drawing.Size(337, 25);
            this.BurrRemovalFilterLbl.TabIndex = 2;
            this.BurrRemovalFilterLbl.Text = " ● Burr Removal Filter";
            this.BurrRemovalFilterLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ValidPointJudgementPnl
            // 
            this.ValidPointJudgementPnl.AutoSize = true;
            this.ValidPointJudgementPnl.Controls.Add(this.panel26);
            this.ValidPointJudgementPnl.Controls.Add(this.panel25);
            this.ValidPointJudgementPnl.Controls.Add(this.ValidPointJudgementLbl);
            this.ValidPointJudgementPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ValidPointJudgementPnl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ValidPointJudgementPnl.Location = new System.Drawing.Point(24, 162);
            this.ValidPointJudgementPnl.Name = "ValidPointJudgementPnl";
            this.ValidPointJudgementPnl.Size = new System.Drawing.Size(337, 155);
            this.ValidPointJudgementPnl.TabIndex = 6;
            // 
            // panel26
            // 
            this.panel26.Controls.Add(this.TightLbl4);
            this.panel26.Controls.Add(this.LooseLbl4);
        }
    }
}
