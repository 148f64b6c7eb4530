/*
 * Shows the angle computed by AnglePlanePlaneTool in a read-only box and lets the user switch its
 * unit. InitializeFromSubject and SubjectValuesChanged refresh the box from Subject.Result. The
 * unit button's caption is the only unit state: SetupResultTab reads it to pick Degree or Radian,
 * and the click handler flips it.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELLEVEL
{
    [ToolboxItem(true)]
    public class AnglePlanePlaneEditV2 : CogToolEditControlBaseV2
    {
        private IContainer components = null;
        private Button bt_tilt;
        private TextBox tb_tilt;
        private Label label6;
        private Label label14;

        public AnglePlanePlaneEditV2() : base(false)
        {
            this.InitializeComponent();
            base.tbbElectric.Visible = false;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AnglePlanePlaneTool Subject
        {
            get
            {
                // The as-cast yields null when the attached subject is another tool type, and
                // SetupResultTab then clears the box instead of throwing.
                return (base.GetSubject() as AnglePlanePlaneTool);
            }
            set
            {
                base.SetSubject(value);
            }
        }

        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();
            this.SetupSettingsTab();
            this.SetupResultTab();
        }

        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);
            if (e.StateFlags != 0L)
            {
                this.SetupSettingsTab();
            }
            // Only the SfResult bit refreshes the angle box; the tool raises it from its Result
            // setter, which InternalRun assigns on each run.
            if ((e.StateFlags & AnglePlanePlaneTool.SfResult) != 0L)
            {
                this.SetupResultTab();
            }
        }

        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
        }

        private void SetupSettingsTab()
        {
            base.AssertSafe();
        }

        private void SetupResultTab()
        {
            base.AssertSafe();
            // The caption picks the unit. "度" shows Degree with three decimals, and any other
            // caption shows Radian with five; for example, a 90° result shows "90.000", or
            // "1.57080" after toggling.
            if ((Subject != null) && (Subject.Result != null))
            {
                if (bt_tilt.Text == "度")
                    tb_tilt.Text = Subject.Result.Degree.ToString("0.000");
                else
                    tb_tilt.Text = Subject.Result.Radian.ToString("0.00000");
            }
            else
            {
                tb_tilt.Text = "";
            }
        }

        /// <summary>
        /// Rereads Result in the new unit after the caption flips. The caption flips even when
        /// parsing fails, leaving the text in the old
        /// unit.
        /// </summary>
        private void bt_tilt_Click(object sender, EventArgs e)
        {
            double value;
            // Only whether the box holds a number matters. The new text comes from Result, not
            // from converting the old text, so an empty box stays empty.
            bool succeeded = double.TryParse(tb_tilt.Text, out value);

            if (bt_tilt.Text == "度")
            {
                bt_tilt.Text = "弧度";
                if (succeeded)
                {
                    // Radians are written by SetupResultTab with five decimals from Result.
                    this.SetupResultTab();
                }
            }
            else
            {
                bt_tilt.Text = "度";
                if (succeeded)
                {
                    this.SetupResultTab();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The new controls go on tpgSettings, whose tab text becomes "Result".
        /// The button starts as "度", so degrees are shown first.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(AnglePlanePlaneEditV2));
            this.bt_tilt = new Button();
            this.tb_tilt = new TextBox();
            this.label6 = new Label();
            this.label14 = new Label();
            ((ISupportInitialize)this.sbpIcon).BeginInit();
            ((ISupportInitialize)this.sbpStatusCode).BeginInit();
            ((ISupportInitialize)this.sbpStatusMessage).BeginInit();
            ((ISupportInitialize)this.sbpProcessingTime).BeginInit();
            ((ISupportInitialize)this.sbpTotalTime).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            ((ISupportInitialize)this.mainSplitContainer).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            ((ISupportInitialize)this).BeginInit();
            base.SuspendLayout();
            this.tbrButtons.Size = new Size(0x2ce, 0x1c);
            this.sbpStatusMessage.Width = 0x1d7;
            this.imlButtons.ImageStream = (ImageListStreamer)manager.GetObject("imlButtons.ImageStream");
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
            this.tpgSettings.Controls.Add(this.label14);
            this.tpgSettings.Controls.Add(this.bt_tilt);
            this.tpgSettings.Controls.Add(this.tb_tilt);
            this.tpgSettings.Controls.Add(this.label6);
            this.tpgSettings.Text = "Result";
            this.lblControlState.Location = new Point(8, 0x164);
            this.bt_tilt.Location = new Point(0xda, 0x13);
            this.bt_tilt.Name = "bt_tilt";
            this.bt_tilt.Size = new Size(0x4b, 0x17);
            this.bt_tilt.TabIndex = 8;
            this.bt_tilt.Text = "度";
            this.bt_tilt.UseVisualStyleBackColor = true;
            this.bt_tilt.Click += new EventHandler(this.bt_tilt_Click);
            this.tb_tilt.Location = new Point(0x4e, 0x15);
            this.tb_tilt.Name = "tb_tilt";
            this.tb_tilt.ReadOnly = true;
            this.tb_tilt.Size = new Size(100, 0x15);
            this.tb_tilt.TabIndex = 6;
            this.tb_tilt.TextAlign = HorizontalAlignment.Right;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(0x12, 0x18);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x23, 12);
            this.label6.TabIndex = 4;
            this.label6.Text = "夹角 : ";
            this.label14.AutoSize = true;
            this.label14.BackColor = Color.Silver;
            this.label14.Location = new Point(0x173, 0xf1);
            this.label14.Name = "label14";
            this.label14.Size = new Size(0x6b, 12);
            this.label14.TabIndex = 9;
            this.label14.Text = "AnglePlaneToPlaneTool";
            base.Name = "AnglePlanePlaneEditV2";
            ((ISupportInitialize)this.sbpIcon).EndInit();
            ((ISupportInitialize)this.sbpStatusCode).EndInit();
            ((ISupportInitialize)this.sbpStatusMessage).EndInit();
            ((ISupportInitialize)this.sbpProcessingTime).EndInit();
            ((ISupportInitialize)this.sbpTotalTime).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.tpgSettings.PerformLayout();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.mainSplitContainer).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            ((ISupportInitialize)this).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
