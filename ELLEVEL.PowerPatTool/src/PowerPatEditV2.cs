/*
 * Connects a PowerPatTool to a tabbed WinForms edit control built on the VisionPro tool edit base,
 * and keeps the two in step in both directions. When the tool raises change flags,
 * SubjectValuesChanged sends each flag to a refresh method that copies tool properties into text
 * boxes, check boxes, combos and the result grid. When the operator leaves a box or presses Return
 * in it, a Leave handler parses, clamps and writes the value back, and for run and origin values
 * then calls ConfigToolRunParam or ConfigToolOrigin. While a refresh writes a control, it detaches
 * that control's handler so the write does not flow back into the tool. The three angle boxes
 * share a rule in which a button caption selects degrees or radians. Subject is the shared state,
 * and it is null whenever the control has no tool bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// PowerPatTool 的编辑界面
    /// </summary>

    [ToolboxItem(true)]
    public class PowerPatEditV2 : CogToolEditControlBaseV2
    {
        /// <summary>
        /// Hidden and Browsable(false) keep Subject out of the property grid and out of
        /// designer-generated code, so a tool reaches this control only through code that sets
        /// Subject at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PowerPatTool Subject
        {
            get
            {
                // The base stores the subject untyped, and the as cast turns any subject that is
                // not a PowerPatTool into null, so the null checks in this class also cover a
                // subject of the wrong type.
                return GetSubject() as PowerPatTool;
            }

            set
            {
                // Setting goes through the base's SetSubject, which per the notes on
                // SubjectInUseChanged and InitializeFromSubject leads to the first full fill of
                // the controls from the new tool.
                SetSubject(value);
            }
        }

        /// <summary>
        /// This gets called by SubjectInUseChanged
        /// </summary>
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            // The base handler runs before any check below, so the base has finished its own
            // reaction to the event before this control refreshes its fields.
            base.SubjectValuesChanged(sender, e);
            // Bit masks tested against e.StateFlags. Each block below runs on its own, so one
            // event carrying several flags refreshes several areas in this order.
            const long imageChanged = 1;
            // Only the bits named here are tested, so a flag with no constant in this method
            // causes no refresh in this control.
            const long trainImage_changed = 32;

            // The trained-state and train-parameter flags both refresh the status label, and only
            // the trained-state flag also reloads the model region fields.
            const long trained_true_changed = 128;
            const long trainParam_changed = 256;

            const long searchRoiChanged = 4096;
            const long origin_changed = 1024;
            const long runParamChanged = 8192;

            // A result change rebuilds only the grid, while an image change below rebuilds the
            // grid as well.
            const long resultChanged = 16384;

            // Check if the input image changed so we know whether to redraw it

            if ((e.StateFlags & imageChanged) != 0)
            {
                // An image change updates the enable states and the grid but not the space-name
                // list. That list is rebuilt only by EdgePatternParamsUpdateStatus, so the
                // coordinate spaces of a new image appear after a train-image change or a full
                // initialisation.
                this.ImageUpdateControlStatus();
                this.SetupResultTab();
            }
            if ((e.StateFlags & trainImage_changed) != 0)
            {
                // SetupSettingsTab goes through EdgePatternParamsUpdateStatus, so a train-image
                // change rewrites every parameter box, the region widgets and the space-name list,
                // not only the training controls.
                this.SetupSettingsTab(); //支持训练图像加载
            }
            if ((e.StateFlags & trained_true_changed) != 0)
            {
                // Subject can be null while the edit control is not bound to a tool, so every
                // branch that reads Subject checks for it first.
                if (Subject != null)
                {
                    AssertSafe();
                    // Reloads the edge-threshold controls, the model shape combo and the model
                    // region boxes, so values changed by training are on screen before the status
                    // label is set.
                    UpdateModelRoiParams();
                    // The train-parameter branch below writes the same two status texts, so an
                    // event that carries both flags sets the label twice to the same value.
                    if (Subject.Trained == false)
                    {
                        this.lblControlState.Text = "未训练  ";
                    }
                    else
                    {
                        this.lblControlState.Text = "已训练  ";
                    }
                }
            }
            // A train-parameter change rewrites only the status label; the model region boxes are
            // not reloaded on this flag.
            if ((e.StateFlags & trainParam_changed) != 0)
            {
                if (Subject != null)
                {
                    AssertSafe();
                    if (Subject.Trained == false)
                    {
                        this.lblControlState.Text = "未训练  ";
                    }
                    else
                    {
                        this.lblControlState.Text = "已训练  ";
                    }
                }
            }
            if ((e.StateFlags & searchRoiChanged) != 0)
            {
                if (Subject != null)
                {
                    AssertSafe();
                    // UpdateSearchRegionText rewrites only the rectangle and circle boxes; the
                    // shape combo and the space-name list keep what they showed before.
                    UpdateSearchRegionText();
                }
            }
            // OriginChanged reads Subject without a null check, so this branch relies on a flag
            // only arriving while a subject is set.
            if ((e.StateFlags & origin_changed) != 0)
            {
                this.OriginChanged();
            }
            if ((e.StateFlags & runParamChanged) != 0)
            {
                // SetupRunParamTab covers the angle, scale, score, count and polarity controls
                // only. The overlap ratio and max-time boxes are filled only by
                // EdgePatternParamsUpdateStatus.
                this.SetupRunParamTab();
            }
            if ((e.StateFlags & resultChanged) != 0)
            {
                // The grid is cleared and rebuilt from Subject.Result, so a result flag redraws
                // every row even when the data is the same.
                this.SetupResultTab();
            }
        }

        /// <summary>
        /// This gets called by SetSubject
        /// </summary>
        protected override void SubjectInUseChanged()
        {
            // No per-subject work is done here. Filling the controls from the tool happens in
            // InitializeFromSubject.
            base.SubjectInUseChanged();
        }


        /// <summary>
        /// Sets up the controls on the "Settings" tab
        /// </summary>
        private void SetupSettingsTab()
        {
            AssertSafe();

            // Only the parameter refresh runs here. The enable states of the image-dependent
            // groups are left to ImageUpdateControlStatus.
            EdgePatternParamsUpdateStatus();

        }

        /// <summary>
        /// Sets up the controls on the "运行模式参数配置" tab
        /// </summary>
        private void SetupRunParamTab()
        {
            // With no subject, the boxes keep their previous text and their handlers stay
            // attached.
            if (Subject != null)
            {
                // Each write to a text box is wrapped in removing and re-adding its TextChanged
                // handler, so filling the box from the tool is not taken as an operator edit.
                this.textBox_run_angleMin.TextChanged -= this.textBox_run_angleMin_TextChanged;
                this.textBox_run_angleMin.Text =
                    Subject.RunParam_AngleMin.ToString();
                this.textBox_run_angleMin.TextChanged += this.textBox_run_angleMin_TextChanged;

                this.textBox_run_angleMax.TextChanged -= this.textBox_run_angleMax_TextChanged;
                this.textBox_run_angleMax.Text =
                    Subject.RunParam_AngleMax.ToString();
                this.textBox_run_angleMax.TextChanged += this.textBox_run_angleMax_TextChanged;

                this.textBox_run_scaleMin.TextChanged -= this.textBox_run_scaleMin_TextChanged;
                this.textBox_run_scaleMin.Text =
                   Subject.RunParam_ScaleMin.ToString();
                this.textBox_run_scaleMin.TextChanged += this.textBox_run_scaleMin_TextChanged;

                this.textBox_run_scaleMax.TextChanged -= this.textBox_run_scaleMax_TextChanged;
                this.textBox_run_scaleMax.Text =
                   Subject.RunParam_ScaleMax.ToString();
                this.textBox_run_scaleMax.TextChanged += this.textBox_run_scaleMax_TextChanged;

                this.textBox_run_minScore.TextChanged -= this.textBox_run_minScore_TextChanged;
                this.textBox_run_minScore.Text =
                   Subject.RunParam_ScoreMin.ToString();
                this.textBox_run_minScore.TextChanged += this.textBox_run_minScore_TextChanged;

                this.textBox_run_maxNumber.TextChanged -= this.textBox_run_maxNumber_TextChanged;
                // The count is shown as a whole number, the form that textBox_run_maxNumber_Leave
                // parses with int.TryParse and keeps in 1..20.
                this.textBox_run_maxNumber.Text =
                   Subject.RunParam_SearchNumberMax.ToString();
                this.textBox_run_maxNumber.TextChanged += this.textBox_run_maxNumber_TextChanged;

                // The check box shows the inverse of RunParam_Polarity: checked means Polarity is
                // false. checkBox_polarity_CheckedChanged applies the same inversion when writing
                // back, and the two must stay in step.
                this.checkBox_polarity.CheckedChanged -= this.checkBox_polarity_CheckedChanged;
                if(Subject.RunParam_Polarity)
                {
                    this.checkBox_polarity.Checked = false;
                }
                else
                {
                    this.checkBox_polarity.Checked = true;
                }
                this.checkBox_polarity.CheckedChanged += this.checkBox_polarity_CheckedChanged;
            }
        }
        /// <summary>
        /// Sets up the controls on the "Result" tab
        /// </summary>
        private void SetupResultTab()
        {
            if (Subject != null)
            {
                // Clearing first means an empty or null result list leaves an empty grid, not the
                // rows of an earlier run.
                dataGridView_result.Rows.Clear();
                if (Subject.Result == null || Subject.Result.Count < 1)
                {
                    return;
                }
                // The loop runs Count - 1 times, so together with the grid's existing row the grid
                // gets Count rows that the next loop fills by index. For 3 results it adds 2 rows.
                for (int i = 0; i < Subject.Result.Count - 1; i++)
                {
                    dataGridView_result.Rows.Add();
                }
                
                for (int i = 0; i < Subject.Result.Count; i++)
                {
                    // Cell indexes 0 to 4 follow the column order score, X, Y, angle, scale set in
                    // InitializeComponent. "0.000" rounds to three decimals, so 12.34567 shows as
                    // 12.346.
                    dataGridView_result.Rows[i].Cells[0].Value = Subject.Result[i].Score.ToString("0.000");
                    dataGridView_result.Rows[i].Cells[1].Value = Subject.Result[i].PointX.ToString("0.000");
                    dataGridView_result.Rows[i].Cells[2].Value = Subject.Result[i].PointY.ToString("0.000");
                    // PointRad is stored in radians and shown in degrees. For example, 0.5236 rad
                    // shows as 30.000.
                    dataGridView_result.Rows[i].Cells[3].Value = (Subject.Result[i].PointRad * 180.0 / Math.PI).ToString("0.000");
                    // Scale is shown as stored, only formatted; for example, 1.05 shows as 1.050.
                    dataGridView_result.Rows[i].Cells[4].Value = Subject.Result[i].Scale.ToString("0.000");
                }
                
            }
        }

        #region Code to update the UI from the underlying PowerPatTool

        /// <summary>
        /// This gets called by SetSubject
        /// </summary>
        protected override void InitializeFromSubject()
        {
            // The base's own initialisation runs first, and then every tab of this control is
            // filled from the tool.
            base.InitializeFromSubject();
            UpdateSettingsFromSubject();
        }
        /// <summary>
        /// 根据内部的参数 ，进行界面的初始化
        /// </summary>
        private void UpdateSettingsFromSubject()
        {
            AssertSafe();
            // InitializeControlStatus does the actual filling; this wrapper adds only the
            // AssertSafe call in front of it.
            InitializeControlStatus();
        }
        /// <summary>
        /// 初始化检测工具的参数配置，把相应的值  ，显示在界面上
        /// </summary>
        private void InitializeControlStatus()
        {
            // The parameter fields are filled before the enable states are set, and the result
            // grid is filled last.
            EdgePatternParamsUpdateStatus();

            // The enable states depend only on whether the input and train images are present, and
            // those can change without any parameter changing.
            ImageUpdateControlStatus();

            // The grid is rebuilt last, and it ends up empty when the tool has no results.
            SetupResultTab();
        }

        /// <summary>
        /// 根据检测工具是否有输入图像和训练图像，设置相应控件是否可操作
        /// </summary>
        private void ImageUpdateControlStatus()
        {
            AssertSafe();

            // Enable/disable controls in the Settings tab based on whether or not there's
            // an input image to operate on
            button_snapTrainImage.Enabled = (Subject != null) && (Subject.InputImage != null);
            // Training needs a train image and not just an input image. The snap button copies the
            // input image into the train image, which is what turns the train group on.
            this.groupBox_train.Enabled   = (Subject != null) && (Subject.TrainImage != null);
            // The region shape and region parameter groups need only an input image, because the
            // space-name list comes from that image's coordinate tree and
            // comboBox_regionSpaceName_SelectedIndexChanged does nothing without one.
            this.groupBox_regionShape.Enabled = (Subject != null) && (Subject.InputImage != null);
            this.groupBox_regionParam.Enabled = (Subject != null) && (Subject.InputImage != null);
        }
        /// <summary>
        /// 根据工具参数，更新界面上各控件的显示值
        /// </summary>
        private void EdgePatternParamsUpdateStatus()
        {
            // With no subject the method does nothing, and every control keeps its previous value.
            if (Subject != null)
            {
                this.textBox_run_angleMin.TextChanged -= this.textBox_run_angleMin_TextChanged;
                // Convert.ToString(double) formats with the current culture, giving the same text
                // SetupRunParamTab produces with ToString.
                this.textBox_run_angleMin.Text =
                    Convert.ToString(
                    Subject.RunParam_AngleMin);
                this.textBox_run_angleMin.TextChanged += this.textBox_run_angleMin_TextChanged;

                this.textBox_run_angleMax.TextChanged -= this.textBox_run_angleMax_TextChanged;
                this.textBox_run_angleMax.Text =
                    Convert.ToString(
                    Subject.RunParam_AngleMax);
                this.textBox_run_angleMax.TextChanged += this.textBox_run_angleMax_TextChanged;

                this.textBox_run_scaleMin.TextChanged -= this.textBox_run_scaleMin_TextChanged;
                this.textBox_run_scaleMin.Text =
                   Convert.ToString(
                   Subject.RunParam_ScaleMin);
                this.textBox_run_scaleMin.TextChanged += this.textBox_run_scaleMin_TextChanged;

                this.textBox_run_scaleMax.TextChanged -= this.textBox_run_scaleMax_TextChanged;
                this.textBox_run_scaleMax.Text =
                   Convert.ToString(
                   Subject.RunParam_ScaleMax);
                this.textBox_run_scaleMax.TextChanged += this.textBox_run_scaleMax_TextChanged;

                this.textBox_run_minScore.TextChanged -= this.textBox_run_minScore_TextChanged;
                this.textBox_run_minScore.Text =
                   Convert.ToString(
                   Subject.RunParam_ScoreMin);
                this.textBox_run_minScore.TextChanged += this.textBox_run_minScore_TextChanged;

                this.textBox_run_maxNumber.TextChanged -= this.textBox_run_maxNumber_TextChanged;
                this.textBox_run_maxNumber.Text =
                   Convert.ToString(
                   Subject.RunParam_SearchNumberMax);
                this.textBox_run_maxNumber.TextChanged += this.textBox_run_maxNumber_TextChanged;

                // The overlap ratio and max-time boxes have no TextChanged handler to suspend, so
                // they are set directly.
                this.textBox_run_overlapRatio.Text =
                   Subject.RunParam_OverlapRatio.ToString("0.00");

                // Max time is shown as a plain integer string, the form
                // textBox_runParam_maxTime_Leave parses with long.Parse.
                this.textBox_runParam_maxTime.Text = 
                   Subject.RunParam_MaxTime.ToString();

                this.checkBox_polarity.CheckedChanged -= this.checkBox_polarity_CheckedChanged;
                
                    // This is the same inversion as in SetupRunParamTab, written as a negation:
                    // RunParam_Polarity true leaves the box unchecked.
                    this.checkBox_polarity.Checked =(! Subject.RunParam_Polarity);
                
                this.checkBox_polarity.CheckedChanged += this.checkBox_polarity_CheckedChanged;


                // UpdateModelRoiParams and OriginChanged read Subject without checks of their own
                // and rely on the check at the top of this method.
                UpdateModelRoiParams();

                OriginChanged();


                // Search region type index: 0 hides all region parameters, 1 shows the
                // rotated-rectangle group, and any other value shows the circle group.
                // comboBox_regionShape_SelectedIndexChanged uses the same mapping.
                this.comboBox_regionShape.SelectedIndexChanged -= this.comboBox_regionShape_SelectedIndexChanged;
                // The combo holds three items, so RunParam_SearchRegionType must be 0, 1 or 2.
                // ComboBox throws ArgumentOutOfRangeException for any index outside −1 to the last
                // item.
                this.comboBox_regionShape.SelectedIndex = Subject.RunParam_SearchRegionType;
                if (this.comboBox_regionShape.SelectedIndex == 0)
                {
                    this.groupBox_regionParam.Visible = false;
                }
                else
                {
                    this.groupBox_regionParam.Visible = true;
                    if (this.comboBox_regionShape.SelectedIndex == 1)
                    {
                        this.groupBox_regionParam_RotRectangle.Visible = true;
                        this.groupBox_regionParam_circle.Visible = false;
                    }
                    else
                    {
                        this.groupBox_regionParam_RotRectangle.Visible = false;
                        this.groupBox_regionParam_circle.Visible = true;
                    }
                }
                // The shape index is set before AddSpaceNameFromImage runs, because that method
                // reads comboBox_regionShape.SelectedIndex to decide which region's stored space
                // name to show.
                this.comboBox_regionShape.SelectedIndexChanged += this.comboBox_regionShape_SelectedIndexChanged;

                this.checkBox_train_displayCoarse.CheckedChanged -= this.checkBox_train_displayCoarse_CheckedChanged;
                // Each display check box is loaded with its handler detached, so loading does not
                // write the same flag back to the tool.
                this.checkBox_train_displayCoarse.Checked = Subject.Display_train_coarseContour;
                this.checkBox_train_displayCoarse.CheckedChanged += this.checkBox_train_displayCoarse_CheckedChanged;
                
                this.checkBox_train_displayFine.CheckedChanged -= this.checkBox_train_displayFine_CheckedChanged;
                this.checkBox_train_displayFine.Checked = Subject.Display_train_fineContour;
                this.checkBox_train_displayFine.CheckedChanged += this.checkBox_train_displayFine_CheckedChanged;

                
                this.checkBox_run_displayContour.CheckedChanged -= this.checkBox_run_displayContour_CheckedChanged;
                this.checkBox_run_displayContour.Checked = Subject.Display_run_contour;
                this.checkBox_run_displayContour.CheckedChanged += this.checkBox_run_displayContour_CheckedChanged;

                this.checkBox_run_displayOrigin.CheckedChanged -= this.checkBox_run_displayOrigin_CheckedChanged;
                this.checkBox_run_displayOrigin.Checked = Subject.Display_run_origin;
                this.checkBox_run_displayOrigin.CheckedChanged += this.checkBox_run_displayOrigin_CheckedChanged;

                this.checkBox_run_displayRoi.CheckedChanged -= this.checkBox_run_displayRoi_CheckedChanged;
                this.checkBox_run_displayRoi.Checked = Subject.Display_run_roi;
                this.checkBox_run_displayRoi.CheckedChanged += this.checkBox_run_displayRoi_CheckedChanged;
                

                // The space-name list is built from the input image's coordinate tree, so it is
                // rebuilt on every refresh of these fields.
                AddSpaceNameFromImage(Subject.InputImage);
                // Runs after the space-name list is built, so the region boxes are filled last. It
                // skips each region shape whose object on the tool is null.
                UpdateSearchRegionText();

            }
        }

        /// <summary>
        /// This method reads Subject without a null check. Its callers check for null first.
        /// </summary>
        private void UpdateModelRoiParams()
        {
            // Detaching keeps the load from running
            // checkBox_train_autoEdgeThreshold_CheckedChanged, which would write the flag back and
            // toggle the threshold box.
            this.checkBox_train_autoEdgeThreshold.CheckedChanged -= this.checkBox_train_autoEdgeThreshold_CheckedChanged;
            this.checkBox_train_autoEdgeThreshold.Checked = Subject.ModelParam_AutoEdgeThreshold;
            this.checkBox_train_autoEdgeThreshold.CheckedChanged += this.checkBox_train_autoEdgeThreshold_CheckedChanged;

            // The threshold box is turned off while automatic edge threshold is on, so a typed
            // value cannot compete with the automatic one.
            this.textBox_train_edgeThreshold.Text = Convert.ToString(
                Subject.ModelParam_EdgeThreshold
                );
            // The threshold box has no TextChanged handler and is filled directly. Only its
            // Enabled state follows the flag here.
            if (Subject.ModelParam_AutoEdgeThreshold)
            {
                this.textBox_train_edgeThreshold.Enabled = false;
            }
            else
            {
                this.textBox_train_edgeThreshold.Enabled = true;
            }

            this.comboBox_train_roiShape.SelectedIndexChanged -= this.comboBox_train_roiShape_SelectedIndexChanged;
            // The model shape combo holds two items, so ModelParam_RoiShape must be 0 or 1. The
            // handler is detached so that loading the shape does not write it back.
            comboBox_train_roiShape.SelectedIndex = Subject.ModelParam_RoiShape;
            this.comboBox_train_roiShape.SelectedIndexChanged += this.comboBox_train_roiShape_SelectedIndexChanged;

            // The model region boxes commit in their Leave handlers, so Leave is the event
            // suspended while they are filled.
            this.textBox_train_roiCenterX.Leave -= this.textBox_train_roiCenterX_Leave;
            this.textBox_train_roiCenterX.Text = Convert.ToString(
                Subject.ModelParam_Roi_Cog_CenterX
                );
            this.textBox_train_roiCenterX.Leave += this.textBox_train_roiCenterX_Leave;

            this.textBox_train_roiCenterY.Leave -= this.textBox_train_roiCenterY_Leave;
            this.textBox_train_roiCenterY.Text = Convert.ToString(
                Subject.ModelParam_Roi_Cog_CenterY
                );
            this.textBox_train_roiCenterY.Leave += this.textBox_train_roiCenterY_Leave;

            this.textBox_train_roi_widthOrRadius.Leave -= this.textBox_train_roi_widthOrRadius_Leave;
            // Model region shape 0 is the rotated rectangle, and it uses width, height and angle.
            // Any other value is a circle, where the shared box holds the radius and height and
            // angle are hidden.
            if (Subject.ModelParam_RoiShape == 0)
            {
                // For the rectangle, the shared label shows the width caption, and the height box,
                // the angle box and the angle unit button are made visible.
                this.label_train_roi_widthOrradius.Text = "宽度";
                this.label_train_roi_height.Visible = true;
                this.textBox_train_roi_height.Visible = true;
                this.label_train_roi_angle.Visible = true;
                this.textBox_train_roi_angle.Visible = true;
                this.button_train_roi_angle.Visible = true;

                this.textBox_train_roi_widthOrRadius.Text = Convert.ToString(
               Subject.ModelParam_Roi_CogRotRectangle_Width
               );
            }
            else
            {
                this.label_train_roi_widthOrradius.Text = "半径";
                this.label_train_roi_height.Visible = false;
                this.textBox_train_roi_height.Visible = false;
                this.label_train_roi_angle.Visible = false;
                this.textBox_train_roi_angle.Visible = false;
                this.button_train_roi_angle.Visible = false;

                // The shared box shows the circle radius. The rectangle width stays stored on the
                // tool and reappears when the shape is switched back to 0.
                this.textBox_train_roi_widthOrRadius.Text = Convert.ToString(
                Subject.ModelParam_Roi_CogCircle_Radius
                );
            }
            this.textBox_train_roi_widthOrRadius.Leave += this.textBox_train_roi_widthOrRadius_Leave;

            this.textBox_train_roi_height.Leave -= this.textBox_train_roi_height_Leave;
            // The height box is filled for both shapes. With the circle chosen it is hidden, but
            // it still holds the rectangle height.
            this.textBox_train_roi_height.Text = Convert.ToString(
                Subject.ModelParam_Roi_CogRotRectangle_Height
                );
            this.textBox_train_roi_height.Leave += this.textBox_train_roi_height_Leave;

            this.textBox_train_roi_angle.Leave -= this.textBox_train_roi_angle_Leave;

            // The unit button's caption decides the unit. With the caption "角度°" the stored value
            // is shown as is; otherwise it is multiplied by 180/π.
            if (this.button_train_roi_angle.Text == "角度°")
            {
                this.textBox_train_roi_angle.Text = Convert.ToString(
                Subject.ModelParam_Roi_CogRotRectangle_Angle
                );
            }
            else
            {
                this.textBox_train_roi_angle.Text = Convert.ToString(
                Subject.ModelParam_Roi_CogRotRectangle_Angle * 180.0 / Math.PI
                );
            }
            this.textBox_train_roi_angle.Leave += this.textBox_train_roi_angle_Leave;
        }

        /// <summary>
        /// Copies OriginX, OriginY and OriginAngle into their boxes with the TextChanged handlers
        /// detached. It has no null check of its own and relies on its callers.
        /// </summary>
        private void OriginChanged()
        {
            this.textBox_originX.TextChanged -= this.textBox_originX_TextChanged;
            // X and Y are shown as stored, with no unit conversion, in Convert.ToString's
            // current-culture form.
            this.textBox_originX.Text = Convert.ToString(
                        Subject.OriginX
                        );
            this.textBox_originX.TextChanged += this.textBox_originX_TextChanged;

            this.textBox_originY.TextChanged -= this.textBox_originY_TextChanged;
            this.textBox_originY.Text = Convert.ToString(
                        Subject.OriginY
                        );
            this.textBox_originY.TextChanged += this.textBox_originY_TextChanged;

            this.textBox_originAngle.TextChanged -= this.textBox_originAngle_TextChanged;
            // Same caption test as the model angle: the caption "角度°" shows OriginAngle unchanged,
            // and any other caption shows it in degrees.
            if (this.button_originAngle.Text == "角度°")
            {
                this.textBox_originAngle.Text = Convert.ToString(
                        Subject.OriginAngle
                        );
            }
            else
            {
                this.textBox_originAngle.Text = Convert.ToString(
                    Subject.OriginAngle * 180.0 / Math.PI
                    );
            }
            this.textBox_originAngle.TextChanged += this.textBox_originAngle_TextChanged;
        }

        /// <summary>
        /// Returns without touching the list when there is no input image, so the previous entries
        /// stay in place.
        /// </summary>
        private void AddSpaceNameFromImage(CogImage8Grey inputImage)
        {
            if (inputImage == null)
            {
                return;
            }
            // Detaching matters here because Items.Clear resets the selection, and each index set
            // below would otherwise run ConvertSearchRoiSpaceName on the tool.
            this.comboBox_regionSpaceName.SelectedIndexChanged -= this.comboBox_regionSpaceName_SelectedIndexChanged;
            this.comboBox_regionSpaceName.Items.Clear();

            // The first three entries are fixed. comboBox_regionSpaceName_SelectedIndexChanged
            // maps indexes 0 to 2 back to space names by position, so their order must not change.
            this.comboBox_regionSpaceName.Items.Add("根坐标系 @ 相机");
            // The texts at positions 1 and 2 are also the stored space names, so the selection
            // match below compares them directly.
            this.comboBox_regionSpaceName.Items.Add("根坐标系 @ 像素");
            this.comboBox_regionSpaceName.Items.Add("根坐标系 @ 图像");
            
            // AllChildNames lists the names under the root "@". The result may be null or empty,
            // and then only the three fixed entries remain.
            CogStringCollection allNames = inputImage.CoordinateSpaceTree.AllChildNames("@", CogSpaceTreePathnameConstants.All, false);
            if (allNames != null && allNames.Count > 0)
            {
                foreach (string name in allNames)
                {
                    // The bare root name "@" is skipped because index 0 already stands for the
                    // root.
                    if (name != "@")
                    {
                        this.comboBox_regionSpaceName.Items.Add(name);
                    }
                }
            }

            // Region type 0, with no search region, leaves selName empty. That falls through to
            // the last branch and blanks the combo text.
            string selName = "";
            // Index 1 is the rotated rectangle and index 2 the circle, the same mapping
            // comboBox_regionShape_SelectedIndexChanged uses.
            if (this.comboBox_regionShape.SelectedIndex == 1)
            {
                selName = Subject.SearchRoi_RotRectangle.SelectedSpaceName;
            }
            else if (this.comboBox_regionShape.SelectedIndex == 2)
            {
                selName = Subject.SearchRoi_Circle.SelectedSpaceName;
            }

            // Index 0 is matched against "根坐标系" and not against its display text "根坐标系 @ 相机". A
            // stored name of "根坐标系 @ 相机" falls through and is shown only as free text.
            if (selName == "根坐标系" && this.comboBox_regionSpaceName.Items.Count > 0)
            {
                // The Count guards always hold here, because the three fixed entries were added
                // above.
                this.comboBox_regionSpaceName.SelectedIndex = 0;
            }
            else if (selName == "根坐标系 @ 像素" && this.comboBox_regionSpaceName.Items.Count > 1)
            {
                this.comboBox_regionSpaceName.SelectedIndex = 1;
            }
            else if (selName == "根坐标系 @ 图像" && this.comboBox_regionSpaceName.Items.Count > 2)
            {
                this.comboBox_regionSpaceName.SelectedIndex = 2;
            }
            else
            {
                // Names from the image's coordinate tree are shown as text and not selected by
                // index, so SelectedIndexChanged does not fire here.
                this.comboBox_regionSpaceName.Text = selName;
            }
            
            // Reattached last, so only selections the operator makes reach the tool.
            this.comboBox_regionSpaceName.SelectedIndexChanged += this.comboBox_regionSpaceName_SelectedIndexChanged;
        }

        /// <summary>
        /// Copies the geometry of both search-region shapes into their boxes. Each write sits
        /// between a detach and a reattach of that box's TextChanged handler.
        /// </summary>
        private void UpdateSearchRegionText()
        {
            if(Subject == null)
            {
                return;
            }
            // Both region shapes are filled whenever they exist, whichever one is visible, so
            // switching shape shows current values at once.
            if (Subject.SearchRoi_RotRectangle != null)
            {
                this.textBox_region_rotRectangle_x.TextChanged -= this.textBox_region_rotRectangle_x_TextChanged;
                // Centres are shown with plain ToString, while the Leave handlers restore them
                // with "0.000" after a parse error, so the same value can appear with different
                // digits.
                this.textBox_region_rotRectangle_x.Text = Subject.SearchRoi_RotRectangle.CenterX.ToString();
                this.textBox_region_rotRectangle_x.TextChanged += this.textBox_region_rotRectangle_x_TextChanged;

                this.textBox_region_rotRectangle_y.TextChanged -= this.textBox_region_rotRectangle_y_TextChanged;
                this.textBox_region_rotRectangle_y.Text = Subject.SearchRoi_RotRectangle.CenterY.ToString();
                this.textBox_region_rotRectangle_y.TextChanged += this.textBox_region_rotRectangle_y_TextChanged;

                this.textBox_region_rotRectangle_width.TextChanged -= this.textBox_region_rotRectangle_width_TextChanged;
                // SideXLength fills the width box and SideYLength the height box. The width and
                // height Leave handlers write back in the same pairing through
                // SearchRoi_RotRectangle_Width and SearchRoi_RotRectangle_Height.
                this.textBox_region_rotRectangle_width.Text = Subject.SearchRoi_RotRectangle.SideXLength.ToString();
                this.textBox_region_rotRectangle_width.TextChanged += this.textBox_region_rotRectangle_width_TextChanged;

                this.textBox_region_rotRectangle_height.TextChanged -= this.textBox_region_rotRectangle_height_TextChanged;
                this.textBox_region_rotRectangle_height.Text = Subject.SearchRoi_RotRectangle.SideYLength.ToString();
                this.textBox_region_rotRectangle_height.TextChanged += this.textBox_region_rotRectangle_height_TextChanged;

                this.textBox_region_rotRectangle_angle.TextChanged -= this.textBox_region_rotRectangle_angle_TextChanged;
                // Same caption test as the model and origin angles: the caption "角度°" shows
                // Rotation in radians, and any other caption shows it in degrees.
                if (this.button_search_rotRect_angle.Text != "角度°")
                {
                    // For example, a Rotation of 1.5708 radians shows as about 90 when the caption
                    // is not "角度°".
                    this.textBox_region_rotRectangle_angle.Text = (Subject.SearchRoi_RotRectangle.Rotation * 180.0 / Math.PI).ToString();
                }
                else
                {
                    this.textBox_region_rotRectangle_angle.Text = Subject.SearchRoi_RotRectangle.Rotation.ToString();
                }
                this.textBox_region_rotRectangle_angle.TextChanged += this.textBox_region_rotRectangle_angle_TextChanged;
            }
            if (Subject.SearchRoi_Circle != null)
            {
                this.textBox_region_circle_x.TextChanged -= this.textBox_region_circle_x_TextChanged;
                // The circle boxes are filled even while the rectangle group is visible, so both
                // shapes stay current.
                this.textBox_region_circle_x.Text = Subject.SearchRoi_Circle.CenterX.ToString();
                this.textBox_region_circle_x.TextChanged += this.textBox_region_circle_x_TextChanged;

                this.textBox_region_circle_y.TextChanged -= this.textBox_region_circle_y_TextChanged;
                this.textBox_region_circle_y.Text = Subject.SearchRoi_Circle.CenterY.ToString();
                this.textBox_region_circle_y.TextChanged += this.textBox_region_circle_y_TextChanged;

                this.textBox_region_circle_radius.TextChanged -= this.textBox_region_circle_radius_TextChanged;
                this.textBox_region_circle_radius.Text = Subject.SearchRoi_Circle.Radius.ToString();
                this.textBox_region_circle_radius.TextChanged += this.textBox_region_circle_radius_TextChanged;
            }
        }
        #endregion

        #region Edge parameter UI callbacks

        /// <summary>
        /// 抓图按钮：把当前输入图像设为训练图像
        /// </summary>
        private void button_snapTrainImage_Click(System.Object sender, System.EventArgs e)
        {
            // This is the same condition ImageUpdateControlStatus uses to enable this button.
            if ((Subject != null) && (Subject.InputImage != null))
            { 
                // Assigning the train image lets the tool raise its train-image flag.
                // SubjectValuesChanged then turns the train group on through SetupSettingsTab.
                Subject.TrainImage = Subject.InputImage;
            }
        }
        #region  --------

        /// <summary>
        /// Backspace (character 8) and '-' always pass, and every other non-digit is marked handled
        /// so it never reaches the box. '-' is accepted at any position, so text such as "5-" can
        /// reach textBox_run_angleMin_Leave, whose parse then fails and falls back to 0.
        /// </summary>
        private void textBox_run_angleMin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Same filter as the angle-min box. Text here that does not parse falls back to 0 in
        /// textBox_run_angleMax_Leave.
        /// </summary>
        private void textBox_run_angleMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// For scales, '.' is accepted in place of '-', so a negative value cannot be typed.
        /// Several dots can be typed, and text such as "1.2.3" then fails to parse on Leave.
        /// </summary>
        private void textBox_run_scaleMin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Same filter as the scale-min box: digits, '.' and Backspace.
        /// </summary>
        private void textBox_run_scaleMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// The score uses the same digits-and-dot filter. The 0.30 to 1.0 range is applied only on
        /// Leave.
        /// </summary>
        private void textBox_run_minScore_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Only digits and Backspace pass, matching the whole-number count that
        /// textBox_run_maxNumber_Leave parses with int.TryParse.
        /// </summary>
        private void textBox_run_maxNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Origin values accept digits, '.', '-' and Backspace, so negative and fractional origins
        /// can be typed.
        /// </summary>
        private void textBox_originX_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.')  && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_originY_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// The filter cannot tell degrees from radians. The unit is taken from button_originAngle's
        /// caption when the value is read on Leave.
        /// </summary>
        private void textBox_originAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Model region centres accept the same characters as the origin boxes.
        /// </summary>
        private void textBox_train_roiCenterX_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_train_roiCenterY_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// '-' passes here as it does in the centre boxes, and
        /// textBox_train_roi_widthOrRadius_Leave writes whatever value parses, with no range test.
        /// </summary>
        private void textBox_train_roi_widthOrRadius_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_train_roi_height_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Same filter as the other model region boxes. The unit is decided by
        /// button_train_roi_angle's caption on Leave.
        /// </summary>
        private void textBox_train_roi_angle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Empty. The refresh methods still detach and reattach it around each write they make, so
        /// any logic added here would run only for operator typing.
        /// </summary>
        private void textBox_run_angleMin_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Empty, like the angle-min handler; the value is committed in the Leave and KeyDown
        /// handlers.
        /// </summary>
        private void textBox_run_angleMax_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_run_scaleMin_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_run_scaleMax_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_run_minScore_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_run_maxNumber_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Inverts the check box the same way the refresh code does: checked writes
        /// RunParam_Polarity false, and unchecked writes true.
        /// </summary>
        private void checkBox_polarity_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            if(checkBox_polarity.Checked)
            {
                Subject.RunParam_Polarity = false;
            }
            
            else
            {
                Subject.RunParam_Polarity = true;
            }
            // The tool is asked to re-apply its run parameters after each run-limit change. The
            // handlers below do the same after writing RunParam values.
            Subject.ConfigToolRunParam();
        }

        /// <summary>
        /// Empty. Origin values are committed in the Leave handlers and on Return.
        /// </summary>
        private void textBox_originX_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_originY_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_originAngle_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Empty. The model region boxes commit in their Leave handlers.
        /// </summary>
        private void textBox_train_roiCenterX_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_train_roiCenterY_TextChanged(object sender, EventArgs e)
        {
        }
        private void textBox_train_roi_widthOrRadius_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_train_roi_height_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_train_roi_angle_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Empty handler, wired to the combo's TabIndexChanged event in InitializeComponent.
        /// </summary>
        private void comboBox_train_roiShape_TabIndexChanged(object sender, EventArgs e)
        {

        }
        private void comboBox_train_roiShape_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler does not check Subject for null, so a shape change on an unbound
            // control reaches Subject with no subject set.
            int selIndex = Convert.ToInt32(comboBox_train_roiShape.SelectedIndex);
            // Only the shape is written here. The label and visibility changes for the new shape
            // come from UpdateModelRoiParams, which runs on the trained-state flag or on a full
            // refresh.
            Subject.ModelParam_RoiShape = selIndex;
        }


        /// <summary>
        /// Search-region centres accept digits, '.', '-' and Backspace.
        /// </summary>
        private void textBox_region_rotRectangle_x_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_region_rotRectangle_y_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Width and height leave out '-', and their Leave handlers also reject zero or negative
        /// sizes.
        /// </summary>
        private void textBox_region_rotRectangle_width_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') )
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_region_rotRectangle_height_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') )
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// The angle accepts '-', so negative rotations can be typed in either unit.
        /// </summary>
        private void textBox_region_rotRectangle_angle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_region_circle_x_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_region_circle_y_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.') && (e.KeyChar != '-'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// The radius filter also leaves out '-'.
        /// </summary>
        private void textBox_region_circle_radius_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Empty. Search-region values are committed in the Leave handlers and on Return.
        /// </summary>
        private void textBox_region_rotRectangle_x_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_rotRectangle_y_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_rotRectangle_width_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_rotRectangle_height_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_rotRectangle_angle_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_circle_x_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_circle_y_TextChanged(object sender, EventArgs e)
        {

        }
        private void textBox_region_circle_radius_TextChanged(object sender, EventArgs e)
        {

        }
        private void comboBox_regionSpaceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            // -1 means no item is selected, as right after Items.Clear.
            int selIndex = this.comboBox_regionSpaceName.SelectedIndex;
            // With no input image there is no coordinate tree to convert into, so the selection is
            // ignored.
            if (selIndex == -1 || this.Subject.InputImage == null)
            {
                return;
            }

            try
            {

                string selSpaceName = null;
                // Indexes 0 to 2 are the fixed root entries added first in AddSpaceNameFromImage.
                // Any higher index is a name from the image's tree.
                if (selIndex == 0)
                {
                    selSpaceName = "根坐标系";
                }
                else if (selIndex == 1)
                {
                    selSpaceName = "根坐标系 @ 像素";
                }
                else if (selIndex == 2)
                {
                    selSpaceName = "根坐标系 @ 图像";
                }
                else
                {
                    // A tree name is passed as the item's own text, so the list entry and the name
                    // the tool receives are the same string.
                    selSpaceName = this.comboBox_regionSpaceName.SelectedItem.ToString();
                }
                // Any exception from the conversion is swallowed, so a name the tool cannot
                // resolve leaves the search region unchanged and shows no message.
                Subject.ConvertSearchRoiSpaceName(selSpaceName);
            }
            catch
            {

            }
        }

        private void comboBox_regionShape_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 only hides the parameter group. The region type 0 is still written at the
            // end of the method.
            int selIndex = this.comboBox_regionShape.SelectedIndex;
            if (selIndex == 0)
            {
                this.groupBox_regionParam.Visible = false;
            }
            else
            {
                this.groupBox_regionParam.Visible = true;
                string selName = "";
                if (selIndex == 1)
                {
                    this.groupBox_regionParam_RotRectangle.Visible = true;
                    this.groupBox_regionParam_circle.Visible = false;
                    // Each region shape keeps its own selected space name. Switching shape brings
                    // the combo in line with the stored name for that shape.
                    selName = Subject.SearchRoi_RotRectangle.SelectedSpaceName;
                }
                else
                {
                    this.groupBox_regionParam_RotRectangle.Visible = false;
                    this.groupBox_regionParam_circle.Visible = true;
                    selName = Subject.SearchRoi_Circle.SelectedSpaceName;
                }
                // The fixed root names map to positions 0 to 2, as in AddSpaceNameFromImage.
                // Setting SelectedIndex to a different value runs
                // comboBox_regionSpaceName_SelectedIndexChanged, so the tool converts the region
                // into that space.
                if (selName == "根坐标系")
                {
                    this.comboBox_regionSpaceName.SelectedIndex = 0;
                }
                else if (selName == "根坐标系 @ 像素")
                {
                    this.comboBox_regionSpaceName.SelectedIndex = 1;
                }
                else if (selName == "根坐标系 @ 图像")
                {
                    this.comboBox_regionSpaceName.SelectedIndex = 2;
                }
                else
                {
                    bool flg = false;
                    // The search starts at 3 to skip the fixed root entries, which are matched
                    // above.
                    for (int i = 3; i < this.comboBox_regionSpaceName.Items.Count; i++)
                    {
                        // The match is exact, case-sensitive string equality against each item's
                        // text.
                        if (selName == this.comboBox_regionSpaceName.Items[i].ToString())
                        {
                            this.comboBox_regionSpaceName.SelectedIndex = i;
                            flg = true;
                            break;
                        }
                    }
                    // A stored name missing from the current list is reset to the root, both in
                    // the combo and on the region, so the two do not disagree.
                    if (!flg)
                    {
                        this.comboBox_regionSpaceName.SelectedIndex = 0;
                        if (selIndex == 1)
                        {
                            Subject.SearchRoi_RotRectangle.SelectedSpaceName = "根坐标系";
                        }
                        else
                        {
                            Subject.SearchRoi_Circle.SelectedSpaceName = "根坐标系";
                        }
                    }
                }
            }
            // The region type is written last, after the stored space name may have been reset to
            // the root.
            Subject.RunParam_SearchRegionType = selIndex;
        }
        /// <summary>
        /// Adds a rectangle train region through the tool. This control refreshes no box here, so
        /// any change on screen comes from the tool's change events.
        /// </summary>
        private void button_train_addMask_rotRectangle_Click(object sender, EventArgs e)
        {
            Subject.AddARotRectangleTrainRegion();
        }
        private void button_train_addMask_circle_Click(object sender, EventArgs e)
        {
            Subject.AddACircleTrainRegion();
        }
        /// <summary>
        /// Resets the train regions through the tool. The model region boxes reload when the
        /// trained-state flag arrives.
        /// </summary>
        private void button_train_reset_Click(object sender, EventArgs e)
        {
            Subject.ResetTrainRegion();
        }
        private void button_train_Click(object sender, EventArgs e)
        {
            // Training runs inside this click handler. The status label changes only when the
            // trained-state flag reaches SubjectValuesChanged.
            Subject.Train();
        }
        /// <summary>
        /// Parses the text, clamps it to −180..180, pushes the min down when needed, then writes
        /// both ends. For example, 270 with a min of 30 gives 180 and 30, and −200 with a min of 30
        /// gives −180 and pulls the min to −180.
        /// </summary>
        private void textBox_run_angleMax_Leave(object sender, EventArgs e)
        {
            // An empty box is filled with the default of 10 degrees before parsing.
            if (this.textBox_run_angleMax.Text == "")
            {
                // The default is written into the box, so the box and the tool show the same 10
                // afterwards.
                this.textBox_run_angleMax.Text = 10.ToString();
            }
            double angleMax = 0.0;
            try
            {
                angleMax = double.Parse(this.textBox_run_angleMax.Text);
            }
            catch
            {
                // Unparsable text falls back to 0 degrees silently, unlike most fields here, which
                // show a message.
                angleMax = 0.0;
            }
            // Angles are clamped to −180..180 degrees. For example, 270 becomes 180.
            if (angleMax > 180.0)
            {
                angleMax = 180.0;
            }
            if (angleMax < -180.0)
            {
                angleMax = -180.0;
            }
            // Writing back normalises the text; for example, "0090" becomes "90".
            this.textBox_run_angleMax.Text = angleMax.ToString();
            if(Convert.ToDouble(this.textBox_run_angleMin.Text) > angleMax)
            {
                this.textBox_run_angleMin.TextChanged -= this.textBox_run_angleMin_TextChanged;
                this.textBox_run_angleMin.Text = Convert.ToString(angleMax);
                this.textBox_run_angleMin.TextChanged += this.textBox_run_angleMin_TextChanged;
            }
            if (Subject != null)
            {
                // Both ends are written together from the boxes, so the tool always gets the pair
                // after the min ≤ max adjustment.
                Subject.RunParam_AngleMax = Convert.ToDouble(this.textBox_run_angleMax.Text);
                // Max is written before min, and both are read from the boxes after the min has
                // been adjusted.
                Subject.RunParam_AngleMin = Convert.ToDouble(this.textBox_run_angleMin.Text);

                // ConfigToolRunParam follows each change of the run limits, so the tool takes up
                // both new ends together.
                Subject.ConfigToolRunParam();
            }
        }
        /// <summary>
        /// Works in two layers: the inner catch handles max text that does not parse, and the outer
        /// catch handles anything thrown afterwards, such as a scale-min box that does not parse.
        /// </summary>
        private void textBox_run_scaleMax_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_scaleMax.Text == "")
            {
                // An empty max becomes 0, which the 0.5 floor below raises to 0.5.
                this.textBox_run_scaleMax.Text = 0.ToString();
            }
            try
            {
                double scaleMax = 1.5;
                try
                {
                    scaleMax = double.Parse(this.textBox_run_scaleMax.Text);
                }
                catch
                {
                    MessageBox.Show("请输入正确的参数！");
                    // The restored text uses "0.000", so 1.2 shows as 1.200.
                    this.textBox_run_scaleMax.Text = Subject.RunParam_ScaleMax.ToString("0.000");
                    return;
                }
                // Scale is clamped to 0.5..1.5. For example, 2 becomes 1.5.
                if (scaleMax < 0.5)
                {
                    scaleMax = 0.5;
                }
                if (scaleMax > 1.5)
                {
                    scaleMax = 1.5;
                }
                this.textBox_run_scaleMax.Text = scaleMax.ToString();
                // For example, a max of 0.8 with a min box of 1.2 lowers the min to 0.8, so min ≤
                // max holds.
                if (Convert.ToDouble(this.textBox_run_scaleMin.Text) > scaleMax)
                {
                    this.textBox_run_scaleMin.TextChanged -= this.textBox_run_scaleMin_TextChanged;
                    this.textBox_run_scaleMin.Text = Convert.ToString(scaleMax);
                    this.textBox_run_scaleMin.TextChanged += this.textBox_run_scaleMin_TextChanged;
                }
            }
            catch
            {
                // The outer catch resets both boxes to 1 and then falls through, so the tool
                // receives 1 for both ends.
                this.textBox_run_scaleMin.TextChanged -= this.textBox_run_scaleMin_TextChanged;
                this.textBox_run_scaleMin.Text = Convert.ToString(1);
                this.textBox_run_scaleMin.TextChanged += this.textBox_run_scaleMin_TextChanged;

                this.textBox_run_scaleMax.TextChanged -= this.textBox_run_scaleMax_TextChanged;
                this.textBox_run_scaleMax.Text = Convert.ToString(1);
                this.textBox_run_scaleMax.TextChanged += this.textBox_run_scaleMax_TextChanged;
            }
            if (Subject != null)
            {
                // When parsing fails, the inner catch has already returned, so a failed parse
                // never reaches the tool.
                Subject.RunParam_ScaleMax = Convert.ToDouble(this.textBox_run_scaleMax.Text);
                Subject.RunParam_ScaleMin = Convert.ToDouble(this.textBox_run_scaleMin.Text);
                Subject.ConfigToolRunParam();
            }
        }
        private void checkBox_train_autoEdgeThreshold_CheckedChanged(object sender, EventArgs e)
        {
            // The threshold box follows the flag the same way UpdateModelRoiParams sets it:
            // disabled while automatic mode is on.
            bool texChg = this.checkBox_train_autoEdgeThreshold.Checked;
            // Only the flag is written here. The threshold value is kept and is used again when
            // automatic mode is turned off.
            Subject.ModelParam_AutoEdgeThreshold = texChg;
            if (texChg)
            {
                this.textBox_train_edgeThreshold.Enabled = false;
            }
            else
            {
                this.textBox_train_edgeThreshold.Enabled = true;
            }
        }
        /// <summary>
        /// Only digits and Backspace pass, because the threshold is parsed as an int.
        /// </summary>
        private void textBox_train_edgeThreshold_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }
        private void textBox_train_edgeThreshold_Leave(object sender, EventArgs e)
        {
            // This tests and fills the scale-max box, not the threshold box, so an empty threshold
            // box is handled by the int.Parse catch below, which sets it to 10.
            if (this.textBox_run_scaleMax.Text == "")
            {
                this.textBox_run_scaleMax.Text = 0.ToString();
            }
            // 10 is both the fallback after a failed parse and the lower clamp.
            int threshold = 10;
            try
            {
                // int.Parse throws for empty text and for digit strings too large for an int. Both
                // reach the catch, so "99999999999" ends as 10, not 1000.
                threshold = int.Parse(this.textBox_train_edgeThreshold.Text);
                // The edge threshold is clamped to 10..1000. For example, 5 becomes 10 and 2000
                // becomes 1000.
                if (threshold <= 10)
                {
                    threshold = 10;
                }
                // For example, 1500 becomes 1000.
                if (threshold > 1000)
                {
                    threshold = 1000;
                }
                this.textBox_train_edgeThreshold.Text = (threshold).ToString();
            }
            catch
            {
                threshold = 10;
                this.textBox_train_edgeThreshold.Text = Convert.ToString(threshold);
            }
            if (Subject != null)
            {
                // The value is written only when it changed, so leaving the box without an edit
                // does not make the tool report a train-parameter change.
                if (Subject.ModelParam_EdgeThreshold != threshold)
                {
                    // No ConfigTool call follows. The threshold is a model parameter and is
                    // written straight to the property.
                    Subject.ModelParam_EdgeThreshold = threshold;
                }
            }
        }
        /// <summary>
        /// Parses, clamps to 0.30..1.0 and writes RunParam_ScoreMin. For example, "1.5" becomes
        /// 1.0, and "0.85" is kept.
        /// </summary>
        private void textBox_run_minScore_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_minScore.Text == "")
            {
                // An empty box is filled with the default score of 0.85.
                this.textBox_run_minScore.Text = 0.85.ToString();
            }
            double minScore = 0.0;
            try
            {
                minScore = double.Parse(this.textBox_run_minScore.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                // The restored text uses "0.00", so 0.5 shows as 0.50.
                this.textBox_run_minScore.Text = Subject.RunParam_ScoreMin.ToString("0.00");
                return;
            }
            // The minimum score is clamped to 0.30..1.0. For example, 0.1 becomes 0.30.
            if (minScore >= 1.0)
            {
                minScore = 1.0;
            }
            if (minScore < 0.30)
            {
                minScore = 0.30;
            }
            this.textBox_run_minScore.Text = minScore.ToString();
            if (Subject != null)
            {
                // Parses the text written just above, so the tool gets the clamped value.
                Subject.RunParam_ScoreMin = Convert.ToDouble(this.textBox_run_minScore.Text);
                Subject.ConfigToolRunParam();
            }
        }
        /// <summary>
        /// Empty text becomes 1 before parsing. A typed "0" becomes 1, and "35" becomes 20.
        /// </summary>
        private void textBox_run_maxNumber_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_maxNumber.Text == "")
            {
                this.textBox_run_maxNumber.Text = 1.ToString();
            }
            // Text that does not parse as an int, such as a number too large for an int, is
            // rejected and the stored value is shown again.
            int maxNum;
            if (!int.TryParse(this.textBox_run_maxNumber.Text, out maxNum))
            {
                MessageBox.Show("请输入正确的参数！");
                if (Subject != null)
                {
                    // Without a subject there is no stored value to restore, so the bad text stays
                    // in the box.
                    this.textBox_run_maxNumber.Text = Subject.RunParam_SearchNumberMax.ToString();
                }
                return;
            }
            // The number of matches is clamped to 1..20.
            if (maxNum < 1)
            {
                maxNum = 1;
            }
            if (maxNum > 20)
            {
               maxNum = 20;
            }
            // The clamped count is written back, so the box shows what the tool receives.
            this.textBox_run_maxNumber.Text = maxNum.ToString();
            if (Subject != null)
            {
                Subject.RunParam_SearchNumberMax = maxNum;
                Subject.ConfigToolRunParam();
            }
        }

        /// <summary>
        /// Origin X is stored as typed, with no range limit, and ConfigToolOrigin follows.
        /// </summary>
        private void textBox_originX_Leave(object sender, EventArgs e)
        {
            if (this.textBox_originX.Text == "")
            {
                this.textBox_originX.Text = 0.ToString();
            }
            if (Subject != null)
            {
                double originX = 0.0;
                try
                {
                    originX = Convert.ToDouble(this.textBox_originX.Text);
                }
                catch
                {
                    MessageBox.Show("请输入正确的参数！");
                    this.textBox_originX.Text = Subject.OriginX.ToString("0.000");
                    return;
                }
                Subject.OriginX = originX;
                // ConfigToolOrigin runs after each origin write, so the tool takes up the new
                // value.
                Subject.ConfigToolOrigin();
            }
        }
        private void textBox_originY_Leave(object sender, EventArgs e)
        {
            if (this.textBox_originY.Text == "")
            {
                this.textBox_originY.Text = 0.ToString();
            }
            if (Subject != null)
            {
                // Starting from the current value is not needed for correctness, because a failed
                // parse returns before the value is used.
                double originY = Subject.OriginY;
                try
                {
                    originY = Convert.ToDouble(this.textBox_originY.Text);
                }
                catch
                {
                    MessageBox.Show("请输入正确的参数！");
                    this.textBox_originY.Text = Subject.OriginY.ToString("0.000");
                    return;
                }
                Subject.OriginY = originY;
                Subject.ConfigToolOrigin();
            }
        }
        /// <summary>
        /// For example, with the caption "弧度rad" the text 90 is stored as about 1.5708, and with
        /// "角度°" the 90 is stored as is.
        /// </summary>
        private void textBox_originAngle_Leave(object sender, EventArgs e)
        {
            if (this.textBox_originAngle.Text == "")
            {
                this.textBox_originAngle.Text = 0.ToString();
            }
            if (Subject != null)
            {
                double originAngle = Subject.OriginAngle;
                try
                {
                   originAngle = Convert.ToDouble(this.textBox_originAngle.Text);
                }
                catch
                {
                    MessageBox.Show("请输入正确的参数！");
                    this.textBox_originAngle.Text = Subject.OriginAngle.ToString("0.000");
                    return;
                }
                // With the caption "角度°" the text is stored as is; otherwise it is converted from
                // degrees to radians. This matches the display rule in OriginChanged.
                if (this.button_originAngle.Text == "角度°")
                {
                    // Parses the box text again; it is the same text that parsed just above.
                    Subject.OriginAngle = Convert.ToDouble(this.textBox_originAngle.Text);
                }
                else
                {
                    Subject.OriginAngle = Convert.ToDouble(this.textBox_originAngle.Text) * Math.PI / 180.0;
                }

                Subject.ConfigToolOrigin();
                
            }
        }

        /// <summary>
        /// The model centre is written straight to ModelParam_Roi_Cog_CenterX, with no ConfigTool
        /// call and no range limit.
        /// </summary>
        private void textBox_train_roiCenterX_Leave(object sender, EventArgs e)
        {
            if(Subject == null)
            {
                return;
            }
            if (this.textBox_train_roiCenterX.Text == "")
            {
                this.textBox_train_roiCenterX.Text = 0.ToString();
            }
            double x = 0.0;
            try
            {
                x = double.Parse(this.textBox_train_roiCenterX.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                // After a parse error, the box is restored with "0.000" from the stored centre.
                this.textBox_train_roiCenterX.Text = Subject.ModelParam_Roi_Cog_CenterX.ToString("0.000");
                return;
            }
            Subject.ModelParam_Roi_Cog_CenterX = x;
        }
        private void textBox_train_roiCenterY_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            if (this.textBox_train_roiCenterY.Text == "")
            {
                this.textBox_train_roiCenterY.Text = 0.ToString();
            }
            double y = 0.0;
            try
            {
                y = double.Parse(this.textBox_train_roiCenterY.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_train_roiCenterY.Text = Subject.ModelParam_Roi_Cog_CenterY.ToString("0.000");
                return;
            }
            Subject.ModelParam_Roi_Cog_CenterY = y;
        }
        /// <summary>
        /// The shape at the time of leaving decides which property gets the value: shape 0 writes
        /// the rectangle width, and any other shape writes the circle radius, as the shared label
        /// shows.
        /// </summary>
        private void textBox_train_roi_widthOrRadius_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            if (this.textBox_train_roi_widthOrRadius.Text == "")
            {
                this.textBox_train_roi_widthOrRadius.Text = 0.ToString();
            }
            double widthOrRadius = 0.0;
            try
            {
                widthOrRadius = double.Parse(this.textBox_train_roi_widthOrRadius.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                // On a parse error the box is restored from whichever value the current shape
                // uses, a width or a radius.
                if (Subject.ModelParam_RoiShape == 0)
                {
                    this.textBox_train_roi_widthOrRadius.Text = Subject.ModelParam_Roi_CogRotRectangle_Width.ToString("0.000");
                }
                else
                {
                    this.textBox_train_roi_widthOrRadius.Text = Subject.ModelParam_Roi_CogCircle_Radius.ToString("0.000");
                }
                return;
            }
            if (Subject != null)
            {
                if (Subject.ModelParam_RoiShape == 0)
                {
                    Subject.ModelParam_Roi_CogRotRectangle_Width = widthOrRadius;
                }
                else
                {
                    Subject.ModelParam_Roi_CogCircle_Radius = widthOrRadius;
                }
            }
        }

        /// <summary>
        /// The height applies only to the rectangle, and it is written whatever the current shape
        /// is.
        /// </summary>
        private void textBox_train_roi_height_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            if (this.textBox_train_roi_height.Text == "")
            {
                this.textBox_train_roi_height.Text = 0.ToString();
            }
            double height = 0.0;
            try
            {
                height = double.Parse(this.textBox_train_roi_height.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_train_roi_height.Text = Subject.ModelParam_Roi_CogRotRectangle_Height.ToString("0.000");
                return;
            }
            if (Subject != null)
            {
                Subject.ModelParam_Roi_CogRotRectangle_Height = height;
            }
        }
        /// <summary>
        /// For example, with the caption "弧度rad" the text 45 is stored as about 0.7854 radians.
        /// </summary>
        private void textBox_train_roi_angle_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            if (this.textBox_train_roi_angle.Text == "")
            {
                this.textBox_train_roi_angle.Text = 0.ToString();
            }
            double angle = 0.0;
            try
            {
                angle = double.Parse(this.textBox_train_roi_angle.Text);
                // Converts from degrees to radians when the caption is "弧度rad", which is when
                // UpdateModelRoiParams and the caption toggle show this box in degrees.
                if (this.button_train_roi_angle.Text == "弧度rad")
                {
                    angle = angle * Math.PI / 180.0;
                }
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                // The restored text uses the unit the caption selects.
                if (this.button_train_roi_angle.Text == "弧度rad")
                {
                    this.textBox_train_roi_angle.Text = (Subject.ModelParam_Roi_CogRotRectangle_Angle * 180.0 / Math.PI).ToString("0.000");
                }
                else
                {
                    this.textBox_train_roi_angle.Text = Subject.ModelParam_Roi_CogRotRectangle_Angle.ToString("0.000");
                }
                return;
            }
            Subject.ModelParam_Roi_CogRotRectangle_Angle = angle;
        }

        /// <summary>
        /// Display flags are written straight to the tool, with no ConfigTool call, and no other
        /// control is refreshed.
        /// </summary>
        private void checkBox_train_displayCoarse_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_train_coarseContour = this.checkBox_train_displayCoarse.Checked;
            }
        }
        private void checkBox_train_displayFine_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_train_fineContour = this.checkBox_train_displayFine.Checked;
            }
        }

        /// <summary>
        /// Same pattern as the other display flags: checked state to the property when a subject is
        /// bound.
        /// </summary>
        private void checkBox_run_displayContour_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_run_contour = this.checkBox_run_displayContour.Checked;
            }
        }

        /// <summary>
        /// Writes the origin display flag when a subject is bound.
        /// </summary>
        private void checkBox_run_displayOrigin_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_run_origin = this.checkBox_run_displayOrigin.Checked;
            }
        }

        /// <summary>
        /// Writes the search-region display flag when a subject is bound.
        /// </summary>
        private void checkBox_run_displayRoi_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_run_roi = this.checkBox_run_displayRoi.Checked;
            }
        }




        /// <summary>
        /// The region boxes refresh only when the tool raises its search-region flag, which
        /// SubjectValuesChanged handles.
        /// </summary>
        private void button1_searchRegion_fixImage_Click(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.FitSearchRegionInImage();
            }
        }

        /// <summary>
        /// The origin boxes refresh through the origin flag handled in SubjectValuesChanged.
        /// </summary>
        private void button_centerOrigin_Click(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.SetCenterOrigin();
            }
        }

        private void button_search_rotRect_angle_Click(object sender, EventArgs e)
        {
            // Pressing the button swaps its caption and rewrites the box in the other unit. The
            // display path in UpdateSearchRegionText and the parsing path in the Leave handler
            // both key off this caption.
            if (this.button_search_rotRect_angle.Text == "角度°")
            {
                this.button_search_rotRect_angle.Text = "弧度rad";
                this.textBox_region_rotRectangle_angle.TextChanged -= this.textBox_region_rotRectangle_angle_TextChanged;
                // For example, a stored angle of 0.5236 radians shows as about 30.
                this.textBox_region_rotRectangle_angle.Text = Convert.ToString(Subject.SearchRoi_RotRectangle_Angle * 180.0 / Math.PI);
                this.textBox_region_rotRectangle_angle.TextChanged += this.textBox_region_rotRectangle_angle_TextChanged;
            }
            else
            {
                this.button_search_rotRect_angle.Text = "角度°";
                this.textBox_region_rotRectangle_angle.TextChanged -= this.textBox_region_rotRectangle_angle_TextChanged;
                this.textBox_region_rotRectangle_angle.Text = Convert.ToString(Subject.SearchRoi_RotRectangle_Angle);
                this.textBox_region_rotRectangle_angle.TextChanged += this.textBox_region_rotRectangle_angle_TextChanged;
            }
        }

        /// <summary>
        /// Here the box shows degrees while the caption reads "弧度rad", and the stored radians while
        /// it reads "角度°". UpdateModelRoiParams and the Leave handler follow the same rule.
        /// </summary>
        private void button_train_roi_angle_Click(object sender, EventArgs e)
        {
            // Like the search-region button: the caption flips first, and then the box is
            // rewritten from the stored radians in the new unit.
            if (this.button_train_roi_angle.Text == "角度°")
            {
                this.button_train_roi_angle.Text = "弧度rad";
                this.textBox_train_roi_angle.TextChanged -= this.textBox_train_roi_angle_TextChanged;
                this.textBox_train_roi_angle.Text = Convert.ToString(Subject.ModelParam_Roi_CogRotRectangle_Angle * 180.0 / Math.PI);
                this.textBox_train_roi_angle.TextChanged += this.textBox_train_roi_angle_TextChanged;
            }
            else
            {
                this.button_train_roi_angle.Text = "角度°";
                this.textBox_train_roi_angle.TextChanged -= this.textBox_train_roi_angle_TextChanged;
                this.textBox_train_roi_angle.Text = Convert.ToString(Subject.ModelParam_Roi_CogRotRectangle_Angle);
                this.textBox_train_roi_angle.TextChanged += this.textBox_train_roi_angle_TextChanged;
            }
        }

        /// <summary>
        /// After a press, the caption "弧度rad" means the box shows degrees. This matches
        /// OriginChanged and textBox_originAngle_Leave.
        /// </summary>
        private void button_originAngle_Click(object sender, EventArgs e)
        {
            // For example, a stored 0.7854 shows as about 45 once the caption reads "弧度rad".
            if (this.button_originAngle.Text == "角度°")
            {
                this.button_originAngle.Text = "弧度rad";
                this.textBox_originAngle.TextChanged -= this.textBox_originAngle_TextChanged;
                this.textBox_originAngle.Text = (Subject.OriginAngle * 180.0 / Math.PI).ToString();
                this.textBox_originAngle.TextChanged += this.textBox_originAngle_TextChanged;
            }
            else
            {
                this.button_originAngle.Text = "角度°";
                this.textBox_originAngle.TextChanged -= this.textBox_originAngle_TextChanged;
                this.textBox_originAngle.Text = Subject.OriginAngle.ToString();
                this.textBox_originAngle.TextChanged += this.textBox_originAngle_TextChanged;
            }
        }



        /// <summary>
        /// Return runs the Leave logic while focus stays in the box. Leaving later runs it again on
        /// the already normalised text, which gives the same values.
        /// </summary>
        private void textBox_run_angleMax_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return commits the value the same way as leaving the box, so the change
            // reaches the tool without a focus change.
            if(e.KeyCode == Keys.Return)
            {
                this.textBox_run_angleMax_Leave(sender, e);
            }
        }

        /// <summary>
        /// Return commits origin X through textBox_originX_Leave.
        /// </summary>
        private void textBox_originX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_originX_Leave(sender, e);
            }
        }

        private void textBox_originY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_originY_Leave(sender, e);
            }
        }

        private void textBox_originAngle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_originAngle_Leave(sender, e);
            }
        }

        private void textBox_run_scaleMax_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_scaleMax_Leave(sender, e);
            }
        }

        private void textBox_run_minScore_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_minScore_Leave(sender, e);
            }
        }

        private void textBox_run_maxNumber_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_maxNumber_Leave(sender, e);
            }
        }

        /// <summary>
        /// Return commits the model centre through its Leave handler, in the same way as the other
        /// boxes.
        /// </summary>
        private void textBox_train_roiCenterX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_roiCenterX_Leave(sender, e);
            }
        }

        private void textBox_train_roiCenterY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_roiCenterY_Leave(sender, e);
            }
        }

        private void textBox_train_roi_widthOrRadius_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_roi_widthOrRadius_Leave(sender, e);
            }
        }

        private void textBox_train_roi_height_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_roi_height_Leave(sender, e);
            }
        }

        private void textBox_train_roi_angle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_roi_angle_Leave(sender, e);
            }
        }

        /// <summary>
        /// Return commits the edge threshold through textBox_train_edgeThreshold_Leave.
        /// </summary>
        private void textBox_train_edgeThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_train_edgeThreshold_Leave(sender, e);
            }
        }

        /// <summary>
        /// Unlike the origin boxes, no default is written for empty text, so an empty box fails
        /// double.Parse and shows the error.
        /// </summary>
        private void textBox_region_rotRectangle_x_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double x = 0.0;
            try
            {
                x = double.Parse(this.textBox_region_rotRectangle_x.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_rotRectangle_x.Text = Subject.SearchRoi_RotRectangle_CenterX.ToString("0.000");
                return;
            }
            // Written straight to the tool, with no range test and no ConfigTool call.
            Subject.SearchRoi_RotRectangle_CenterX = x;
        }
        private void textBox_region_rotRectangle_x_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_rotRectangle_x_Leave(sender, e);
            }
        }
        private void textBox_region_rotRectangle_y_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double y = 0.0;
            try
            {
                y = double.Parse(this.textBox_region_rotRectangle_y.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_rotRectangle_y.Text = Subject.SearchRoi_RotRectangle_CenterY.ToString("0.000");
                return;
            }
            Subject.SearchRoi_RotRectangle_CenterY = y;
        }
        private void textBox_region_rotRectangle_y_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_rotRectangle_y_Leave(sender, e);
            }
        }
        private void textBox_region_rotRectangle_width_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double w = 0.0;
            try
            {
                w = double.Parse(this.textBox_region_rotRectangle_width.Text);
                // A zero or negative size is sent to the same error path as unparsable text, and
                // the old value is restored.
                if (w <= 0.0)
                {
                    throw new Exception();
                }
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_rotRectangle_width.Text = Subject.SearchRoi_RotRectangle_Width.ToString("0.000");
                return;
            }
            // Reached only with a parsed, positive width.
            Subject.SearchRoi_RotRectangle_Width = w;
        }
        private void textBox_region_rotRectangle_width_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_rotRectangle_width_Leave(sender, e);
            }
        }
        private void textBox_region_rotRectangle_height_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double h = 0.0;
            try
            {
                h = double.Parse(this.textBox_region_rotRectangle_height.Text);
                if(h <= 0.0)
                {
                    throw new Exception();
                }
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_rotRectangle_height.Text = Subject.SearchRoi_RotRectangle_Height.ToString("0.000");
                return;
            }
            Subject.SearchRoi_RotRectangle_Height = h;
        }
        private void textBox_region_rotRectangle_height_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_rotRectangle_height_Leave(sender, e);
            }
        }

        private void textBox_region_rotRectangle_angle_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double angle = 0.0;
            try
            {
                angle = double.Parse(this.textBox_region_rotRectangle_angle.Text);
                // The box is in degrees when the caption is "弧度rad", so the value is converted to
                // radians before it is stored.
                if(this.button_search_rotRect_angle.Text == "弧度rad")
                {
                    angle = angle * Math.PI / 180.0;
                }
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                if(this.button_search_rotRect_angle.Text != "弧度rad")
                {
                    // The restored text uses the unit the caption selects, matching
                    // UpdateSearchRegionText.
                    this.textBox_region_rotRectangle_angle.Text = Subject.SearchRoi_RotRectangle_Angle.ToString("0.000");
                }
                else
                {
                    this.textBox_region_rotRectangle_angle.Text = (Subject.SearchRoi_RotRectangle_Angle * 180.0 / Math.PI).ToString("0.000");
                }
                return;
            }
            Subject.SearchRoi_RotRectangle_Angle = angle;
        }
        private void textBox_region_rotRectangle_angle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_rotRectangle_angle_Leave(sender, e);
            }
        }
        /// <summary>
        /// The circle centre follows the same parse, restore and write pattern as the rectangle
        /// centre.
        /// </summary>
        private void textBox_region_circle_x_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double x = 0.0;
            try
            {
                x = double.Parse(this.textBox_region_circle_x.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_circle_x.Text = Subject.SearchRoi_Circle_CenterX.ToString("0.000");
                return;
            }
            Subject.SearchRoi_Circle_CenterX = x;
        }
        private void textBox_region_circle_x_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_circle_x_Leave(sender, e);
            }
        }
        private void textBox_region_circle_y_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double y = 0.0;
            try
            {
                y = double.Parse(this.textBox_region_circle_y.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_circle_y.Text = Subject.SearchRoi_Circle_CenterY.ToString("0.000");
                return;
            }
            Subject.SearchRoi_Circle_CenterY = y;
        }
        private void textBox_region_circle_y_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_circle_y_Leave(sender, e);
            }
        }
        private void textBox_region_circle_radius_Leave(object sender, EventArgs e)
        {
            if (Subject == null)
            {
                return;
            }
            double r = 0.0;
            try
            {
                r = double.Parse(this.textBox_region_circle_radius.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_region_circle_radius.Text = Subject.SearchRoi_Circle_Radius.ToString("0.000");
                return;
            }
            // The radius is written as parsed, with no range test in this handler.
            Subject.SearchRoi_Circle_Radius = r;
        }
        private void textBox_region_circle_radius_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_region_circle_radius_Leave(sender, e);
            }
        }
        /// <summary>
        /// Mirror of textBox_run_angleMax_Leave: empty becomes −10, text that does not parse
        /// becomes 0, values are clamped to −180..180, and the max is raised if needed. For
        /// example, "−200" becomes −180.
        /// </summary>
        private void textBox_run_angleMin_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_angleMin.Text == "")
            {
                // An empty box is filled with the default of −10 degrees before parsing.
                this.textBox_run_angleMin.Text = (-10).ToString();
            }
            double angleMin = 0.0;
            try
            {
                angleMin = double.Parse(this.textBox_run_angleMin.Text);
            }
            catch
            {
                angleMin = 0.0;
            }
            if (angleMin > 180.0)
            {
                angleMin = 180.0;
            }
            if (angleMin < -180.0)
            {
                angleMin = -180.0;
            }
            this.textBox_run_angleMin.Text = angleMin.ToString();
            // Mirror of the angle-max handler: the max is raised so that min ≤ max. For example, a
            // min of 30 against a max of 10 sets the max to 30.
            if (Convert.ToDouble(this.textBox_run_angleMax.Text) < angleMin)
            {
                this.textBox_run_angleMax.TextChanged -= this.textBox_run_angleMax_TextChanged;
                this.textBox_run_angleMax.Text = Convert.ToString(angleMin);
                this.textBox_run_angleMax.TextChanged += this.textBox_run_angleMax_TextChanged;
            }
            if (Subject != null)
            {
                Subject.RunParam_AngleMax = Convert.ToDouble(this.textBox_run_angleMax.Text);
                Subject.RunParam_AngleMin = Convert.ToDouble(this.textBox_run_angleMin.Text);

                // ConfigToolRunParam follows, as in the max handler.
                Subject.ConfigToolRunParam();
            }
        }

        private void textBox_run_angleMin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_angleMin_Leave(sender, e);
            }
        }

        /// <summary>
        /// Empty text becomes 0, which the 0.5 floor below raises to 0.5.
        /// </summary>
        private void textBox_run_scaleMin_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_scaleMin.Text == "")
            {
                this.textBox_run_scaleMin.Text = 0.ToString();
            }
            try
            {
                double scaleMin = 0.0;
                try
                {
                    scaleMin = double.Parse(this.textBox_run_scaleMin.Text);
                }
                catch
                {
                    MessageBox.Show("请输入正确的参数！");
                    // Restored with plain ToString, while the scale-max handler uses "0.000".
                    this.textBox_run_scaleMin.Text = Subject.RunParam_ScaleMin.ToString();
                    return;
                }
                // Uses the same 0.5..1.5 clamp as scale max, and the max is raised if it falls
                // below the new min.
                if (scaleMin < 0.5)
                {
                    scaleMin = 0.5;
                }
                if (scaleMin > 1.5)
                {
                    scaleMin = 1.5;
                }
                this.textBox_run_scaleMin.Text = scaleMin.ToString();
                if (Convert.ToDouble(this.textBox_run_scaleMax.Text) < scaleMin)
                {
                    this.textBox_run_scaleMax.TextChanged -= this.textBox_run_scaleMax_TextChanged;
                    this.textBox_run_scaleMax.Text = Convert.ToString(scaleMin);
                    this.textBox_run_scaleMax.TextChanged += this.textBox_run_scaleMax_TextChanged;
                }
            }
            catch
            {
                // Both boxes are reset to 1 and the code falls through, so the tool receives 1 for
                // both ends.
                this.textBox_run_scaleMin.TextChanged -= this.textBox_run_scaleMin_TextChanged;
                this.textBox_run_scaleMin.Text = Convert.ToString(1);
                this.textBox_run_scaleMin.TextChanged += this.textBox_run_scaleMin_TextChanged;

                this.textBox_run_scaleMax.TextChanged -= this.textBox_run_scaleMax_TextChanged;
                this.textBox_run_scaleMax.Text = Convert.ToString(1);
                this.textBox_run_scaleMax.TextChanged += this.textBox_run_scaleMax_TextChanged;
            }
            if (Subject != null)
            {
                Subject.RunParam_ScaleMax = Convert.ToDouble(this.textBox_run_scaleMax.Text);
                Subject.RunParam_ScaleMin = Convert.ToDouble(this.textBox_run_scaleMin.Text);
                Subject.ConfigToolRunParam();
            }
        }

        private void textBox_run_scaleMin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_scaleMin_Leave(sender, e);
            }
        }





        /// <summary>
        /// Writes the coordinate display flag when a subject is bound.
        /// </summary>
        private void checkBox_run_displayCoordinate_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Subject != null)
            {
                this.Subject.Display_run_coordinate = this.checkBox_run_displayCoordinate.Checked;
            }
        }

        /// <summary>
        /// Digits, '.' and Backspace only, so a negative ratio cannot be typed.
        /// </summary>
        private void textBox_run_overlapRatio_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8) && (e.KeyChar != '.'))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Empty text becomes 0.8. "0.95" is clamped to 0.8, and "0.3" is kept.
        /// </summary>
        private void textBox_run_overlapRatio_Leave(object sender, EventArgs e)
        {
            if (this.textBox_run_overlapRatio.Text == "")
            {
                this.textBox_run_overlapRatio.Text = 0.8.ToString();
            }
            double iou = 0.0;
            try
            {
                iou = double.Parse(this.textBox_run_overlapRatio.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                // After a parse error, the box is restored with "0.00" from the stored ratio.
                this.textBox_run_overlapRatio.Text = Subject.RunParam_OverlapRatio.ToString("0.00");
                return;
            }
            // The overlap ratio is clamped to 0..0.8.
            if (iou < 0.0)
            {
                iou = 0;
            }
            if (iou > 0.8)
            {
                iou = 0.8;
            }
            this.textBox_run_overlapRatio.Text = iou.ToString();
            if (Subject != null)
            {
                Subject.RunParam_OverlapRatio = iou;
                Subject.ConfigToolRunParam();
            }
        }

        /// <summary>
        /// Only digits and Backspace pass, because the value is parsed as a long.
        /// </summary>
        private void textBox_runParam_maxTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only allow:  '0' .. '9'.
            if ((e.KeyChar != 8))
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
        }

        private void textBox_run_overlapRatio_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_run_overlapRatio_Leave(sender, e);
            }
        }

        /// <summary>
        /// Empty text becomes 0, and long.Parse handles the rest. For example, "500" is stored as
        /// 500.
        /// </summary>
        private void textBox_runParam_maxTime_Leave(object sender, EventArgs e)
        {
            if (this.textBox_runParam_maxTime.Text == "")
            {
                this.textBox_runParam_maxTime.Text = 0.ToString();
            }
            long time = 0;
            try
            {
                time = long.Parse(this.textBox_runParam_maxTime.Text);
            }
            catch
            {
                MessageBox.Show("请输入正确的参数！");
                this.textBox_runParam_maxTime.Text = Subject.RunParam_MaxTime.ToString();
                return;
            }
            // Negative times become 0.
            if (time < 0)
            {
                time = 0;
            }
            this.textBox_runParam_maxTime.Text = time.ToString();
            if (Subject != null)
            {
                // RunParam_MaxTime is set, and ConfigToolRunParam then takes it up like the other
                // run parameters.
                Subject.RunParam_MaxTime = time;
                Subject.ConfigToolRunParam();
            }
        }

        private void textBox_runParam_maxTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.textBox_runParam_maxTime_Leave(sender, e);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Container for designer components, disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private Button button_snapTrainImage;
        /// <summary>
        /// Enabled only while the tool has a train image, per ImageUpdateControlStatus.
        /// </summary>
        private GroupBox groupBox_train;
        private GroupBox groupBox_train_roi;
        private TextBox textBox_train_roi_angle;
        private Label label_train_roi_angle;
        private TextBox textBox_train_roi_height;
        private Label label_train_roi_height;
        private TextBox textBox_run_angleMin;
        private Label label_train_roi_widthOrradius;
        private TextBox textBox_train_roiCenterY;
        private Label label3;
        private TextBox textBox_train_roiCenterX;
        private Label label4;
        /// <summary>
        /// Two items: index 0 is the rotated rectangle, and any other index is treated as a circle.
        /// </summary>
        private ComboBox comboBox_train_roiShape;
        private GroupBox groupBox_train_origin;
        private TextBox textBox_originY;
        private Label label2;
        private TextBox textBox_originX;
        private Label label1;

        /// <summary>
        /// Passes false to the base, the tool-block mode described below, in which Subject can be
        /// set at any time after construction.
        /// </summary>
        public PowerPatEditV2() : base(false)
        {
            // 此调用是设计器所必需的。
            // Parameters:
            //   designTimeOperation: True if the tool is to be used on an Edit Control (has
            //optional Subject in the constructor). False if the tool is to be used on a Tool Block (has
            //Subject property that can be modified anytime).
            InitializeComponent();
        }


        /// <summary>
        /// Shows the inverse of RunParam_Polarity in every read and write.
        /// </summary>
        private CheckBox checkBox_polarity;
        private Button button_train_addMask_rotRectangle;
        private GroupBox groupBox_run;
        private TextBox textBox_run_scaleMax;
        private Label label8;
        private TextBox textBox_run_scaleMin;
        private TextBox textBox_run_angleMax;
        private Label label7;
        private Label label6;
        private Label label5;
        private TextBox textBox_run_maxNumber;
        private Label label10;
        private TextBox textBox_run_minScore;
        private Label label9;

        private TabPage tabPage1;
        private GroupBox groupBox_regionParam_circle;
        private GroupBox groupBox_regionParam;
        private GroupBox groupBox_regionParam_RotRectangle;
        /// <summary>
        /// The first three entries are fixed root names, and the rest come from the input image's
        /// coordinate tree.
        /// </summary>
        private ComboBox comboBox_regionSpaceName;
        private GroupBox groupBox_regionShape;
        /// <summary>
        /// Three items: 0 no search region, 1 rotated rectangle, 2 circle.
        /// </summary>
        private ComboBox comboBox_regionShape;
        private TabPage tabPage2;
        private TextBox textBox_train_roi_widthOrRadius;
        private TextBox textBox_originAngle;
        private Label label11;
        private TextBox textBox_region_circle_y;
        private Label label17;
        private TextBox textBox_region_circle_x;
        private Label label18;
        private TextBox textBox_region_circle_radius;
        private Label label19;
        private TextBox textBox_region_rotRectangle_width;
        private TextBox textBox_region_rotRectangle_angle;
        private Label label12;
        private TextBox textBox_region_rotRectangle_height;
        private Label label13;
        private Label label14;
        private TextBox textBox_region_rotRectangle_y;
        private Label label15;
        private TextBox textBox_region_rotRectangle_x;
        private Label label16;
        private Button button_train;
        /// <summary>
        /// Read-only grid with the five columns score, X, Y, angle and scale, filled by
        /// SetupResultTab.
        /// </summary>
        private DataGridView dataGridView_result;
        private Button button_train_addMask_circle;
        private Button button_train_reset;
        private DataGridViewTextBoxColumn score;
        private DataGridViewTextBoxColumn X;
        private DataGridViewTextBoxColumn Y;
        private DataGridViewTextBoxColumn angle;
        private DataGridViewTextBoxColumn scale;
        private TextBox textBox_train_edgeThreshold;
        private Label label20;
        private CheckBox checkBox_train_autoEdgeThreshold;
        private Label label21;
        private TabPage tabPage3;
        private GroupBox groupBox6;
        private CheckBox checkBox_run_displayRoi;
        private CheckBox checkBox_run_displayOrigin;
        private CheckBox checkBox_run_displayContour;
        private GroupBox groupBox5;
        private CheckBox checkBox_train_displayFine;
        private CheckBox checkBox_train_displayCoarse;
        private Button button1_searchRegion_fixImage;
        private Button button_centerOrigin;
        /// <summary>
        /// Its caption decides whether the search-region angle box shows and parses degrees or
        /// radians.
        /// </summary>
        private Button button_search_rotRect_angle;
        private Button button_train_roi_angle;
        private GroupBox groupBox1;
        private Button button_originAngle;
        private CheckBox checkBox_run_displayCoordinate;
        private TextBox textBox_run_overlapRatio;
        private Label label22;
        /// <summary>
        /// Read-only and not visible, as set in InitializeComponent.
        /// </summary>
        private TextBox textBox_debugMsg;
        private Label label24;
        private TextBox textBox_runParam_maxTime;
        private Label label23;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs in both cases, after this control's own cleanup.
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerPatEditV2));
            this.button_snapTrainImage = new System.Windows.Forms.Button();
            this.groupBox_train = new System.Windows.Forms.GroupBox();
            this.button_train = new System.Windows.Forms.Button();
            this.groupBox_train_roi = new System.Windows.Forms.GroupBox();
            this.button_train_roi_angle = new System.Windows.Forms.Button();
            this.textBox_train_roiCenterY = new System.Windows.Forms.TextBox();
            this.button_train_reset = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_train_roiCenterX = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_train_roi_widthOrRadius = new System.Windows.Forms.TextBox();
            this.button_train_addMask_rotRectangle = new System.Windows.Forms.Button();
            this.button_train_addMask_circle = new System.Windows.Forms.Button();
            this.textBox_train_roi_angle = new System.Windows.Forms.TextBox();
            this.label_train_roi_angle = new System.Windows.Forms.Label();
            this.textBox_train_roi_height = new System.Windows.Forms.TextBox();
            this.label_train_roi_height = new System.Windows.Forms.Label();
            this.label_train_roi_widthOrradius = new System.Windows.Forms.Label();
            this.comboBox_train_roiShape = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.checkBox_train_autoEdgeThreshold = new System.Windows.Forms.CheckBox();
            this.textBox_train_edgeThreshold = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.groupBox_train_origin = new System.Windows.Forms.GroupBox();
            this.button_originAngle = new System.Windows.Forms.Button();
            this.button_centerOrigin = new System.Windows.Forms.Button();
            this.textBox_originAngle = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox_originY = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_originX = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox_polarity = new System.Windows.Forms.CheckBox();
            this.textBox_run_angleMin = new System.Windows.Forms.TextBox();
            this.groupBox_run = new System.Windows.Forms.GroupBox();
            this.textBox_run_overlapRatio = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.textBox_run_maxNumber = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBox_run_minScore = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox_run_scaleMax = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_run_scaleMin = new System.Windows.Forms.TextBox();
            this.textBox_run_angleMax = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox_regionParam = new System.Windows.Forms.GroupBox();
            this.button1_searchRegion_fixImage = new System.Windows.Forms.Button();
            this.groupBox_regionParam_circle = new System.Windows.Forms.GroupBox();
            this.textBox_region_circle_y = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.textBox_region_circle_radius = new System.Windows.Forms.TextBox();
            this.textBox_region_circle_x = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.groupBox_regionParam_RotRectangle = new System.Windows.Forms.GroupBox();
            this.button_search_rotRect_angle = new System.Windows.Forms.Button();
            this.textBox_region_rotRectangle_x = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.textBox_region_rotRectangle_y = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.textBox_region_rotRectangle_width = new System.Windows.Forms.TextBox();
            this.textBox_region_rotRectangle_angle = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBox_region_rotRectangle_height = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.comboBox_regionSpaceName = new System.Windows.Forms.ComboBox();
            this.groupBox_regionShape = new System.Windows.Forms.GroupBox();
            this.comboBox_regionShape = new System.Windows.Forms.ComboBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dataGridView_result = new System.Windows.Forms.DataGridView();
            this.score = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.X = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.angle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scale = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBox_run_displayRoi = new System.Windows.Forms.CheckBox();
            this.checkBox_run_displayCoordinate = new System.Windows.Forms.CheckBox();
            this.checkBox_run_displayOrigin = new System.Windows.Forms.CheckBox();
            this.checkBox_run_displayContour = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.checkBox_train_displayFine = new System.Windows.Forms.CheckBox();
            this.checkBox_train_displayCoarse = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBox_debugMsg = new System.Windows.Forms.TextBox();
            this.textBox_runParam_maxTime = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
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
            this.groupBox_train.SuspendLayout();
            this.groupBox_train_roi.SuspendLayout();
            this.groupBox_train_origin.SuspendLayout();
            this.groupBox_run.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox_regionParam.SuspendLayout();
            this.groupBox_regionParam_circle.SuspendLayout();
            this.groupBox_regionParam_RotRectangle.SuspendLayout();
            this.groupBox_regionShape.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_result)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new System.Drawing.Point(0, 652);
            this.sbrStatus.Size = new System.Drawing.Size(796, 17);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Size = new System.Drawing.Size(796, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 541;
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
            this.imlButtons.Images.SetKeyName(11, "asterisk_yellow.png");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new System.Drawing.Size(303, 624);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Size = new System.Drawing.Size(489, 624);
            this.tabControl.Controls.SetChildIndex(this.tabPage2, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage3, 0);
            this.tabControl.Controls.SetChildIndex(this.tabPage1, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.label24);
            this.tpgSettings.Controls.Add(this.textBox_runParam_maxTime);
            this.tpgSettings.Controls.Add(this.label23);
            this.tpgSettings.Controls.Add(this.textBox_debugMsg);
            this.tpgSettings.Controls.Add(this.groupBox1);
            this.tpgSettings.Controls.Add(this.groupBox_run);
            this.tpgSettings.Controls.Add(this.groupBox_train_origin);
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Size = new System.Drawing.Size(481, 592);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new System.Drawing.Point(8, 561);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new System.Drawing.Size(796, 624);
            // 
            // button_snapTrainImage
            // 
            this.button_snapTrainImage.Location = new System.Drawing.Point(12, 21);
            this.button_snapTrainImage.Name = "button_snapTrainImage";
            this.button_snapTrainImage.Size = new System.Drawing.Size(228, 45);
            this.button_snapTrainImage.TabIndex = 0;
            this.button_snapTrainImage.Text = resources.GetString("button_snapTrainImage.Text");
            this.button_snapTrainImage.UseVisualStyleBackColor = true;
            this.button_snapTrainImage.Click += new System.EventHandler(this.button_snapTrainImage_Click);
            // 
            // groupBox_train
            // 
            this.groupBox_train.Controls.Add(this.button_train);
            this.groupBox_train.Controls.Add(this.groupBox_train_roi);
            this.groupBox_train.Controls.Add(this.label21);
            this.groupBox_train.Controls.Add(this.checkBox_train_autoEdgeThreshold);
            this.groupBox_train.Controls.Add(this.textBox_train_edgeThreshold);
            this.groupBox_train.Controls.Add(this.label20);
            this.groupBox_train.Location = new System.Drawing.Point(6, 67);
            this.groupBox_train.Name = "groupBox_train";
            this.groupBox_train.Size = new System.Drawing.Size(240, 489);
            this.groupBox_train.TabIndex = 1;
            this.groupBox_train.TabStop = false;
            // 
            // button_train
            // 
            this.button_train.Location = new System.Drawing.Point(6, 15);
            this.button_train.Name = "button_train";
            this.button_train.Size = new System.Drawing.Size(228, 48);
            this.button_train.TabIndex = 12;
            this.button_train.Text = resources.GetString("button_train.Text");
            this.button_train.UseVisualStyleBackColor = true;
            this.button_train.Click += new System.EventHandler(this.button_train_Click);
            // 
            // groupBox_train_roi
            // 
            this.groupBox_train_roi.Controls.Add(this.button_train_roi_angle);
            this.groupBox_train_roi.Controls.Add(this.textBox_train_roiCenterY);
            this.groupBox_train_roi.Controls.Add(this.button_train_reset);
            this.groupBox_train_roi.Controls.Add(this.label3);
            this.groupBox_train_roi.Controls.Add(this.textBox_train_roiCenterX);
            this.groupBox_train_roi.Controls.Add(this.label4);
            this.groupBox_train_roi.Controls.Add(this.textBox_train_roi_widthOrRadius);
            this.groupBox_train_roi.Controls.Add(this.button_train_addMask_rotRectangle);
            this.groupBox_train_roi.Controls.Add(this.button_train_addMask_circle);
            this.groupBox_train_roi.Controls.Add(this.textBox_train_roi_angle);
            this.groupBox_train_roi.Controls.Add(this.label_train_roi_angle);
            this.groupBox_train_roi.Controls.Add(this.textBox_train_roi_height);
            this.groupBox_train_roi.Controls.Add(this.label_train_roi_height);
            this.groupBox_train_roi.Controls.Add(this.label_train_roi_widthOrradius);
            this.groupBox_train_roi.Controls.Add(this.comboBox_train_roiShape);
            this.groupBox_train_roi.Location = new System.Drawing.Point(6, 76);
            this.groupBox_train_roi.Name = "groupBox_train_roi";
            this.groupBox_train_roi.Size = new System.Drawing.Size(228, 351);
            this.groupBox_train_roi.TabIndex = 2;
            this.groupBox_train_roi.TabStop = false;
            this.groupBox_train_roi.Text = resources.GetString("groupBox_train_roi.Text");
            // 
            // button_train_roi_angle
            // 
            this.button_train_roi_angle.Location = new System.Drawing.Point(168, 193);
            this.button_train_roi_angle.Name = "button_train_roi_angle";
            this.button_train_roi_angle.Size = new System.Drawing.Size(45, 28);
            this.button_train_roi_angle.TabIndex = 19;
            this.button_train_roi_angle.Text = resources.GetString("button_train_roi_angle.Text");
            this.button_train_roi_angle.UseVisualStyleBackColor = true;
            this.button_train_roi_angle.Click += new System.EventHandler(this.button_train_roi_angle_Click);
            // 
            // textBox_train_roiCenterY
            // 
            this.textBox_train_roiCenterY.Location = new System.Drawing.Point(107, 93);
            this.textBox_train_roiCenterY.Name = "textBox_train_roiCenterY";
            this.textBox_train_roiCenterY.Size = new System.Drawing.Size(55, 28);
            this.textBox_train_roiCenterY.TabIndex = 3;
            this.textBox_train_roiCenterY.TextChanged += new System.EventHandler(this.textBox_train_roiCenterY_TextChanged);
            this.textBox_train_roiCenterY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_roiCenterY_KeyDown);
            this.textBox_train_roiCenterY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_roiCenterY_KeyPress);
            this.textBox_train_roiCenterY.Leave += new System.EventHandler(this.textBox_train_roiCenterY_Leave);
            // 
            // button_train_reset
            // 
            this.button_train_reset.Location = new System.Drawing.Point(11, 222);
            this.button_train_reset.Name = "button_train_reset";
            this.button_train_reset.Size = new System.Drawing.Size(202, 43);
            this.button_train_reset.TabIndex = 12;
            this.button_train_reset.Text = resources.GetString("button_train_reset.Text");
            this.button_train_reset.UseVisualStyleBackColor = true;
            this.button_train_reset.Click += new System.EventHandler(this.button_train_reset_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 18);
            this.label3.TabIndex = 4;
            this.label3.Text = resources.GetString("label3.Text");
            // 
            // textBox_train_roiCenterX
            // 
            this.textBox_train_roiCenterX.Location = new System.Drawing.Point(107, 59);
            this.textBox_train_roiCenterX.Name = "textBox_train_roiCenterX";
            this.textBox_train_roiCenterX.Size = new System.Drawing.Size(55, 28);
            this.textBox_train_roiCenterX.TabIndex = 2;
            this.textBox_train_roiCenterX.TextChanged += new System.EventHandler(this.textBox_train_roiCenterX_TextChanged);
            this.textBox_train_roiCenterX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_roiCenterX_KeyDown);
            this.textBox_train_roiCenterX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_roiCenterX_KeyPress);
            this.textBox_train_roiCenterX.Leave += new System.EventHandler(this.textBox_train_roiCenterX_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 18);
            this.label4.TabIndex = 2;
            this.label4.Text = resources.GetString("label4.Text");
            // 
            // textBox_train_roi_widthOrRadius
            // 
            this.textBox_train_roi_widthOrRadius.Location = new System.Drawing.Point(107, 126);
            this.textBox_train_roi_widthOrRadius.Name = "textBox_train_roi_widthOrRadius";
            this.textBox_train_roi_widthOrRadius.Size = new System.Drawing.Size(55, 28);
            this.textBox_train_roi_widthOrRadius.TabIndex = 11;
            this.textBox_train_roi_widthOrRadius.TextChanged += new System.EventHandler(this.textBox_train_roi_widthOrRadius_TextChanged);
            this.textBox_train_roi_widthOrRadius.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_roi_widthOrRadius_KeyDown);
            this.textBox_train_roi_widthOrRadius.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_roi_widthOrRadius_KeyPress);
            this.textBox_train_roi_widthOrRadius.Leave += new System.EventHandler(this.textBox_train_roi_widthOrRadius_Leave);
            // 
            // button_train_addMask_rotRectangle
            // 
            this.button_train_addMask_rotRectangle.Location = new System.Drawing.Point(11, 269);
            this.button_train_addMask_rotRectangle.Name = "button_train_addMask_rotRectangle";
            this.button_train_addMask_rotRectangle.Size = new System.Drawing.Size(202, 38);
            this.button_train_addMask_rotRectangle.TabIndex = 2;
            this.button_train_addMask_rotRectangle.Text = resources.GetString("button_train_addMask_rotRectangle.Text");
            this.button_train_addMask_rotRectangle.UseVisualStyleBackColor = true;
            this.button_train_addMask_rotRectangle.Click += new System.EventHandler(this.button_train_addMask_rotRectangle_Click);
            // 
            // button_train_addMask_circle
            // 
            this.button_train_addMask_circle.Location = new System.Drawing.Point(11, 310);
            this.button_train_addMask_circle.Name = "button_train_addMask_circle";
            this.button_train_addMask_circle.Size = new System.Drawing.Size(202, 38);
            this.button_train_addMask_circle.TabIndex = 2;
            this.button_train_addMask_circle.Text = resources.GetString("button_train_addMask_circle.Text");
            this.button_train_addMask_circle.UseVisualStyleBackColor = true;
            this.button_train_addMask_circle.Click += new System.EventHandler(this.button_train_addMask_circle_Click);
            // 
            // textBox_train_roi_angle
            // 
            this.textBox_train_roi_angle.Location = new System.Drawing.Point(109, 193);
            this.textBox_train_roi_angle.Name = "textBox_train_roi_angle";
            this.textBox_train_roi_angle.Size = new System.Drawing.Size(53, 28);
            this.textBox_train_roi_angle.TabIndex = 9;
            this.textBox_train_roi_angle.TextChanged += new System.EventHandler(this.textBox_train_roi_angle_TextChanged);
            this.textBox_train_roi_angle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_roi_angle_KeyDown);
            this.textBox_train_roi_angle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_roi_angle_KeyPress);
            this.textBox_train_roi_angle.Leave += new System.EventHandler(this.textBox_train_roi_angle_Leave);
            // 
            // label_train_roi_angle
            // 
            this.label_train_roi_angle.AutoSize = true;
            this.label_train_roi_angle.Location = new System.Drawing.Point(8, 196);
            this.label_train_roi_angle.Name = "label_train_roi_angle";
            this.label_train_roi_angle.Size = new System.Drawing.Size(80, 18);
            this.label_train_roi_angle.TabIndex = 10;
            this.label_train_roi_angle.Text = resources.GetString("label_train_roi_angle.Text");
            // 
            // textBox_train_roi_height
            // 
            this.textBox_train_roi_height.Location = new System.Drawing.Point(107, 160);
            this.textBox_train_roi_height.Name = "textBox_train_roi_height";
            this.textBox_train_roi_height.Size = new System.Drawing.Size(55, 28);
            this.textBox_train_roi_height.TabIndex = 7;
            this.textBox_train_roi_height.TextChanged += new System.EventHandler(this.textBox_train_roi_height_TextChanged);
            this.textBox_train_roi_height.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_roi_height_KeyDown);
            this.textBox_train_roi_height.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_roi_height_KeyPress);
            this.textBox_train_roi_height.Leave += new System.EventHandler(this.textBox_train_roi_height_Leave);
            // 
            // label_train_roi_height
            // 
            this.label_train_roi_height.AutoSize = true;
            this.label_train_roi_height.Location = new System.Drawing.Point(7, 163);
            this.label_train_roi_height.Name = "label_train_roi_height";
            this.label_train_roi_height.Size = new System.Drawing.Size(53, 18);
            this.label_train_roi_height.TabIndex = 8;
            this.label_train_roi_height.Text = resources.GetString("label_train_roi_height.Text");
            // 
            // label_train_roi_widthOrradius
            // 
            this.label_train_roi_widthOrradius.AutoSize = true;
            this.label_train_roi_widthOrradius.Location = new System.Drawing.Point(7, 129);
            this.label_train_roi_widthOrradius.Name = "label_train_roi_widthOrradius";
            this.label_train_roi_widthOrradius.Size = new System.Drawing.Size(53, 18);
            this.label_train_roi_widthOrradius.TabIndex = 6;
            this.label_train_roi_widthOrradius.Text = resources.GetString("label_train_roi_widthOrradius.Text");
            // 
            // comboBox_train_roiShape
            // 
            this.comboBox_train_roiShape.FormattingEnabled = true;
            this.comboBox_train_roiShape.Items.AddRange(new object[] {
            resources.GetString("comboBox_train_roiShape.Items"),
            resources.GetString("comboBox_train_roiShape.Items1")});
            this.comboBox_train_roiShape.Location = new System.Drawing.Point(9, 27);
            this.comboBox_train_roiShape.Name = "comboBox_train_roiShape";
            this.comboBox_train_roiShape.Size = new System.Drawing.Size(204, 26);
            this.comboBox_train_roiShape.TabIndex = 0;
            this.comboBox_train_roiShape.SelectedIndexChanged += new System.EventHandler(this.comboBox_train_roiShape_SelectedIndexChanged);
            this.comboBox_train_roiShape.TabIndexChanged += new System.EventHandler(this.comboBox_train_roiShape_TabIndexChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(148, 459);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(71, 18);
            this.label21.TabIndex = 18;
            this.label21.Text = resources.GetString("label21.Text");
            // 
            // checkBox_train_autoEdgeThreshold
            // 
            this.checkBox_train_autoEdgeThreshold.AutoSize = true;
            this.checkBox_train_autoEdgeThreshold.Location = new System.Drawing.Point(12, 432);
            this.checkBox_train_autoEdgeThreshold.Name = "checkBox_train_autoEdgeThreshold";
            this.checkBox_train_autoEdgeThreshold.Size = new System.Drawing.Size(106, 22);
            this.checkBox_train_autoEdgeThreshold.TabIndex = 13;
            this.checkBox_train_autoEdgeThreshold.Text = resources.GetString("checkBox_train_autoEdgeThreshold.Text");
            this.checkBox_train_autoEdgeThreshold.UseVisualStyleBackColor = true;
            this.checkBox_train_autoEdgeThreshold.CheckedChanged += new System.EventHandler(this.checkBox_train_autoEdgeThreshold_CheckedChanged);
            // 
            // textBox_train_edgeThreshold
            // 
            this.textBox_train_edgeThreshold.Location = new System.Drawing.Point(84, 455);
            this.textBox_train_edgeThreshold.Name = "textBox_train_edgeThreshold";
            this.textBox_train_edgeThreshold.Size = new System.Drawing.Size(58, 28);
            this.textBox_train_edgeThreshold.TabIndex = 17;
            this.textBox_train_edgeThreshold.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_train_edgeThreshold_KeyDown);
            this.textBox_train_edgeThreshold.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_train_edgeThreshold_KeyPress);
            this.textBox_train_edgeThreshold.Leave += new System.EventHandler(this.textBox_train_edgeThreshold_Leave);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(3, 461);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(80, 18);
            this.label20.TabIndex = 16;
            this.label20.Text = resources.GetString("label20.Text");
            // 
            // groupBox_train_origin
            // 
            this.groupBox_train_origin.Controls.Add(this.button_originAngle);
            this.groupBox_train_origin.Controls.Add(this.button_centerOrigin);
            this.groupBox_train_origin.Controls.Add(this.textBox_originAngle);
            this.groupBox_train_origin.Controls.Add(this.label11);
            this.groupBox_train_origin.Controls.Add(this.textBox_originY);
            this.groupBox_train_origin.Controls.Add(this.label2);
            this.groupBox_train_origin.Controls.Add(this.textBox_originX);
            this.groupBox_train_origin.Controls.Add(this.label1);
            this.groupBox_train_origin.Location = new System.Drawing.Point(9, 270);
            this.groupBox_train_origin.Name = "groupBox_train_origin";
            this.groupBox_train_origin.Size = new System.Drawing.Size(200, 184);
            this.groupBox_train_origin.TabIndex = 1;
            this.groupBox_train_origin.TabStop = false;
            this.groupBox_train_origin.Text = resources.GetString("groupBox_train_origin.Text");
            // 
            // button_originAngle
            // 
            this.button_originAngle.Location = new System.Drawing.Point(136, 94);
            this.button_originAngle.Name = "button_originAngle";
            this.button_originAngle.Size = new System.Drawing.Size(45, 28);
            this.button_originAngle.TabIndex = 19;
            this.button_originAngle.Text = resources.GetString("button_originAngle.Text");
            this.button_originAngle.UseVisualStyleBackColor = true;
            this.button_originAngle.Click += new System.EventHandler(this.button_originAngle_Click);
            // 
            // button_centerOrigin
            // 
            this.button_centerOrigin.Location = new System.Drawing.Point(10, 133);
            this.button_centerOrigin.Name = "button_centerOrigin";
            this.button_centerOrigin.Size = new System.Drawing.Size(184, 34);
            this.button_centerOrigin.TabIndex = 13;
            this.button_centerOrigin.Text = resources.GetString("button_centerOrigin.Text");
            this.button_centerOrigin.UseVisualStyleBackColor = true;
            this.button_centerOrigin.Click += new System.EventHandler(this.button_centerOrigin_Click);
            // 
            // textBox_originAngle
            // 
            this.textBox_originAngle.Location = new System.Drawing.Point(56, 93);
            this.textBox_originAngle.Name = "textBox_originAngle";
            this.textBox_originAngle.Size = new System.Drawing.Size(74, 28);
            this.textBox_originAngle.TabIndex = 5;
            this.textBox_originAngle.TextChanged += new System.EventHandler(this.textBox_originAngle_TextChanged);
            this.textBox_originAngle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_originAngle_KeyDown);
            this.textBox_originAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_originAngle_KeyPress);
            this.textBox_originAngle.Leave += new System.EventHandler(this.textBox_originAngle_Leave);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 101);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(44, 18);
            this.label11.TabIndex = 6;
            this.label11.Text = resources.GetString("label11.Text");
            // 
            // textBox_originY
            // 
            this.textBox_originY.Location = new System.Drawing.Point(56, 55);
            this.textBox_originY.Name = "textBox_originY";
            this.textBox_originY.Size = new System.Drawing.Size(117, 28);
            this.textBox_originY.TabIndex = 3;
            this.textBox_originY.TextChanged += new System.EventHandler(this.textBox_originY_TextChanged);
            this.textBox_originY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_originY_KeyDown);
            this.textBox_originY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_originY_KeyPress);
            this.textBox_originY.Leave += new System.EventHandler(this.textBox_originY_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 18);
            this.label2.TabIndex = 4;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // textBox_originX
            // 
            this.textBox_originX.Location = new System.Drawing.Point(56, 21);
            this.textBox_originX.Name = "textBox_originX";
            this.textBox_originX.Size = new System.Drawing.Size(117, 28);
            this.textBox_originX.TabIndex = 2;
            this.textBox_originX.TextChanged += new System.EventHandler(this.textBox_originX_TextChanged);
            this.textBox_originX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_originX_KeyDown);
            this.textBox_originX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_originX_KeyPress);
            this.textBox_originX.Leave += new System.EventHandler(this.textBox_originX_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 18);
            this.label1.TabIndex = 2;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // checkBox_polarity
            // 
            this.checkBox_polarity.AutoSize = true;
            this.checkBox_polarity.Location = new System.Drawing.Point(10, 197);
            this.checkBox_polarity.Name = "checkBox_polarity";
            this.checkBox_polarity.Size = new System.Drawing.Size(106, 22);
            this.checkBox_polarity.TabIndex = 0;
            this.checkBox_polarity.Text = resources.GetString("checkBox_polarity.Text");
            this.checkBox_polarity.UseVisualStyleBackColor = true;
            this.checkBox_polarity.CheckedChanged += new System.EventHandler(this.checkBox_polarity_CheckedChanged);
            // 
            // textBox_run_angleMin
            // 
            this.textBox_run_angleMin.Location = new System.Drawing.Point(56, 21);
            this.textBox_run_angleMin.Name = "textBox_run_angleMin";
            this.textBox_run_angleMin.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_angleMin.TabIndex = 5;
            this.textBox_run_angleMin.TextChanged += new System.EventHandler(this.textBox_run_angleMin_TextChanged);
            this.textBox_run_angleMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_angleMin_KeyDown);
            this.textBox_run_angleMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_angleMin_KeyPress);
            this.textBox_run_angleMin.Leave += new System.EventHandler(this.textBox_run_angleMin_Leave);
            // 
            // groupBox_run
            // 
            this.groupBox_run.Controls.Add(this.textBox_run_overlapRatio);
            this.groupBox_run.Controls.Add(this.label22);
            this.groupBox_run.Controls.Add(this.textBox_run_maxNumber);
            this.groupBox_run.Controls.Add(this.label10);
            this.groupBox_run.Controls.Add(this.textBox_run_minScore);
            this.groupBox_run.Controls.Add(this.checkBox_polarity);
            this.groupBox_run.Controls.Add(this.label9);
            this.groupBox_run.Controls.Add(this.textBox_run_scaleMax);
            this.groupBox_run.Controls.Add(this.label8);
            this.groupBox_run.Controls.Add(this.textBox_run_scaleMin);
            this.groupBox_run.Controls.Add(this.textBox_run_angleMax);
            this.groupBox_run.Controls.Add(this.label7);
            this.groupBox_run.Controls.Add(this.label6);
            this.groupBox_run.Controls.Add(this.label5);
            this.groupBox_run.Controls.Add(this.textBox_run_angleMin);
            this.groupBox_run.Location = new System.Drawing.Point(9, 27);
            this.groupBox_run.Name = "groupBox_run";
            this.groupBox_run.Size = new System.Drawing.Size(200, 230);
            this.groupBox_run.TabIndex = 2;
            this.groupBox_run.TabStop = false;
            this.groupBox_run.Text = resources.GetString("groupBox_run.Text");
            // 
            // textBox_run_overlapRatio
            // 
            this.textBox_run_overlapRatio.Location = new System.Drawing.Point(131, 156);
            this.textBox_run_overlapRatio.Name = "textBox_run_overlapRatio";
            this.textBox_run_overlapRatio.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_overlapRatio.TabIndex = 19;
            this.textBox_run_overlapRatio.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_overlapRatio_KeyDown);
            this.textBox_run_overlapRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_overlapRatio_KeyPress);
            this.textBox_run_overlapRatio.Leave += new System.EventHandler(this.textBox_run_overlapRatio_Leave);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(8, 162);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(98, 18);
            this.label22.TabIndex = 18;
            this.label22.Text = resources.GetString("label22.Text");
            // 
            // textBox_run_maxNumber
            // 
            this.textBox_run_maxNumber.Location = new System.Drawing.Point(130, 123);
            this.textBox_run_maxNumber.Name = "textBox_run_maxNumber";
            this.textBox_run_maxNumber.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_maxNumber.TabIndex = 17;
            this.textBox_run_maxNumber.TextChanged += new System.EventHandler(this.textBox_run_maxNumber_TextChanged);
            this.textBox_run_maxNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_maxNumber_KeyDown);
            this.textBox_run_maxNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_maxNumber_KeyPress);
            this.textBox_run_maxNumber.Leave += new System.EventHandler(this.textBox_run_maxNumber_Leave);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(7, 129);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(80, 18);
            this.label10.TabIndex = 16;
            this.label10.Text = resources.GetString("label10.Text");
            // 
            // textBox_run_minScore
            // 
            this.textBox_run_minScore.Location = new System.Drawing.Point(130, 90);
            this.textBox_run_minScore.Name = "textBox_run_minScore";
            this.textBox_run_minScore.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_minScore.TabIndex = 15;
            this.textBox_run_minScore.TextChanged += new System.EventHandler(this.textBox_run_minScore_TextChanged);
            this.textBox_run_minScore.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_minScore_KeyDown);
            this.textBox_run_minScore.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_minScore_KeyPress);
            this.textBox_run_minScore.Leave += new System.EventHandler(this.textBox_run_minScore_Leave);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 96);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 18);
            this.label9.TabIndex = 14;
            this.label9.Text = resources.GetString("label9.Text");
            // 
            // textBox_run_scaleMax
            // 
            this.textBox_run_scaleMax.Location = new System.Drawing.Point(133, 55);
            this.textBox_run_scaleMax.Name = "textBox_run_scaleMax";
            this.textBox_run_scaleMax.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_scaleMax.TabIndex = 13;
            this.textBox_run_scaleMax.TextChanged += new System.EventHandler(this.textBox_run_scaleMax_TextChanged);
            this.textBox_run_scaleMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_scaleMax_KeyDown);
            this.textBox_run_scaleMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_scaleMax_KeyPress);
            this.textBox_run_scaleMax.Leave += new System.EventHandler(this.textBox_run_scaleMax_Leave);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(102, 58);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(26, 18);
            this.label8.TabIndex = 12;
            this.label8.Text = resources.GetString("label8.Text");
            // 
            // textBox_run_scaleMin
            // 
            this.textBox_run_scaleMin.Location = new System.Drawing.Point(56, 55);
            this.textBox_run_scaleMin.Name = "textBox_run_scaleMin";
            this.textBox_run_scaleMin.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_scaleMin.TabIndex = 11;
            this.textBox_run_scaleMin.TextChanged += new System.EventHandler(this.textBox_run_scaleMin_TextChanged);
            this.textBox_run_scaleMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_scaleMin_KeyDown);
            this.textBox_run_scaleMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_scaleMin_KeyPress);
            this.textBox_run_scaleMin.Leave += new System.EventHandler(this.textBox_run_scaleMin_Leave);
            // 
            // textBox_run_angleMax
            // 
            this.textBox_run_angleMax.Location = new System.Drawing.Point(133, 21);
            this.textBox_run_angleMax.Name = "textBox_run_angleMax";
            this.textBox_run_angleMax.Size = new System.Drawing.Size(40, 28);
            this.textBox_run_angleMax.TabIndex = 10;
            this.textBox_run_angleMax.TextChanged += new System.EventHandler(this.textBox_run_angleMax_TextChanged);
            this.textBox_run_angleMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_run_angleMax_KeyDown);
            this.textBox_run_angleMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_run_angleMax_KeyPress);
            this.textBox_run_angleMax.Leave += new System.EventHandler(this.textBox_run_angleMax_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(102, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(26, 18);
            this.label7.TabIndex = 9;
            this.label7.Text = resources.GetString("label7.Text");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 61);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 18);
            this.label6.TabIndex = 8;
            this.label6.Text = resources.GetString("label6.Text");
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 18);
            this.label5.TabIndex = 7;
            this.label5.Text = resources.GetString("label5.Text");
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox_regionParam);
            this.tabPage1.Controls.Add(this.groupBox_regionShape);
            this.tabPage1.Location = new System.Drawing.Point(4, 28);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(481, 319);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = resources.GetString("tabPage1.Text");
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox_regionParam
            // 
            this.groupBox_regionParam.Controls.Add(this.button1_searchRegion_fixImage);
            this.groupBox_regionParam.Controls.Add(this.groupBox_regionParam_circle);
            this.groupBox_regionParam.Controls.Add(this.groupBox_regionParam_RotRectangle);
            this.groupBox_regionParam.Controls.Add(this.comboBox_regionSpaceName);
            this.groupBox_regionParam.Location = new System.Drawing.Point(15, 73);
            this.groupBox_regionParam.Name = "groupBox_regionParam";
            this.groupBox_regionParam.Size = new System.Drawing.Size(290, 312);
            this.groupBox_regionParam.TabIndex = 1;
            this.groupBox_regionParam.TabStop = false;
            // 
            // button1_searchRegion_fixImage
            // 
            this.button1_searchRegion_fixImage.Location = new System.Drawing.Point(6, 255);
            this.button1_searchRegion_fixImage.Name = "button1_searchRegion_fixImage";
            this.button1_searchRegion_fixImage.Size = new System.Drawing.Size(278, 53);
            this.button1_searchRegion_fixImage.TabIndex = 2;
            this.button1_searchRegion_fixImage.Text = resources.GetString("button1_searchRegion_fixImage.Text");
            this.button1_searchRegion_fixImage.UseVisualStyleBackColor = true;
            this.button1_searchRegion_fixImage.Click += new System.EventHandler(this.button1_searchRegion_fixImage_Click);
            // 
            // groupBox_regionParam_circle
            // 
            this.groupBox_regionParam_circle.BackColor = System.Drawing.Color.Transparent;
            this.groupBox_regionParam_circle.Controls.Add(this.textBox_region_circle_y);
            this.groupBox_regionParam_circle.Controls.Add(this.label17);
            this.groupBox_regionParam_circle.Controls.Add(this.textBox_region_circle_radius);
            this.groupBox_regionParam_circle.Controls.Add(this.textBox_region_circle_x);
            this.groupBox_regionParam_circle.Controls.Add(this.label18);
            this.groupBox_regionParam_circle.Controls.Add(this.label19);
            this.groupBox_regionParam_circle.Location = new System.Drawing.Point(6, 54);
            this.groupBox_regionParam_circle.Name = "groupBox_regionParam_circle";
            this.groupBox_regionParam_circle.Size = new System.Drawing.Size(278, 195);
            this.groupBox_regionParam_circle.TabIndex = 5;
            this.groupBox_regionParam_circle.TabStop = false;
            // 
            // textBox_region_circle_y
            // 
            this.textBox_region_circle_y.Location = new System.Drawing.Point(111, 54);
            this.textBox_region_circle_y.Name = "textBox_region_circle_y";
            this.textBox_region_circle_y.Size = new System.Drawing.Size(148, 28);
            this.textBox_region_circle_y.TabIndex = 3;
            this.textBox_region_circle_y.TextChanged += new System.EventHandler(this.textBox_region_circle_y_TextChanged);
            this.textBox_region_circle_y.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_circle_y_KeyDown);
            this.textBox_region_circle_y.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_circle_y_KeyPress);
            this.textBox_region_circle_y.Leave += new System.EventHandler(this.textBox_region_circle_y_Leave);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(9, 57);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(71, 18);
            this.label17.TabIndex = 4;
            this.label17.Text = resources.GetString("label17.Text");
            // 
            // textBox_region_circle_radius
            // 
            this.textBox_region_circle_radius.Location = new System.Drawing.Point(111, 88);
            this.textBox_region_circle_radius.Name = "textBox_region_circle_radius";
            this.textBox_region_circle_radius.Size = new System.Drawing.Size(148, 28);
            this.textBox_region_circle_radius.TabIndex = 18;
            this.textBox_region_circle_radius.TextChanged += new System.EventHandler(this.textBox_region_circle_radius_TextChanged);
            this.textBox_region_circle_radius.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_circle_radius_KeyDown);
            this.textBox_region_circle_radius.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_circle_radius_KeyPress);
            this.textBox_region_circle_radius.Leave += new System.EventHandler(this.textBox_region_circle_radius_Leave);
            // 
            // textBox_region_circle_x
            // 
            this.textBox_region_circle_x.Location = new System.Drawing.Point(111, 20);
            this.textBox_region_circle_x.Name = "textBox_region_circle_x";
            this.textBox_region_circle_x.Size = new System.Drawing.Size(148, 28);
            this.textBox_region_circle_x.TabIndex = 2;
            this.textBox_region_circle_x.TextChanged += new System.EventHandler(this.textBox_region_circle_x_TextChanged);
            this.textBox_region_circle_x.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_circle_x_KeyDown);
            this.textBox_region_circle_x.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_circle_x_KeyPress);
            this.textBox_region_circle_x.Leave += new System.EventHandler(this.textBox_region_circle_x_Leave);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(9, 23);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(71, 18);
            this.label18.TabIndex = 2;
            this.label18.Text = resources.GetString("label18.Text");
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(9, 91);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(44, 18);
            this.label19.TabIndex = 19;
            this.label19.Text = resources.GetString("label19.Text");
            // 
            // groupBox_regionParam_RotRectangle
            // 
            this.groupBox_regionParam_RotRectangle.BackColor = System.Drawing.Color.Transparent;
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.button_search_rotRect_angle);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.textBox_region_rotRectangle_x);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.label16);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.textBox_region_rotRectangle_y);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.label15);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.textBox_region_rotRectangle_width);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.textBox_region_rotRectangle_angle);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.label12);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.textBox_region_rotRectangle_height);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.label13);
            this.groupBox_regionParam_RotRectangle.Controls.Add(this.label14);
            this.groupBox_regionParam_RotRectangle.Location = new System.Drawing.Point(6, 59);
            this.groupBox_regionParam_RotRectangle.Name = "groupBox_regionParam_RotRectangle";
            this.groupBox_regionParam_RotRectangle.Size = new System.Drawing.Size(278, 190);
            this.groupBox_regionParam_RotRectangle.TabIndex = 3;
            this.groupBox_regionParam_RotRectangle.TabStop = false;
            // 
            // button_search_rotRect_angle
            // 
            this.button_search_rotRect_angle.Location = new System.Drawing.Point(223, 156);
            this.button_search_rotRect_angle.Name = "button_search_rotRect_angle";
            this.button_search_rotRect_angle.Size = new System.Drawing.Size(49, 28);
            this.button_search_rotRect_angle.TabIndex = 19;
            this.button_search_rotRect_angle.Text = resources.GetString("button_search_rotRect_angle.Text");
            this.button_search_rotRect_angle.UseVisualStyleBackColor = true;
            this.button_search_rotRect_angle.Click += new System.EventHandler(this.button_search_rotRect_angle_Click);
            // 
            // textBox_region_rotRectangle_x
            // 
            this.textBox_region_rotRectangle_x.Location = new System.Drawing.Point(112, 20);
            this.textBox_region_rotRectangle_x.Name = "textBox_region_rotRectangle_x";
            this.textBox_region_rotRectangle_x.Size = new System.Drawing.Size(160, 28);
            this.textBox_region_rotRectangle_x.TabIndex = 2;
            this.textBox_region_rotRectangle_x.TextChanged += new System.EventHandler(this.textBox_region_rotRectangle_x_TextChanged);
            this.textBox_region_rotRectangle_x.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_rotRectangle_x_KeyDown);
            this.textBox_region_rotRectangle_x.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_rotRectangle_x_KeyPress);
            this.textBox_region_rotRectangle_x.Leave += new System.EventHandler(this.textBox_region_rotRectangle_x_Leave);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(11, 23);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(71, 18);
            this.label16.TabIndex = 2;
            this.label16.Text = resources.GetString("label16.Text");
            // 
            // textBox_region_rotRectangle_y
            // 
            this.textBox_region_rotRectangle_y.Location = new System.Drawing.Point(112, 54);
            this.textBox_region_rotRectangle_y.Name = "textBox_region_rotRectangle_y";
            this.textBox_region_rotRectangle_y.Size = new System.Drawing.Size(160, 28);
            this.textBox_region_rotRectangle_y.TabIndex = 3;
            this.textBox_region_rotRectangle_y.TextChanged += new System.EventHandler(this.textBox_region_rotRectangle_y_TextChanged);
            this.textBox_region_rotRectangle_y.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_rotRectangle_y_KeyDown);
            this.textBox_region_rotRectangle_y.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_rotRectangle_y_KeyPress);
            this.textBox_region_rotRectangle_y.Leave += new System.EventHandler(this.textBox_region_rotRectangle_y_Leave);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(11, 57);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(71, 18);
            this.label15.TabIndex = 4;
            this.label15.Text = resources.GetString("label15.Text");
            // 
            // textBox_region_rotRectangle_width
            // 
            this.textBox_region_rotRectangle_width.Location = new System.Drawing.Point(112, 88);
            this.textBox_region_rotRectangle_width.Name = "textBox_region_rotRectangle_width";
            this.textBox_region_rotRectangle_width.Size = new System.Drawing.Size(160, 28);
            this.textBox_region_rotRectangle_width.TabIndex = 18;
            this.textBox_region_rotRectangle_width.TextChanged += new System.EventHandler(this.textBox_region_rotRectangle_width_TextChanged);
            this.textBox_region_rotRectangle_width.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_rotRectangle_width_KeyDown);
            this.textBox_region_rotRectangle_width.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_rotRectangle_width_KeyPress);
            this.textBox_region_rotRectangle_width.Leave += new System.EventHandler(this.textBox_region_rotRectangle_width_Leave);
            // 
            // textBox_region_rotRectangle_angle
            // 
            this.textBox_region_rotRectangle_angle.Location = new System.Drawing.Point(112, 156);
            this.textBox_region_rotRectangle_angle.Name = "textBox_region_rotRectangle_angle";
            this.textBox_region_rotRectangle_angle.Size = new System.Drawing.Size(105, 28);
            this.textBox_region_rotRectangle_angle.TabIndex = 16;
            this.textBox_region_rotRectangle_angle.TextChanged += new System.EventHandler(this.textBox_region_rotRectangle_angle_TextChanged);
            this.textBox_region_rotRectangle_angle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_rotRectangle_angle_KeyDown);
            this.textBox_region_rotRectangle_angle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_rotRectangle_angle_KeyPress);
            this.textBox_region_rotRectangle_angle.Leave += new System.EventHandler(this.textBox_region_rotRectangle_angle_Leave);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(11, 159);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(80, 18);
            this.label12.TabIndex = 17;
            this.label12.Text = resources.GetString("label12.Text");
            // 
            // textBox_region_rotRectangle_height
            // 
            this.textBox_region_rotRectangle_height.Location = new System.Drawing.Point(112, 122);
            this.textBox_region_rotRectangle_height.Name = "textBox_region_rotRectangle_height";
            this.textBox_region_rotRectangle_height.Size = new System.Drawing.Size(160, 28);
            this.textBox_region_rotRectangle_height.TabIndex = 14;
            this.textBox_region_rotRectangle_height.TextChanged += new System.EventHandler(this.textBox_region_rotRectangle_height_TextChanged);
            this.textBox_region_rotRectangle_height.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_region_rotRectangle_height_KeyDown);
            this.textBox_region_rotRectangle_height.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_region_rotRectangle_height_KeyPress);
            this.textBox_region_rotRectangle_height.Leave += new System.EventHandler(this.textBox_region_rotRectangle_height_Leave);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(11, 125);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 18);
            this.label13.TabIndex = 15;
            this.label13.Text = resources.GetString("label13.Text");
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(11, 91);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 18);
            this.label14.TabIndex = 13;
            this.label14.Text = resources.GetString("label14.Text");
            // 
            // comboBox_regionSpaceName
            // 
            this.comboBox_regionSpaceName.FormattingEnabled = true;
            this.comboBox_regionSpaceName.Location = new System.Drawing.Point(6, 27);
            this.comboBox_regionSpaceName.Name = "comboBox_regionSpaceName";
            this.comboBox_regionSpaceName.Size = new System.Drawing.Size(278, 26);
            this.comboBox_regionSpaceName.TabIndex = 2;
            this.comboBox_regionSpaceName.SelectedIndexChanged += new System.EventHandler(this.comboBox_regionSpaceName_SelectedIndexChanged);
            // 
            // groupBox_regionShape
            // 
            this.groupBox_regionShape.Controls.Add(this.comboBox_regionShape);
            this.groupBox_regionShape.Location = new System.Drawing.Point(9, 3);
            this.groupBox_regionShape.Name = "groupBox_regionShape";
            this.groupBox_regionShape.Size = new System.Drawing.Size(185, 64);
            this.groupBox_regionShape.TabIndex = 0;
            this.groupBox_regionShape.TabStop = false;
            this.groupBox_regionShape.Text = resources.GetString("groupBox_regionShape.Text");
            // 
            // comboBox_regionShape
            // 
            this.comboBox_regionShape.FormattingEnabled = true;
            this.comboBox_regionShape.Items.AddRange(new object[] {
            resources.GetString("comboBox_regionShape.Items"),
            resources.GetString("comboBox_regionShape.Items1"),
            resources.GetString("comboBox_regionShape.Items2")});
            this.comboBox_regionShape.Location = new System.Drawing.Point(6, 27);
            this.comboBox_regionShape.Name = "comboBox_regionShape";
            this.comboBox_regionShape.Size = new System.Drawing.Size(167, 26);
            this.comboBox_regionShape.TabIndex = 1;
            this.comboBox_regionShape.SelectedIndexChanged += new System.EventHandler(this.comboBox_regionShape_SelectedIndexChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dataGridView_result);
            this.tabPage2.Location = new System.Drawing.Point(4, 28);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(481, 319);
            this.tabPage2.TabIndex = 2;
            this.tabPage2.Text = resources.GetString("tabPage2.Text");
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // dataGridView_result
            // 
            this.dataGridView_result.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_result.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.score,
            this.X,
            this.Y,
            this.angle,
            this.scale});
            this.dataGridView_result.Location = new System.Drawing.Point(9, 12);
            this.dataGridView_result.Name = "dataGridView_result";
            this.dataGridView_result.ReadOnly = true;
            this.dataGridView_result.RowHeadersWidth = 62;
            this.dataGridView_result.RowTemplate.Height = 30;
            this.dataGridView_result.Size = new System.Drawing.Size(454, 150);
            this.dataGridView_result.TabIndex = 1;
            // 
            // score
            // 
            this.score.HeaderText = resources.GetString("score.HeaderText");
            this.score.MinimumWidth = 8;
            this.score.Name = "score";
            this.score.ReadOnly = true;
            this.score.Width = 60;
            // 
            // X
            // 
            this.X.HeaderText = resources.GetString("X.HeaderText");
            this.X.MinimumWidth = 8;
            this.X.Name = "X";
            this.X.ReadOnly = true;
            this.X.Width = 80;
            // 
            // Y
            // 
            this.Y.HeaderText = resources.GetString("Y.HeaderText");
            this.Y.MinimumWidth = 8;
            this.Y.Name = "Y";
            this.Y.ReadOnly = true;
            this.Y.Width = 80;
            // 
            // angle
            // 
            this.angle.HeaderText = resources.GetString("angle.HeaderText");
            this.angle.MinimumWidth = 8;
            this.angle.Name = "angle";
            this.angle.ReadOnly = true;
            this.angle.Width = 80;
            // 
            // scale
            // 
            this.scale.HeaderText = resources.GetString("scale.HeaderText");
            this.scale.MinimumWidth = 8;
            this.scale.Name = "scale";
            this.scale.ReadOnly = true;
            this.scale.Width = 80;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox6);
            this.tabPage3.Controls.Add(this.groupBox5);
            this.tabPage3.Location = new System.Drawing.Point(4, 28);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(481, 319);
            this.tabPage3.TabIndex = 3;
            this.tabPage3.Text = resources.GetString("tabPage3.Text");
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.checkBox_run_displayRoi);
            this.groupBox6.Controls.Add(this.checkBox_run_displayCoordinate);
            this.groupBox6.Controls.Add(this.checkBox_run_displayOrigin);
            this.groupBox6.Controls.Add(this.checkBox_run_displayContour);
            this.groupBox6.Location = new System.Drawing.Point(9, 83);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(457, 90);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = resources.GetString("groupBox6.Text");
            // 
            // checkBox_run_displayRoi
            // 
            this.checkBox_run_displayRoi.AutoSize = true;
            this.checkBox_run_displayRoi.Location = new System.Drawing.Point(15, 55);
            this.checkBox_run_displayRoi.Name = "checkBox_run_displayRoi";
            this.checkBox_run_displayRoi.Size = new System.Drawing.Size(142, 22);
            this.checkBox_run_displayRoi.TabIndex = 1;
            this.checkBox_run_displayRoi.Text = resources.GetString("checkBox_run_displayRoi.Text");
            this.checkBox_run_displayRoi.UseVisualStyleBackColor = true;
            this.checkBox_run_displayRoi.CheckedChanged += new System.EventHandler(this.checkBox_run_displayRoi_CheckedChanged);
            // 
            // checkBox_run_displayCoordinate
            // 
            this.checkBox_run_displayCoordinate.AutoSize = true;
            this.checkBox_run_displayCoordinate.Location = new System.Drawing.Point(248, 55);
            this.checkBox_run_displayCoordinate.Name = "checkBox_run_displayCoordinate";
            this.checkBox_run_displayCoordinate.Size = new System.Drawing.Size(124, 22);
            this.checkBox_run_displayCoordinate.TabIndex = 0;
            this.checkBox_run_displayCoordinate.Text = resources.GetString("checkBox_run_displayCoordinate.Text");
            this.checkBox_run_displayCoordinate.UseVisualStyleBackColor = true;
            this.checkBox_run_displayCoordinate.CheckedChanged += new System.EventHandler(this.checkBox_run_displayCoordinate_CheckedChanged);
            // 
            // checkBox_run_displayOrigin
            // 
            this.checkBox_run_displayOrigin.AutoSize = true;
            this.checkBox_run_displayOrigin.Location = new System.Drawing.Point(248, 27);
            this.checkBox_run_displayOrigin.Name = "checkBox_run_displayOrigin";
            this.checkBox_run_displayOrigin.Size = new System.Drawing.Size(106, 22);
            this.checkBox_run_displayOrigin.TabIndex = 0;
            this.checkBox_run_displayOrigin.Text = resources.GetString("checkBox_run_displayOrigin.Text");
            this.checkBox_run_displayOrigin.UseVisualStyleBackColor = true;
            this.checkBox_run_displayOrigin.CheckedChanged += new System.EventHandler(this.checkBox_run_displayOrigin_CheckedChanged);
            // 
            // checkBox_run_displayContour
            // 
            this.checkBox_run_displayContour.AutoSize = true;
            this.checkBox_run_displayContour.Location = new System.Drawing.Point(15, 27);
            this.checkBox_run_displayContour.Name = "checkBox_run_displayContour";
            this.checkBox_run_displayContour.Size = new System.Drawing.Size(106, 22);
            this.checkBox_run_displayContour.TabIndex = 0;
            this.checkBox_run_displayContour.Text = resources.GetString("checkBox_run_displayContour.Text");
            this.checkBox_run_displayContour.UseVisualStyleBackColor = true;
            this.checkBox_run_displayContour.CheckedChanged += new System.EventHandler(this.checkBox_run_displayContour_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.checkBox_train_displayFine);
            this.groupBox5.Controls.Add(this.checkBox_train_displayCoarse);
            this.groupBox5.Location = new System.Drawing.Point(9, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(457, 74);
            this.groupBox5.TabIndex = 0;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = resources.GetString("groupBox5.Text");
            // 
            // checkBox_train_displayFine
            // 
            this.checkBox_train_displayFine.AutoSize = true;
            this.checkBox_train_displayFine.Location = new System.Drawing.Point(248, 27);
            this.checkBox_train_displayFine.Name = "checkBox_train_displayFine";
            this.checkBox_train_displayFine.Size = new System.Drawing.Size(106, 22);
            this.checkBox_train_displayFine.TabIndex = 0;
            this.checkBox_train_displayFine.Text = resources.GetString("checkBox_train_displayFine.Text");
            this.checkBox_train_displayFine.UseVisualStyleBackColor = true;
            this.checkBox_train_displayFine.CheckedChanged += new System.EventHandler(this.checkBox_train_displayFine_CheckedChanged);
            // 
            // checkBox_train_displayCoarse
            // 
            this.checkBox_train_displayCoarse.AutoSize = true;
            this.checkBox_train_displayCoarse.Location = new System.Drawing.Point(15, 27);
            this.checkBox_train_displayCoarse.Name = "checkBox_train_displayCoarse";
            this.checkBox_train_displayCoarse.Size = new System.Drawing.Size(106, 22);
            this.checkBox_train_displayCoarse.TabIndex = 0;
            this.checkBox_train_displayCoarse.Text = resources.GetString("checkBox_train_displayCoarse.Text");
            this.checkBox_train_displayCoarse.UseVisualStyleBackColor = true;
            this.checkBox_train_displayCoarse.CheckedChanged += new System.EventHandler(this.checkBox_train_displayCoarse_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox_train);
            this.groupBox1.Controls.Add(this.button_snapTrainImage);
            this.groupBox1.Location = new System.Drawing.Point(215, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(263, 562);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = resources.GetString("groupBox1.Text");
            // 
            // textBox_debugMsg
            // 
            this.textBox_debugMsg.Location = new System.Drawing.Point(86, 558);
            this.textBox_debugMsg.Name = "textBox_debugMsg";
            this.textBox_debugMsg.ReadOnly = true;
            this.textBox_debugMsg.Size = new System.Drawing.Size(117, 28);
            this.textBox_debugMsg.TabIndex = 4;
            this.textBox_debugMsg.Visible = false;
            // 
            // textBox_runParam_maxTime
            // 
            this.textBox_runParam_maxTime.Location = new System.Drawing.Point(100, 462);
            this.textBox_runParam_maxTime.Name = "textBox_runParam_maxTime";
            this.textBox_runParam_maxTime.Size = new System.Drawing.Size(61, 28);
            this.textBox_runParam_maxTime.TabIndex = 21;
            this.textBox_runParam_maxTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_runParam_maxTime_KeyDown);
            this.textBox_runParam_maxTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_runParam_maxTime_KeyPress);
            this.textBox_runParam_maxTime.Leave += new System.EventHandler(this.textBox_runParam_maxTime_Leave);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(11, 468);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(80, 18);
            this.label23.TabIndex = 20;
            this.label23.Text = resources.GetString("label23.Text");
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(168, 468);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(26, 18);
            this.label24.TabIndex = 22;
            this.label24.Text = resources.GetString("label24.Text");
            // 
            // PowerPatEditV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PowerPatEditV2";
            this.Size = new System.Drawing.Size(796, 669);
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
            this.groupBox_train.ResumeLayout(false);
            this.groupBox_train.PerformLayout();
            this.groupBox_train_roi.ResumeLayout(false);
            this.groupBox_train_roi.PerformLayout();
            this.groupBox_train_origin.ResumeLayout(false);
            this.groupBox_train_origin.PerformLayout();
            this.groupBox_run.ResumeLayout(false);
            this.groupBox_run.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.groupBox_regionParam.ResumeLayout(false);
            this.groupBox_regionParam_circle.ResumeLayout(false);
            this.groupBox_regionParam_circle.PerformLayout();
            this.groupBox_regionParam_RotRectangle.ResumeLayout(false);
            this.groupBox_regionParam_RotRectangle.PerformLayout();
            this.groupBox_regionShape.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_result)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
