/*
 * Edits a FindLineExtremePointTool through the settings and result tabs built in
 * InitializeComponent. Values move from the subject to the form through SetupSettingsTab, which
 * copies the four display flags into check boxes, and SetupResultTab, which formats the result's
 * minimum and maximum X and Y into read-only text boxes; both run on initialization and on subject
 * change events. Values move back through the CheckedChanged handlers, which write each check box
 * into the matching subject flag. The subject, held by the base class, is the shared state, and
 * each path checks it for null first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Dimensioning;

namespace ELLEVEL
{
    public partial class FindLineExtremePointToolEditV2 : CogToolEditControlBaseV2
    {
        [ToolboxItem(true)]
        public FindLineExtremePointToolEditV2() : base(false)
        {
            // Must run before the lines below, which use check boxes created here.
            InitializeComponent();

            // 顯示選項
            this.DisplayCaliperLine_cCB.Enabled = true;
            this.DisplayInputUsedPoint_CB.Enabled = true;
            this.DisplayMinimumValue_cCB.Enabled = true;
            this.DisplayMaximumValue_cCB.Enabled = true;

            // 移除功能區按鈕
            this.tbbElectric.Visible = false;
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FindLineExtremePointTool Subject
        {
            // The "as" cast returns null for a subject of any other type, so the setup methods and
            // handlers then do nothing.
            get => GetSubject() as FindLineExtremePointTool;
            set => SetSubject(value);
        }

        protected override void InitializeFromSubject()
        {
            // The base runs first; then settings are copied before results.
            base.InitializeFromSubject();

            SetupSettingsTab();
            SetupResultTab();
        }

        #region Event Handler
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            // Any nonzero flag refreshes the settings, so a change flagged only with SfResult
            // refreshes both tabs.
            if (e.StateFlags != 0)
            {
                SetupSettingsTab();
            }
            if ((e.StateFlags & FindLineExtremePointTool.SfResult) != 0)
            {
                SetupResultTab();
            }
        }

        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
            if (this.Subject != null)
            {
                var b = this.SubjectInUse;
            }
        }
        #endregion

        #region Setup View
        void SetupSettingsTab()
        {
            AssertSafe();

            if (this.Subject != null)
            {
                // Setting Checked can raise CheckedChanged; when SubjectInUse is false, the
                // handler then writes the same value back to the subject.
                this.DisplayInputUsedPoint_CB.Checked = this.Subject.DisplayUsedPoint;
                this.DisplayCaliperLine_cCB.Checked = this.Subject.DisplayCaliperLine;
                this.DisplayMinimumValue_cCB.Checked = this.Subject.DisplayMinimumPoint;
                this.DisplayMaximumValue_cCB.Checked = this.Subject.DisplayMaximumPoint;
            }
        }

        void SetupResultTab()
        {
            AssertSafe();

            // With no result, the text boxes keep whatever they showed before.
            if (this.Subject != null && this.Subject.Result != null)
            {
                this.MinimumXValue_tB.Text = this.Subject.Result.MinimumX.ToString(ResourceStrings.StartupHelper.GetString(1295615628 ^ 1295615198));
                this.MinimumYValue_tB.Text = this.Subject.Result.MinimumY.ToString(ResourceStrings.StartupHelper.GetString(92459604 ^ 92459014));
                this.MaximumXValue_tB.Text = this.Subject.Result.MaximumX.ToString(ResourceStrings.StartupHelper.GetString(unchecked(1773299233 + -2052061586) ^ -278761763));
                this.MaximumYValue_tB.Text = this.Subject.Result.MaximumY.ToString(ResourceStrings.StartupHelper.GetString(-939164650 << 4 ^ -2141732046));
            }
        }
        #endregion

        #region User Interface Event Handler
        private void DisplayCaliperLine_cCB_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Subject == null) return;
            // While SubjectInUse is true, a check box change is not stored in the subject.
            if (SubjectInUse) return;
            Subject.DisplayCaliperLine = this.DisplayCaliperLine_cCB.Checked ? true : false;
        }

        private void DisplayInputUsedPoint_CB_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (SubjectInUse) return;

            this.Subject.DisplayUsedPoint = this.DisplayInputUsedPoint_CB.Checked ? true : false;
        }

        private void DisplayMinimumValue_cCB_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (SubjectInUse) return;

            this.Subject.DisplayMinimumPoint = this.DisplayMinimumValue_cCB.Checked ? true : false;
        }

        private void DisplayMaximumValue_cCB_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (SubjectInUse) return;

            this.Subject.DisplayMaximumPoint = this.DisplayMaximumValue_cCB.Checked ? true : false;
        }
        #endregion
    }
}
