using System.Drawing;
using Cognex.VisionPro;
using System.ComponentModel;
using System.Windows.Forms;
using System;
namespace ELLEVEL
{
    public partial class FindLineExtremePointToolEditV2 : CogToolEditControlBaseV2
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox2;
        private Cognex.VisionPro.CogCheckBox DisplayMaximumValue_cCB;
        private Cognex.VisionPro.CogCheckBox DisplayMinimumValue_cCB;
        private System.Windows.Forms.GroupBox groupBox6;
        private Cognex.VisionPro.CogCheckBox DisplayCaliperLine_cCB;
        private Cognex.VisionPro.CogCheckBox DisplayInputUsedPoint_CB;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox MaximumYValue_tB;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox MaximumXValue_tB;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox MinimumYValue_tB;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox MinimumXValue_tB;
        private System.Windows.Forms.Label label8;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FindLineExtremePointToolEditV2));
            tabPage1 = new System.Windows.Forms.TabPage();
            groupBox5 = new System.Windows.Forms.GroupBox();
            panel2 = new System.Windows.Forms.Panel();
            MaximumYValue_tB = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            MaximumXValue_tB = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            groupBox7 = new System.Windows.Forms.GroupBox();
            panel4 = new System.Windows.Forms.Panel();
            MinimumYValue_tB = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            MinimumXValue_tB = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            DisplayMaximumValue_cCB = new Cognex.VisionPro.CogCheckBox();
            DisplayMinimumValue_cCB = new Cognex.VisionPro.CogCheckBox();
            groupBox6 = new System.Windows.Forms.GroupBox();
            DisplayInputUsedPoint_CB = new Cognex.VisionPro.CogCheckBox();
            DisplayCaliperLine_cCB = new Cognex.VisionPro.CogCheckBox();
            ((System.ComponentModel.ISupportInitialize)(sbpIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbpStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbpStatusMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbpProcessingTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbpTotalTime)).BeginInit();
            tabControl.SuspendLayout();
            tpgSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(mainSplitContainer)).BeginInit();
            mainSplitContainer.Panel1.SuspendLayout();
            mainSplitContainer.Panel2.SuspendLayout();
            mainSplitContainer.SuspendLayout();
            tabPage1.SuspendLayout();
            groupBox5.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            groupBox7.SuspendLayout();
            panel4.SuspendLayout();
            panel3.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // sbrStatus
            // 
            sbrStatus.Location = new System.Drawing.Point(0, 777);
            sbrStatus.Size = new System.Drawing.Size(910, 17);
            // 
            // tbrButtons
            // 
            tbrButtons.Size = new System.Drawing.Size(910, 28);
            // 
            // sbpStatusMessage
            // 
            sbpStatusMessage.Width = 663;
            // 
            // imlButtons
            // 
            imlButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(ResourceStrings.StartupHelper.GetString(-1621996731 >> 5 ^ -50687772))));
            imlButtons.Images.SetKeyName(0, "");
            imlButtons.Images.SetKeyName(1, "");
            imlButtons.Images.SetKeyName(2, "");
            imlButtons.Images.SetKeyName(3, "");
            imlButtons.Images.SetKeyName(4, "");
            imlButtons.Images.SetKeyName(5, "");
            imlButtons.Images.SetKeyName(6, "");
            imlButtons.Images.SetKeyName(7, "");
            imlButtons.Images.SetKeyName(8, "");
            imlButtons.Images.SetKeyName(9, "");
            imlButtons.Images.SetKeyName(10, "");
            imlButtons.Images.SetKeyName(11, ResourceStrings.StartupHelper.GetString(-273781984 ^ -273782322));
            // 
            // mCogRecordsDisplay
            // 
            mCogRecordsDisplay.Size = new System.Drawing.Size(417, 749);
            // 
            // tabControl
            // 
            tabControl.Controls.Add(tabPage1);
            tabControl.Size = new System.Drawing.Size(489, 749);
            tabControl.Controls.SetChildIndex(tabPage1, 0);
            tabControl.Controls.SetChildIndex(tpgSettings, 0);
            // 
            // tpgSettings
            // 
            tpgSettings.Controls.Add(groupBox2);
            tpgSettings.Controls.Add(groupBox6);
            tpgSettings.Size = new System.Drawing.Size(481, 723);
            tpgSettings.Text = ResourceStrings.StartupHelper.GetString(unchecked(-395673351 - -1667104920) ^ 1271431833);
            // 
            // lblControlState
            // 
            lblControlState.Location = new System.Drawing.Point(8, 356);
            // 
            // mainSplitContainer
            // 
            mainSplitContainer.Size = new System.Drawing.Size(910, 749);
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(groupBox5);
            tabPage1.Controls.Add(groupBox7);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = ResourceStrings.StartupHelper.GetString(1893789000 ^ 1893789272);
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(481, 723);
            tabPage1.TabIndex = 1;
            tabPage1.Text = ResourceStrings.StartupHelper.GetString(1775233241 >> 2 ^ 443808018);
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(panel2);
            groupBox5.Controls.Add(panel1);
            groupBox5.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox5.Location = new System.Drawing.Point(3, 106);
            groupBox5.Name = ResourceStrings.StartupHelper.GetString(1893789000 ^ 1893789284);
            groupBox5.Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
            groupBox5.Size = new System.Drawing.Size(475, 93);
            groupBox5.TabIndex = 11;
            groupBox5.TabStop = false;
            groupBox5.Text = ResourceStrings.StartupHelper.GetString(1642897004 ^ 1642896686);
            // 
            // panel2
            // 
            panel2.Controls.Add(MaximumYValue_tB);
            panel2.Controls.Add(label5);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(13, 52);
            panel2.Name = ResourceStrings.StartupHelper.GetString(1257535906 ^ 1257536242);
            panel2.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
            panel2.Size = new System.Drawing.Size(459, 26);
            panel2.TabIndex = 9;
            // 
            // MaximumYValue_tB
            // 
            MaximumYValue_tB.BackColor = System.Drawing.SystemColors.Control;
            MaximumYValue_tB.Dock = System.Windows.Forms.DockStyle.Left;
            MaximumYValue_tB.Location = new System.Drawing.Point(71, 2);
            MaximumYValue_tB.Name = ResourceStrings.StartupHelper.GetString(unchecked(1238975578 - -587601545) ^ 1826576771);
            MaximumYValue_tB.ReadOnly = true;
            MaximumYValue_tB.Size = new System.Drawing.Size(151, 21);
            MaximumYValue_tB.TabIndex = 10;
            MaximumYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Dock = System.Windows.Forms.DockStyle.Left;
            label5.Location = new System.Drawing.Point(2, 2);
            label5.Name = ResourceStrings.StartupHelper.GetString(~593616974 ^ -593617867);
            label5.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            label5.Size = new System.Drawing.Size(69, 17);
            label5.TabIndex = 6;
            label5.Text = ResourceStrings.StartupHelper.GetString(677211967 ^ 677211307);
            // 
            // panel1
            // 
            panel1.Controls.Add(MaximumXValue_tB);
            panel1.Controls.Add(label6);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(13, 27);
            panel1.Name = ResourceStrings.StartupHelper.GetString(~361273656 ^ -361274003);
            panel1.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
            panel1.Size = new System.Drawing.Size(459, 25);
            panel1.TabIndex = 8;
            // 
            // MaximumXValue_tB
            // 
            MaximumXValue_tB.BackColor = System.Drawing.SystemColors.Control;
            MaximumXValue_tB.Dock = System.Windows.Forms.DockStyle.Left;
            MaximumXValue_tB.Location = new System.Drawing.Point(71, 2);
            MaximumXValue_tB.Name = ResourceStrings.StartupHelper.GetString(1357814896 ^ 1357815754);
            MaximumXValue_tB.ReadOnly = true;
            MaximumXValue_tB.Size = new System.Drawing.Size(151, 21);
            MaximumXValue_tB.TabIndex = 9;
            MaximumXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Dock = System.Windows.Forms.DockStyle.Left;
            label6.Location = new System.Drawing.Point(2, 2);
            label6.Name = ResourceStrings.StartupHelper.GetString(1642897004 ^ 1642896818);
            label6.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            label6.Size = new System.Drawing.Size(69, 17);
            label6.TabIndex = 8;
            label6.Text = ResourceStrings.StartupHelper.GetString(-1562612075 << 2 ^ -1955481158);
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(panel4);
            groupBox7.Controls.Add(panel3);
            groupBox7.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox7.Location = new System.Drawing.Point(3, 3);
            groupBox7.Name = ResourceStrings.StartupHelper.GetString(776974216 ^ 776973196);
            groupBox7.Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
            groupBox7.Size = new System.Drawing.Size(475, 103);
            groupBox7.TabIndex = 10;
            groupBox7.TabStop = false;
            groupBox7.Text = ResourceStrings.StartupHelper.GetString(-1548350696 ^ -1548349694);
            // 
            // panel4
            // 
            panel4.Controls.Add(MinimumYValue_tB);
            panel4.Controls.Add(label7);
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Location = new System.Drawing.Point(13, 54);
            panel4.Name = ResourceStrings.StartupHelper.GetString(1963956282 ^ 1963957266);
            panel4.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
            panel4.Size = new System.Drawing.Size(459, 28);
            panel4.TabIndex = 5;
            // 
            // MinimumYValue_tB
            // 
            MinimumYValue_tB.BackColor = System.Drawing.SystemColors.Control;
            MinimumYValue_tB.Dock = System.Windows.Forms.DockStyle.Left;
            MinimumYValue_tB.Location = new System.Drawing.Point(71, 2);
            MinimumYValue_tB.Name = ResourceStrings.StartupHelper.GetString(unchecked(-1653775384 + -408627664) ^ -2062402016);
            MinimumYValue_tB.ReadOnly = true;
            MinimumYValue_tB.Size = new System.Drawing.Size(151, 21);
            MinimumYValue_tB.TabIndex = 5;
            MinimumYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Dock = System.Windows.Forms.DockStyle.Left;
            label7.Location = new System.Drawing.Point(2, 2);
            label7.Name = ResourceStrings.StartupHelper.GetString(-1519846720 ^ -1519845732);
            label7.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            label7.Size = new System.Drawing.Size(69, 17);
            label7.TabIndex = 4;
            label7.Text = ResourceStrings.StartupHelper.GetString(1197165796 ^ 1197164680);
            // 
            // panel3
            // 
            panel3.Controls.Add(MinimumXValue_tB);
            panel3.Controls.Add(label8);
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(13, 27);
            panel3.Name = ResourceStrings.StartupHelper.GetString(1642897004 ^ 1642896110);
            panel3.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
            panel3.Size = new System.Drawing.Size(459, 27);
            panel3.TabIndex = 4;
            // 
            // MinimumXValue_tB
            // 
            MinimumXValue_tB.BackColor = System.Drawing.SystemColors.Control;
            MinimumXValue_tB.Dock = System.Windows.Forms.DockStyle.Left;
            MinimumXValue_tB.Location = new System.Drawing.Point(71, 2);
            MinimumXValue_tB.Name = ResourceStrings.StartupHelper.GetString(1560578952 ^ 1560579866);
            MinimumXValue_tB.ReadOnly = true;
            MinimumXValue_tB.Size = new System.Drawing.Size(151, 21);
            MinimumXValue_tB.TabIndex = 3;
            MinimumXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Dock = System.Windows.Forms.DockStyle.Left;
            label8.Location = new System.Drawing.Point(2, 2);
            label8.Name = ResourceStrings.StartupHelper.GetString(441777584 ^ 441776390);
            label8.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            label8.Size = new System.Drawing.Size(69, 17);
            label8.TabIndex = 2;
            label8.Text = ResourceStrings.StartupHelper.GetString(1725886188 ^ 1725884970);
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(DisplayMaximumValue_cCB);
            groupBox2.Controls.Add(DisplayMinimumValue_cCB);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox2.Location = new System.Drawing.Point(0, 88);
            groupBox2.Name = ResourceStrings.StartupHelper.GetString(1372635515 >> 4 ^ 85788875);
            groupBox2.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
            groupBox2.Size = new System.Drawing.Size(481, 102);
            groupBox2.TabIndex = 10;
            groupBox2.TabStop = false;
            groupBox2.Text = ResourceStrings.StartupHelper.GetString(524333562 ^ 524334344);
            // 
            // DisplayMaximumValue_cCB
            // 
            DisplayMaximumValue_cCB.BitFlag = null;
            DisplayMaximumValue_cCB.Checked = true;
            DisplayMaximumValue_cCB.CheckedValue = 1;
            DisplayMaximumValue_cCB.CheckState = System.Windows.Forms.CheckState.Checked;
            DisplayMaximumValue_cCB.Dock = System.Windows.Forms.DockStyle.Top;
            DisplayMaximumValue_cCB.Electric = false;
            DisplayMaximumValue_cCB.Location = new System.Drawing.Point(13, 45);
            DisplayMaximumValue_cCB.Name = ResourceStrings.StartupHelper.GetString(-1562612075 << 2 ^ -1955479894);
            DisplayMaximumValue_cCB.Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
            DisplayMaximumValue_cCB.Path = null;
            DisplayMaximumValue_cCB.ShowToolTips = false;
            DisplayMaximumValue_cCB.Size = new System.Drawing.Size(465, 28);
            DisplayMaximumValue_cCB.Subject = null;
            DisplayMaximumValue_cCB.TabIndex = 1;
            DisplayMaximumValue_cCB.Text = ResourceStrings.StartupHelper.GetString(unchecked(1517324330 + 815810032) ^ -1961833686);
            DisplayMaximumValue_cCB.ToolTipText = null;
            DisplayMaximumValue_cCB.UnCheckedValue = 0;
            DisplayMaximumValue_cCB.UseVisualStyleBackColor = true;
            DisplayMaximumValue_cCB.CheckedChanged += new System.EventHandler(DisplayMaximumValue_cCB_CheckedChanged);
            // 
            // DisplayMinimumValue_cCB
            // 
            DisplayMinimumValue_cCB.BitFlag = null;
            DisplayMinimumValue_cCB.Checked = true;
            DisplayMinimumValue_cCB.CheckedValue = 1;
            DisplayMinimumValue_cCB.CheckState = System.Windows.Forms.CheckState.Checked;
            DisplayMinimumValue_cCB.Dock = System.Windows.Forms.DockStyle.Top;
            DisplayMinimumValue_cCB.Electric = false;
            DisplayMinimumValue_cCB.Location = new System.Drawing.Point(13, 17);
            DisplayMinimumValue_cCB.Name = ResourceStrings.StartupHelper.GetString(1083198402 ^ 1083199106);
            DisplayMinimumValue_cCB.Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
            DisplayMinimumValue_cCB.Path = null;
            DisplayMinimumValue_cCB.ShowToolTips = false;
            DisplayMinimumValue_cCB.Size = new System.Drawing.Size(465, 28);
            DisplayMinimumValue_cCB.Subject = null;
            DisplayMinimumValue_cCB.TabIndex = 0;
            DisplayMinimumValue_cCB.Text = ResourceStrings.StartupHelper.GetString(~-172610973 ^ 172609774);
            DisplayMinimumValue_cCB.ToolTipText = null;
            DisplayMinimumValue_cCB.UnCheckedValue = 0;
            DisplayMinimumValue_cCB.UseVisualStyleBackColor = true;
            DisplayMinimumValue_cCB.CheckedChanged += new System.EventHandler(DisplayMinimumValue_cCB_CheckedChanged);
            // 
            // groupBox6
            // 
            groupBox6.Controls.Add(DisplayInputUsedPoint_CB);
            groupBox6.Controls.Add(DisplayCaliperLine_cCB);
            groupBox6.Dock = System.Windows.Forms.DockStyle.Top;
            groupBox6.Location = new System.Drawing.Point(0, 0);
            groupBox6.Name = ResourceStrings.StartupHelper.GetString(1725886188 ^ 1725885294);
            groupBox6.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
            groupBox6.Size = new System.Drawing.Size(481, 88);
            groupBox6.TabIndex = 9;
            groupBox6.TabStop = false;
            groupBox6.Text = ResourceStrings.StartupHelper.GetString(-1236523368 >> 6 ^ -19319550);
            // 
            // DisplayInputUsedPoint_CB
            // 
            DisplayInputUsedPoint_CB.BitFlag = null;
            DisplayInputUsedPoint_CB.CheckedValue = 1;
            DisplayInputUsedPoint_CB.Dock = System.Windows.Forms.DockStyle.Top;
            DisplayInputUsedPoint_CB.Electric = false;
            DisplayInputUsedPoint_CB.Location = new System.Drawing.Point(13, 41);
            DisplayInputUsedPoint_CB.Name = ResourceStrings.StartupHelper.GetString(1899996155 ^ 1899996767);
            DisplayInputUsedPoint_CB.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            DisplayInputUsedPoint_CB.Path = null;
            DisplayInputUsedPoint_CB.ShowToolTips = false;
            DisplayInputUsedPoint_CB.Size = new System.Drawing.Size(465, 24);
            DisplayInputUsedPoint_CB.Subject = null;
            DisplayInputUsedPoint_CB.TabIndex = 2;
            DisplayInputUsedPoint_CB.Text = ResourceStrings.StartupHelper.GetString(unchecked(-(1802368004)) ^ -1802367452);
            DisplayInputUsedPoint_CB.ToolTipText = null;
            DisplayInputUsedPoint_CB.UnCheckedValue = 0;
            DisplayInputUsedPoint_CB.UseVisualStyleBackColor = true;
            DisplayInputUsedPoint_CB.CheckedChanged += new System.EventHandler(DisplayInputUsedPoint_CB_CheckedChanged);
            // 
            // DisplayCaliperLine_cCB
            // 
            DisplayCaliperLine_cCB.BitFlag = null;
            DisplayCaliperLine_cCB.CheckedValue = 1;
            DisplayCaliperLine_cCB.Dock = System.Windows.Forms.DockStyle.Top;
            DisplayCaliperLine_cCB.Electric = false;
            DisplayCaliperLine_cCB.Location = new System.Drawing.Point(13, 17);
            DisplayCaliperLine_cCB.Name = ResourceStrings.StartupHelper.GetString(unchecked(-1138943072 + -317789493) ^ -1456733299);
            DisplayCaliperLine_cCB.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            DisplayCaliperLine_cCB.Path = null;
            DisplayCaliperLine_cCB.ShowToolTips = false;
            DisplayCaliperLine_cCB.Size = new System.Drawing.Size(465, 24);
            DisplayCaliperLine_cCB.Subject = null;
            DisplayCaliperLine_cCB.TabIndex = 1;
            DisplayCaliperLine_cCB.Text = ResourceStrings.StartupHelper.GetString(unchecked(-(-72026640)) ^ 72027142);
            DisplayCaliperLine_cCB.ToolTipText = null;
            DisplayCaliperLine_cCB.UnCheckedValue = 0;
            DisplayCaliperLine_cCB.UseVisualStyleBackColor = true;
            DisplayCaliperLine_cCB.CheckedChanged += new System.EventHandler(DisplayCaliperLine_cCB_CheckedChanged);
            // 
            // FindLineExtremePointToolEditV2
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = ResourceStrings.StartupHelper.GetString(-1981507358 ^ -1981505850);
            Size = new System.Drawing.Size(910, 794);
            ((System.ComponentModel.ISupportInitialize)(sbpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbpStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbpStatusMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbpProcessingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbpTotalTime)).EndInit();
            tabControl.ResumeLayout(false);
            tpgSettings.ResumeLayout(false);
            mainSplitContainer.Panel1.ResumeLayout(false);
            mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(mainSplitContainer)).EndInit();
            mainSplitContainer.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            groupBox7.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
