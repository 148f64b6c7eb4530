/*
 * Mirrors a VolumeCalculatorTool's settings, ROI, display flags and results into the WinForms
 * controls laid out in the designer part, and writes user edits back to the tool.
 * InitializeFromSubject fills every tab once. SubjectValuesChanged afterwards refreshes only the
 * region or result controls, depending on which state flags the tool reports. Each Setup method
 * detaches a control's change handler, assigns the tool's value, then reattaches it, so filling
 * the form does not write the same value straight back into the tool. ROI edits never change the
 * tool's rectangle in place: each handler copies it, alters one property and assigns the copy
 * through the ROI setter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;

namespace ELLEVEL
{
    [ToolboxItem(true)]
    public partial class VolumeCalculatorEditV2 : CogToolEditControlBaseV2
    {
        public VolumeCalculatorEditV2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter uses an as-cast, so it yields null when no subject is set or the subject is
        /// not a VolumeCalculatorTool; every method below checks for that null before touching the
        /// tool.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public VolumeCalculatorTool Subject
        {
            get
            {
                return GetSubject() as VolumeCalculatorTool;
            }
            set
            {
                SetSubject(value);
            }
        }

        /// <summary>
        /// Runs the base setup first, then loads all four tabs from the current subject.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();

            SetupSettings();
            SetupRegions();
            SetupDisplay();
            SetupResults();
            // Hides the Height Image group, so the Display tab shows only the output ROI checkbox.
            groupBox1.Visible = false;
        }

        /// <summary>
        /// The flags are bit masks tested with &amp;, so one event can refresh both areas. An ROI
        /// or input image change rebuilds the region tab, because the list of coordinate spaces
        /// comes from the input image's space tree. Settings and display controls are not refreshed
        /// here.
        /// </summary>
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            if ((e.StateFlags & VolumeCalculatorTool.SfRoi) != 0 || 
                (e.StateFlags & VolumeCalculatorTool.SfInputImage) != 0)
            {
                SetupRegions();
            }

            if ((e.StateFlags & VolumeCalculatorTool.SfResult) != 0)
            {
                SetupResults();
            }
        }

        private void SetupSettings()
        {
            if (Subject == null)
                return;

            // Detached so the assignment below does not call back into HeightMinThreshold.
            // NumericUpDown throws if the tool's value lies outside the control's Minimum and
            // Maximum.
            numericUpDown_heightMinThreshold.ValueChanged -= numericUpDown_heightMinThreshold_ValueChanged;
            numericUpDown_heightMinThreshold.Value = (decimal)Subject.HeightMinThreshold;
            numericUpDown_heightMinThreshold.ValueChanged += numericUpDown_heightMinThreshold_ValueChanged;
        }
        
        private void SetupRegions()
        {
            if (Subject == null)
                return;

            // This assignment is made with the shape handler still attached, so it raises
            // SelectedIndexChanged, which writes the same index back to RoiType.
            comboBox_roiShape.SelectedIndex = Subject.RoiType;
            // RoiType 0 disables the rectangle fields and the space selector; any other value
            // enables the rectangle group.
            if (Subject.RoiType == 0)
            {
                groupBox_roi_rectangle.Enabled = false;
                comboBox_selectedSpaceName.Enabled = false;
            }
            else
            {
                groupBox_roi_rectangle.Enabled = true;

                comboBox_selectedSpaceName.SelectedIndexChanged -= comboBox_selectedSpaceName_SelectedIndexChanged;
                // The list is rebuilt on every call. The three fixed names take indices 0, 1 and
                // 2, which the switch below and comboBox_selectedSpaceName_SelectedIndexChanged
                // both rely on.
                comboBox_selectedSpaceName.Items.Clear();
                if (Subject.InputImage != null)
                {
                    comboBox_selectedSpaceName.Items.Add("Source");
                    comboBox_selectedSpaceName.Items.Add("Image");
                    comboBox_selectedSpaceName.Items.Add("Physical");

                    CogStringCollection newSpaces = Subject.InputImage.CoordinateSpaceTree.AllChildNames("#", CogSpaceTreePathnameConstants.RelativeToSpace, false);
                    if ((newSpaces != null) && (newSpaces.Count > 0))
                    {
                        foreach (string space in newSpaces)
                        {
                            // "Physical" is already at index 2, so it is skipped here to avoid
                            // listing it twice.
                            if (space != "Physical")
                            {
                                comboBox_selectedSpaceName.Items.Add(space);
                            }
                        }
                    }

                    // With no ROI, no entry is selected.
                    if (Subject.ROI != null)
                    switch (Subject.ROI.SelectedSpaceName)
                    {
                        case "Source":
                            comboBox_selectedSpaceName.SelectedIndex = 0;
                            break;
                        case "Image":
                            comboBox_selectedSpaceName.SelectedIndex = 1;
                            break;
                        case "Physical":
                            comboBox_selectedSpaceName.SelectedIndex = 2;
                            break;
                        default:
                            // A child space name outside the three fixed ones is shown through
                            // Text rather than by index; the handler is detached, so nothing is
                            // written back.
                            comboBox_selectedSpaceName.Text = Subject.ROI.SelectedSpaceName;
                            break;
                    }

                    comboBox_selectedSpaceName.Enabled = true;
                }
                else
                {
                    // Without an input image the list stays empty and the selector is disabled.
                    comboBox_selectedSpaceName.Enabled = false;
                }
                                
                comboBox_selectedSpaceName.SelectedIndexChanged += comboBox_selectedSpaceName_SelectedIndexChanged;
            }

            comboBox_calculateMethod.SelectedIndexChanged -= comboBox_calculateMethod_SelectedIndexChanged;
            // The tool's index maps directly onto the list order: 0 is Polygon, 1 is Trapezoid.
            comboBox_calculateMethod.SelectedIndex = Subject.CalculateMethod;
            comboBox_calculateMethod.SelectedIndexChanged += comboBox_calculateMethod_SelectedIndexChanged;


            numericUpDown_roiX.ValueChanged -= numericUpDown_roiX_ValueChanged;
            // With no ROI the four numeric boxes keep whatever values they last showed.
            if (Subject.ROI != null)
            {
                numericUpDown_roiX.Value = (decimal)Subject.ROI.X;
            }
            numericUpDown_roiX.ValueChanged += numericUpDown_roiX_ValueChanged;



            numericUpDown_roiY.ValueChanged -= numericUpDown_roiY_ValueChanged;
            if (Subject.ROI != null)
            {
                numericUpDown_roiY.Value = (decimal)Subject.ROI.Y;
            }
            numericUpDown_roiY.ValueChanged += numericUpDown_roiY_ValueChanged;


            numericUpDown_roiWidth.ValueChanged -= numericUpDown_roiWidth_ValueChanged;
            if (Subject.ROI != null)
            {
                numericUpDown_roiWidth.Value = (decimal)Subject.ROI.Width;
            }
            numericUpDown_roiWidth.ValueChanged += numericUpDown_roiWidth_ValueChanged;


            numericUpDown_roiHeight.ValueChanged -= numericUpDown_roiHeight_ValueChanged;
            if (Subject.ROI != null)
            {
                numericUpDown_roiHeight.Value = (decimal)Subject.ROI.Height;
            }
            numericUpDown_roiHeight.ValueChanged += numericUpDown_roiHeight_ValueChanged;
        }

        private void SetupDisplay()
        {
            if (Subject != null)
            {
                // This checkbox has no change handler, so it is assigned without detaching
                // anything.
                checkBox_displayInputRoi.Checked = Subject.DisplayInputRoi;

                checkBox_displayOutputRoi.CheckedChanged -= checkBox_displayOutputRoi_CheckedChanged;
                checkBox_displayOutputRoi.Checked = Subject.DisplayUsedPixels;
                checkBox_displayOutputRoi.CheckedChanged += checkBox_displayOutputRoi_CheckedChanged;
            }
        }

        private void SetupResults()
        {
            // A null Result leaves the previous text in place. Volume shows six decimals; the
            // pixel counts are zero-padded to seven digits, so 1234 becomes "0001234", and the "d"
            // format requires an integral type.
            if (Subject != null && Subject.Result != null)
            {
                textBox_result_volume.Text = Subject.Result.Volume.ToString("f6");
                textBox_result_allPixels.Text = Subject.Result.TotalPixels.ToString("d7");
                textBox_result_usedPixels.Text = Subject.Result.UsedPixels.ToString("d7");
            }
        }

        /// <summary>
        /// The decimal from the control is converted to double for the tool.
        /// </summary>
        private void numericUpDown_heightMinThreshold_ValueChanged(object sender, EventArgs e)
        {
            if (Subject != null)
                Subject.HeightMinThreshold = (double)numericUpDown_heightMinThreshold.Value;
        }

        /// <summary>
        /// Copies the whole rectangle with CogCopyShapeConstants.All, changes only X and hands the
        /// copy to the ROI setter; the Y, width and height handlers below do the same for their own
        /// property.
        /// </summary>
        private void numericUpDown_roiX_ValueChanged(object sender, EventArgs e)
        {
            if (Subject != null && Subject.ROI != null)
            {
                CogRectangle roi = new CogRectangle();
                roi = Subject.ROI.Copy(CogCopyShapeConstants.All);
                roi.X = (double)numericUpDown_roiX.Value;
                Subject.ROI = roi;
            }
        }

        private void numericUpDown_roiY_ValueChanged(object sender, EventArgs e)
        {
            if (Subject != null && Subject.ROI != null)
            {
                CogRectangle roi = new CogRectangle();
                roi = Subject.ROI.Copy(CogCopyShapeConstants.All);
                roi.Y = (double)numericUpDown_roiY.Value;
                Subject.ROI = roi;
            }
        }

        private void numericUpDown_roiWidth_ValueChanged(object sender, EventArgs e)
        {
            if (Subject != null && Subject.ROI != null)
            {
                CogRectangle roi = new CogRectangle();
                roi = Subject.ROI.Copy(CogCopyShapeConstants.All);
                roi.Width = (double)numericUpDown_roiWidth.Value;
                Subject.ROI = roi;
            }
        }

        private void numericUpDown_roiHeight_ValueChanged(object sender, EventArgs e)
        {
            if (Subject != null && Subject.ROI != null)
            {
                CogRectangle roi = new CogRectangle();
                roi = Subject.ROI.Copy(CogCopyShapeConstants.All);
                roi.Height = (double)numericUpDown_roiHeight.Value;
                Subject.ROI = roi;
            }
        }

        private void checkBox_displayOutputRoi_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject != null)
                Subject.DisplayUsedPixels = checkBox_displayOutputRoi.Checked;
        }

        private void comboBox_calculateMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject != null)
                Subject.CalculateMethod = comboBox_calculateMethod.SelectedIndex;
        }

        /// <summary>
        /// Fitting is left entirely to the tool. Nothing here updates the numeric boxes; they
        /// change only if the tool's change event reaches SubjectValuesChanged.
        /// </summary>
        private void button_roi_fixImage_Click(object sender, EventArgs e)
        {
            if (Subject != null)
            {
                Subject.RoiFitImage();
            }
        }

        /// <summary>
        /// The combo's index is stored as the tool's RoiType without translation.
        /// </summary>
        private void comboBox_roiShape_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject == null)
                return;

            Subject.RoiType = comboBox_roiShape.SelectedIndex;
        }

        /// <summary>
        /// Indices 0 to 2 map to the fixed names that SetupRegions adds first. Any higher index is
        /// a child space name, so the item's own text is used. For example, index 3 takes the first
        /// name returned by AllChildNames that is not "Physical".
        /// </summary>
        private void comboBox_selectedSpaceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject == null || Subject.ROI == null)
                return;

            int index = comboBox_selectedSpaceName.SelectedIndex;

            CogRectangle roi = Subject.ROI.Copy(CogCopyShapeConstants.All);
            if (index == 0)
            {
                roi.SelectedSpaceName = "Source";
            }
            else if (index == 1)
            {
                roi.SelectedSpaceName = "Image";
            }
            else if (index == 2)
            {
                roi.SelectedSpaceName = "Physical";
            }
            else
            {
                roi.SelectedSpaceName = comboBox_selectedSpaceName.SelectedItem.ToString();
            }
            // As with the numeric handlers, the edited copy replaces the tool's ROI through its
            // setter.
            Subject.ROI = roi;
        }
    }
}
