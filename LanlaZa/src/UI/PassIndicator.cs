/*
 * Shows one docked label that turns green with the pass text or red with the fail text, depending
 * on a bool property of a bound model. Assigning Entity subscribes to the model's PropertyChanged
 * event and refreshes the label at once. After that, only changes to the property named by
 * IndicatorPropertyName trigger a refresh, which reads that property by reflection and moves to
 * the UI thread when needed. The subscription is removed when the entity is replaced or the
 * control is disposed.
 */
namespace LanlaZa.UI
{
    using LanlaZa.Framework;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;

    public class PassIndicator : UserControl
    {
        private LanlaZa.Framework.ModelBase mEntity;
        /// <summary>
        /// Field initialisers run once per instance, so both texts are translated when the control
        /// is created and only change if assigned again.
        /// </summary>
        private string mPassText = Language.Translate("LanlaZa.Pass");
        private string mFailText = Language.Translate("LanlaZa.Fail");
        /// <summary>
        /// Set this before assigning Entity, because the Entity setter at once reads the property
        /// named here.
        /// </summary>
        private string mIndicatorPropertyName = "Pass";
        private IContainer components = null;
        private Label PassLbl;

        public PassIndicator()
        {
            this.InitializeComponent();
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changing IndicatorPropertyName, PassText or FailText does not refresh the label; the
            // new values apply on the next matching change.
            if (e.PropertyName == this.IndicatorPropertyName)
            {
                // InvokeRequired is true when PropertyChanged is raised on a thread other than the
                // one that created the control's handle.
                if (base.InvokeRequired)
                {
                    // Invoke is synchronous, so the thread raising PropertyChanged waits until the
                    // label has been updated on the UI thread.
                    base.Invoke(new Action(this.UpdateDisplay));
                }
                else
                {
                    this.UpdateDisplay();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.mEntity != null))
            {
                // Dropping the handler means the model's event no longer refers to this control
                // after disposal.
                this.mEntity.PropertyChanged -= new PropertyChangedEventHandler(this.Entity_PropertyChanged);
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The "PASS" text and LimeGreen colour set here are placeholders until UpdateDisplay first
        /// runs with an entity.
        /// </summary>
        private void InitializeComponent()
        {
            this.PassLbl = new Label();
            base.SuspendLayout();
            this.PassLbl.BackColor = System.Drawing.Color.LimeGreen;
            this.PassLbl.Dock = DockStyle.Fill;
            this.PassLbl.Font = new System.Drawing.Font("微软雅黑", 15f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0x86);
            this.PassLbl.ForeColor = System.Drawing.Color.White;
            this.PassLbl.Location = new System.Drawing.Point(0, 0);
            this.PassLbl.Margin = new Padding(0);
            this.PassLbl.Name = "PassLbl";
            this.PassLbl.Size = new System.Drawing.Size(0x151, 30);
            this.PassLbl.TabIndex = 2;
            this.PassLbl.Text = "PASS";
            this.PassLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 17f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.PassLbl);
            this.Font = new System.Drawing.Font("微软雅黑", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0x86);
            this.Margin = new Padding(0);
            base.Name = "PassIndicator";
            base.Size = new System.Drawing.Size(0x151, 30);
            base.ResumeLayout(false);
        }

        private void UpdateDisplay()
        {
            // With no entity the label keeps whatever text and colour it last had.
            if (this.Entity != null)
            {
                // The named property must be a public bool on the entity's runtime type; a missing
                // name or another type throws here.
                if ((bool) this.Entity.GetType().GetProperty(this.IndicatorPropertyName).GetValue(this.Entity, null))
                {
                    this.PassLbl.BackColor = MeasureViewCenter.ColorMediumGreen;
                    this.PassLbl.Text = this.PassText;
                }
                else
                {
                    this.PassLbl.BackColor = MeasureViewCenter.ColorMediumRed;
                    this.PassLbl.Text = this.FailText;
                }
            }
        }

        public LanlaZa.Framework.ModelBase Entity
        {
            get
            {
                return this.mEntity;
            }
            set
            {
                // Removing the old handler first keeps one model driving the label. Reassigning
                // the same entity removes and re-adds the handler, so it is not doubled.
                if (this.mEntity != null)
                {
                    this.mEntity.PropertyChanged -= new PropertyChangedEventHandler(this.Entity_PropertyChanged);
                }
                // Assigning null only unsubscribes and leaves the label unchanged.
                this.mEntity = value;
                if (this.mEntity != null)
                {
                    this.mEntity.PropertyChanged += new PropertyChangedEventHandler(this.Entity_PropertyChanged);
                    // Runs the handler once so the label shows the current value immediately
                    // rather than after the next change.
                    this.Entity_PropertyChanged(this.mEntity, new PropertyChangedEventArgs(this.IndicatorPropertyName));
                }
            }
        }

        public string FailText
        {
            get
            {
                return this.mFailText;
            }
            set
            {
                this.mFailText = value;
            }
        }

        public string IndicatorPropertyName
        {
            get
            {
                return this.mIndicatorPropertyName;
            }
            set
            {
                this.mIndicatorPropertyName = value;
            }
        }

        public string PassText
        {
            get
            {
                return this.mPassText;
            }
            set
            {
                this.mPassText = value;
            }
        }
    }
}
