/*
 * Editor control for an ImagesStitchTool. It maps the combo box position to an image count with an
 * offset of two, so index 0 means 2 images and index 29 means 31. The capture button snaps
 * calibration images for that count and then enables the calibration button. Calibration runs when
 * the mouse is pressed on that button. Changing the count, or a failed calibration, disables the
 * button again until new images are captured.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    [ToolboxItem(true)]
    public partial class ImagesStitchEditV2 : CogToolEditControlBaseV2
    {
        public ImagesStitchEditV2() : base(false)
        {
            InitializeComponent();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImagesStitchTool Subject
        {
            // The cast yields null when the subject is not an ImagesStitchTool, which is why the
            // settings and combo handlers check for null.
            get { return GetSubject() as ImagesStitchTool; }
            set { SetSubject(value); }
        }

        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();
            SetupSettingsTab();
            SetupResultTab();
        }

        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);
            // Any non-zero state flag refreshes the settings tab, while the result tab is
            // refreshed only when the result flag is set.
            if (e.StateFlags != 0)
            {
                SetupSettingsTab();
            }

            if ((e.StateFlags & ImagesStitchTool.SfResult) != 0)
            {
                SetupResultTab();
            }
        }

        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
        }

        private void SetupSettingsTab()
        {
            AssertSafe();
            if (Subject != null)
            {
                // The handler is detached while the index is set from the subject. Otherwise it
                // would write ImageCount back and disable the calibration button. For example,
                // ImageCount 4 selects index 2.
                this.comboBox_imageCount.SelectedIndexChanged -=
                new System.EventHandler(this.comboBox_imageCount_SelectedIndexChanged);
                this.comboBox_imageCount.SelectedIndex = Subject.ImageCount - 2;
                this.comboBox_imageCount.SelectedIndexChanged +=
                new System.EventHandler(this.comboBox_imageCount_SelectedIndexChanged);
            }
        }

        private void SetupResultTab()
        {
            AssertSafe();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The tool is marked uncalibrated before new images are snapped, so stitching stops
            // until calibration is run again.
            Subject.IsCalibed = false;
            int imageCount = this.comboBox_imageCount.SelectedIndex + 2;
            Subject.SnapCalibImages(imageCount);
            button_calib.Enabled = true;
        }

        private void radioButton_fourImages_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void radioButton_eightImages_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Calibration runs on MouseDown, not Click. Only a CogException is caught; it is shown and
        /// the button is disabled, so images must be captured again before retrying.
        /// </summary>
        private void button_calib_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                Subject.Calibration();
                MessageBox.Show("Calibration Succeed!");
            }
            catch (CogException ex)
            {
                MessageBox.Show(ex.Message);
                button_calib.Enabled = false;
            }

        }

        private void button_calib_Click(object sender, EventArgs e)
        {

        }

        private void comboBox_imageCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject != null)
            {
                // A new count invalidates any earlier capture, so calibration is blocked until new
                // images are snapped.
                Subject.ImageCount = this.comboBox_imageCount.SelectedIndex + 2;
                button_calib.Enabled = false;
            }
            
        }
    }  // public class ImagesStitchEditV2 : CogToolEditControlBaseV2
}  // namespace ELLEVEL
