namespace ELLEVEL
{
    partial class VolumeCalculatorEditV2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VolumeCalculatorEditV2));
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.comboBox_calculateMethod = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox_roi_rectangle = new System.Windows.Forms.GroupBox();
            this.button_roi_fixImage = new System.Windows.Forms.Button();
            this.numericUpDown_roiHeight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_roiWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_roiY = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_roiX = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBox_selectedSpaceName = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox_roiShape = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox_displayOutputRoi = new System.Windows.Forms.GroupBox();
            this.checkBox_displayOutputRoi = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox_displayInputRoi = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBox_result_usedPixels = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox_result_allPixels = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox_result_volume = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDown_heightMinThreshold = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox_roi_rectangle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiX)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.groupBox_displayOutputRoi.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_heightMinThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new System.Drawing.Point(0, 433);
            this.sbrStatus.Size = new System.Drawing.Size(800, 17);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Size = new System.Drawing.Size(800, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 545;
            // 
            // imlButtons
            // 
            this.imlButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlButtons.ImageStream")));
            this.imlButtons.Images.SetKeyName(0, "");
            this.imlButtons.Images.SetKeyName(1, "");
            this.imlButtons.Images.SetKeyName(2, "");
            this.imlButtons.Images.SetKeyName(3, "");
            this.imlButtons.Images.SetKeyName(4, "");
            this.imlButtons.Images.SetKeyName(5, "");
            this.imlButtons.Images.SetKeyName(6, "");
            this.imlButtons.Images.SetKeyName(7, "");
            this.imlButtons.Images.SetKeyName(8, "");
            this.imlButtons.Images.SetKeyName(9, "");
            this.imlButtons.Images.SetKeyName(10, "");
            this.imlButtons.Images.SetKeyName(11, "ReferencePoints.ico");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(307, 405);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Size = new System.Drawing.Size(489, 405);
            this.tabControl.Controls.SetChildIndex(this.tabPage3, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.numericUpDown_heightMinThreshold);
            this.tpgSettings.Controls.Add(this.label1);
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Size = new System.Drawing.Size(481, 373);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new System.Drawing.Point(8, 346);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(800, 405);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.comboBox_calculateMethod);
            this.tabPage1.Controls.Add(this.label8);
            this.tabPage1.Controls.Add(this.groupBox_roi_rectangle);
            this.tabPage1.Controls.Add(this.comboBox_selectedSpaceName);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.comboBox_roiShape);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(481, 319);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "Region";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // comboBox_calculateMethod
            // 
            this.comboBox_calculateMethod.FormattingEnabled = true;
            this.comboBox_calculateMethod.Items.AddRange(new object[] {
            "Polygon",
            "Trapezoid"});
            this.comboBox_calculateMethod.Location = new System.Drawing.Point(124, 294);
            this.comboBox_calculateMethod.Name = "comboBox_calculateMethod";
            this.comboBox_calculateMethod.Size = new System.Drawing.Size(190, 26);
            this.comboBox_calculateMethod.TabIndex = 6;
            this.comboBox_calculateMethod.SelectedIndexChanged += new System.EventHandler(this.comboBox_calculateMethod_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 298);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 18);
            this.label8.TabIndex = 5;
            this.label8.Text = "계산 방식 : ";
            // 
            // groupBox_roi_rectangle
            // 
            this.groupBox_roi_rectangle.Controls.Add(this.button_roi_fixImage);
            this.groupBox_roi_rectangle.Controls.Add(this.numericUpDown_roiHeight);
            this.groupBox_roi_rectangle.Controls.Add(this.numericUpDown_roiWidth);
            this.groupBox_roi_rectangle.Controls.Add(this.numericUpDown_roiY);
            this.groupBox_roi_rectangle.Controls.Add(this.numericUpDown_roiX);
            this.groupBox_roi_rectangle.Controls.Add(this.label7);
            this.groupBox_roi_rectangle.Controls.Add(this.label6);
            this.groupBox_roi_rectangle.Controls.Add(this.label5);
            this.groupBox_roi_rectangle.Controls.Add(this.label4);
            this.groupBox_roi_rectangle.Location = new System.Drawing.Point(9, 102);
            this.groupBox_roi_rectangle.Name = "groupBox_roi_rectangle";
            this.groupBox_roi_rectangle.Size = new System.Drawing.Size(197, 181);
            this.groupBox_roi_rectangle.TabIndex = 4;
            this.groupBox_roi_rectangle.TabStop = false;
            this.groupBox_roi_rectangle.Text = "Rectangle Region";
            // 
            // button_roi_fixImage
            // 
            this.button_roi_fixImage.Location = new System.Drawing.Point(71, 140);
            this.button_roi_fixImage.Name = "button_roi_fixImage";
            this.button_roi_fixImage.Size = new System.Drawing.Size(120, 35);
            this.button_roi_fixImage.TabIndex = 6;
            this.button_roi_fixImage.Text = "이미지에 맞추기";
            this.button_roi_fixImage.UseVisualStyleBackColor = true;
            this.button_roi_fixImage.Click += new System.EventHandler(this.button_roi_fixImage_Click);
            // 
            // numericUpDown_roiHeight
            // 
            this.numericUpDown_roiHeight.DecimalPlaces = 3;
            this.numericUpDown_roiHeight.Location = new System.Drawing.Point(71, 106);
            this.numericUpDown_roiHeight.Maximum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            0});
            this.numericUpDown_roiHeight.Minimum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            -2147483648});
            this.numericUpDown_roiHeight.Name = "numericUpDown_roiHeight";
            this.numericUpDown_roiHeight.Size = new System.Drawing.Size(120, 28);
            this.numericUpDown_roiHeight.TabIndex = 5;
            this.numericUpDown_roiHeight.ValueChanged += new System.EventHandler(this.numericUpDown_roiHeight_ValueChanged);
            // 
            // numericUpDown_roiWidth
            // 
            this.numericUpDown_roiWidth.DecimalPlaces = 3;
            this.numericUpDown_roiWidth.Location = new System.Drawing.Point(71, 76);
            this.numericUpDown_roiWidth.Maximum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            0});
            this.numericUpDown_roiWidth.Minimum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            -2147483648});
            this.numericUpDown_roiWidth.Name = "numericUpDown_roiWidth";
            this.numericUpDown_roiWidth.Size = new System.Drawing.Size(120, 28);
            this.numericUpDown_roiWidth.TabIndex = 5;
            this.numericUpDown_roiWidth.ValueChanged += new System.EventHandler(this.numericUpDown_roiWidth_ValueChanged);
            // 
            // numericUpDown_roiY
            // 
            this.numericUpDown_roiY.DecimalPlaces = 3;
            this.numericUpDown_roiY.Location = new System.Drawing.Point(71, 47);
            this.numericUpDown_roiY.Maximum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            0});
            this.numericUpDown_roiY.Minimum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            -2147483648});
            this.numericUpDown_roiY.Name = "numericUpDown_roiY";
            this.numericUpDown_roiY.Size = new System.Drawing.Size(120, 28);
            this.numericUpDown_roiY.TabIndex = 5;
            this.numericUpDown_roiY.ValueChanged += new System.EventHandler(this.numericUpDown_roiY_ValueChanged);
            // 
            // numericUpDown_roiX
            // 
            this.numericUpDown_roiX.DecimalPlaces = 3;
            this.numericUpDown_roiX.Location = new System.Drawing.Point(71, 18);
            this.numericUpDown_roiX.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUpDown_roiX.Minimum = new decimal(new int[] {
            1874919424,
            2328306,
            0,
            -2147483648});
            this.numericUpDown_roiX.Name = "numericUpDown_roiX";
            this.numericUpDown_roiX.Size = new System.Drawing.Size(120, 28);
            this.numericUpDown_roiX.TabIndex = 5;
            this.numericUpDown_roiX.ValueChanged += new System.EventHandler(this.numericUpDown_roiX_ValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(62, 18);
            this.label7.TabIndex = 4;
            this.label7.Text = "X : ";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(11, 52);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(62, 18);
            this.label6.TabIndex = 3;
            this.label6.Text = "Y : ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 18);
            this.label5.TabIndex = 2;
            this.label5.Text = "Width : ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 18);
            this.label4.TabIndex = 1;
            this.label4.Text = "Height : ";
            // 
            // comboBox_selectedSpaceName
            // 
            this.comboBox_selectedSpaceName.Enabled = false;
            this.comboBox_selectedSpaceName.FormattingEnabled = true;
            this.comboBox_selectedSpaceName.Items.AddRange(new object[] {
            "Source",
            "Image",
            "Physical"});
            this.comboBox_selectedSpaceName.Location = new System.Drawing.Point(130, 59);
            this.comboBox_selectedSpaceName.Name = "comboBox_selectedSpaceName";
            this.comboBox_selectedSpaceName.Size = new System.Drawing.Size(190, 26);
            this.comboBox_selectedSpaceName.TabIndex = 3;
            this.comboBox_selectedSpaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_selectedSpaceName_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(116, 18);
            this.label3.TabIndex = 2;
            this.label3.Text = "선택된 좌표계 : ";
            // 
            // comboBox_roiShape
            // 
            this.comboBox_roiShape.FormattingEnabled = true;
            this.comboBox_roiShape.Items.AddRange(new object[] {
            "Rectangle",
            "Unrestricted Polygon"});
            this.comboBox_roiShape.Location = new System.Drawing.Point(130, 14);
            this.comboBox_roiShape.Name = "comboBox_roiShape";
            this.comboBox_roiShape.Size = new System.Drawing.Size(190, 26);
            this.comboBox_roiShape.TabIndex = 1;
            this.comboBox_roiShape.SelectedIndexChanged += new System.EventHandler(this.comboBox_roiShape_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 18);
            this.label2.TabIndex = 0;
            this.label2.Text = "ROI 형식 : ";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox_displayOutputRoi);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(481, 319);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "Display";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox_displayOutputRoi
            // 
            this.groupBox_displayOutputRoi.Controls.Add(this.checkBox_displayOutputRoi);
            this.groupBox_displayOutputRoi.Location = new System.Drawing.Point(9, 14);
            this.groupBox_displayOutputRoi.Name = "groupBox_displayOutputRoi";
            this.groupBox_displayOutputRoi.Size = new System.Drawing.Size(281, 69);
            this.groupBox_displayOutputRoi.TabIndex = 0;
            this.groupBox_displayOutputRoi.TabStop = false;
            this.groupBox_displayOutputRoi.Text = "ROI";
            // 
            // checkBox_displayOutputRoi
            // 
            this.checkBox_displayOutputRoi.AutoSize = true;
            this.checkBox_displayOutputRoi.Location = new System.Drawing.Point(6, 36);
            this.checkBox_displayOutputRoi.Name = "checkBox_displayOutputRoi";
            this.checkBox_displayOutputRoi.Size = new System.Drawing.Size(142, 22);
            this.checkBox_displayOutputRoi.TabIndex = 0;
            this.checkBox_displayOutputRoi.Text = "ROI 오버레이 표시";
            this.checkBox_displayOutputRoi.UseVisualStyleBackColor = true;
            this.checkBox_displayOutputRoi.CheckedChanged += new System.EventHandler(this.checkBox_displayOutputRoi_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox_displayInputRoi);
            this.groupBox1.Location = new System.Drawing.Point(9, 89);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(281, 69);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Height Image";
            // 
            // checkBox_displayInputRoi
            // 
            this.checkBox_displayInputRoi.AutoSize = true;
            this.checkBox_displayInputRoi.Enabled = false;
            this.checkBox_displayInputRoi.Location = new System.Drawing.Point(6, 36);
            this.checkBox_displayInputRoi.Name = "checkBox_displayInputRoi";
            this.checkBox_displayInputRoi.Size = new System.Drawing.Size(142, 22);
            this.checkBox_displayInputRoi.TabIndex = 0;
            this.checkBox_displayInputRoi.Text = "ROI 오버레이 표시";
            this.checkBox_displayInputRoi.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox2);
            this.tabPage3.Controls.Add(this.textBox_result_volume);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Location = new System.Drawing.Point(4, 28);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(481, 319);
            this.tabPage3.TabIndex = 3;
            this.tabPage3.Text = "Result";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBox_result_usedPixels);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.textBox_result_allPixels);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Location = new System.Drawing.Point(18, 75);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(433, 69);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Data";
            // 
            // textBox_result_usedPixels
            // 
            this.textBox_result_usedPixels.Enabled = false;
            this.textBox_result_usedPixels.Location = new System.Drawing.Point(329, 23);
            this.textBox_result_usedPixels.Name = "textBox_result_usedPixels";
            this.textBox_result_usedPixels.Size = new System.Drawing.Size(100, 28);
            this.textBox_result_usedPixels.TabIndex = 6;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(245, 28);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 18);
            this.label11.TabIndex = 5;
            this.label11.Text = "사용 픽셀 수 : ";
            // 
            // textBox_result_allPixels
            // 
            this.textBox_result_allPixels.Enabled = false;
            this.textBox_result_allPixels.Location = new System.Drawing.Point(145, 23);
            this.textBox_result_allPixels.Name = "textBox_result_allPixels";
            this.textBox_result_allPixels.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_allPixels.TabIndex = 4;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(5, 30);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(134, 18);
            this.label10.TabIndex = 3;
            this.label10.Text = "전체 사용한 픽셀 수 : ";
            // 
            // textBox_result_volume
            // 
            this.textBox_result_volume.Enabled = false;
            this.textBox_result_volume.Location = new System.Drawing.Point(77, 25);
            this.textBox_result_volume.Name = "textBox_result_volume";
            this.textBox_result_volume.Size = new System.Drawing.Size(100, 28);
            this.textBox_result_volume.TabIndex = 2;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(15, 28);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(44, 18);
            this.label9.TabIndex = 1;
            this.label9.Text = "체적 : ";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "최소 임계 높이 : ";
            // 
            // numericUpDown_heightMinThreshold
            // 
            this.numericUpDown_heightMinThreshold.DecimalPlaces = 2;
            this.numericUpDown_heightMinThreshold.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDown_heightMinThreshold.Location = new System.Drawing.Point(158, 27);
            this.numericUpDown_heightMinThreshold.Maximum = new decimal(new int[] {
            276447232,
            23283,
            0,
            0});
            this.numericUpDown_heightMinThreshold.Minimum = new decimal(new int[] {
            276447232,
            23283,
            0,
            -2147483648});
            this.numericUpDown_heightMinThreshold.Name = "numericUpDown_heightMinThreshold";
            this.numericUpDown_heightMinThreshold.Size = new System.Drawing.Size(120, 28);
            this.numericUpDown_heightMinThreshold.TabIndex = 1;
            this.numericUpDown_heightMinThreshold.ValueChanged += new System.EventHandler(this.numericUpDown_heightMinThreshold_ValueChanged);
            // 
            // VolumeCalculatorEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "VolumeCalculatorEditV2";
            this.Size = new System.Drawing.Size(800, 450);
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.tpgSettings.PerformLayout();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox_roi_rectangle.ResumeLayout(false);
            this.groupBox_roi_rectangle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_roiX)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.groupBox_displayOutputRoi.ResumeLayout(false);
            this.groupBox_displayOutputRoi.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_heightMinThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ComboBox comboBox_calculateMethod;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox_roi_rectangle;
        private System.Windows.Forms.Button button_roi_fixImage;
        private System.Windows.Forms.NumericUpDown numericUpDown_roiHeight;
        private System.Windows.Forms.NumericUpDown numericUpDown_roiWidth;
        private System.Windows.Forms.NumericUpDown numericUpDown_roiY;
        private System.Windows.Forms.NumericUpDown numericUpDown_roiX;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboBox_selectedSpaceName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBox_roiShape;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox_displayOutputRoi;
        private System.Windows.Forms.CheckBox checkBox_displayOutputRoi;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox_displayInputRoi;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBox_result_usedPixels;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBox_result_allPixels;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBox_result_volume;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown numericUpDown_heightMinThreshold;
        private System.Windows.Forms.Label label1;
    }
}
