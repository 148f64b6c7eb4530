/*
 * A labelled integer setting that keeps a TrackBar and an MPIntValidationTextBox showing the same
 * number within a shared MinValue..MaxValue range. The Value property and typed input both go
 * through Tbx_ValueChanged to move the slider. Only a real slider change raises ValueChanged to
 * outside listeners. When IsReadOnly is set, the box is locked and any slider move is pushed back
 * to the box value. Set MinValue and MaxValue before Value, because Value is checked against them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvveLin
{
    /// <summary>
    /// Labelled slider with a linked MPIntValidationTextBox. A typed value flows from Tbx to Tkb
    /// and on to Tkb_ValueChanged, so this item's ValueChanged is raised only from the slider side.
    /// </summary>
    public class MPIntSettingItem : UserControl
    {
        /// <summary>
        /// These hold only the X positions. The setters below move each control while keeping its
        /// fixed Y, which matches the designer layout.
        /// </summary>
        private int LabelLocationX = 40;
        private int TbxLocationX = 94;
       
        public MPIntSettingItem()
        {
            this.InitializeComponent();
        }

        #region Outside
        public string LabelText
        {
            get { return Lbl.Text; }
            set { Lbl.Text = value; }
        }
        public int LabelLocation
        {
            get { return LabelLocationX; }
            set 
            { 
                LabelLocationX = value;
                Lbl.Location = new System.Drawing.Point(LabelLocationX, 14);
            }
        }
        public int TbxLocation
        {
            get { return TbxLocationX; }
            set 
            { 
                TbxLocationX = value;
                Tbx.Location = new System.Drawing.Point(TbxLocationX, 11);
            }
        }

        /// <summary>
        /// Both backing fields start at 0 and do not follow the designer ranges. Until MaxValue is
        /// set, Value accepts only 0, so Value = 5 is dropped because 5 &gt; 0.
        /// </summary>
        private int m_MinValue = 0;
        public int MinValue
        {
            get { return m_MinValue; }
            set
            {
                // Keeps the slider range and the box range equal. The designer starts them apart,
                // with Tkb at 1..1000 and Tbx at 0..100.
                m_MinValue = value;
                Tkb.Minimum = value;
                Tbx.MinValue = value;
            }
        }

        private int m_MaxValue = 0;
        public int MaxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Tkb.Maximum = value;
                Tbx.MaxValue = value;
            }
        }

        public int Value
        {
            // Reads the box, not the slider, so a value the slider refused is still returned here.
            get { return Tbx.Value; }
            set
            {
                // Values outside MinValue..MaxValue are ignored without notice.
                if(value<MinValue || value > MaxValue)
                {
                    return;
                }
                Tbx.Value = value;
                // Pushes the new value to the slider. If the slider value actually changes,
                // Tkb_ValueChanged then raises ValueChanged.
                Tbx_ValueChanged(null, null);
            }
        }

        private void Tbx_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // TrackBar throws when the value lies outside Minimum..Maximum, for example while
                // the two ranges still differ. The value is then held only in the box.
                Tkb.Value = Tbx.Value;
            }
            catch  { return; }
        }

        public event EventHandler ValueChanged;

        private void Tkb_ValueChanged(object sender, EventArgs e)
        {
            // A drag while read-only is undone. The handler is detached so that resetting the
            // slider does not re-enter here, and no ValueChanged is raised. For example, with the
            // box at 50, a drag to 60 puts the slider back at 50.
            if (IsReadOnly && Tkb.Value != Tbx.Value)
            {
                Tkb.ValueChanged -= new System.EventHandler(this.Tkb_ValueChanged);
                Tbx_ValueChanged(null, null);
                Tkb.ValueChanged += new System.EventHandler(this.Tkb_ValueChanged);
                return;
            }
            Tbx.Value = Tkb.Value;
            // TrackBar raises ValueChanged only on an actual change, so setting the current value
            // notifies nobody.
            if(ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        private void Tkb_MouseWheel(object sender, MouseEventArgs e)
        {
            // Marking the wheel event handled stops wheel scrolling over the slider from changing
            // the setting.
            HandledMouseEventArgs hme = e as HandledMouseEventArgs;
            if (hme != null)
                hme.Handled = true;
        }

        private void Tkb_Scroll(object sender, EventArgs e)
        {
            // Snaps the slider back to the box value on each scroll step while read-only.
            if(IsReadOnly)
            {
                Tbx_ValueChanged(null, null);
            }
        }

        private bool m_IsReadOnly;
        public bool IsReadOnly
        {
            get { return m_IsReadOnly; }
            set
            {
                m_IsReadOnly = value;
                // Only the box is locked. The slider can still move, and the handlers above revert
                // it.
                Tbx.IsReadOnly = value;
            }
        }        
        #endregion

        private System.ComponentModel.IContainer components = null;
        private Panel Pnl;
        private MPIntValidationTextBox Tbx;
        private TrackBar Tkb;
        private Label Lbl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Pnl = new System.Windows.Forms.Panel();
            this.Tbx = new MPIntValidationTextBox();
            this.Tkb = new System.Windows.Forms.TrackBar();
            this.Lbl = new System.Windows.Forms.Label();
            this.Pnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tkb)).BeginInit();
            this.SuspendLayout();
            // 
            // Pnl
            // 
            this.Pnl.BackColor = System.Drawing.Color.White;
            this.Pnl.Controls.Add(this.Tbx);
            this.Pnl.Controls.Add(this.Tkb);
            this.Pnl.Controls.Add(this.Lbl);
            this.Pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pnl.Location = new System.Drawing.Point(0, 0);
            this.Pnl.Name = "Pnl";
            this.Pnl.Size = new System.Drawing.Size(337, 45);
            this.Pnl.TabIndex = 20;
            // 
            // Tbx
            // 
            this.Tbx.AutoSize = true;
            this.Tbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Tbx.IsReadOnly = false;
            this.Tbx.Location = new System.Drawing.Point(94, 11);
            this.Tbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Tbx.MaxCheck = true;
            this.Tbx.MaxEqualValid = true;
            this.Tbx.MaxValue = 100;
            this.Tbx.MinCheck = true;
            this.Tbx.MinEqualValid = true;
            this.Tbx.MinValue = 0;
            this.Tbx.Name = "Tbx";
            this.Tbx.Size = new System.Drawing.Size(42, 23);
            this.Tbx.TabIndex = 48;
            this.Tbx.Value = 0;
            this.Tbx.ValueChanged += new System.EventHandler(this.Tbx_ValueChanged);
            // 
            // Tkb
            // 
            this.Tkb.BackColor = System.Drawing.Color.White;
            this.Tkb.LargeChange = 10;
            this.Tkb.Location = new System.Drawing.Point(144, 9);
            this.Tkb.Maximum = 1000;
            this.Tkb.Minimum = 1;
            this.Tkb.Name = "Tkb";
            this.Tkb.Size = new System.Drawing.Size(167, 45);
            this.Tkb.TabIndex = 7;
            this.Tkb.Value = 1;
            this.Tkb.Scroll += new System.EventHandler(this.Tkb_Scroll);
            this.Tkb.ValueChanged += new System.EventHandler(this.Tkb_ValueChanged);
            this.Tkb.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Tkb_MouseWheel);
            // 
            // Lbl
            // 
            this.Lbl.AutoSize = true;
            this.Lbl.Location = new System.Drawing.Point(40, 14);
            this.Lbl.Name = "Lbl";
            this.Lbl.Size = new System.Drawing.Size(29, 17);
            this.Lbl.TabIndex = 17;
            this.Lbl.Text = "Txt ";
            // 
            // MPIntSettingItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Pnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPIntSettingItem";
            this.Size = new System.Drawing.Size(337, 45);
            this.Pnl.ResumeLayout(false);
            this.Pnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tkb)).EndInit();
            this.ResumeLayout(false);
        }
    }

}
