namespace ELLEVEL
{
    partial class ImagesStitchEditV2
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button button_captureCalibImages;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button_calib;
        private System.Windows.Forms.ToolStrip toolStrip1;

        private System.Windows.Forms.ComboBox comboBox_imageCount;
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImagesStitchEditV2));
            this.button_captureCalibImages = new System.Windows.Forms.Button();
            this.button_calib = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox_imageCount = new System.Windows.Forms.ComboBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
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
            this.groupBox1.SuspendLayout();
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
            this.imlButtons.Images.SetKeyName(11, "String_Pattern_Tool.ico");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(307, 405);
            // 
            // tabControl
            // 
            this.tabControl.Size = new System.Drawing.Size(489, 405);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.toolStrip1);
            this.tpgSettings.Controls.Add(this.groupBox1);
            this.tpgSettings.Controls.Add(this.button_calib);
            this.tpgSettings.Controls.Add(this.button_captureCalibImages);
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
            // button_captureCalibImages
            // 
            this.button_captureCalibImages.Location = new System.Drawing.Point(22, 219);
            this.button_captureCalibImages.Name = "button_captureCalibImages";
            this.button_captureCalibImages.Size = new System.Drawing.Size(178, 59);
            this.button_captureCalibImages.TabIndex = 0;
            this.button_captureCalibImages.Text = "Capture Calib Images";
            this.button_captureCalibImages.UseVisualStyleBackColor = true;
            this.button_captureCalibImages.Click += new System.EventHandler(this.button1_Click);
            // 
            // button_calib
            // 
            this.button_calib.Enabled = false;
            this.button_calib.Location = new System.Drawing.Point(219, 219);
            this.button_calib.Name = "button_calib";
            this.button_calib.Size = new System.Drawing.Size(178, 59);
            this.button_calib.TabIndex = 0;
            this.button_calib.Text = "Calibration";
            this.button_calib.UseVisualStyleBackColor = true;
            this.button_calib.Click += new System.EventHandler(this.button_calib_Click);
            this.button_calib.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_calib_MouseDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBox_imageCount);
            this.groupBox1.Location = new System.Drawing.Point(22, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(165, 74);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Images Count";
            // 
            // comboBox_imageCount
            // 
            this.comboBox_imageCount.FormattingEnabled = true;
            this.comboBox_imageCount.Items.AddRange(new object[] {
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20",
            "21",
            "22",
            "23",
            "24",
            "25",
            "26",
            "27",
            "28",
            "29",
            "30",
            "31"});
            this.comboBox_imageCount.Location = new System.Drawing.Point(6, 27);
            this.comboBox_imageCount.Name = "comboBox_imageCount";
            this.comboBox_imageCount.Size = new System.Drawing.Size(139, 26);
            this.comboBox_imageCount.TabIndex = 3;
            this.comboBox_imageCount.SelectedIndexChanged += new System.EventHandler(this.comboBox_imageCount_SelectedIndexChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(481, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // ImagesStitchEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImagesStitchEditV2";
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
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
