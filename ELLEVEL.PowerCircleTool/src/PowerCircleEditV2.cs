/*
 * Binds a PowerCircleTool to a VisionPro edit control so that its edge polarity, caliper settings,
 * expected arc and coordinate space can be edited, and its found circle can be shown. Setting
 * Subject leads through InitializeFromSubject to UpdateSettingsFromSubject, which enables controls
 * and copies every tool value into the form. User edits go the other way through per-field
 * KeyPress filters and Leave handlers (Enter calls Leave); these parse the text, substitute
 * defaults, echo the value and write it to the tool. Tool change notifications return through
 * SubjectValuesChanged. Handlers are detached around programmatic updates so that refreshing the
 * form does not write values back into the tool.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using WelmeFen;

namespace ELLEVEL
{
	/// <summary>
	/// User control for editing the PowerCircleTool configuration parameters.
	/// This class inherits from the CogToolEditControlBaseV2 class as required by all custom
	/// edit controls.
	/// </summary>
	[ToolboxItem (true)]
	public class PowerCircleEditV2 : Cognex.VisionPro.CogToolEditControlBaseV2
	{
        #region	控件定义
		// Required designer variable.
		private System.ComponentModel.IContainer components;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private GroupBox groupBox2;
        private RadioButton radioButton_edgePolarity_LightToDark;
        private RadioButton radioButton_edgePolarity_DrakToLight;
        private Label label9;
        private TextBox textBox_smoothSize;
        private Label label8;
        private TextBox textBox_caliperNumber;
        private Label label7;
        private TextBox textBox_projectionLength;
        private Label label6;
        private TextBox textBox_searchLength;
        private CheckBox checkBox_autoRelcateRoi;
        private CheckBox checkBox_autoCaliperParam;
        private GroupBox groupBox_expectedLine;
        private Button button_fitImage;
        private TextBox textBox_circleRadius;
        private TextBox textBox_circleCenterY;
        private TextBox textBox_circleCenterX;
        private Label label5;
        private Label label3;
        private Label label2;
        private ComboBox comboBox_spaceName;
        private Label label1;
        private Button button_grabTrainImage;
        private CheckBox checkBox_displayCircleInResult;
        private CheckBox checkBox_displayRoiInResult;
        private GroupBox groupBox1;
        private TextBox textBox_result_circleRadius;
        private TextBox textBox_result_circleCenterY;
        private TextBox textBox_result_circleCenterX;
        private Label label15;
        private Label label16;
        private Label label17;
        private TextBox textBox_result_SpaceName;
        private Button button_train;
        private TextBox textBox_circleAngleRange;
        private Label label10;
        private TextBox textBox_circleStartAngle;
        private Label label4;
        /// <summary>
        /// The Text of this button and of button_circleAngleRange is also the unit state of the
        /// angle box beside it: "弧度" means the box shows radians, and "°" means it shows degrees
        /// that must be converted to radians before being stored.
        /// </summary>
        private Button button_startAngle;
        private Button button_circleAngleRange;
        private Label label14;
        /// <summary>
        /// Read-only status line written after parameter changes and after each run of the train
        /// button, including any exception message.
        /// </summary>
        private TextBox textBox_message;
		#endregion
		/// <summary>
		/// Builds the designer layout only; no tool values are shown until Subject is assigned.
		/// </summary>
		public PowerCircleEditV2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerCircleEditV2));
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.checkBox_displayCircleInResult = new System.Windows.Forms.CheckBox();
            this.checkBox_displayRoiInResult = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox_result_circleRadius = new System.Windows.Forms.TextBox();
            this.textBox_result_circleCenterY = new System.Windows.Forms.TextBox();
            this.textBox_result_circleCenterX = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.textBox_result_SpaceName = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton_edgePolarity_LightToDark = new System.Windows.Forms.RadioButton();
            this.radioButton_edgePolarity_DrakToLight = new System.Windows.Forms.RadioButton();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox_smoothSize = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_caliperNumber = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox_projectionLength = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_searchLength = new System.Windows.Forms.TextBox();
            this.checkBox_autoRelcateRoi = new System.Windows.Forms.CheckBox();
            this.checkBox_autoCaliperParam = new System.Windows.Forms.CheckBox();
            this.groupBox_expectedLine = new System.Windows.Forms.GroupBox();
            this.button_circleAngleRange = new System.Windows.Forms.Button();
            this.button_startAngle = new System.Windows.Forms.Button();
            this.textBox_circleAngleRange = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox_circleStartAngle = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button_fitImage = new System.Windows.Forms.Button();
            this.textBox_circleRadius = new System.Windows.Forms.TextBox();
            this.textBox_circleCenterY = new System.Windows.Forms.TextBox();
            this.textBox_circleCenterX = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_spaceName = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_grabTrainImage = new System.Windows.Forms.Button();
            this.button_train = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.textBox_message = new System.Windows.Forms.TextBox();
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
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox_expectedLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new System.Drawing.Point(0, 677);
            this.sbrStatus.Size = new System.Drawing.Size(1150, 17);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Size = new System.Drawing.Size(1150, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 895;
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
            this.imlButtons.Images.SetKeyName(11, "");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(657, 649);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Size = new System.Drawing.Size(489, 649);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.label14);
            this.tpgSettings.Controls.Add(this.textBox_message);
            this.tpgSettings.Controls.Add(this.button_train);
            this.tpgSettings.Controls.Add(this.groupBox_expectedLine);
            this.tpgSettings.Controls.Add(this.button_grabTrainImage);
            this.tpgSettings.Controls.Add(this.checkBox_autoRelcateRoi);
            this.tpgSettings.Controls.Add(this.checkBox_autoCaliperParam);
            this.tpgSettings.Controls.Add(this.label9);
            this.tpgSettings.Controls.Add(this.textBox_smoothSize);
            this.tpgSettings.Controls.Add(this.label8);
            this.tpgSettings.Controls.Add(this.textBox_caliperNumber);
            this.tpgSettings.Controls.Add(this.label7);
            this.tpgSettings.Controls.Add(this.textBox_projectionLength);
            this.tpgSettings.Controls.Add(this.label6);
            this.tpgSettings.Controls.Add(this.textBox_searchLength);
            this.tpgSettings.Controls.Add(this.groupBox2);
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Size = new System.Drawing.Size(481, 617);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new System.Drawing.Point(8, 471);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(1150, 649);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.checkBox_displayCircleInResult);
            this.tabPage1.Controls.Add(this.checkBox_displayRoiInResult);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(481, 319);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "结果";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // checkBox_displayCircleInResult
            // 
            this.checkBox_displayCircleInResult.AutoSize = true;
            this.checkBox_displayCircleInResult.Location = new System.Drawing.Point(9, 40);
            this.checkBox_displayCircleInResult.Name = "checkBox_displayCircleInResult";
            this.checkBox_displayCircleInResult.Size = new System.Drawing.Size(88, 22);
            this.checkBox_displayCircleInResult.TabIndex = 21;
            this.checkBox_displayCircleInResult.Text = "显示圆弧";
            this.checkBox_displayCircleInResult.UseVisualStyleBackColor = true;
            this.checkBox_displayCircleInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayCircleInResult_CheckedChanged);
            // 
            // checkBox_displayRoiInResult
            // 
            this.checkBox_displayRoiInResult.AutoSize = true;
            this.checkBox_displayRoiInResult.Location = new System.Drawing.Point(9, 12);
            this.checkBox_displayRoiInResult.Name = "checkBox_displayRoiInResult";
            this.checkBox_displayRoiInResult.Size = new System.Drawing.Size(124, 22);
            this.checkBox_displayRoiInResult.TabIndex = 20;
            this.checkBox_displayRoiInResult.Text = "显示搜索区域";
            this.checkBox_displayRoiInResult.UseVisualStyleBackColor = true;
            this.checkBox_displayRoiInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayRoiInResult_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.textBox_result_SpaceName);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(481, 319);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "统计";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBox_result_circleRadius);
            this.groupBox1.Controls.Add(this.textBox_result_circleCenterY);
            this.groupBox1.Controls.Add(this.textBox_result_circleCenterX);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Location = new System.Drawing.Point(9, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(221, 129);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "找到圆弧";
            // 
            // textBox_result_circleRadius
            // 
            this.textBox_result_circleRadius.Location = new System.Drawing.Point(72, 93);
            this.textBox_result_circleRadius.Name = "textBox_result_circleRadius";
            this.textBox_result_circleRadius.ReadOnly = true;
            this.textBox_result_circleRadius.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_circleRadius.TabIndex = 12;
            // 
            // textBox_result_circleCenterY
            // 
            this.textBox_result_circleCenterY.Location = new System.Drawing.Point(72, 59);
            this.textBox_result_circleCenterY.Name = "textBox_result_circleCenterY";
            this.textBox_result_circleCenterY.ReadOnly = true;
            this.textBox_result_circleCenterY.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_circleCenterY.TabIndex = 13;
            // 
            // textBox_result_circleCenterX
            // 
            this.textBox_result_circleCenterX.Location = new System.Drawing.Point(72, 25);
            this.textBox_result_circleCenterX.Name = "textBox_result_circleCenterX";
            this.textBox_result_circleCenterX.ReadOnly = true;
            this.textBox_result_circleCenterX.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_circleCenterX.TabIndex = 14;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 96);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(44, 18);
            this.label15.TabIndex = 9;
            this.label15.Text = "半径:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 62);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 18);
            this.label16.TabIndex = 8;
            this.label16.Text = "中心Y:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 28);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(53, 18);
            this.label17.TabIndex = 7;
            this.label17.Text = "中心X:";
            // 
            // textBox_result_SpaceName
            // 
            this.textBox_result_SpaceName.Location = new System.Drawing.Point(3, 14);
            this.textBox_result_SpaceName.Name = "textBox_result_SpaceName";
            this.textBox_result_SpaceName.ReadOnly = true;
            this.textBox_result_SpaceName.Size = new System.Drawing.Size(410, 28);
            this.textBox_result_SpaceName.TabIndex = 16;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton_edgePolarity_LightToDark);
            this.groupBox2.Controls.Add(this.radioButton_edgePolarity_DrakToLight);
            this.groupBox2.Location = new System.Drawing.Point(9, 28);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(241, 81);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "极性";
            // 
            // radioButton_edgePolarity_LightToDark
            // 
            this.radioButton_edgePolarity_LightToDark.AutoSize = true;
            this.radioButton_edgePolarity_LightToDark.Location = new System.Drawing.Point(6, 56);
            this.radioButton_edgePolarity_LightToDark.Name = "radioButton_edgePolarity_LightToDark";
            this.radioButton_edgePolarity_LightToDark.Size = new System.Drawing.Size(105, 22);
            this.radioButton_edgePolarity_LightToDark.TabIndex = 0;
            this.radioButton_edgePolarity_LightToDark.Text = "亮到暗";
            this.radioButton_edgePolarity_LightToDark.UseVisualStyleBackColor = true;
            this.radioButton_edgePolarity_LightToDark.CheckedChanged += new System.EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);
            // 
            // radioButton_edgePolarity_DrakToLight
            // 
            this.radioButton_edgePolarity_DrakToLight.AutoSize = true;
            this.radioButton_edgePolarity_DrakToLight.Checked = true;
            this.radioButton_edgePolarity_DrakToLight.Location = new System.Drawing.Point(6, 27);
            this.radioButton_edgePolarity_DrakToLight.Name = "radioButton_edgePolarity_DrakToLight";
            this.radioButton_edgePolarity_DrakToLight.Size = new System.Drawing.Size(105, 22);
            this.radioButton_edgePolarity_DrakToLight.TabIndex = 0;
            this.radioButton_edgePolarity_DrakToLight.TabStop = true;
            this.radioButton_edgePolarity_DrakToLight.Text = "暗到亮";
            this.radioButton_edgePolarity_DrakToLight.UseVisualStyleBackColor = true;
            this.radioButton_edgePolarity_DrakToLight.CheckedChanged += new System.EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 222);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 18);
            this.label9.TabIndex = 19;
            this.label9.Text = "平滑大小:";
            // 
            // textBox_smoothSize
            // 
            this.textBox_smoothSize.Location = new System.Drawing.Point(149, 217);
            this.textBox_smoothSize.Name = "textBox_smoothSize";
            this.textBox_smoothSize.Size = new System.Drawing.Size(94, 28);
            this.textBox_smoothSize.TabIndex = 20;
            this.textBox_smoothSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_smoothSize_KeyDown);
            this.textBox_smoothSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_smoothSize_KeyPress);
            this.textBox_smoothSize.Leave += new System.EventHandler(this.textBox_smoothSize_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 190);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 18);
            this.label8.TabIndex = 17;
            this.label8.Text = "卡尺数量:";
            // 
            // textBox_caliperNumber
            // 
            this.textBox_caliperNumber.Location = new System.Drawing.Point(149, 183);
            this.textBox_caliperNumber.Name = "textBox_caliperNumber";
            this.textBox_caliperNumber.Size = new System.Drawing.Size(94, 28);
            this.textBox_caliperNumber.TabIndex = 18;
            this.textBox_caliperNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_caliperNumber_KeyDown);
            this.textBox_caliperNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_caliperNumber_KeyPress);
            this.textBox_caliperNumber.Leave += new System.EventHandler(this.textBox_caliperNumber_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 158);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 18);
            this.label7.TabIndex = 15;
            this.label7.Text = "投影长度:";
            // 
            // textBox_projectionLength
            // 
            this.textBox_projectionLength.Location = new System.Drawing.Point(149, 151);
            this.textBox_projectionLength.Name = "textBox_projectionLength";
            this.textBox_projectionLength.Size = new System.Drawing.Size(94, 28);
            this.textBox_projectionLength.TabIndex = 16;
            this.textBox_projectionLength.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_projectionLength_KeyDown);
            this.textBox_projectionLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_projectionLength_KeyPress);
            this.textBox_projectionLength.Leave += new System.EventHandler(this.textBox_projectionLength_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 124);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 18);
            this.label6.TabIndex = 13;
            this.label6.Text = "搜索宽度:";
            // 
            // textBox_searchLength
            // 
            this.textBox_searchLength.Location = new System.Drawing.Point(151, 121);
            this.textBox_searchLength.Name = "textBox_searchLength";
            this.textBox_searchLength.Size = new System.Drawing.Size(94, 28);
            this.textBox_searchLength.TabIndex = 14;
            this.textBox_searchLength.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_searchLength_KeyDown);
            this.textBox_searchLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_searchLength_KeyPress);
            this.textBox_searchLength.Leave += new System.EventHandler(this.textBox_searchLength_Leave);
            // 
            // checkBox_autoRelcateRoi
            // 
            this.checkBox_autoRelcateRoi.AutoSize = true;
            this.checkBox_autoRelcateRoi.Location = new System.Drawing.Point(15, 277);
            this.checkBox_autoRelcateRoi.Name = "checkBox_autoRelcateRoi";
            this.checkBox_autoRelcateRoi.Size = new System.Drawing.Size(106, 22);
            this.checkBox_autoRelcateRoi.TabIndex = 21;
            this.checkBox_autoRelcateRoi.Text = "自动定位ROI";
            this.checkBox_autoRelcateRoi.UseVisualStyleBackColor = true;
            this.checkBox_autoRelcateRoi.CheckedChanged += new System.EventHandler(this.checkBox_autoRelcateRoi_CheckedChanged);
            // 
            // checkBox_autoCaliperParam
            // 
            this.checkBox_autoCaliperParam.AutoSize = true;
            this.checkBox_autoCaliperParam.Location = new System.Drawing.Point(15, 251);
            this.checkBox_autoCaliperParam.Name = "checkBox_autoCaliperParam";
            this.checkBox_autoCaliperParam.Size = new System.Drawing.Size(142, 22);
            this.checkBox_autoCaliperParam.TabIndex = 22;
            this.checkBox_autoCaliperParam.Text = "自动计算参数";
            this.checkBox_autoCaliperParam.UseVisualStyleBackColor = true;
            this.checkBox_autoCaliperParam.CheckedChanged += new System.EventHandler(this.checkBox_autoCaliperParam_CheckedChanged);
            // 
            // groupBox_expectedLine
            // 
            this.groupBox_expectedLine.Controls.Add(this.button_circleAngleRange);
            this.groupBox_expectedLine.Controls.Add(this.button_startAngle);
            this.groupBox_expectedLine.Controls.Add(this.textBox_circleAngleRange);
            this.groupBox_expectedLine.Controls.Add(this.label10);
            this.groupBox_expectedLine.Controls.Add(this.textBox_circleStartAngle);
            this.groupBox_expectedLine.Controls.Add(this.label4);
            this.groupBox_expectedLine.Controls.Add(this.button_fitImage);
            this.groupBox_expectedLine.Controls.Add(this.textBox_circleRadius);
            this.groupBox_expectedLine.Controls.Add(this.textBox_circleCenterY);
            this.groupBox_expectedLine.Controls.Add(this.textBox_circleCenterX);
            this.groupBox_expectedLine.Controls.Add(this.label5);
            this.groupBox_expectedLine.Controls.Add(this.label3);
            this.groupBox_expectedLine.Controls.Add(this.label2);
            this.groupBox_expectedLine.Controls.Add(this.comboBox_spaceName);
            this.groupBox_expectedLine.Controls.Add(this.label1);
            this.groupBox_expectedLine.Location = new System.Drawing.Point(260, 51);
            this.groupBox_expectedLine.Name = "groupBox_expectedLine";
            this.groupBox_expectedLine.Size = new System.Drawing.Size(218, 285);
            this.groupBox_expectedLine.TabIndex = 24;
            this.groupBox_expectedLine.TabStop = false;
            this.groupBox_expectedLine.Text = "期望圆弧";
            // 
            // button_circleAngleRange
            // 
            this.button_circleAngleRange.Location = new System.Drawing.Point(169, 215);
            this.button_circleAngleRange.Name = "button_circleAngleRange";
            this.button_circleAngleRange.Size = new System.Drawing.Size(47, 31);
            this.button_circleAngleRange.TabIndex = 12;
            this.button_circleAngleRange.Text = "弧度";
            this.button_circleAngleRange.UseVisualStyleBackColor = true;
            this.button_circleAngleRange.Click += new System.EventHandler(this.button_circleAngleRange_Click);
            // 
            // button_startAngle
            // 
            this.button_startAngle.Location = new System.Drawing.Point(169, 181);
            this.button_startAngle.Name = "button_startAngle";
            this.button_startAngle.Size = new System.Drawing.Size(47, 31);
            this.button_startAngle.TabIndex = 11;
            this.button_startAngle.Text = "弧度";
            this.button_startAngle.UseVisualStyleBackColor = true;
            this.button_startAngle.Click += new System.EventHandler(this.button_startAngle_Click);
            // 
            // textBox_circleAngleRange
            // 
            this.textBox_circleAngleRange.Location = new System.Drawing.Point(92, 216);
            this.textBox_circleAngleRange.Name = "textBox_circleAngleRange";
            this.textBox_circleAngleRange.Size = new System.Drawing.Size(71, 28);
            this.textBox_circleAngleRange.TabIndex = 10;
            this.textBox_circleAngleRange.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_circleAngleRange_KeyDown);
            this.textBox_circleAngleRange.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_circleAngleRange_KeyPress);
            this.textBox_circleAngleRange.Leave += new System.EventHandler(this.textBox_circleAngleRange_Leave);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 221);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(80, 18);
            this.label10.TabIndex = 9;
            this.label10.Text = "圆弧角度:";
            // 
            // textBox_circleStartAngle
            // 
            this.textBox_circleStartAngle.Location = new System.Drawing.Point(92, 182);
            this.textBox_circleStartAngle.Name = "textBox_circleStartAngle";
            this.textBox_circleStartAngle.Size = new System.Drawing.Size(71, 28);
            this.textBox_circleStartAngle.TabIndex = 8;
            this.textBox_circleStartAngle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_circleStartAngle_KeyDown);
            this.textBox_circleStartAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_circleStartAngle_KeyPress);
            this.textBox_circleStartAngle.Leave += new System.EventHandler(this.textBox_circleStartAngle_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 187);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 18);
            this.label4.TabIndex = 7;
            this.label4.Text = "起始角度:";
            // 
            // button_fitImage
            // 
            this.button_fitImage.Location = new System.Drawing.Point(6, 247);
            this.button_fitImage.Name = "button_fitImage";
            this.button_fitImage.Size = new System.Drawing.Size(194, 31);
            this.button_fitImage.TabIndex = 0;
            this.button_fitImage.Text = "使用图片参考";
            this.button_fitImage.UseVisualStyleBackColor = true;
            this.button_fitImage.Click += new System.EventHandler(this.button_fitImage_Click);
            // 
            // textBox_circleRadius
            // 
            this.textBox_circleRadius.Location = new System.Drawing.Point(92, 148);
            this.textBox_circleRadius.Name = "textBox_circleRadius";
            this.textBox_circleRadius.Size = new System.Drawing.Size(71, 28);
            this.textBox_circleRadius.TabIndex = 6;
            this.textBox_circleRadius.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_circleRadius_KeyDown);
            this.textBox_circleRadius.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_circleRadius_KeyPress);
            this.textBox_circleRadius.Leave += new System.EventHandler(this.textBox_circleRadius_Leave);
            // 
            // textBox_circleCenterY
            // 
            this.textBox_circleCenterY.Location = new System.Drawing.Point(92, 114);
            this.textBox_circleCenterY.Name = "textBox_circleCenterY";
            this.textBox_circleCenterY.Size = new System.Drawing.Size(71, 28);
            this.textBox_circleCenterY.TabIndex = 6;
            this.textBox_circleCenterY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_circleCenterY_KeyDown);
            this.textBox_circleCenterY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_circleCenterY_KeyPress);
            this.textBox_circleCenterY.Leave += new System.EventHandler(this.textBox_circleCenterY_Leave);
            // 
            // textBox_circleCenterX
            // 
            this.textBox_circleCenterX.Location = new System.Drawing.Point(92, 80);
            this.textBox_circleCenterX.Name = "textBox_circleCenterX";
            this.textBox_circleCenterX.Size = new System.Drawing.Size(71, 28);
            this.textBox_circleCenterX.TabIndex = 6;
            this.textBox_circleCenterX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_circleCenterX_KeyDown);
            this.textBox_circleCenterX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_circleCenterX_KeyPress);
            this.textBox_circleCenterX.Leave += new System.EventHandler(this.textBox_circleCenterX_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 151);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 18);
            this.label5.TabIndex = 4;
            this.label5.Text = "半径:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 117);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 18);
            this.label3.TabIndex = 3;
            this.label3.Text = "中心Y:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 83);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "中心X:";
            // 
            // comboBox_spaceName
            // 
            this.comboBox_spaceName.FormattingEnabled = true;
            this.comboBox_spaceName.Location = new System.Drawing.Point(9, 42);
            this.comboBox_spaceName.Name = "comboBox_spaceName";
            this.comboBox_spaceName.Size = new System.Drawing.Size(185, 26);
            this.comboBox_spaceName.TabIndex = 1;
            this.comboBox_spaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "ROI坐标系空间:";
            // 
            // button_grabTrainImage
            // 
            this.button_grabTrainImage.Location = new System.Drawing.Point(256, 14);
            this.button_grabTrainImage.Name = "button_grabTrainImage";
            this.button_grabTrainImage.Size = new System.Drawing.Size(204, 31);
            this.button_grabTrainImage.TabIndex = 23;
            this.button_grabTrainImage.Text = "使用输入图片";
            this.button_grabTrainImage.UseVisualStyleBackColor = true;
            this.button_grabTrainImage.Click += new System.EventHandler(this.button_grabTrainImage_Click);
            // 
            // button_train
            // 
            this.button_train.Enabled = false;
            this.button_train.Location = new System.Drawing.Point(14, 305);
            this.button_train.Name = "button_train";
            this.button_train.Size = new System.Drawing.Size(204, 31);
            this.button_train.TabIndex = 25;
            this.button_train.Text = "运行";
            this.button_train.UseVisualStyleBackColor = true;
            this.button_train.Click += new System.EventHandler(this.button_train_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(17, 365);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(44, 18);
            this.label14.TabIndex = 26;
            this.label14.Text = "消息:";
            // 
            // textBox_message
            // 
            this.textBox_message.Location = new System.Drawing.Point(154, 362);
            this.textBox_message.Name = "textBox_message";
            this.textBox_message.ReadOnly = true;
            this.textBox_message.Size = new System.Drawing.Size(269, 28);
            this.textBox_message.TabIndex = 27;
            // 
            // PowerCircleEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PowerCircleEditV2";
            this.Size = new System.Drawing.Size(1150, 694);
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
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox_expectedLine.ResumeLayout(false);
            this.groupBox_expectedLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #region	初始化界面显示
        /// <summary>
		/// Gets or sets the PowerCircleTool to be configured.
		/// </summary>
		[Browsable (false)]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public PowerCircleTool Subject
		{
			get
			{
				// The "as" cast yields null when no subject is set or the subject is not a
				// PowerCircleTool, which is why every handler checks for null before use.
				return base.GetSubject () as PowerCircleTool;
			}
			set
			{
				// SetSubject on the base class is what leads to InitializeFromSubject and the
				// change-event wiring.
				this.SetSubject (value);
			}
		}

		/// <summary>
		/// Called when the subject needs to be initialized.
		/// This happens when Subject is first assigned or a property is changed. A property changed event suggests that
		/// the entire subject should be re-configured because a non-settable property may have been changed thus affecting
		/// the contents of the edit control.
		/// </summary>
		protected override void InitializeFromSubject () {
			base.InitializeFromSubject();

			// Runs after the base initialisation so the base parts are ready before this control's
			// own fields are filled.
			this.UpdateSettingsFromSubject();
		}

		/// <summary>
		/// Rebuilds the space list from the train image's coordinate space tree and selects the
		/// tool's current ROI space. Indices 0 to 2 are fixed names, and
		/// comboBox_spaceName_SelectedIndexChanged relies on the same index-to-name mapping.
		/// Without a train image the list is left empty.
		/// </summary>
		private void UpdateCombox_SpaceName()
		{
			// Detached so that Items.Clear and the SelectedIndex assignments below do not call
			// SetRoiSpace and clear TrainFlag.
			this.comboBox_spaceName.SelectedIndexChanged -= new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
			this.comboBox_spaceName.Items.Clear();
			if (this.Subject.TrainImage != null)
			{
				this.comboBox_spaceName.Items.Add("#");
				this.comboBox_spaceName.Items.Add("图像坐标系");
				this.comboBox_spaceName.Items.Add("输入坐标系");

				// Lists every space below the input space by absolute path; the input space itself
				// may appear in the result, so the loop filters it out to avoid a duplicate of
				// item 2.
				Cognex.VisionPro.CogStringCollection tempStr = this.Subject.TrainImage.CoordinateSpaceTree.AllChildNames("输入坐标系",Cognex.VisionPro.CogSpaceTreePathnameConstants.Absolute,false);
				if ((tempStr != null) && (tempStr.Count > 0))
				{
					foreach (string item in tempStr)
					{
						if (item != "输入坐标系")
						{
							this.comboBox_spaceName.Items.Add(item);
						}
					}
				}

				if (this.Subject.RoiArc.SelectedSpaceName == "#")
				{
					this.comboBox_spaceName.SelectedIndex = 0;
				}
				else if (this.Subject.RoiArc.SelectedSpaceName == "图像坐标系")
				{
					this.comboBox_spaceName.SelectedIndex = 1;
				}
				else if (this.Subject.RoiArc.SelectedSpaceName == "输入坐标系")
				{
					this.comboBox_spaceName.SelectedIndex = 2;
				}
				else
				{
					// Named spaces are searched from index 3 onward, because the first three
					// entries were matched above.
					bool found = false;
					for (int i = 3; i < this.comboBox_spaceName.Items.Count; i++)
					{
						if (this.comboBox_spaceName.Items[i].ToString () == this.Subject.RoiArc.SelectedSpaceName)
						{
							this.comboBox_spaceName.SelectedIndex = i;
							found = true;
							break;
						}
					}
					// The stored space is no longer in the image's tree, so the selection and the
					// tool both fall back to the root space "#", keeping combo and tool in
					// agreement.
					if (!found)
					{
						this.comboBox_spaceName.SelectedIndex = 0;
						this.Subject.SetRoiSpace ("#");
					}
				}
			}
			this.comboBox_spaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
		}

		/// <summary>
		/// Copies polarity, auto flags, caliper numbers and the expected arc from the tool into the
		/// form. The angle boxes follow the current unit buttons; for example, AngleStart 1.5708
		/// shows as 1.5708 under "弧度" and as about 90 under "°". The text boxes need no detaching
		/// because only Leave and KeyDown write them back.
		/// </summary>
		private void UpdateTrainParams()
		{
			// Both radio buttons share one handler; both are detached so that setting Checked here
			// does not write EdgeTranslation back.
			this.radioButton_edgePolarity_DrakToLight.CheckedChanged -= new EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);
			this.radioButton_edgePolarity_LightToDark.CheckedChanged -= new EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);
			// EdgeTranslation 0 maps to the dark-to-light button, and any other value maps to
			// light-to-dark.
			if (this.Subject.EdgeTranslation == 0)
			{
				this.radioButton_edgePolarity_DrakToLight.Checked = true;
				this.radioButton_edgePolarity_LightToDark.Checked = false;
			}
			else
			{
				this.radioButton_edgePolarity_DrakToLight.Checked = false;
				this.radioButton_edgePolarity_LightToDark.Checked = true;
			}
			this.radioButton_edgePolarity_DrakToLight.CheckedChanged += new EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);
			this.radioButton_edgePolarity_LightToDark.CheckedChanged += new EventHandler(this.radioButton_edgePolarity_DrakToLight_CheckedChanged);

			this.checkBox_autoCaliperParam.CheckedChanged -= new System.EventHandler(this.checkBox_autoCaliperParam_CheckedChanged);
			this.checkBox_autoCaliperParam.Checked = this.Subject.AutoCaliperParameters;
			this.checkBox_autoCaliperParam.CheckedChanged += new System.EventHandler(this.checkBox_autoCaliperParam_CheckedChanged);

			this.checkBox_autoRelcateRoi.CheckedChanged -= new System.EventHandler(this.checkBox_autoRelcateRoi_CheckedChanged);
			this.checkBox_autoRelcateRoi.Checked = this.Subject.AutoRelocateRoi;
			this.checkBox_autoRelcateRoi.CheckedChanged += new System.EventHandler(this.checkBox_autoRelcateRoi_CheckedChanged);

			this.textBox_caliperNumber.Text = this.Subject.CaliperNumber.ToString();
			this.textBox_searchLength.Text = this.Subject.CaliperSearchLength.ToString();

			this.textBox_projectionLength.Text = this.Subject.CaliperProjectionLength.ToString();
            
			this.textBox_smoothSize.Text = this.Subject.CaliperSmoothSize.ToString();

			this.textBox_circleCenterX.Text = this.Subject.RoiArc.CenterX.ToString();
            this.textBox_circleCenterY.Text = this.Subject.RoiArc.CenterY.ToString();
            this.textBox_circleRadius.Text = this.Subject.RoiArc.Radius.ToString();

            if (this.button_startAngle.Text == "弧度")
            {
                this.textBox_circleStartAngle.Text = this.Subject.RoiArc.AngleStart.ToString();
            }
            else
            {
                this.textBox_circleStartAngle.Text = (this.Subject.RoiArc.AngleStart * 180 / Math.PI).ToString();
            }

            if (this.button_circleAngleRange.Text == "弧度")
            {
               
                this.textBox_circleAngleRange.Text = this.Subject.RoiArc.AngleSpan.ToString();
            }
            else
            {
            
                this.textBox_circleAngleRange.Text = (this.Subject.RoiArc.AngleSpan * 180 / Math.PI).ToString();
            }
        
        
		}

        /// <summary>
        /// Full refresh used on initialisation and after taking a new train image. AssertSafe comes
        /// first, and nothing is touched when there is no subject.
        /// </summary>
        private void UpdateSettingsFromSubject () {
			this.AssertSafe ();
			if (this.Subject != null)
			{
				// Every training control is disabled until a train image exists, because the space
				// list and training depend on it.
				if (this.Subject.TrainImage == null)
				{
					this.EnableTrainParams(false);
				}
				else
				{
					this.EnableTrainParams(true);
				}

                // Parameters are filled before the space list; UpdateCombox_SpaceName may itself
                // reset the tool's space to "#".
                this.UpdateTrainParams();

				this.UpdateCombox_SpaceName();

				this.checkBox_displayRoiInResult.CheckedChanged -= new System.EventHandler(this.checkBox_displayRoiInResult_CheckedChanged);
				this.checkBox_displayRoiInResult.Checked =this.Subject.DisplayCircleRoi;
				this.checkBox_displayRoiInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayRoiInResult_CheckedChanged);

				this.checkBox_displayCircleInResult.CheckedChanged -= new System.EventHandler(this.checkBox_displayCircleInResult_CheckedChanged);
				this.checkBox_displayCircleInResult.Checked = this.Subject.DisplayResultCircle;
				this.checkBox_displayCircleInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayCircleInResult_CheckedChanged);

				// Result boxes are written only when a circle exists, so old text stays in place
				// after a run that found none.
				if(this.Subject.Results !=null && this.Subject.Results.Circle != null)
				{
					this.textBox_result_circleCenterX.Text = this.Subject.Results.Circle.CenterX.ToString();
					this.textBox_result_circleCenterY.Text = this.Subject.Results.Circle.CenterY.ToString();
					this.textBox_result_circleRadius.Text = this.Subject.Results.Circle.Radius.ToString();
				}

				// The result space label is fixed text and does not come from the tool.
				this.textBox_result_SpaceName.Text = "输入图片坐标系";
			}
		}

		/// <summary>
		/// Lighter refresh used on result notifications; it touches only the three found-circle
		/// boxes.
		/// </summary>
		private void UpdateResultCircle()
		{
			if (this.Subject != null && this.Subject.Results != null && this.Subject.Results.Circle != null)
			{
				this.textBox_result_circleCenterX.Text = this.Subject.Results.Circle.CenterX.ToString();
				this.textBox_result_circleCenterY.Text = this.Subject.Results.Circle.CenterY.ToString();
				this.textBox_result_circleRadius.Text = this.Subject.Results.Circle.Radius.ToString();
			}
		}

        /// <summary>
        /// Handles the changed events from the subject.
        /// Called when certain properties of the subject are altered giving this edit control a chance to reset its
        /// contents to show the latest state.  For example, if two edit controls are open onto the same Tool
        /// both controls would receive the changed event so both would be able to refresh their state.
        /// </summary>
        /// <param name="sender">The subject, a PowerCircleTool</param>
        /// <param name="e">The state flags indicate what changed: the training parameters, the result circle
        /// or the input image.
        /// </param>
        protected override void SubjectValuesChanged (object sender, Cognex.VisionPro.CogChangedEventArgs e) {
            // Each flag below is tested on its own, so one notification can refresh several groups
            // at once.
            base.SubjectValuesChanged(sender, e);

            // A parameter change reloads the training fields from the tool, which also echoes
            // values changed by another editor on the same tool.
            if ((e.StateFlags & PowerCircleTool.SfNeedTrain) != 0)
			{
				this.UpdateTrainParams();
				this.textBox_message.Text = "已修改参数";
			}

			if ((e.StateFlags & PowerCircleTool.SfResults) != 0)
			{
				this.UpdateResultCircle();
            }

			// On this flag the space list selection goes back to index 0 without raising the
			// handler, so only the display changes and the tool's space is not set here.
			if ((e.StateFlags & 256L) != 0)
            {
                this.comboBox_spaceName.SelectedIndexChanged -= new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
                if (this.comboBox_spaceName.Items.Count > 0)
                {
                    this.comboBox_spaceName.SelectedIndex = 0;
                }
                this.comboBox_spaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
            }				  
        }

        /// <summary>
        /// Handles the event indicating the subject is in use (or not).
        /// This event indicates that the subject is being run and it is a good time to update since the internal
        /// settings are changing.
        /// </summary>
        protected override void SubjectInUseChanged () {
			// It is not always safe to display results information from inside this event.  The Tool and its display
			// will occasionally be flushed after this event is handled.  Therefore do not manipulate the display or
			// update that results as this may cause uneeded runs later, wasting CPU time.
			base.SubjectInUseChanged ();
		}

		/// <summary>
		/// Precondition: Subject is not null, which holds for its only caller. The three caliper
		/// size boxes follow AutoCaliperParameters rather than flag, so when auto calculation is
		/// off they stay enabled even before a train image exists.
		/// </summary>
		private void EnableTrainParams(bool flag)
		{
			this.radioButton_edgePolarity_DrakToLight.Enabled = flag;
			this.radioButton_edgePolarity_LightToDark.Enabled = flag;
			if(this.Subject.AutoCaliperParameters)
            {
				this.textBox_caliperNumber.Enabled = false;
                this.textBox_searchLength.Enabled = false;
                this.textBox_projectionLength.Enabled = false;
            }
            else
            {
				this.textBox_caliperNumber.Enabled = true;
                this.textBox_searchLength.Enabled = true;
                this.textBox_projectionLength.Enabled = true;
            }
            this.textBox_smoothSize.Enabled = flag;
			this.checkBox_autoCaliperParam.Enabled = flag;
			this.checkBox_autoRelcateRoi.Enabled = flag;
			this.button_train.Enabled = flag;
			this.groupBox_expectedLine.Enabled = flag;
		}

        /// <summary>
        /// Takes the current input image as the train image and then refreshes the whole form,
        /// which enables training controls and fills the space list from the new image. Does
        /// nothing if there is no input image.
        /// </summary>
        private void button_grabTrainImage_Click(object sender, EventArgs e)
        {
            if (this.Subject == null)
            {
                return;
            }
            if (this.Subject.InputImage != null)
            {
                this.Subject.TrainImage = this.Subject.InputImage;
                this.UpdateCombox_SpaceName();
				this.UpdateSettingsFromSubject();
			}
        }
        /// <summary>
        /// Runs the tool's arc fit first and then its caliper fit; the form boxes are not refreshed
        /// here and change only through later tool notifications.
        /// </summary>
        private void button_fitImage_Click(object sender, EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			this.Subject.ArcRegionFitImage();
			this.Subject.CaliperRegionFitArc(true);
        }
		
		/// <summary>
		/// Handles events from both polarity buttons and always derives the value from the
		/// dark-to-light button: checked gives 0, otherwise 1.
		/// </summary>
		private void radioButton_edgePolarity_DrakToLight_CheckedChanged(object sender, EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.radioButton_edgePolarity_DrakToLight.Checked)
			{
				this.Subject.EdgeTranslation = 0;
			}
			else
			{
				this.Subject.EdgeTranslation = 1;
			}
		}

		/// <summary>
		/// Accepts only digits, '.' and backspace, so negative values cannot be typed. Several dots
		/// still pass, for example "1.2.3", and fall back in the Leave handler.
		/// </summary>
		private void textBox_searchLength_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}
		/// <summary>
		/// Empty text becomes 15; text that fails to parse becomes 1.0. The parsed value is echoed
		/// back in normalised form, such as "015" becoming "15", and then stored as a float.
		/// </summary>
		private void textBox_searchLength_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_searchLength.Text == "")
			{
				this.textBox_searchLength.Text = "15";
			}
			double searchLength = 1.0;
			try
			{
				searchLength = double.Parse(this.textBox_searchLength.Text);
			}
			catch
			{
				searchLength = 1.0;
			}

            this.textBox_searchLength.Text = Convert.ToString(searchLength);
			this.Subject.CaliperSearchLength = (float)searchLength;
		}

		/// <summary>
		/// Enter commits the value at once by calling the same logic as leaving the box.
		/// </summary>
		private void textBox_searchLength_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_searchLength_Leave(sender, e);
			}
		}

		/// <summary>
		/// Same filter as the search length box: digits, '.' and backspace only.
		/// </summary>
		private void textBox_projectionLength_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Empty text becomes 20, and unparsable text such as "2..5" becomes 1.0. The echoed number
		/// is cast to float for the tool.
		/// </summary>
		private void textBox_projectionLength_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_projectionLength.Text == "")
			{
				this.textBox_projectionLength.Text = "20";
			}
			double projectionLength = 1.0;
			try
			{
				projectionLength = double.Parse(this.textBox_projectionLength.Text);
			}
			catch
			{
				projectionLength = 1.0;
			}

            this.textBox_projectionLength.Text = Convert.ToString(projectionLength);
			this.Subject.CaliperProjectionLength = (float)projectionLength;
		}

		private void textBox_projectionLength_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_projectionLength_Leave(sender, e);
			}
		}

		/// <summary>
		/// Empty text becomes 10 and then parses to 10; a parse failure, for example a value beyond
		/// the int range, falls back to 4. No range is checked before storing.
		/// </summary>
		private void textBox_caliperNumber_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_caliperNumber.Text == "")
			{
				this.textBox_caliperNumber.Text = "10";
			}
			int caliperNumber = 4;
			try
			{
				caliperNumber = int.Parse(this.textBox_caliperNumber.Text);
			}
			catch
			{
				caliperNumber = 4;
			}

            this.textBox_caliperNumber.Text = Convert.ToString(caliperNumber);
            this.Subject.CaliperNumber = caliperNumber;
		}

		/// <summary>
		/// Integer fields reject '.', so only digits and backspace get through.
		/// </summary>
		private void textBox_caliperNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ((e.KeyChar < '0') || (e.KeyChar > '9'))
				{
					e.Handled = true;
				}
			}
		}

		private void textBox_caliperNumber_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_caliperNumber_Leave(sender, e);
			}
		}

		private void textBox_smoothSize_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ((e.KeyChar < '0') || (e.KeyChar > '9'))
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Empty text becomes 3. Values outside 1 to 21 are not stored: the box reverts to the
		/// tool's current CaliperSmoothSize and a message is shown. For example, entering 25 while
		/// the tool holds 5 puts 5 back.
		/// </summary>
		private void textBox_smoothSize_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_smoothSize.Text == "")
			{
				this.textBox_smoothSize.Text = "3";
			}
			int smoothSize = 3;
			try
			{
				smoothSize = int.Parse(this.textBox_smoothSize.Text);
			}
			catch
			{
				smoothSize = 3;
			}
			if (smoothSize < 1 || smoothSize > 21)
			{
				this.textBox_smoothSize.Text = Convert.ToString(this.Subject.CaliperSmoothSize);
				MessageBox.Show("输入范围为1-21");
			}
			else
			{
                
				this.textBox_smoothSize.Text = Convert.ToString(smoothSize);
				this.Subject.CaliperSmoothSize = smoothSize;
            }
		}

		private void textBox_smoothSize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_smoothSize_Leave(sender, e);
			}
		}

		/// <summary>
		/// Writes the flag first and then reads it back from the tool to set the enabled state of
		/// the caliper number, projection and search boxes, which are disabled while auto
		/// calculation is on.
		/// </summary>
		private void checkBox_autoCaliperParam_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			this.Subject.AutoCaliperParameters = this.checkBox_autoCaliperParam.Checked;
			if (this.Subject.AutoCaliperParameters)
            {
				this.textBox_caliperNumber.Enabled = false;
                this.textBox_projectionLength.Enabled = false;
                this.textBox_searchLength.Enabled = false;
            }
            else
			{
				this.textBox_caliperNumber.Enabled = true;
                this.textBox_projectionLength.Enabled = true;
                this.textBox_searchLength.Enabled = true;
            }
		}
		
		private void checkBox_autoRelcateRoi_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			this.Subject.AutoRelocateRoi = this.checkBox_autoRelcateRoi.Checked;
		}

		/// <summary>
		/// The centre, radius and angle boxes all use the same filter: digits, '.' and backspace,
		/// with no minus sign.
		/// </summary>
		private void textBox_circleCenterX_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		private void textBox_circleCenterY_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		private void textBox_circleRadius_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Empty or unparsable text becomes 0 and is echoed before being stored as the arc centre
		/// X.
		/// </summary>
		private void textBox_circleCenterX_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_circleCenterX.Text == "")
			{
				this.textBox_circleCenterX.Text = "0";
			}
			double centerX = 0;
			try
			{
				centerX = double.Parse(this.textBox_circleCenterX.Text);
			}
			catch
			{
				centerX = 0;
			}

			this.textBox_circleCenterX.Text = Convert.ToString(centerX);
			this.Subject.RoiArcCenterX = centerX;
		}

		private void textBox_circleCenterX_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_circleCenterX_Leave(sender, e);
			}
		}

		private void textBox_circleCenterY_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_circleCenterY.Text == "")
			{
				this.textBox_circleCenterY.Text = "0";
			}
			double centerY = 0;
			try
			{
				centerY = double.Parse(this.textBox_circleCenterY.Text);
			}
			catch
			{
				centerY = 0;
			}

			this.textBox_circleCenterY.Text = Convert.ToString(centerY);
			this.Subject.RoiArcCenterY = centerY;
		}

		private void textBox_circleCenterY_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_circleCenterY_Leave(sender, e);
			}
		}
		/// <summary>
		/// Empty text becomes 20, but an unparsable entry falls back to 1. There is no check for
		/// zero or size before storing.
		/// </summary>
		private void textBox_circleRadius_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_circleRadius.Text == "")
			{
				this.textBox_circleRadius.Text = "20";
			}
			double radius = 1;
			try
			{
				radius = double.Parse(this.textBox_circleRadius.Text);
			}
			catch
			{
				radius = 1;
			}

			this.textBox_circleRadius.Text = Convert.ToString(radius);
			this.Subject.RoiArcRadius = radius;
		}

		private void textBox_circleRadius_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_circleRadius_Leave(sender, e);
			}
		}

		private void textBox_circleStartAngle_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		private void textBox_circleAngleRange_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar != '\b')
			{
				if ('.' != e.KeyChar)
				{
					if ((e.KeyChar < '0') || (e.KeyChar > '9'))
					{
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// The box is echoed in the unit it is shown in, and only the stored value is converted;
		/// for example, 90 under "°" stores 90 × π/180 ≈ 1.5708.
		/// </summary>
		private void textBox_circleStartAngle_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_circleStartAngle.Text == "")
			{
				this.textBox_circleStartAngle.Text = "0";
			}
			double startAngle = 0;
			try
			{
				startAngle = double.Parse(this.textBox_circleStartAngle.Text);
			}
			catch
			{
				startAngle = 0;
			}
			this.textBox_circleStartAngle.Text = Convert.ToString(startAngle);
			if (this.button_startAngle.Text == "°")
			{
				startAngle = (double)(startAngle * (Math.PI / 180));
			}
			this.Subject.RoiArcStartAngle = (double)startAngle;
		}

		private void textBox_circleStartAngle_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_circleStartAngle_Leave(sender, e);
			}
		}

		/// <summary>
		/// The empty default follows the unit shown: 90 under "°" and 1.57 under "弧度", so both
		/// store about a quarter circle. Unparsable text becomes 1 in the shown unit.
		/// </summary>
		private void textBox_circleAngleRange_Leave(object sender, System.EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			if (this.textBox_circleAngleRange.Text == "")
			{
                if (this.button_circleAngleRange.Text == "°")
                {
                    this.textBox_circleAngleRange.Text = "90";
                }
                else
                {
                    this.textBox_circleAngleRange.Text = "1.57";
                }
				
			}
			double angleRange = 1;
			try
			{
				angleRange = double.Parse(this.textBox_circleAngleRange.Text);
			}
			catch
			{
				angleRange = 1;
            }

			this.textBox_circleAngleRange.Text = Convert.ToString(angleRange);
            if (this.button_circleAngleRange.Text == "°")
            {
                angleRange = (double)(angleRange * (Math.PI / 180));
				
            }
            this.Subject.RoiArcAngleRange = (double)angleRange;
        }

		private void textBox_circleAngleRange_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.textBox_circleAngleRange_Leave(sender, e);
			}
		}

		/// <summary>
		/// Toggles the unit label and converts the value in the box to the new unit without
		/// changing the tool. For example, 1.5708 in radians becomes about 90.0002 and the label
		/// becomes "°". The box must hold a parseable number, since double.Parse here has no
		/// fallback.
		/// </summary>
		private void button_startAngle_Click(object sender, EventArgs e)
        {
            if (this.button_startAngle.Text == "弧度")
            {
                this.button_startAngle.Text = "°";
                double startAngle = double.Parse(this.textBox_circleStartAngle.Text);
                startAngle *= 180 / Math.PI;
                this.textBox_circleStartAngle.Text = Convert.ToString(startAngle);
            }
            else
            {
                this.button_startAngle.Text = "弧度";
                double startAngle = double.Parse(this.textBox_circleStartAngle.Text);
                startAngle *= Math.PI / 180;
                this.textBox_circleStartAngle.Text = Convert.ToString(startAngle);
            }
        }
        /// <summary>
        /// Same toggle as the start angle, applied to the arc span box and its own unit label.
        /// </summary>
        private void button_circleAngleRange_Click(object sender, EventArgs e)
        {
            if (this.button_circleAngleRange.Text == "弧度")
            {
                this.button_circleAngleRange.Text = "°";
                double angleRange = double.Parse(this.textBox_circleAngleRange.Text);
                angleRange *= 180 / Math.PI;
                this.textBox_circleAngleRange.Text = Convert.ToString(angleRange);
            }
            else
            {
                this.button_circleAngleRange.Text = "弧度";
                double angleRange = double.Parse(this.textBox_circleAngleRange.Text);
                angleRange *= Math.PI / 180;
                this.textBox_circleAngleRange.Text = Convert.ToString(angleRange);
            }
        }

		/// <summary>
		/// Only the display option is changed; no refresh of the form follows here.
		/// </summary>
		private void checkBox_displayRoiInResult_CheckedChanged(object sender, EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			this.Subject.DisplayCircleRoi = this.checkBox_displayRoiInResult.Checked;
		}

		private void checkBox_displayCircleInResult_CheckedChanged(object sender, EventArgs e)
		{
			if (this.Subject == null)
			{
				return;
			}
			this.Subject.DisplayResultCircle = this.checkBox_displayCircleInResult.Checked;
		}

		/// <summary>
		/// Runs training. With auto relocation on, the relocated arc is copied into the boxes in
		/// their current units; with auto caliper parameters on, the calculated caliper count and
		/// projection length are copied, the latter formatted with "0.##" (12.3456 shows as 12.35).
		/// These boxes are set directly and not through Leave, so the tool is not written again.
		/// TrainComplete runs only after these reads.
		/// </summary>
		private void button_train_Click(object sender, EventArgs e)
		{
			if(this.Subject != null)
            {
                try
                {
					
					this.Subject.Train();
					if(this.Subject.AutoRelocateRoi)
                    {
						this.textBox_circleCenterX.Text = this.Subject.RoiArc.CenterX.ToString();
                        this.textBox_circleCenterY.Text = this.Subject.RoiArc.CenterY.ToString();
                        this.textBox_circleRadius.Text = this.Subject.RoiArc.Radius.ToString();
                        this.textBox_circleStartAngle.Text = this.Subject.RoiArc.AngleStart.ToString();
                        if (this.button_startAngle.Text != "弧度")
                        {
                            this.textBox_circleStartAngle.Text = (this.Subject.RoiArc.AngleStart * 180 / Math.PI).ToString();
                        }
                        this.textBox_circleAngleRange.Text = this.Subject.RoiArc.AngleSpan.ToString();
                        if (this.button_circleAngleRange.Text != "弧度")
                        {
                            this.textBox_circleAngleRange.Text = (this.Subject.RoiArc.AngleSpan * 180 / Math.PI).ToString();
                        }
                    }
					if(this.Subject.AutoCaliperParameters)
                    {
						this.textBox_caliperNumber.Text = this.Subject.CaliperNumber.ToString();
                        this.textBox_projectionLength.Text = this.Subject.CaliperProjectionLength.ToString("0.##");
                    }
					this.Subject.TrainComplete();
					// After success the display switches to the input image record.
					this.mCogRecordsDisplay.SelectedRecordKey = "PowerCircleTool.InputImage";
					this.textBox_message.Text = "运行成功";
				}
                catch(Exception ex)
                {
					// On any exception from the steps above, TrainFlag is cleared and the message
					// shows the exception text; TrainComplete is skipped.
					this.Subject.TrainFlag = false;
					this.textBox_message.Text = "运行失败" + ex.Message;
				}

            }
		}

		/// <summary>
		/// Index 0 to 2 map to the fixed names added in UpdateCombox_SpaceName, and higher indices
		/// use the item text directly. Every real selection change clears TrainFlag, so the tool
		/// needs training again. This relies on Subject being set, because there is no null check
		/// here.
		/// </summary>
		private void comboBox_spaceName_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectedIndex = this.comboBox_spaceName.SelectedIndex;
			string spaceName = "";
			if (selectedIndex == 0)
			{
				spaceName = "#";
			}
			else if (selectedIndex == 1)
			{
				spaceName = "图像坐标系";
			}
			else if (selectedIndex == 2)
			{
				spaceName = "输入坐标系";
			}
			else
			{
				spaceName = (string)this.comboBox_spaceName.SelectedItem;
			}
			this.Subject.SetRoiSpace(spaceName);
			this.Subject.TrainFlag = false;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Designer components are released only on an explicit dispose, and the base class
			// always runs afterwards.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}
		#endregion

	}
};
