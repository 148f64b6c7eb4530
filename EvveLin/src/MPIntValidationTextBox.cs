/*
 * Wraps a single TextBox in a user control that edits an integer with optional lower and upper
 * bounds. While the user types, Tbx_TextChanged parses the text and tints the box pale green for a
 * valid in-range integer or pink otherwise. That color is the only state handed to Tbx_Leave,
 * which commits a green entry to m_Value and raises ValueChanged, or restores the last committed
 * value on pink. Pressing Enter forces that leave path, and the Value setter writes both field and
 * text without raising ValueChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvveLin
{
    public class MPIntValidationTextBox : UserControl
    {
        public MPIntValidationTextBox()
        {
            this.InitializeComponent();
        }

        private int m_Value = 0;
        public int Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                // Setting the text fires Tbx_TextChanged, which returns at once unless the text
                // box has focus, so a value set from code is not validated or tinted.
                Tbx.Text = value.ToString();
            }
        }

        public bool IsReadOnly
        {
            get { return Tbx.ReadOnly; }
            set { Tbx.ReadOnly = value; }
        }

        /// <summary>
        /// The bound settings are read only by Tbx_TextChanged; MaxEqualValid and MinEqualValid
        /// decide whether a value equal to the bound counts as valid, and they have no effect while
        /// the matching check flag is false.
        /// </summary>
        private bool m_MaxCheck = false;
        public bool MaxCheck
        {
            get { return m_MaxCheck; }
            set { m_MaxCheck = value; }
        }

        private bool m_MaxEqualValid = true;
        public bool MaxEqualValid
        {
            get { return m_MaxEqualValid; }
            set { m_MaxEqualValid = value; }
        }

        private int m_MaxValue = 0;
        public int MaxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; }
        }

        private bool m_MinCheck = false;
        public bool MinCheck
        {
            get { return m_MinCheck; }
            set { m_MinCheck = value; }
        }

        private bool m_MinEqualValid = true;
        public bool MinEqualValid
        {
            get { return m_MinEqualValid; }
            set { m_MinEqualValid = value; }
        }

        private int m_MinValue = 0;
        public int MinValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; }
        }

        private void Tbx_TextChanged(object sender, EventArgs e)
        {
            // Only user edits are checked; text written while the box is unfocused, such as by the
            // Value setter, keeps its current color.
            if(!Tbx.Focused)
            {
                return;
            }
            try
            {
                // int.Parse throws on empty, non-numeric or out-of-Int32 text, and the catch
                // treats that the same as a bound violation by painting the box pink.
                int ShouldValue = int.Parse(Tbx.Text);

                //Check if value is too big
                if (MaxCheck && (ShouldValue > MaxValue || (!MaxEqualValid && ShouldValue == MaxValue)))
                {
                    // With MaxCheck on, MaxValue 100 and MaxEqualValid false, typing 100 throws
                    // here and turns the box pink while 99 passes; with MaxEqualValid true, 100
                    // passes too.
                    throw new ArgumentOutOfRangeException();
                }
                //Check if value is too small
                if (MinCheck && (ShouldValue < MinValue || (!MinEqualValid && ShouldValue == MinValue)))
                {
                    throw new ArgumentOutOfRangeException();
                }

                Tbx.BackColor = Color.PaleGreen;
            }
            catch
            {
                Tbx.BackColor = Color.Pink;
            }

        }

        public event EventHandler ValueChanged;
        private void Tbx_Leave(object sender, EventArgs e)
        {
            // The background color records the last validation result; a box in any other color,
            // such as one never edited, only gets reset to white below.
            if (Tbx.BackColor == Color.PaleGreen)
            {
                // Green is set only after this same text parsed and passed the bound checks, so
                // this parse is expected to succeed.
                m_Value = int.Parse(Tbx.Text);
                if(ValueChanged != null)
                {
                    ValueChanged(this, null);
                }                
            }
            else if (Tbx.BackColor == Color.Pink)
            {
                Tbx.Text = m_Value.ToString();
            }
            Tbx.BackColor = Color.White;
        }

        private void Tbx_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Hiding the control moves focus away from the text box so Tbx_Leave runs and
                // commits or reverts the entry; showing it again brings the control back.
                this.Visible = false;
                this.Visible = true;
            }
        }

        private void MPIntValidationTextBox_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the control exactly as tall as the single-line text box, so resizing in effect
            // only changes its width.
            this.Height = Tbx.Height;
        }

        private System.ComponentModel.IContainer components = null;
        private TextBox Tbx;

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
            this.Tbx = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Tbx
            // 
            this.Tbx.Dock = System.Windows.Forms.DockStyle.Top;
            this.Tbx.Location = new System.Drawing.Point(0, 0);
            this.Tbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Tbx.Name = "Tbx";
            this.Tbx.Size = new System.Drawing.Size(55, 23);
            this.Tbx.TabIndex = 0;
            this.Tbx.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Tbx.TextChanged += new System.EventHandler(this.Tbx_TextChanged);
            this.Tbx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Tbx_KeyPress);
            this.Tbx.Leave += new System.EventHandler(this.Tbx_Leave);
            // 
            // MPIntValidationTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.Tbx);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPUInt32ValidationTextBox";
            this.Size = new System.Drawing.Size(55, 23);
            this.SizeChanged += new System.EventHandler(this.MPIntValidationTextBox_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
