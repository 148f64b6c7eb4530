/*
 * Windows Forms editor control that binds a PowerLineTool's training and caliper settings to text
 * boxes, radio buttons and check boxes, and shows the tool's latest line result. The subject's
 * values come in through InitializeFromSubject, which fills each group of controls, and later
 * through SubjectValuesChanged, whose state-flag bits choose which groups to refresh. User edits
 * go back when a text box loses focus or gets Enter: the text is parsed with fallback values and
 * written to the subject. Check boxes, radio buttons and the space combo box write back at once.
 * Most fills from the subject detach the control's change handler first and reattach it
 * afterwards, so loading a value does not write it back. Training needs a train image grabbed from
 * the input image, and changing the ROI space, or a train-region change the subject flags, clears
 * the trained state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Caliper;
namespace ELLEVEL
{
    /// <summary>
    /// A user control for editing a PowerLineTool
    /// </summary>
    [ToolboxItem(true)]
    public class PowerLineEditV2 : CogToolEditControlBaseV2
    {
        /// <summary>
        /// Bit masks tested against CogChangedEventArgs.StateFlags in SubjectValuesChanged: 256 is
        /// bit 8, 512 is bit 9 and 2048 is bit 11, so one event can carry several of them. For
        /// example, flags 2304 (2048 + 256) refresh both the result boxes and the train region.
        /// </summary>
        private const long SfTrainRegionChanged = 256L;
        private const long SfTrainFlag = 512L;
        private const long SfResults = 2048L;

        /// <summary>
        /// Designer container, released in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button button_grabTrainImage;
        private GroupBox groupBox_expectedLine;
        private Button button_fitImage;
        private TextBox textBox_endPointY;
        private TextBox textBox_endPointX;
        private TextBox textBox_startPointY;
        private TextBox textBox_startPointX;
        private Label label4;
        private Label label5;
        private Label label3;
        private Label label2;
        private ComboBox comboBox_spaceName;
        private Label label1;
        private GroupBox groupBox2;
        private RadioButton radioButton_edgePolarity_LightToDark;
        private RadioButton radioButton_edgePolarity_DrakToLight;
        private Label label6;
        private TextBox textBox_searchLength;
        private Label label7;
        private TextBox textBox_projectionLength;
        private Button button_train;
        private Label label9;
        private TextBox textBox_smoothSize;
        private Label label8;
        private TextBox textBox_caliperNumber;
        private TabPage tabPage1;
        private GroupBox groupBox_resultSegment;
        private TextBox textBox_resultSegment_endY;
        private TextBox textBox_resultSegment_endX;
        private TextBox textBox_resultSegment_startY;
        private TextBox textBox_resultSegment_startX;
        private Label label10;
        private Label label11;
        private Label label12;
        private Label label13;
        private TextBox textBox_result_SpaceName;
        private GroupBox groupBox1;
        private TextBox textBox_result_lineAngle;
        private TextBox textBox_result_lineY;
        private TextBox textBox_result_lineX;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label14;
        /// <summary>
        /// Read-only status line that shows the training outcome and the trained or untrained state
        /// reported by SfTrainFlag events.
        /// </summary>
        private TextBox textBox_message;
        private Button button_convertLineDirection;
        /// <summary>
        /// The button's Text also records the current angle unit. While it reads the degree label,
        /// the angle box holds radians; a click swaps both the text and the value shown.
        /// </summary>
        private Button button_result_radOrDegree;
        private TabPage tabPage2;
        private CheckBox checkBox_displayRoiInResult;
        private CheckBox checkBox_displaySegmentInResult;
        private CheckBox checkBox_displayLineInResult;
        private CheckBox checkBox_autoRelcateRoi;
        private CheckBox checkBox_autoCaliperParam;

        /// <summary>
        /// Constructor
        /// </summary>
        public PowerLineEditV2()
            : base()
        {
            // Creates and lays out the child controls and wires their event handlers. No subject
            // is set yet, so no values are filled until InitializeFromSubject runs.
            InitializeComponent();
        }

        /// <summary>
        /// Method for disposing resources used by the user control
        /// </summary>
        /// <param name="disposing">Set to true in order to dispose resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are freed only on an explicit Dispose; when disposing is false
            // the call just passes on to the base.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Property providing strong type-safety for the Subject
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new PowerLineTool Subject
        {
            get
            {
                // The 'as' cast gives null when no subject is set or the base holds another tool
                // type, which is why most handlers below check Subject for null first.
                return GetSubject() as PowerLineTool;
            }
            set
            {
                SetSubject(value);
            }
        }

        /// <summary>
        /// Method for specializing the default handling of the InitializeFromSubject event
        /// to properly handle subject properties expected behavior.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            // The base binds the subject first, so Subject is already set when the controls are
            // filled from it.
            base.InitializeFromSubject();

            UpdateSettingsFromSubject();
        }

        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            // Any non-zero flag refreshes button enablement and the caliper settings, whichever
            // bit caused the event.
            if (e.StateFlags != 0L)
            {
                ImageUpdateControlStatus();
                CaliperparamsUpdateStatus();
            }


            // The result boxes are refreshed only when the result bit is set.
            if ((e.StateFlags & SfResults) != 0L)
            {
                UpdateResultLine();
            }
            if ((e.StateFlags & SfTrainRegionChanged) != 0L)
            {
                // Training is invalidated only by a region change the subject itself marked as a
                // parameter change. Both flags are cleared before the expected-line boxes are
                // refreshed, so the model must be trained again.
                if (Subject.TrainParamChanged == true)
                {
                    Subject.TrainFlag = false;
                    Subject.TrainParamChanged = false;
                    TrainRegionUpdateStatus();
                }
            }
            // The trained or untrained text is rewritten whenever the train-flag bit is present.
            if ((e.StateFlags & SfTrainFlag) != 0L)
            {
                if (Subject.TrainFlag == true)
                    textBox_message.Text = "已训练";
                else
                    textBox_message.Text = "未训练";
            }
        }

        /// <summary>
        /// Method for specializing the default handling of the SubjectInUseChanged event
        /// to properly handle disabling of interactivty when the Subject InUse property
        /// is false.
        /// </summary>
        protected override void SubjectInUseChanged()
        {
            // Adds nothing beyond the base behaviour.
            base.SubjectInUseChanged();
        }

        private void UpdateSettingsFromSubject()
        {
            AssertSafe();

            // Every control group is refreshed from the subject after the base check.
            InitializeControlStatus();
        }

        private void InitializeControlStatus()
        {
            // ResultGraphicShowStatus only returns early; the next four calls each fill their own
            // control group. TrainRegionUpdateStatus dereferences Subject directly, so this
            // sequence needs a subject to be set.
            ResultGraphicShowStatus();
            CaliperparamsUpdateStatus();
            TrainRegionUpdateStatus();
            ImageUpdateControlStatus();
            UpdateResultLine();
        }
        private void ResultGraphicShowStatus()
        {
            // Returns when there is no subject; nothing else is done here.
            if (Subject == null)
                return;
        }
        private void TrainRegionUpdateStatus()
        {
            //初始化期望的线段信息  
            textBox_startPointX.TextChanged -= new System.EventHandler(this.textBox_startPointX_TextChanged);
            // Setting Text raises TextChanged, so each box is filled with its change handler
            // detached. Values show one decimal, e.g. 123.456 displays as 123.5.
            textBox_startPointX.Text = Subject.CogTrainFindLineParams.ExpectedLineSegment.StartX.ToString("0.0");
            textBox_startPointX.TextChanged += new System.EventHandler(this.textBox_startPointX_TextChanged);

            textBox_startPointY.TextChanged -= new System.EventHandler(this.textBox_startPointY_TextChanged); //取消事件约束
            textBox_startPointY.Text = Subject.CogTrainFindLineParams.ExpectedLineSegment.StartY.ToString("0.0");
            textBox_startPointY.TextChanged += new System.EventHandler(this.textBox_startPointY_TextChanged);

            textBox_endPointX.TextChanged -= new System.EventHandler(this.textBox_endPointX_TextChanged);
            textBox_endPointX.Text = Subject.CogTrainFindLineParams.ExpectedLineSegment.EndX.ToString("0.0");
            textBox_endPointX.TextChanged += new System.EventHandler(this.textBox_endPointX_TextChanged);

            textBox_endPointY.TextChanged -= new System.EventHandler(this.textBox_endPointY_TextChanged);
            textBox_endPointY.Text = Subject.CogTrainFindLineParams.ExpectedLineSegment.EndY.ToString("0.0");
            textBox_endPointY.TextChanged += new System.EventHandler(this.textBox_endPointY_TextChanged);

            // The combo handler stays detached while the list is rebuilt, so clearing and
            // reselecting items does not write a space name back to the subject.
            comboBox_spaceName.SelectedIndexChanged -= new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
            comboBox_spaceName.Items.Clear();
            // With no input image the list stays empty and no item is selected.
            if (Subject.InputImage != null)
            {
                // The first three items are fixed, so indices 0, 1 and 2 map to '#', '@' and '~'.
                // comboBox_spaceName_SelectedIndexChanged relies on this same order.
                comboBox_spaceName.Items.Add("#");
                comboBox_spaceName.Items.Add("@");
                comboBox_spaceName.Items.Add("~");

                CogStringCollection allChildNames;
                // Lists the space names below '@' in the input image's coordinate space tree; '#'
                // is skipped below so it does not appear twice.
                allChildNames = Subject.InputImage.CoordinateSpaceTree.AllChildNames("@", CogSpaceTreePathnameConstants.ZeroOrMoreSpaceModifiers, false);

                if ((allChildNames != null) && (allChildNames.Count > 0))
                {
                    foreach (string item in allChildNames)
                    {
                        if (item != "#")
                            comboBox_spaceName.Items.Add(item);
                    }
                }

                // Selects the item that matches the subject's ROI space name; named child spaces
                // are searched from index 3 on.
                if (Subject.ROISpaceName == "#")
                {
                    comboBox_spaceName.SelectedIndex = 0;
                }
                else if (Subject.ROISpaceName == "@")
                {
                    comboBox_spaceName.SelectedIndex = 1;
                }
                else if (Subject.ROISpaceName == "~")
                {
                    comboBox_spaceName.SelectedIndex = 2;
                }
                else
                {
                    bool find = false;
                    for (int i = 3; i < comboBox_spaceName.Items.Count; i++)
                    {
                        if (comboBox_spaceName.Items[i].ToString() == Subject.ROISpaceName)
                        {
                            comboBox_spaceName.SelectedIndex = i;
                            find = true;
                            break;
                        }
                    }
                    // A space name that is no longer in the tree falls back to '#' at index 0, and
                    // the subject is updated to match.
                    if (find == false)
                    {
                        comboBox_spaceName.SelectedIndex = 0;
                        Subject.ROISpaceName = "#";
                    }
                }
                comboBox_spaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
            }

        }
        private void CaliperparamsUpdateStatus()
        {
            // Nothing to show without a subject.
            if (Subject == null)
                return;
            // Setting Checked raises the radio buttons' CheckedChanged handlers, which write the
            // same polarity back to the caliper run params. Any polarity other than DarkToLight is
            // shown as LightToDark.
            if (Subject.CogTrainFindLineParams.CaliperRunParams.Edge0Polarity == CogCaliperPolarityConstants.DarkToLight)
            {
                radioButton_edgePolarity_DrakToLight.Checked = true;
            }
            else
            {
                radioButton_edgePolarity_LightToDark.Checked = true;
            }
            textBox_smoothSize.TextChanged -= new System.EventHandler(this.textBox_smoothSize_TextChanged);
            // Integers are shown as they are; lengths are shown with one decimal.
            textBox_smoothSize.Text = Convert.ToString(Subject.CaliperSmoothSize);
            textBox_smoothSize.TextChanged += new System.EventHandler(this.textBox_smoothSize_TextChanged);

            textBox_caliperNumber.TextChanged -= new System.EventHandler(this.textBox_caliperNumber_TextChanged);
            textBox_caliperNumber.Text = Convert.ToString(Subject.CaliperNumber);
            textBox_caliperNumber.TextChanged += new System.EventHandler(this.textBox_caliperNumber_TextChanged);

            textBox_searchLength.TextChanged -= new System.EventHandler(this.textBox_searchLength_TextChanged);
            textBox_searchLength.Text = Subject.CaliperSearchLength.ToString("0.0");
            textBox_searchLength.TextChanged += new System.EventHandler(this.textBox_searchLength_TextChanged);


            textBox_projectionLength.TextChanged -= new System.EventHandler(this.textBox_projectionLength_TextChanged);
            textBox_projectionLength.Text = Subject.CaliperProjectionLength.ToString("0.0");
            textBox_projectionLength.TextChanged += new System.EventHandler(this.textBox_projectionLength_TextChanged);

            // The check boxes are set with their handlers detached, so loading does not reassign
            // AutoRelocateRoi or AutoCaliperParameters.
            checkBox_autoRelcateRoi.CheckedChanged -= new System.EventHandler(checkBox_autoRelcateRoi_CheckedChanged);
            checkBox_autoRelcateRoi.Checked = Subject.AutoRelocateRoi;
            checkBox_autoRelcateRoi.CheckedChanged += new System.EventHandler(checkBox_autoRelcateRoi_CheckedChanged);

            checkBox_autoCaliperParam.CheckedChanged -= new System.EventHandler(checkBox_autoCaliperParam_CheckedChanged);
            checkBox_autoCaliperParam.Checked = Subject.AutoCaliperParameters;
            checkBox_autoCaliperParam.CheckedChanged += new System.EventHandler(checkBox_autoCaliperParam_CheckedChanged);



            // With automatic caliper parameters, training computes the projection length and
            // caliper count (see button_train_Click), so their boxes are disabled.
            // checkBox_autoCaliperParam_CheckedChanged applies the same rule.
            if (Subject.AutoCaliperParameters == true)
            {
                textBox_projectionLength.Enabled = false;
                textBox_caliperNumber.Enabled = false;
            }
            else
            {
                textBox_projectionLength.Enabled = true;
                textBox_caliperNumber.Enabled = true;
            }

        }
        private void ImageUpdateControlStatus()
        {
            // Grabbing a train image needs an input image to copy from.
            if (Subject == null || Subject.InputImage == null)
            {
                button_grabTrainImage.Enabled = false;
            }
            else
            {
                button_grabTrainImage.Enabled = true;
            }
            //预期线段
            if (Subject == null || Subject.TrainImage == null)
            {
                // Editing the expected line and training both need a train image.
                groupBox_expectedLine.Enabled = false;
                button_train.Enabled = false;
            }
            else
            {
                groupBox_expectedLine.Enabled = true;
                button_train.Enabled = true;
            }

            // The status label has three states: no train image (training not allowed), trained
            // (run allowed), and untrained (run not allowed).
            if (Subject == null || Subject.TrainImage == null)
                lblControlState.Text = "禁止训练";
            else
            {
                if (Subject.TrainFlag == true)
                    lblControlState.Text = "允许运行";
                else
                    lblControlState.Text = "禁止运行";
            }
        }

        private string SpaceNameTransform(string spaceName)
        {
            // Maps the three special space names to display labels for the result tab; any other
            // name, such as a child space, is returned unchanged.
            string result = spaceName;
            if (spaceName == "@@")
            {
                result = "计算图像空间";
            }
            else if (spaceName == "@")
            {
                result = "训练图像空间";
            }
            else if (spaceName == "#")
            {
                result = "原始图像空间";
            }
            return result;
        }
        private void UpdateResultLine()
        {
            if (Subject != null)
            {
                if (Subject.Results.Segment != null)
                {
                    // The line is built from the result segment, so its X, Y and rotation describe
                    // the same segment whose endpoints are shown below.
                    CogLine line = Subject.Results.Segment.CreateLine();
                    //坐标空间该怎样显示
                    textBox_result_SpaceName.Text = SpaceNameTransform(line.SelectedSpaceName);

                    textBox_resultSegment_startX.Text = Subject.Results.Segment.StartX.ToString("0.0");
                    textBox_resultSegment_startY.Text = Subject.Results.Segment.StartY.ToString("0.0");
                    textBox_resultSegment_endX.Text = Subject.Results.Segment.EndX.ToString("0.0");
                    textBox_resultSegment_endY.Text = Subject.Results.Segment.EndY.ToString("0.0");

                    textBox_result_lineX.Text = line.X.ToString("0.0");
                    textBox_result_lineY.Text = line.Y.ToString("0.0");
                    //计算结果中的弧度和角度  
                    if (button_result_radOrDegree.Text == "度数")
                    {
                        // The button text chooses the unit. While it reads the degree label,
                        // radians are shown, e.g. a rotation of 1.5708 displays as 1.57.
                        textBox_result_lineAngle.Text = line.Rotation.ToString("0.00");    //弧度
                    }
                    else
                    {
                        // Degrees are radians × 180 / π, e.g. 1.5708 gives 90.00.
                        textBox_result_lineAngle.Text = ((line.Rotation * 180) / Math.PI).ToString("0.00");   //角度
                    }

                }
                else
                {
                    // Without a result segment, the space name is blanked and every number box is
                    // reset to zero text.
                    textBox_result_SpaceName.Text = "";
                    textBox_resultSegment_startX.Text = "0.0";
                    textBox_resultSegment_startY.Text = "0.0";
                    textBox_resultSegment_endX.Text = "0.0";
                    textBox_resultSegment_endY.Text = "0.0";
                    textBox_result_lineX.Text = "0.0";
                    textBox_result_lineY.Text = "0.0";
                    textBox_result_lineAngle.Text = "0.00";
                }
                //为结果中的线段显示和搜索区域显示‘recordDisplay’做准备，配置信息从输出参数获取
                checkBox_displayRoiInResult.CheckedChanged -= new EventHandler(checkBox_displayRoiInResult_CheckedChanged);
                // The display options are loaded from the subject with their handlers detached, so
                // the load does not write them back.
                checkBox_displayRoiInResult.Checked = Subject.DisplayRoiInResult;
                checkBox_displayRoiInResult.CheckedChanged += new EventHandler(checkBox_displayRoiInResult_CheckedChanged);

                checkBox_displaySegmentInResult.CheckedChanged -= new EventHandler(checkBox_displaySegmentInResult_CheckedChanged);
                checkBox_displaySegmentInResult.Checked = Subject.DisplaySegmentInResult;
                checkBox_displaySegmentInResult.CheckedChanged += new EventHandler(checkBox_displaySegmentInResult_CheckedChanged);

            
                checkBox_displayLineInResult.CheckedChanged -= new EventHandler(checkBox_displayLineInResult_CheckedChanged);
                checkBox_displayLineInResult.Checked = Subject.DisplayLineInResult;
                checkBox_displayLineInResult.CheckedChanged += new EventHandler(checkBox_displayLineInResult_CheckedChanged);
            }
        }

        #region GUI控件事件操作处理函数

        private void button_grabTrainImage_Click(object sender, EventArgs e)
        {
            // A pixel copy of the current input image becomes the train image. The button is
            // enabled only while InputImage is non-null (see ImageUpdateControlStatus).
            Subject.TrainImage = (Subject.InputImage).Copy(CogImageCopyModeConstants.CopyPixels);
            if (Subject.TrainImage != null)
            {
                // Refreshes the expected-line boxes and the space list for the new image, then
                // directly enables the expected-line editors and the train button.
                TrainRegionUpdateStatus();
                groupBox_expectedLine.Enabled = true;
                comboBox_spaceName.Enabled = true;
                textBox_startPointX.Enabled = true;
                textBox_startPointY.Enabled = true;
                textBox_endPointX.Enabled = true;
                textBox_endPointY.Enabled = true;

                button_fitImage.Enabled = true;

                button_train.Enabled = true;
            }
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void label5_Click(object sender, EventArgs e)
        {

        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The tab index picks which record the display shows, and the TabCount checks keep
            // each test from matching a control with fewer tabs. Index 0 shows the train image, 1
            // the input image, 2 the run image and 3 the background graphics.
            if (this.tabControl.TabCount > 0 && this.tabControl.SelectedIndex == 0)
            {
                this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.TrainImage";
            }
            if (this.tabControl.TabCount > 1 && this.tabControl.SelectedIndex == 1)
            {
                this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.InputImage";
            }
            if (this.tabControl.TabCount > 2 && this.tabControl.SelectedIndex == 2)
            {
                this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.RunImage";
            }
            if (this.tabControl.TabCount > 3 && this.tabControl.SelectedIndex == 3)
            {
                this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.BkGroundGraphics";
            }
        }

        private void textBox_smoothSize_TextChanged(object sender, EventArgs e)
        {


        }
        private void textBox_caliperNumber_TextChanged(object sender, EventArgs e)
        {


        }
        private void textBox_searchLength_TextChanged(object sender, EventArgs e)
        {


        }
        private void textBox_projectionLength_TextChanged(object sender, EventArgs e)
        {


        }

        private void button_fitImage_Click(object sender, EventArgs e)
        {
            // TrainRegionFit runs only when there is a subject, but the display is fitted and
            // switched to the train image record either way.
            if(Subject!=null)
                Subject.TrainRegionFit();

            this.mCogRecordsDisplay.Display.Fit(true);

            // display 训练图像记录
            this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.TrainImage";
        }

        private void button_train_Click(object sender, EventArgs e)
        {
            // Training needs a subject with an Operator; otherwise the click does nothing.
            if (Subject != null && Subject.Operator != null)
            {
                try
                {
                    // Train may throw; the catch below reports the message and leaves the tool
                    // untrained.
                    Subject.Train();
                    //反馈界面输入的参数 
                    Subject.CogModelLine.StartX = Subject.ModelLine_StartPointX;
                    // Together with the StartX assignment above, this copies the four ModelLine
                    // endpoint values into CogModelLine once Train has returned.
                    Subject.CogModelLine.StartY = Subject.ModelLine_StartPointY;
                    Subject.CogModelLine.EndX = Subject.ModelLine_EndPointX;
                    Subject.CogModelLine.EndY = Subject.ModelLine_EndPointY;
                    // In automatic mode the computed caliper count and projection length are
                    // copied into their boxes, which are disabled in that mode and so only display
                    // them.
                    if(Subject.AutoCaliperParameters==true)
                    {
                        textBox_caliperNumber.Text = Subject.CogTrainFindLineParams.NumCalipers.ToString();
                        textBox_projectionLength.Text = Subject.CogTrainFindLineParams.CaliperProjectionLength.ToString("0.0");
                    }

                    // TrainComplete runs last, only after Train and the copies have succeeded; the
                    // display then switches to the model record.
                    Subject.TrainComplete();
                    this.mCogRecordsDisplay.SelectedRecordKey = "PowerLineTool.Model";
                    textBox_message.Text = "训练完成";
                }
                catch (Exception ee)
                {
                    // The message from any exception in the steps above is appended to the failure
                    // text, and TrainFlag is cleared so the tool stays untrained.
                    textBox_message.Text = "训练失败" + ee.Message;
                    Subject.TrainFlag = false;
                }

            }

        }

        private void comboBox_spaceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index order must match TrainRegionUpdateStatus: 0 is '#', 1 is '@', 2 is '~',
            // and from index 3 the item text is the child space name.
            int ind = comboBox_spaceName.SelectedIndex;
            string spaceName = "";
            if (ind == 0)
            {
                spaceName = "#";
            }
            else if (ind == 1)
            {
                spaceName = "@";
            }
            else if (ind == 2)
            {
                spaceName = "~";
            }
            else
            {
                spaceName = (string)comboBox_spaceName.SelectedItem;
            }

            // The new space name goes to the subject, the expected segment, the train ROI, the
            // caliper ROI and the caliper arrow, so they all use the same space. TrainFlag is
            // cleared, so training must be repeated.
            Subject.ROISpaceName = spaceName;

            Subject.CogFindLineToolPtr.RunParams.ExpectedLineSegment.SelectedSpaceName = spaceName;
            Subject.TrainROI.SelectedSpaceName = spaceName;
            Subject.CaliperROI.SelectedSpaceName = spaceName;
            Subject.CaliperArrow.SelectedSpaceName = spaceName;
            Subject.TrainFlag = false;
        }

        private void radioButton_edgePolarity_DrakToLight_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button being checked and the one being unchecked,
            // so only the checked button writes its polarity.
            if (radioButton_edgePolarity_DrakToLight.Checked == true)
            {
                Subject.CogTrainFindLineParams.CaliperRunParams.Edge0Polarity = CogCaliperPolarityConstants.DarkToLight;
            }
        }

        private void radioButton_edgePolarity_LightToDark_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_edgePolarity_LightToDark.Checked == true)
            {
                Subject.CogTrainFindLineParams.CaliperRunParams.Edge0Polarity = CogCaliperPolarityConstants.LightToDark;
            }
        }

        private void textBox_startPointX_TextChanged(object sender, EventArgs e)
        {
        }
        private void textBox_startPointY_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_endPointX_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_endPointY_TextChanged(object sender, EventArgs e)
        {

        }

        private void checkBox_displayRoiInResult_CheckedChanged(object sender, EventArgs e)
        {
            // Writes straight to the subject. UpdateResultLine detaches this handler while
            // loading, so it fires only on user clicks.
            if (Subject != null)
            {
                Subject.DisplayRoiInResult = checkBox_displayRoiInResult.Checked; ;
            }
        }






        #endregion GUI事件控制处理函数


        #region 
        private void textBox_startPointX_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only backspace, '.', '-' and digits get through; other keys are swallowed. Several
            // '.' or '-' can still be typed, e.g. '1.2.3', which then fails to parse in the Leave
            // handler and becomes 0.
            if (e.KeyChar != '\b' && e.KeyChar != '.' && e.KeyChar != '-')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_startPointY_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the start X box.
            if (e.KeyChar != '\b' && e.KeyChar != '.' && e.KeyChar != '-')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }


        private void textBox_endPointX_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the start X box.
            if (e.KeyChar != '\b' && e.KeyChar != '.' && e.KeyChar != '-')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_endPointY_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b' && e.KeyChar != '.' && e.KeyChar != '-')
            {
                // Same filter as the start X box.
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }


        private void textBox_searchLength_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Length boxes do not accept '-', so only backspace, '.' and digits get through.
            if (e.KeyChar != '\b' && e.KeyChar != '.')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }


        private void textBox_projectionLength_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the search length box.
            if (e.KeyChar != '\b' && e.KeyChar != '.')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }


        private void textBox_caliperNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Integer boxes accept only backspace and digits.
            if (e.KeyChar != '\b')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }

        private void textBox_smoothSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same filter as the caliper count box.
            if (e.KeyChar != '\b')
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        private void textBox_startPointX_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // An empty box becomes '-1.0', which parses to -1 and is written back as '-1'.
            if (textBox_startPointX.Text == "")
            {
                textBox_startPointX.Text = "-1.0";
            }
            double value = 0;
            // Parsing uses the current culture; text that does not parse, such as '-' or '1.2.3',
            // falls back to 0.
            try
            {
                value = Double.Parse(textBox_startPointX.Text);
            }
            catch
            {
                value = 0;
            }
            // The box is rewritten in the parsed value's default format before the value goes to
            // the subject, e.g. '12.50' becomes '12.5'.
            textBox_startPointX.Text = value.ToString();
            Subject.CogTrainLineParam_StartX = value;

        }

        private void textBox_startPointX_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value at once by running the Leave logic; focus stays in the box.
            if (e.KeyCode == Keys.Return)
            {
                textBox_startPointX_Leave(sender, e);
            }
        }

        private void textBox_startPointY_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Same rules as start X: empty text gives -1 and text that does not parse gives 0.
            if (textBox_startPointY.Text == "")
            {
                textBox_startPointY.Text = "-1.0";
            }
            double value = 0;
            try
            {
                value = Double.Parse(textBox_startPointY.Text);
            }
            catch
            {
                value = 0;
            }
            textBox_startPointY.Text = Convert.ToString(value);
            Subject.CogTrainLineParam_StartY = value;
        }

        /// <summary>
        /// Enter commits, as in the start X box.
        /// </summary>
        private void textBox_startPointY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_startPointY_Leave(sender, e);
            }
        }

        private void textBox_endPointX_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Same rules as start X: empty text gives -1 and text that does not parse gives 0.
            if (textBox_endPointX.Text == "")
            {
                textBox_endPointX.Text = "-1.0";
            }
            double value = 0;
            try
            {
                value = Double.Parse(textBox_endPointX.Text);
            }
            catch
            {
                value = 0;

            }
            textBox_endPointX.Text = Convert.ToString(value);
            Subject.CogTrainLineParam_EndX = value;
        }

        /// <summary>
        /// Enter commits, as in the start X box.
        /// </summary>
        private void textBox_endPointX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_endPointX_Leave(sender, e);
            }
        }

        private void textBox_endPointY_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Same rules as start X: empty text gives -1 and text that does not parse gives 0.
            if (textBox_endPointY.Text == "")
            {
                textBox_endPointY.Text = "-1.0";
            }
            double value = 0;
            try
            {
                value = Double.Parse(textBox_endPointY.Text);
            }
            catch
            {
                value = 0;
            }
            textBox_endPointY.Text = Convert.ToString(value);
            Subject.CogTrainLineParam_EndY = value;
        }

        /// <summary>
        /// Enter commits, as in the start X box.
        /// </summary>
        private void textBox_endPointY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_endPointY_Leave(sender, e);
            }
        }

        private void textBox_searchLength_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // The two fallbacks differ: empty text becomes 0.1, while text that does not parse,
            // such as '.', becomes 1.
            if (textBox_searchLength.Text == "")
            {
                textBox_searchLength.Text = "0.1";
            }
            double value = 1;
            try
            {
                value = Double.Parse(textBox_searchLength.Text);
            }
            catch
            {
                value = 1;
            }
            textBox_searchLength.Text = Convert.ToString(value);

            // The parsed value goes to the subject with no range check here.
            Subject.CaliperSearchLength = value;
        }

        private void textBox_searchLength_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_searchLength_Leave(sender, e);
            }
        }

        private void textBox_projectionLength_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Same fallbacks as search length: empty gives 0.1 and text that does not parse gives
            // 1.
            if (textBox_projectionLength.Text == "")
            {
                textBox_projectionLength.Text = "0.1";
            }
            double value = 1;
            try
            {
                value = Double.Parse(textBox_projectionLength.Text);
            }
            catch
            {
                value = 1;
            }
            textBox_projectionLength.Text = Convert.ToString(value);

            Subject.CaliperProjectionLength = value;
        }

        private void textBox_projectionLength_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_projectionLength_Leave(sender, e);
            }
        }

        private void textBox_caliperNumber_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Empty text gives 2. Text that does not parse, including a number too large for Int32
            // such as '99999999999', gives 4.
            if (textBox_caliperNumber.Text == "")
            {
                textBox_caliperNumber.Text = "2";
            }
            Int32 value = 4;
            try
            {
                value = Int32.Parse(textBox_caliperNumber.Text);
            }
            catch
            {
                value = 4;

            }
            textBox_caliperNumber.Text = Convert.ToString(value);

            // The normalized text is already written back, so the box matches the value stored on
            // the subject.
            Subject.CaliperNumber = value;
        }

        private void textBox_caliperNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_caliperNumber_Leave(sender, e);
            }
        }

        private void textBox_smoothSize_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Empty text gives 1 and text that does not parse gives 3, before the range check
            // below.
            if (textBox_smoothSize.Text == "")
            {
                textBox_smoothSize.Text = "1";
            }
            Int32 value = 3;
            try
            {
                value = Int32.Parse(textBox_smoothSize.Text);
            }
            catch
            {
                value = 3;

            }

            // Values outside 1 to 21 reset the box to the subject's current value and show a
            // message, e.g. 25 is rejected and 7 is stored.
            if (value < 1 || value > 21)
            {
                textBox_smoothSize.Text = Convert.ToString(Subject.CaliperSmoothSize);
                MessageBox.Show("平滑参数应该是1到21之间的奇数");
            }
            else
            {
                textBox_smoothSize.Text = Convert.ToString(value);
                Subject.CaliperSmoothSize = value;
            }

        }

        private void textBox_smoothSize_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_smoothSize_Leave(sender, e);
            }
        }

        private void button_convertLineDirection_Click(object sender, EventArgs e)
        {
            // Needs a subject, its find-line tool and an expected line segment; otherwise nothing
            // is swapped.
            if (Subject == null || Subject.CogFindLineToolPtr == null || Subject.CogFindLineToolPtr.RunParams.ExpectedLineSegment == null)
                return;
            try
            {
                // Start and end are swapped on the subject, which reverses the line's direction.
                // For example, start (10, 20) and end (110, 20) become start (110, 20) and end
                // (10, 20).
                Double startX = Subject.CogTrainLineParam_StartX;
                Double startY = Subject.CogTrainLineParam_StartY;
                Double endX = Subject.CogTrainLineParam_EndX;
                Double endY = Subject.CogTrainLineParam_EndY;
                Subject.CogTrainLineParam_StartX = endX;
                Subject.CogTrainLineParam_StartY = endY;
                Subject.CogTrainLineParam_EndX = startX;
                Subject.CogTrainLineParam_EndY = startY;
                // Setting Text raises only TextChanged, not Leave, so the subject is not written a
                // second time; the values show one decimal.
                textBox_startPointX.Text = endX.ToString("0.0");
                textBox_startPointY.Text = endY.ToString("0.0");
                textBox_endPointX.Text = startX.ToString("0.0");
                textBox_endPointY.Text = startY.ToString("0.0");
            }
            catch
            {


            }
        }

        private void button_result_radOrDegree_Click(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Without a result line there is nothing to convert, so the unit label also stays as
            // it is.
            if (Subject.Results.Line == null)
                return;
            // The button text is swapped to name the other unit, and the angle is redrawn from the
            // rotation in radians. For example, 0.7854 shows 45.00 after the first click and 0.79
            // after the second.
            if (button_result_radOrDegree.Text == "度数")
            {
                button_result_radOrDegree.Text = "弧度";
                textBox_result_lineAngle.Text = ((Subject.Results.Line.Rotation * 180) / Math.PI).ToString("0.00");   //角度
            }
            else
            {
                button_result_radOrDegree.Text = "度数";
                textBox_result_lineAngle.Text = Subject.Results.Line.Rotation.ToString("0.00");    //弧度
            }
        }


        private void checkBox_displaySegmentInResult_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject != null)
            {
                // Same pattern as the ROI display option: only user clicks reach the subject.
                Subject.DisplaySegmentInResult = checkBox_displaySegmentInResult.Checked; ;
            }
        }

        private void checkBox_displayLineInResult_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject != null)
            {
                // Same pattern as the ROI display option.
                Subject.DisplayLineInResult = checkBox_displayLineInResult.Checked; ;
            }
        }

        private void checkBox_autoCaliperParam_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored when there is no subject.
            if (Subject == null)
                return;
            // The flag is stored first. The caliper count and projection length boxes are then
            // enabled or disabled by the same rule as in CaliperparamsUpdateStatus.
            Subject.AutoCaliperParameters = checkBox_autoCaliperParam.Checked;
            if (Subject.AutoCaliperParameters == true)
            {
                textBox_caliperNumber.Enabled = false;
                textBox_projectionLength.Enabled = false;
            }
            else
            {
                textBox_caliperNumber.Enabled = true;
                textBox_projectionLength.Enabled = true;
            }
        }

        private void checkBox_autoRelcateRoi_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null)
                return;
            // Stored on the subject only; no control state in this editor depends on it.
            Subject.AutoRelocateRoi = checkBox_autoRelcateRoi.Checked;

        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerLineEditV2));
            this.button_grabTrainImage = new System.Windows.Forms.Button();
            this.groupBox_expectedLine = new System.Windows.Forms.GroupBox();
            this.button_convertLineDirection = new System.Windows.Forms.Button();
            this.textBox_endPointY = new System.Windows.Forms.TextBox();
            this.button_fitImage = new System.Windows.Forms.Button();
            this.textBox_endPointX = new System.Windows.Forms.TextBox();
            this.textBox_startPointY = new System.Windows.Forms.TextBox();
            this.textBox_startPointX = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_spaceName = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton_edgePolarity_LightToDark = new System.Windows.Forms.RadioButton();
            this.radioButton_edgePolarity_DrakToLight = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_searchLength = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox_projectionLength = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_caliperNumber = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox_smoothSize = new System.Windows.Forms.TextBox();
            this.button_train = new System.Windows.Forms.Button();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button_result_radOrDegree = new System.Windows.Forms.Button();
            this.textBox_result_lineAngle = new System.Windows.Forms.TextBox();
            this.textBox_result_lineY = new System.Windows.Forms.TextBox();
            this.textBox_result_lineX = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.groupBox_resultSegment = new System.Windows.Forms.GroupBox();
            this.textBox_resultSegment_endY = new System.Windows.Forms.TextBox();
            this.textBox_resultSegment_endX = new System.Windows.Forms.TextBox();
            this.textBox_resultSegment_startY = new System.Windows.Forms.TextBox();
            this.textBox_resultSegment_startX = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBox_result_SpaceName = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBox_message = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.checkBox_displaySegmentInResult = new System.Windows.Forms.CheckBox();
            this.checkBox_displayLineInResult = new System.Windows.Forms.CheckBox();
            this.checkBox_displayRoiInResult = new System.Windows.Forms.CheckBox();
            this.checkBox_autoCaliperParam = new System.Windows.Forms.CheckBox();
            this.checkBox_autoRelcateRoi = new System.Windows.Forms.CheckBox();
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
            this.groupBox_expectedLine.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox_resultSegment.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new System.Drawing.Point(0, 531);
            this.sbrStatus.Size = new System.Drawing.Size(800, 15);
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
            this.imlButtons.Images.SetKeyName(11, "Help.bmp");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(307, 503);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Size = new System.Drawing.Size(489, 503);
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.checkBox_autoRelcateRoi);
            this.tpgSettings.Controls.Add(this.checkBox_autoCaliperParam);
            this.tpgSettings.Controls.Add(this.label14);
            this.tpgSettings.Controls.Add(this.textBox_message);
            this.tpgSettings.Controls.Add(this.button_train);
            this.tpgSettings.Controls.Add(this.label9);
            this.tpgSettings.Controls.Add(this.textBox_smoothSize);
            this.tpgSettings.Controls.Add(this.label8);
            this.tpgSettings.Controls.Add(this.textBox_caliperNumber);
            this.tpgSettings.Controls.Add(this.label7);
            this.tpgSettings.Controls.Add(this.textBox_projectionLength);
            this.tpgSettings.Controls.Add(this.groupBox2);
            this.tpgSettings.Controls.Add(this.groupBox_expectedLine);
            this.tpgSettings.Controls.Add(this.button_grabTrainImage);
            this.tpgSettings.Controls.Add(this.label6);
            this.tpgSettings.Controls.Add(this.textBox_searchLength);
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Size = new System.Drawing.Size(481, 471);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new System.Drawing.Point(7, 403);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(800, 503);
            // 
            // button_grabTrainImage
            // 
            this.button_grabTrainImage.Location = new System.Drawing.Point(259, 3);
            this.button_grabTrainImage.Name = "button_grabTrainImage";
            this.button_grabTrainImage.Size = new System.Drawing.Size(204, 31);
            this.button_grabTrainImage.TabIndex = 0;
            this.button_grabTrainImage.Text = "取训练图像";
            this.button_grabTrainImage.UseVisualStyleBackColor = true;
            this.button_grabTrainImage.Click += new System.EventHandler(this.button_grabTrainImage_Click);
            // 
            // groupBox_expectedLine
            // 
            this.groupBox_expectedLine.Controls.Add(this.button_convertLineDirection);
            this.groupBox_expectedLine.Controls.Add(this.textBox_endPointY);
            this.groupBox_expectedLine.Controls.Add(this.button_fitImage);
            this.groupBox_expectedLine.Controls.Add(this.textBox_endPointX);
            this.groupBox_expectedLine.Controls.Add(this.textBox_startPointY);
            this.groupBox_expectedLine.Controls.Add(this.textBox_startPointX);
            this.groupBox_expectedLine.Controls.Add(this.label4);
            this.groupBox_expectedLine.Controls.Add(this.label5);
            this.groupBox_expectedLine.Controls.Add(this.label3);
            this.groupBox_expectedLine.Controls.Add(this.label2);
            this.groupBox_expectedLine.Controls.Add(this.comboBox_spaceName);
            this.groupBox_expectedLine.Controls.Add(this.label1);
            this.groupBox_expectedLine.Location = new System.Drawing.Point(263, 40);
            this.groupBox_expectedLine.Name = "groupBox_expectedLine";
            this.groupBox_expectedLine.Size = new System.Drawing.Size(200, 295);
            this.groupBox_expectedLine.TabIndex = 1;
            this.groupBox_expectedLine.TabStop = false;
            this.groupBox_expectedLine.Text = "预期的线段和空间";
            // 
            // button_convertLineDirection
            // 
            this.button_convertLineDirection.Location = new System.Drawing.Point(6, 253);
            this.button_convertLineDirection.Name = "button_convertLineDirection";
            this.button_convertLineDirection.Size = new System.Drawing.Size(194, 31);
            this.button_convertLineDirection.TabIndex = 16;
            this.button_convertLineDirection.Text = "反转直线运行方向";
            this.button_convertLineDirection.UseVisualStyleBackColor = true;
            this.button_convertLineDirection.Click += new System.EventHandler(this.button_convertLineDirection_Click);
            // 
            // textBox_endPointY
            // 
            this.textBox_endPointY.Location = new System.Drawing.Point(100, 182);
            this.textBox_endPointY.Name = "textBox_endPointY";
            this.textBox_endPointY.Size = new System.Drawing.Size(94, 28);
            this.textBox_endPointY.TabIndex = 6;
            this.textBox_endPointY.TextChanged += new System.EventHandler(this.textBox_endPointY_TextChanged);
            this.textBox_endPointY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_endPointY_KeyDown);
            this.textBox_endPointY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_endPointY_KeyPress);
            this.textBox_endPointY.Leave += new System.EventHandler(this.textBox_endPointY_Leave);
            // 
            // button_fitImage
            // 
            this.button_fitImage.Location = new System.Drawing.Point(6, 216);
            this.button_fitImage.Name = "button_fitImage";
            this.button_fitImage.Size = new System.Drawing.Size(194, 31);
            this.button_fitImage.TabIndex = 0;
            this.button_fitImage.Text = "图像自适应窗口";
            this.button_fitImage.UseVisualStyleBackColor = true;
            this.button_fitImage.Click += new System.EventHandler(this.button_fitImage_Click);
            // 
            // textBox_endPointX
            // 
            this.textBox_endPointX.Location = new System.Drawing.Point(100, 148);
            this.textBox_endPointX.Name = "textBox_endPointX";
            this.textBox_endPointX.Size = new System.Drawing.Size(94, 28);
            this.textBox_endPointX.TabIndex = 6;
            this.textBox_endPointX.TextChanged += new System.EventHandler(this.textBox_endPointX_TextChanged);
            this.textBox_endPointX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_endPointX_KeyDown);
            this.textBox_endPointX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_endPointX_KeyPress);
            this.textBox_endPointX.Leave += new System.EventHandler(this.textBox_endPointX_Leave);
            // 
            // textBox_startPointY
            // 
            this.textBox_startPointY.Location = new System.Drawing.Point(100, 114);
            this.textBox_startPointY.Name = "textBox_startPointY";
            this.textBox_startPointY.Size = new System.Drawing.Size(94, 28);
            this.textBox_startPointY.TabIndex = 6;
            this.textBox_startPointY.TextChanged += new System.EventHandler(this.textBox_startPointY_TextChanged);
            this.textBox_startPointY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_startPointY_KeyDown);
            this.textBox_startPointY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_startPointY_KeyPress);
            this.textBox_startPointY.Leave += new System.EventHandler(this.textBox_startPointY_Leave);
            // 
            // textBox_startPointX
            // 
            this.textBox_startPointX.Location = new System.Drawing.Point(100, 80);
            this.textBox_startPointX.Name = "textBox_startPointX";
            this.textBox_startPointX.Size = new System.Drawing.Size(94, 28);
            this.textBox_startPointX.TabIndex = 6;
            this.textBox_startPointX.TextChanged += new System.EventHandler(this.textBox_startPointX_TextChanged);
            this.textBox_startPointX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_startPointX_KeyDown);
            this.textBox_startPointX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_startPointX_KeyPress);
            this.textBox_startPointX.Leave += new System.EventHandler(this.textBox_startPointX_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 185);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 18);
            this.label4.TabIndex = 5;
            this.label4.Text = "终点(Y):";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 151);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 18);
            this.label5.TabIndex = 4;
            this.label5.Text = "终点(X):";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 117);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 18);
            this.label3.TabIndex = 3;
            this.label3.Text = "起点(Y):";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 83);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "起点(X):";
            this.label2.Click += new System.EventHandler(this.label2_Click);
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
            this.label1.Text = "坐标空间名称:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton_edgePolarity_LightToDark);
            this.groupBox2.Controls.Add(this.radioButton_edgePolarity_DrakToLight);
            this.groupBox2.Location = new System.Drawing.Point(9, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(241, 81);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "极性：";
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
            this.radioButton_edgePolarity_LightToDark.CheckedChanged += new System.EventHandler(this.radioButton_edgePolarity_LightToDark_CheckedChanged);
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
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 103);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 18);
            this.label6.TabIndex = 2;
            this.label6.Text = "搜索长度:";
            this.label6.Click += new System.EventHandler(this.label2_Click);
            // 
            // textBox_searchLength
            // 
            this.textBox_searchLength.Location = new System.Drawing.Point(151, 100);
            this.textBox_searchLength.Name = "textBox_searchLength";
            this.textBox_searchLength.Size = new System.Drawing.Size(94, 28);
            this.textBox_searchLength.TabIndex = 6;
            this.textBox_searchLength.TextChanged += new System.EventHandler(this.textBox_searchLength_TextChanged);
            this.textBox_searchLength.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_searchLength_KeyDown);
            this.textBox_searchLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_searchLength_KeyPress);
            this.textBox_searchLength.Leave += new System.EventHandler(this.textBox_searchLength_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 137);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 18);
            this.label7.TabIndex = 7;
            this.label7.Text = "投影长度:";
            // 
            // textBox_projectionLength
            // 
            this.textBox_projectionLength.Location = new System.Drawing.Point(149, 130);
            this.textBox_projectionLength.Name = "textBox_projectionLength";
            this.textBox_projectionLength.Size = new System.Drawing.Size(94, 28);
            this.textBox_projectionLength.TabIndex = 8;
            this.textBox_projectionLength.TextChanged += new System.EventHandler(this.textBox_projectionLength_TextChanged);
            this.textBox_projectionLength.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_projectionLength_KeyDown);
            this.textBox_projectionLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_projectionLength_KeyPress);
            this.textBox_projectionLength.Leave += new System.EventHandler(this.textBox_projectionLength_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(11, 169);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 18);
            this.label8.TabIndex = 9;
            this.label8.Text = "卡尺数目:";
            // 
            // textBox_caliperNumber
            // 
            this.textBox_caliperNumber.Location = new System.Drawing.Point(149, 162);
            this.textBox_caliperNumber.Name = "textBox_caliperNumber";
            this.textBox_caliperNumber.Size = new System.Drawing.Size(94, 28);
            this.textBox_caliperNumber.TabIndex = 10;
            this.textBox_caliperNumber.TextChanged += new System.EventHandler(this.textBox_caliperNumber_TextChanged);
            this.textBox_caliperNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_caliperNumber_KeyDown);
            this.textBox_caliperNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_caliperNumber_KeyPress);
            this.textBox_caliperNumber.Leave += new System.EventHandler(this.textBox_caliperNumber_Leave);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 201);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 18);
            this.label9.TabIndex = 11;
            this.label9.Text = "平滑尺寸:";
            // 
            // textBox_smoothSize
            // 
            this.textBox_smoothSize.Location = new System.Drawing.Point(149, 196);
            this.textBox_smoothSize.Name = "textBox_smoothSize";
            this.textBox_smoothSize.Size = new System.Drawing.Size(94, 28);
            this.textBox_smoothSize.TabIndex = 12;
            this.textBox_smoothSize.TextChanged += new System.EventHandler(this.textBox_smoothSize_TextChanged);
            this.textBox_smoothSize.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_smoothSize_KeyDown);
            this.textBox_smoothSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_smoothSize_KeyPress);
            this.textBox_smoothSize.Leave += new System.EventHandler(this.textBox_smoothSize_Leave);
            // 
            // button_train
            // 
            this.button_train.Enabled = false;
            this.button_train.Location = new System.Drawing.Point(15, 291);
            this.button_train.Name = "button_train";
            this.button_train.Size = new System.Drawing.Size(204, 31);
            this.button_train.TabIndex = 13;
            this.button_train.Text = "训练测试";
            this.button_train.UseVisualStyleBackColor = true;
            this.button_train.Click += new System.EventHandler(this.button_train_Click);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.groupBox_resultSegment);
            this.tabPage1.Controls.Add(this.textBox_result_SpaceName);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(481, 321);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "结果";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button_result_radOrDegree);
            this.groupBox1.Controls.Add(this.textBox_result_lineAngle);
            this.groupBox1.Controls.Add(this.textBox_result_lineY);
            this.groupBox1.Controls.Add(this.textBox_result_lineX);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Location = new System.Drawing.Point(228, 73);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(221, 129);
            this.groupBox1.TabIndex = 15;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "结果线段";
            // 
            // button_result_radOrDegree
            // 
            this.button_result_radOrDegree.Location = new System.Drawing.Point(172, 94);
            this.button_result_radOrDegree.Name = "button_result_radOrDegree";
            this.button_result_radOrDegree.Size = new System.Drawing.Size(47, 29);
            this.button_result_radOrDegree.TabIndex = 15;
            this.button_result_radOrDegree.Text = "度数";
            this.button_result_radOrDegree.UseVisualStyleBackColor = true;
            this.button_result_radOrDegree.Click += new System.EventHandler(this.button_result_radOrDegree_Click);
            // 
            // textBox_result_lineAngle
            // 
            this.textBox_result_lineAngle.Location = new System.Drawing.Point(72, 93);
            this.textBox_result_lineAngle.Name = "textBox_result_lineAngle";
            this.textBox_result_lineAngle.ReadOnly = true;
            this.textBox_result_lineAngle.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_lineAngle.TabIndex = 12;
            // 
            // textBox_result_lineY
            // 
            this.textBox_result_lineY.Location = new System.Drawing.Point(72, 59);
            this.textBox_result_lineY.Name = "textBox_result_lineY";
            this.textBox_result_lineY.ReadOnly = true;
            this.textBox_result_lineY.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_lineY.TabIndex = 13;
            // 
            // textBox_result_lineX
            // 
            this.textBox_result_lineX.Location = new System.Drawing.Point(72, 25);
            this.textBox_result_lineX.Name = "textBox_result_lineX";
            this.textBox_result_lineX.ReadOnly = true;
            this.textBox_result_lineX.Size = new System.Drawing.Size(94, 28);
            this.textBox_result_lineX.TabIndex = 14;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 96);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 18);
            this.label15.TabIndex = 9;
            this.label15.Text = "角  度:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 62);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(17, 18);
            this.label16.TabIndex = 8;
            this.label16.Text = "Y:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 28);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(17, 18);
            this.label17.TabIndex = 7;
            this.label17.Text = "X:";
            // 
            // groupBox_resultSegment
            // 
            this.groupBox_resultSegment.Controls.Add(this.textBox_resultSegment_endY);
            this.groupBox_resultSegment.Controls.Add(this.textBox_resultSegment_endX);
            this.groupBox_resultSegment.Controls.Add(this.textBox_resultSegment_startY);
            this.groupBox_resultSegment.Controls.Add(this.textBox_resultSegment_startX);
            this.groupBox_resultSegment.Controls.Add(this.label10);
            this.groupBox_resultSegment.Controls.Add(this.label11);
            this.groupBox_resultSegment.Controls.Add(this.label12);
            this.groupBox_resultSegment.Controls.Add(this.label13);
            this.groupBox_resultSegment.Location = new System.Drawing.Point(9, 73);
            this.groupBox_resultSegment.Name = "groupBox_resultSegment";
            this.groupBox_resultSegment.Size = new System.Drawing.Size(200, 162);
            this.groupBox_resultSegment.TabIndex = 0;
            this.groupBox_resultSegment.TabStop = false;
            this.groupBox_resultSegment.Text = "结果端点";
            // 
            // textBox_resultSegment_endY
            // 
            this.textBox_resultSegment_endY.Location = new System.Drawing.Point(100, 121);
            this.textBox_resultSegment_endY.Name = "textBox_resultSegment_endY";
            this.textBox_resultSegment_endY.ReadOnly = true;
            this.textBox_resultSegment_endY.Size = new System.Drawing.Size(94, 28);
            this.textBox_resultSegment_endY.TabIndex = 11;
            // 
            // textBox_resultSegment_endX
            // 
            this.textBox_resultSegment_endX.Location = new System.Drawing.Point(100, 87);
            this.textBox_resultSegment_endX.Name = "textBox_resultSegment_endX";
            this.textBox_resultSegment_endX.ReadOnly = true;
            this.textBox_resultSegment_endX.Size = new System.Drawing.Size(94, 28);
            this.textBox_resultSegment_endX.TabIndex = 12;
            // 
            // textBox_resultSegment_startY
            // 
            this.textBox_resultSegment_startY.Location = new System.Drawing.Point(100, 53);
            this.textBox_resultSegment_startY.Name = "textBox_resultSegment_startY";
            this.textBox_resultSegment_startY.ReadOnly = true;
            this.textBox_resultSegment_startY.Size = new System.Drawing.Size(94, 28);
            this.textBox_resultSegment_startY.TabIndex = 13;
            // 
            // textBox_resultSegment_startX
            // 
            this.textBox_resultSegment_startX.Location = new System.Drawing.Point(100, 19);
            this.textBox_resultSegment_startX.Name = "textBox_resultSegment_startX";
            this.textBox_resultSegment_startX.ReadOnly = true;
            this.textBox_resultSegment_startX.Size = new System.Drawing.Size(94, 28);
            this.textBox_resultSegment_startX.TabIndex = 14;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 124);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 18);
            this.label10.TabIndex = 10;
            this.label10.Text = "终点Y:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 90);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 18);
            this.label11.TabIndex = 9;
            this.label11.Text = "终点X:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 56);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 18);
            this.label12.TabIndex = 8;
            this.label12.Text = "起点Y:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 18);
            this.label13.TabIndex = 7;
            this.label13.Text = "起点X:";
            // 
            // textBox_result_SpaceName
            // 
            this.textBox_result_SpaceName.Location = new System.Drawing.Point(18, 20);
            this.textBox_result_SpaceName.Name = "textBox_result_SpaceName";
            this.textBox_result_SpaceName.ReadOnly = true;
            this.textBox_result_SpaceName.Size = new System.Drawing.Size(410, 28);
            this.textBox_result_SpaceName.TabIndex = 14;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(18, 361);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(44, 18);
            this.label14.TabIndex = 14;
            this.label14.Text = "消息:";
            // 
            // textBox_message
            // 
            this.textBox_message.Location = new System.Drawing.Point(155, 358);
            this.textBox_message.Name = "textBox_message";
            this.textBox_message.ReadOnly = true;
            this.textBox_message.Size = new System.Drawing.Size(269, 28);
            this.textBox_message.TabIndex = 15;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.checkBox_displaySegmentInResult);
            this.tabPage2.Controls.Add(this.checkBox_displayLineInResult);
            this.tabPage2.Controls.Add(this.checkBox_displayRoiInResult);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(481, 321);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = "显示";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // checkBox_displaySegmentInResult
            // 
            this.checkBox_displaySegmentInResult.AutoSize = true;
            this.checkBox_displaySegmentInResult.Location = new System.Drawing.Point(17, 44);
            this.checkBox_displaySegmentInResult.Name = "checkBox_displaySegmentInResult";
            this.checkBox_displaySegmentInResult.Size = new System.Drawing.Size(106, 22);
            this.checkBox_displaySegmentInResult.TabIndex = 19;
            this.checkBox_displaySegmentInResult.Text = "搜索到直线";
            this.checkBox_displaySegmentInResult.UseVisualStyleBackColor = true;
            this.checkBox_displaySegmentInResult.CheckedChanged += new System.EventHandler(this.checkBox_displaySegmentInResult_CheckedChanged);
            // 
            // checkBox_displayLineInResult
            // 
            this.checkBox_displayLineInResult.AutoSize = true;
            this.checkBox_displayLineInResult.Location = new System.Drawing.Point(17, 72);
            this.checkBox_displayLineInResult.Name = "checkBox_displayLineInResult";
            this.checkBox_displayLineInResult.Size = new System.Drawing.Size(106, 22);
            this.checkBox_displayLineInResult.TabIndex = 18;
            this.checkBox_displayLineInResult.Text = "最终线段";
            this.checkBox_displayLineInResult.UseVisualStyleBackColor = true;
            this.checkBox_displayLineInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayLineInResult_CheckedChanged);
            // 
            // checkBox_displayRoiInResult
            // 
            this.checkBox_displayRoiInResult.AutoSize = true;
            this.checkBox_displayRoiInResult.Location = new System.Drawing.Point(17, 16);
            this.checkBox_displayRoiInResult.Name = "checkBox_displayRoiInResult";
            this.checkBox_displayRoiInResult.Size = new System.Drawing.Size(124, 22);
            this.checkBox_displayRoiInResult.TabIndex = 17;
            this.checkBox_displayRoiInResult.Text = "测量卡尺ROI";
            this.checkBox_displayRoiInResult.UseVisualStyleBackColor = true;
            this.checkBox_displayRoiInResult.CheckedChanged += new System.EventHandler(this.checkBox_displayRoiInResult_CheckedChanged);
            // 
            // checkBox_autoCaliperParam
            // 
            this.checkBox_autoCaliperParam.AutoSize = true;
            this.checkBox_autoCaliperParam.Location = new System.Drawing.Point(22, 235);
            this.checkBox_autoCaliperParam.Name = "checkBox_autoCaliperParam";
            this.checkBox_autoCaliperParam.Size = new System.Drawing.Size(142, 22);
            this.checkBox_autoCaliperParam.TabIndex = 16;
            this.checkBox_autoCaliperParam.Text = "自动计算卡尺参数";
            this.checkBox_autoCaliperParam.UseVisualStyleBackColor = true;
            this.checkBox_autoCaliperParam.CheckedChanged += new System.EventHandler(this.checkBox_autoCaliperParam_CheckedChanged);
            // 
            // checkBox_autoRelcateRoi
            // 
            this.checkBox_autoRelcateRoi.AutoSize = true;
            this.checkBox_autoRelcateRoi.Location = new System.Drawing.Point(22, 261);
            this.checkBox_autoRelcateRoi.Name = "checkBox_autoRelcateRoi";
            this.checkBox_autoRelcateRoi.Size = new System.Drawing.Size(106, 22);
            this.checkBox_autoRelcateRoi.TabIndex = 16;
            this.checkBox_autoRelcateRoi.Text = "自动定位ROI";
            this.checkBox_autoRelcateRoi.UseVisualStyleBackColor = true;
            this.checkBox_autoRelcateRoi.CheckedChanged += new System.EventHandler(this.checkBox_autoRelcateRoi_CheckedChanged);
            // 
            // PowerLineEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PowerLineEditV2";
            this.Size = new System.Drawing.Size(800, 546);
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
            this.groupBox_expectedLine.ResumeLayout(false);
            this.groupBox_expectedLine.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox_resultSegment.ResumeLayout(false);
            this.groupBox_resultSegment.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion




    }
}
