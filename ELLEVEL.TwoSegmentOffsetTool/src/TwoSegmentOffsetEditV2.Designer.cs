namespace ELLEVEL
{
    partial class TwoSegmentOffsetEditV2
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TwoSegmentOffsetEditV2));
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox_display_output = new System.Windows.Forms.GroupBox();
            this.checkBox_display_outputSegment2 = new System.Windows.Forms.CheckBox();
            this.checkBox_display_outputCenter = new System.Windows.Forms.CheckBox();
            this.checkBox_display_outputSegment1 = new System.Windows.Forms.CheckBox();
            this.groupBox_display_inputs = new System.Windows.Forms.GroupBox();
            this.checkBox_display_inputSegment2Line = new System.Windows.Forms.CheckBox();
            this.checkBox_display_inputSegment1Line = new System.Windows.Forms.CheckBox();
            this.checkBox_display_inputSegment2 = new System.Windows.Forms.CheckBox();
            this.checkBox_display_inputSegment1 = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox_output_intersection = new System.Windows.Forms.GroupBox();
            this.textBox_output_intersectionY = new System.Windows.Forms.TextBox();
            this.textBox_output_intersectionX = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox_output_segment2 = new System.Windows.Forms.GroupBox();
            this.cogLineSegmentEditV2_output_segment2 = new Cognex.VisionPro.CogLineSegmentEditV2();
            this.groupBox_output_segmetn1 = new System.Windows.Forms.GroupBox();
            this.cogLineSegmentEditV2_output_segment1 = new Cognex.VisionPro.CogLineSegmentEditV2();
            this.cogLineSegmentEditV2_input_segment1 = new Cognex.VisionPro.CogLineSegmentEditV2();
            this.groupBox_input_segment1 = new System.Windows.Forms.GroupBox();
            this.groupBox_input_segment2 = new System.Windows.Forms.GroupBox();
            this.cogLineSegmentEditV2_input_segment2 = new Cognex.VisionPro.CogLineSegmentEditV2();
            this.groupBox_input_Segment1Offset = new System.Windows.Forms.GroupBox();
            this.textBox_input_offsetY1 = new System.Windows.Forms.TextBox();
            this.textBox_input_offsetX1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox_input_Segment2Offset = new System.Windows.Forms.GroupBox();
            this.textBox_input_offsetY2 = new System.Windows.Forms.TextBox();
            this.textBox_input_offsetX2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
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
            this.groupBox_display_output.SuspendLayout();
            this.groupBox_display_inputs.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox_output_intersection.SuspendLayout();
            this.groupBox_output_segment2.SuspendLayout();
            this.groupBox_output_segmetn1.SuspendLayout();
            this.groupBox_input_segment1.SuspendLayout();
            this.groupBox_input_segment2.SuspendLayout();
            this.groupBox_input_Segment1Offset.SuspendLayout();
            this.groupBox_input_Segment2Offset.SuspendLayout();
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
            this.imlButtons.Images.SetKeyName(11, "");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(307, 405);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Size = new System.Drawing.Size(489, 405);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.groupBox_input_Segment2Offset);
            this.tpgSettings.Controls.Add(this.groupBox_input_Segment1Offset);
            this.tpgSettings.Controls.Add(this.groupBox_input_segment2);
            this.tpgSettings.Controls.Add(this.groupBox_input_segment1);
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Size = new System.Drawing.Size(481, 373);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new System.Drawing.Point(8, 372);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(800, 405);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox_display_output);
            this.tabPage1.Controls.Add(this.groupBox_display_inputs);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(481, 319);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "Display";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox_display_output
            // 
            this.groupBox_display_output.Controls.Add(this.checkBox_display_outputSegment2);
            this.groupBox_display_output.Controls.Add(this.checkBox_display_outputCenter);
            this.groupBox_display_output.Controls.Add(this.checkBox_display_outputSegment1);
            this.groupBox_display_output.Location = new System.Drawing.Point(3, 149);
            this.groupBox_display_output.Name = "groupBox_display_output";
            this.groupBox_display_output.Size = new System.Drawing.Size(475, 117);
            this.groupBox_display_output.TabIndex = 0;
            this.groupBox_display_output.TabStop = false;
            this.groupBox_display_output.Text = "배경";
            // 
            // checkBox_display_outputSegment2
            // 
            this.checkBox_display_outputSegment2.AutoSize = true;
            this.checkBox_display_outputSegment2.Location = new System.Drawing.Point(6, 77);
            this.checkBox_display_outputSegment2.Name = "checkBox_display_outputSegment2";
            this.checkBox_display_outputSegment2.Size = new System.Drawing.Size(250, 22);
            this.checkBox_display_outputSegment2.TabIndex = 0;
            this.checkBox_display_outputSegment2.Text = "오프셋 세그먼트 2 변수 (outSeg2)";
            this.checkBox_display_outputSegment2.UseVisualStyleBackColor = true;
            this.checkBox_display_outputSegment2.CheckedChanged += new System.EventHandler(this.checkBox_display_outputSegment2_CheckedChanged);
            // 
            // checkBox_display_outputCenter
            // 
            this.checkBox_display_outputCenter.AutoSize = true;
            this.checkBox_display_outputCenter.Location = new System.Drawing.Point(6, 23);
            this.checkBox_display_outputCenter.Name = "checkBox_display_outputCenter";
            this.checkBox_display_outputCenter.Size = new System.Drawing.Size(232, 22);
            this.checkBox_display_outputCenter.TabIndex = 0;
            this.checkBox_display_outputCenter.Text = "교차점 하이라이트 (xPoint)";
            this.checkBox_display_outputCenter.UseVisualStyleBackColor = true;
            this.checkBox_display_outputCenter.CheckedChanged += new System.EventHandler(this.checkBox_display_outputCenter_CheckedChanged);
            // 
            // checkBox_display_outputSegment1
            // 
            this.checkBox_display_outputSegment1.AutoSize = true;
            this.checkBox_display_outputSegment1.Location = new System.Drawing.Point(6, 51);
            this.checkBox_display_outputSegment1.Name = "checkBox_display_outputSegment1";
            this.checkBox_display_outputSegment1.Size = new System.Drawing.Size(250, 22);
            this.checkBox_display_outputSegment1.TabIndex = 0;
            this.checkBox_display_outputSegment1.Text = "오프셋 세그먼트 1 변수 (outSeg1)";
            this.checkBox_display_outputSegment1.UseVisualStyleBackColor = true;
            this.checkBox_display_outputSegment1.CheckedChanged += new System.EventHandler(this.checkBox_display_outputSegment1_CheckedChanged);
            // 
            // groupBox_display_inputs
            // 
            this.groupBox_display_inputs.Controls.Add(this.checkBox_display_inputSegment2Line);
            this.groupBox_display_inputs.Controls.Add(this.checkBox_display_inputSegment1Line);
            this.groupBox_display_inputs.Controls.Add(this.checkBox_display_inputSegment2);
            this.groupBox_display_inputs.Controls.Add(this.checkBox_display_inputSegment1);
            this.groupBox_display_inputs.Location = new System.Drawing.Point(3, 3);
            this.groupBox_display_inputs.Name = "groupBox_display_inputs";
            this.groupBox_display_inputs.Size = new System.Drawing.Size(475, 136);
            this.groupBox_display_inputs.TabIndex = 0;
            this.groupBox_display_inputs.TabStop = false;
            this.groupBox_display_inputs.Text = "입력";
            // 
            // checkBox_display_inputSegment2Line
            // 
            this.checkBox_display_inputSegment2Line.AutoSize = true;
            this.checkBox_display_inputSegment2Line.Location = new System.Drawing.Point(6, 109);
            this.checkBox_display_inputSegment2Line.Name = "checkBox_display_inputSegment2Line";
            this.checkBox_display_inputSegment2Line.Size = new System.Drawing.Size(196, 22);
            this.checkBox_display_inputSegment2Line.TabIndex = 0;
            this.checkBox_display_inputSegment2Line.Text = "gaugeB";
            this.checkBox_display_inputSegment2Line.UseVisualStyleBackColor = true;
            this.checkBox_display_inputSegment2Line.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment2Line_CheckedChanged);
            // 
            // checkBox_display_inputSegment1Line
            // 
            this.checkBox_display_inputSegment1Line.AutoSize = true;
            this.checkBox_display_inputSegment1Line.Location = new System.Drawing.Point(6, 81);
            this.checkBox_display_inputSegment1Line.Name = "checkBox_display_inputSegment1Line";
            this.checkBox_display_inputSegment1Line.Size = new System.Drawing.Size(196, 22);
            this.checkBox_display_inputSegment1Line.TabIndex = 0;
            this.checkBox_display_inputSegment1Line.Text = "gaugeA";
            this.checkBox_display_inputSegment1Line.UseVisualStyleBackColor = true;
            this.checkBox_display_inputSegment1Line.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment1Line_CheckedChanged);
            // 
            // checkBox_display_inputSegment2
            // 
            this.checkBox_display_inputSegment2.AutoSize = true;
            this.checkBox_display_inputSegment2.Location = new System.Drawing.Point(6, 55);
            this.checkBox_display_inputSegment2.Name = "checkBox_display_inputSegment2";
            this.checkBox_display_inputSegment2.Size = new System.Drawing.Size(142, 22);
            this.checkBox_display_inputSegment2.TabIndex = 0;
            this.checkBox_display_inputSegment2.Text = "세그먼트 2 변수";
            this.checkBox_display_inputSegment2.UseVisualStyleBackColor = true;
            this.checkBox_display_inputSegment2.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment2_CheckedChanged);
            // 
            // checkBox_display_inputSegment1
            // 
            this.checkBox_display_inputSegment1.AutoSize = true;
            this.checkBox_display_inputSegment1.Location = new System.Drawing.Point(6, 27);
            this.checkBox_display_inputSegment1.Name = "checkBox_display_inputSegment1";
            this.checkBox_display_inputSegment1.Size = new System.Drawing.Size(142, 22);
            this.checkBox_display_inputSegment1.TabIndex = 0;
            this.checkBox_display_inputSegment1.Text = "세그먼트 1 변수";
            this.checkBox_display_inputSegment1.UseVisualStyleBackColor = true;
            this.checkBox_display_inputSegment1.CheckedChanged += new System.EventHandler(this.checkBox_display_inputSegment1_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox_output_intersection);
            this.tabPage2.Controls.Add(this.groupBox_output_segment2);
            this.tabPage2.Controls.Add(this.groupBox_output_segmetn1);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(481, 319);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "Result";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox_output_intersection
            // 
            this.groupBox_output_intersection.Controls.Add(this.textBox_output_intersectionY);
            this.groupBox_output_intersection.Controls.Add(this.textBox_output_intersectionX);
            this.groupBox_output_intersection.Controls.Add(this.label5);
            this.groupBox_output_intersection.Controls.Add(this.label6);
            this.groupBox_output_intersection.Location = new System.Drawing.Point(9, 224);
            this.groupBox_output_intersection.Name = "groupBox_output_intersection";
            this.groupBox_output_intersection.Size = new System.Drawing.Size(219, 100);
            this.groupBox_output_intersection.TabIndex = 5;
            this.groupBox_output_intersection.TabStop = false;
            this.groupBox_output_intersection.Text = "교차점";
            // 
            // textBox_output_intersectionY
            // 
            this.textBox_output_intersectionY.Location = new System.Drawing.Point(105, 61);
            this.textBox_output_intersectionY.Name = "textBox_output_intersectionY";
            this.textBox_output_intersectionY.ReadOnly = true;
            this.textBox_output_intersectionY.Size = new System.Drawing.Size(81, 28);
            this.textBox_output_intersectionY.TabIndex = 1;
            // 
            // textBox_output_intersectionX
            // 
            this.textBox_output_intersectionX.Location = new System.Drawing.Point(105, 27);
            this.textBox_output_intersectionX.Name = "textBox_output_intersectionX";
            this.textBox_output_intersectionX.ReadOnly = true;
            this.textBox_output_intersectionX.Size = new System.Drawing.Size(81, 28);
            this.textBox_output_intersectionX.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 65);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 18);
            this.label5.TabIndex = 0;
            this.label5.Text = "Y :";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 33);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(17, 18);
            this.label6.TabIndex = 0;
            this.label6.Text = "X :";
            // 
            // groupBox_output_segment2
            // 
            this.groupBox_output_segment2.Controls.Add(this.cogLineSegmentEditV2_output_segment2);
            this.groupBox_output_segment2.Location = new System.Drawing.Point(238, 12);
            this.groupBox_output_segment2.Name = "groupBox_output_segment2";
            this.groupBox_output_segment2.Size = new System.Drawing.Size(219, 206);
            this.groupBox_output_segment2.TabIndex = 4;
            this.groupBox_output_segment2.TabStop = false;
            this.groupBox_output_segment2.Text = "사각형 2 할당 (outSeg2)";
            // 
            // cogLineSegmentEditV2_output_segment2
            // 
            this.cogLineSegmentEditV2_output_segment2.HideFitInImage = false;
            this.cogLineSegmentEditV2_output_segment2.HideSelectedSpaceName = false;
            this.cogLineSegmentEditV2_output_segment2.Location = new System.Drawing.Point(6, 27);
            this.cogLineSegmentEditV2_output_segment2.Name = "cogLineSegmentEditV2_output_segment2";
            this.cogLineSegmentEditV2_output_segment2.ReadOnly = true;
            this.cogLineSegmentEditV2_output_segment2.Size = new System.Drawing.Size(217, 176);
            this.cogLineSegmentEditV2_output_segment2.TabIndex = 0;
            // 
            // groupBox_output_segmetn1
            // 
            this.groupBox_output_segmetn1.Controls.Add(this.cogLineSegmentEditV2_output_segment1);
            this.groupBox_output_segmetn1.Location = new System.Drawing.Point(9, 12);
            this.groupBox_output_segmetn1.Name = "groupBox_output_segmetn1";
            this.groupBox_output_segmetn1.Size = new System.Drawing.Size(219, 206);
            this.groupBox_output_segmetn1.TabIndex = 3;
            this.groupBox_output_segmetn1.TabStop = false;
            this.groupBox_output_segmetn1.Text = "사각형 1 할당 (outSeg1)";
            // 
            // cogLineSegmentEditV2_output_segment1
            // 
            this.cogLineSegmentEditV2_output_segment1.HideFitInImage = false;
            this.cogLineSegmentEditV2_output_segment1.HideSelectedSpaceName = false;
            this.cogLineSegmentEditV2_output_segment1.Location = new System.Drawing.Point(6, 27);
            this.cogLineSegmentEditV2_output_segment1.Name = "cogLineSegmentEditV2_output_segment1";
            this.cogLineSegmentEditV2_output_segment1.ReadOnly = true;
            this.cogLineSegmentEditV2_output_segment1.Size = new System.Drawing.Size(217, 176);
            this.cogLineSegmentEditV2_output_segment1.TabIndex = 0;
            // 
            // cogLineSegmentEditV2_input_segment1
            // 
            this.cogLineSegmentEditV2_input_segment1.HideFitInImage = false;
            this.cogLineSegmentEditV2_input_segment1.HideSelectedSpaceName = false;
            this.cogLineSegmentEditV2_input_segment1.Location = new System.Drawing.Point(6, 27);
            this.cogLineSegmentEditV2_input_segment1.Name = "cogLineSegmentEditV2_input_segment1";
            this.cogLineSegmentEditV2_input_segment1.ReadOnly = false;
            this.cogLineSegmentEditV2_input_segment1.Size = new System.Drawing.Size(217, 176);
            this.cogLineSegmentEditV2_input_segment1.TabIndex = 0;
            // 
            // groupBox_input_segment1
            // 
            this.groupBox_input_segment1.Controls.Add(this.cogLineSegmentEditV2_input_segment1);
            this.groupBox_input_segment1.Location = new System.Drawing.Point(3, 3);
            this.groupBox_input_segment1.Name = "groupBox_input_segment1";
            this.groupBox_input_segment1.Size = new System.Drawing.Size(219, 206);
            this.groupBox_input_segment1.TabIndex = 1;
            this.groupBox_input_segment1.TabStop = false;
            this.groupBox_input_segment1.Text = "입력 세그먼트 1 (대상)";
            // 
            // groupBox_input_segment2
            // 
            this.groupBox_input_segment2.Controls.Add(this.cogLineSegmentEditV2_input_segment2);
            this.groupBox_input_segment2.Location = new System.Drawing.Point(232, 3);
            this.groupBox_input_segment2.Name = "groupBox_input_segment2";
            this.groupBox_input_segment2.Size = new System.Drawing.Size(219, 206);
            this.groupBox_input_segment2.TabIndex = 2;
            this.groupBox_input_segment2.TabStop = false;
            this.groupBox_input_segment2.Text = "입력 세그먼트 2 (기준)";
            // 
            // cogLineSegmentEditV2_input_segment2
            // 
            this.cogLineSegmentEditV2_input_segment2.HideFitInImage = false;
            this.cogLineSegmentEditV2_input_segment2.HideSelectedSpaceName = false;
            this.cogLineSegmentEditV2_input_segment2.Location = new System.Drawing.Point(6, 27);
            this.cogLineSegmentEditV2_input_segment2.Name = "cogLineSegmentEditV2_input_segment2";
            this.cogLineSegmentEditV2_input_segment2.ReadOnly = false;
            this.cogLineSegmentEditV2_input_segment2.Size = new System.Drawing.Size(217, 176);
            this.cogLineSegmentEditV2_input_segment2.TabIndex = 0;
            // 
            // groupBox_input_Segment1Offset
            // 
            this.groupBox_input_Segment1Offset.Controls.Add(this.textBox_input_offsetY1);
            this.groupBox_input_Segment1Offset.Controls.Add(this.textBox_input_offsetX1);
            this.groupBox_input_Segment1Offset.Controls.Add(this.label2);
            this.groupBox_input_Segment1Offset.Controls.Add(this.label1);
            this.groupBox_input_Segment1Offset.Location = new System.Drawing.Point(3, 215);
            this.groupBox_input_Segment1Offset.Name = "groupBox_input_Segment1Offset";
            this.groupBox_input_Segment1Offset.Size = new System.Drawing.Size(219, 100);
            this.groupBox_input_Segment1Offset.TabIndex = 3;
            this.groupBox_input_Segment1Offset.TabStop = false;
            this.groupBox_input_Segment1Offset.Text = "Segment2 Offset (Translation)";
            // 
            // textBox_input_offsetY1
            // 
            this.textBox_input_offsetY1.Location = new System.Drawing.Point(105, 61);
            this.textBox_input_offsetY1.Name = "textBox_input_offsetY1";
            this.textBox_input_offsetY1.Size = new System.Drawing.Size(81, 28);
            this.textBox_input_offsetY1.TabIndex = 1;
            this.textBox_input_offsetY1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input_offsetY1_KeyDown);
            this.textBox_input_offsetY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input_offsetY1_KeyPress);
            this.textBox_input_offsetY1.Leave += new System.EventHandler(this.textBox_input_offsetY1_Leave);
            // 
            // textBox_input_offsetX1
            // 
            this.textBox_input_offsetX1.Location = new System.Drawing.Point(105, 27);
            this.textBox_input_offsetX1.Name = "textBox_input_offsetX1";
            this.textBox_input_offsetX1.Size = new System.Drawing.Size(81, 28);
            this.textBox_input_offsetX1.TabIndex = 1;
            this.textBox_input_offsetX1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input_offsetX1_KeyDown);
            this.textBox_input_offsetX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input_offsetX1_KeyPress);
            this.textBox_input_offsetX1.Leave += new System.EventHandler(this.textBox_input_offsetX1_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 18);
            this.label2.TabIndex = 0;
            this.label2.Text = "Offset Y :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Offset X :";
            // 
            // groupBox_input_Segment2Offset
            // 
            this.groupBox_input_Segment2Offset.Controls.Add(this.textBox_input_offsetY2);
            this.groupBox_input_Segment2Offset.Controls.Add(this.textBox_input_offsetX2);
            this.groupBox_input_Segment2Offset.Controls.Add(this.label3);
            this.groupBox_input_Segment2Offset.Controls.Add(this.label4);
            this.groupBox_input_Segment2Offset.Location = new System.Drawing.Point(228, 215);
            this.groupBox_input_Segment2Offset.Name = "groupBox_input_Segment2Offset";
            this.groupBox_input_Segment2Offset.Size = new System.Drawing.Size(219, 100);
            this.groupBox_input_Segment2Offset.TabIndex = 3;
            this.groupBox_input_Segment2Offset.TabStop = false;
            this.groupBox_input_Segment2Offset.Text = "Segment2 Offset (Translation)";
            // 
            // textBox_input_offsetY2
            // 
            this.textBox_input_offsetY2.Location = new System.Drawing.Point(99, 61);
            this.textBox_input_offsetY2.Name = "textBox_input_offsetY2";
            this.textBox_input_offsetY2.Size = new System.Drawing.Size(81, 28);
            this.textBox_input_offsetY2.TabIndex = 1;
            this.textBox_input_offsetY2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input_offsetY2_KeyDown);
            this.textBox_input_offsetY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input_offsetY2_KeyPress);
            this.textBox_input_offsetY2.Leave += new System.EventHandler(this.textBox_input_offsetY2_Leave);
            // 
            // textBox_input_offsetX2
            // 
            this.textBox_input_offsetX2.Location = new System.Drawing.Point(99, 27);
            this.textBox_input_offsetX2.Name = "textBox_input_offsetX2";
            this.textBox_input_offsetX2.Size = new System.Drawing.Size(81, 28);
            this.textBox_input_offsetX2.TabIndex = 1;
            this.textBox_input_offsetX2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_input_offsetX2_KeyDown);
            this.textBox_input_offsetX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_input_offsetX2_KeyPress);
            this.textBox_input_offsetX2.Leave += new System.EventHandler(this.textBox_input_offsetX2_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 18);
            this.label3.TabIndex = 0;
            this.label3.Text = "Offset X :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 18);
            this.label4.TabIndex = 0;
            this.label4.Text = "Offset Y :";
            // 
            // TwoSegmentOffsetEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TwoSegmentOffsetEditV2";
            this.Size = new System.Drawing.Size(800, 450);
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox_display_output.ResumeLayout(false);
            this.groupBox_display_output.PerformLayout();
            this.groupBox_display_inputs.ResumeLayout(false);
            this.groupBox_display_inputs.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox_output_intersection.ResumeLayout(false);
            this.groupBox_output_intersection.PerformLayout();
            this.groupBox_output_segment2.ResumeLayout(false);
            this.groupBox_output_segmetn1.ResumeLayout(false);
            this.groupBox_input_segment1.ResumeLayout(false);
            this.groupBox_input_segment2.ResumeLayout(false);
            this.groupBox_input_Segment1Offset.ResumeLayout(false);
            this.groupBox_input_Segment1Offset.PerformLayout();
            this.groupBox_input_Segment2Offset.ResumeLayout(false);
            this.groupBox_input_Segment2Offset.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox_display_output;
        private System.Windows.Forms.CheckBox checkBox_display_outputSegment2;
        private System.Windows.Forms.CheckBox checkBox_display_outputCenter;
        private System.Windows.Forms.CheckBox checkBox_display_outputSegment1;
        private System.Windows.Forms.GroupBox groupBox_display_inputs;
        private System.Windows.Forms.CheckBox checkBox_display_inputSegment2Line;
        private System.Windows.Forms.CheckBox checkBox_display_inputSegment1Line;
        private System.Windows.Forms.CheckBox checkBox_display_inputSegment2;
        private System.Windows.Forms.CheckBox checkBox_display_inputSegment1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox_output_intersection;
        private System.Windows.Forms.TextBox textBox_output_intersectionY;
        private System.Windows.Forms.TextBox textBox_output_intersectionX;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox_output_segment2;
        private Cognex.VisionPro.CogLineSegmentEditV2 cogLineSegmentEditV2_output_segment2;
        private System.Windows.Forms.GroupBox groupBox_output_segmetn1;
        private Cognex.VisionPro.CogLineSegmentEditV2 cogLineSegmentEditV2_output_segment1;
        private System.Windows.Forms.GroupBox groupBox_input_Segment2Offset;
        private System.Windows.Forms.TextBox textBox_input_offsetY2;
        private System.Windows.Forms.TextBox textBox_input_offsetX2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox_input_Segment1Offset;
        private System.Windows.Forms.TextBox textBox_input_offsetY1;
        private System.Windows.Forms.TextBox textBox_input_offsetX1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox_input_segment2;
        private Cognex.VisionPro.CogLineSegmentEditV2 cogLineSegmentEditV2_input_segment2;
        private System.Windows.Forms.GroupBox groupBox_input_segment1;
        private Cognex.VisionPro.CogLineSegmentEditV2 cogLineSegmentEditV2_input_segment1;
    }
}
