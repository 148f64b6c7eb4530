/*
 * Displays the pass count over the total count, the yield percentage and the measure time of the
 * shared MSystem instance in three white-on-black labels. The constructor takes the instance,
 * subscribes to its PropertyChanged event and fills the labels once. The handler reacts only to
 * the three watched properties and routes UpdateDisplay onto the UI thread. Dispose removes the
 * subscription, because otherwise the instance's event keeps a reference to this control.
 */
namespace LanlaZa.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using LanlaZa.Framework;

    /// <summary>
    /// Live yield and timing strip for the MSystem instance, refreshed when its counts or measure
    /// time change.
    /// </summary>
    public class SGlobalInfo : UserControl
    {
        private MSystem mSystem;
        /// <summary>
        /// Property names that the change handler compares against
        /// PropertyChangedEventArgs.PropertyName.
        /// </summary>
        private String mSystemTotalCountName, mSystemPassCountName, mSystemMeasureTimeMsName;
        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label PercentYieldLbl;
        private Label MeasureTimeLbl;
        private Label YieldLbl;

        public SGlobalInfo()
        {
            InitializeComponent();

            mSystem = MSystem.GetInstance();

            // Member names are resolved once so the change handler only compares strings.
            mSystemTotalCountName = ModelBase.GetMemberName(() => mSystem.TotalCount);
            mSystemPassCountName = ModelBase.GetMemberName(() => mSystem.PassCount);
            mSystemMeasureTimeMsName = ModelBase.GetMemberName(() => mSystem.MeasureTimeMs);

            mSystem.PropertyChanged += System_PropertyChanged;

            // Fills the labels straight away so the designer sample text is not shown.
            UpdateDisplay();
        }

        /// <summary>
        /// Changes to any other MSystem property are ignored, so unrelated updates do not redraw
        /// the labels.
        /// </summary>
        private void System_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == mSystemTotalCountName || e.PropertyName == mSystemPassCountName || e.PropertyName == mSystemMeasureTimeMsName)
            {
                // PropertyChanged can be raised off the UI thread; Invoke blocks the raising
                // thread until the labels are updated.
                if (InvokeRequired)
                {
                    Invoke(new Action(UpdateDisplay));
                }
                else
                {
                    UpdateDisplay();
                }
            }
        }
        private void UpdateDisplay()
        {
            // With 520000 passed out of 550000, this reads "520000/550000".
            YieldLbl.Text = mSystem.PassCount + "/" + mSystem.TotalCount;
            // A zero total shows 100.0% rather than dividing by zero. Multiplying by 100.0 first
            // keeps the division floating point, so 520000 of 550000 gives 94.5454..., not 0.
            PercentYieldLbl.Text = mSystem.TotalCount == 0 ? "100.0%" : Tools.SignificantDigit(100.0 * mSystem.PassCount / mSystem.TotalCount, 4) + "%";

            MeasureTimeLbl.Text = mSystem.MeasureTimeMs + " ms";
        }

        /// <summary>
        /// The handler is removed before the base dispose, so later events from MSystem do not
        /// reach a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && mSystem != null)
            {
                mSystem.PropertyChanged -= System_PropertyChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One row in three columns: a fixed 160-pixel column for the counts, with the remaining
        /// width split evenly between the percentage and the time.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.YieldLbl = new Label();
            this.PercentYieldLbl = new Label();
            this.MeasureTimeLbl = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = Color.Black;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.YieldLbl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.PercentYieldLbl, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.MeasureTimeLbl, 2, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(337, 30);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // YieldLbl
            // 
            this.YieldLbl.AutoSize = true;
            this.YieldLbl.Dock = DockStyle.Fill;
            this.YieldLbl.Font = new Font("微软雅黑", 12F, FontStyle.Bold);
            this.YieldLbl.ForeColor = Color.White;
            this.YieldLbl.Location = new Point(0, 0);
            this.YieldLbl.Margin = new Padding(0);
            this.YieldLbl.Name = "YieldLbl";
            this.YieldLbl.Size = new Size(160, 30);
            this.YieldLbl.TabIndex = 2;
            this.YieldLbl.Text = "520000/550000";
            this.YieldLbl.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // PercentYieldLbl
            // 
            this.PercentYieldLbl.AutoSize = true;
            this.PercentYieldLbl.Dock = DockStyle.Fill;
            this.PercentYieldLbl.Font = new Font("微软雅黑", 12F, FontStyle.Bold);
            this.PercentYieldLbl.ForeColor = Color.White;
            this.PercentYieldLbl.Location = new Point(160, 0);
            this.PercentYieldLbl.Margin = new Padding(0);
            this.PercentYieldLbl.Name = "PercentYieldLbl";
            this.PercentYieldLbl.Size = new Size(88, 30);
            this.PercentYieldLbl.TabIndex = 0;
            this.PercentYieldLbl.Text = "95.00%";
            this.PercentYieldLbl.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // MeasureTimeLbl
            // 
            this.MeasureTimeLbl.AutoSize = true;
            this.MeasureTimeLbl.Dock = DockStyle.Fill;
            this.MeasureTimeLbl.Font = new Font("微软雅黑", 12F, FontStyle.Bold);
            this.MeasureTimeLbl.ForeColor = Color.White;
            this.MeasureTimeLbl.Location = new Point(248, 0);
            this.MeasureTimeLbl.Margin = new Padding(0);
            this.MeasureTimeLbl.Name = "MeasureTimeLbl";
            this.MeasureTimeLbl.Size = new Size(89, 30);
            this.MeasureTimeLbl.TabIndex = 1;
            this.MeasureTimeLbl.Text = "4800 ms";
            this.MeasureTimeLbl.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // SGlobalInfo
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "SGlobalInfo";
            this.Size = new Size(337, 30);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
