/*
 * Wraps a single TextBox as a float editor that checks the text while the user types and commits
 * it only when focus leaves. Tbx_TextChanged parses the text and colours the box PaleGreen when it
 * parses and passes the optional bounds, and Pink otherwise. Tbx_Leave reads that colour as the
 * verdict: on green it commits to m_Value and raises ValueChanged, on pink it restores the last
 * committed text, and in both cases it resets the colour to White. Pressing Enter forces that
 * leave step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvveLin
{
    public partial class MPFloatValidationTextBox : UserControl
    {

        /// <summary>
        /// Last committed value; Tbx_Leave writes it back into the box when the typed text was
        /// rejected.
        /// </summary>
        private float m_Value;

        /// <summary>
        /// The upper bound is enforced only when MaxCheck is true, and MaxEqualValid decides
        /// whether a value exactly equal to MaxValue is accepted.
        /// </summary>
        private bool m_MaxCheck = false;
        private float m_MaxValue;
        private bool m_MaxEqualValid = true;

        /// <summary>
        /// The lower bound follows the same scheme through MinCheck and MinEqualValid.
        /// </summary>
        private bool m_MinCheck = false;
        private float m_MinValue;
        private bool m_MinEqualValid = true;

        public MPFloatValidationTextBox()
        {
            InitializeComponent();
        }

        public float Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Sets the field and text directly, with no bound check and without raising
                // ValueChanged.
                m_Value = value;
                this.Tbx.Text = value.ToString();
            }
        }

        public bool IsReadOnly 
        {
            get
            {
                return this.Tbx.ReadOnly;
            }
            set
            {
                this.Tbx.ReadOnly = value;
            }
        }

        public bool MaxCheck
        {
            get
            {
                return m_MaxCheck;
            }
            set
            {
                m_MaxCheck = value;
            }
        }

        public bool MaxEqualValid
        {
            get
            {
                return m_MaxEqualValid;
            }
            set
            {
                m_MaxEqualValid = value;
            }
        }

        public float MaxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
            }
        }

        public bool MinCheck
        {
            get
            {
                return m_MinCheck;
            }
            set
            {
                m_MinCheck = value;
            }
        }

        public bool MinEqualValid
        {
            get
            {
                return m_MinEqualValid;
            }
            set
            {
                m_MinEqualValid = value;
            }
        }

        public float MinValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
            }
        }

        private void Tbx_TextChanged(object sender, EventArgs e)
        {
            // Text set from code while the box lacks focus, as by the Value setter, leaves the
            // colour unchanged.
            if (!this.Tbx.Focused)
                return;

            try
            {
                // Empty or unparsable text throws here and ends in the catch, just like an
                // out-of-range value.
                float value = float.Parse(Tbx.Text);

                // Example: with MaxCheck on, MaxValue 10 and MaxEqualValid false, typing 10 turns
                // the box Pink and 9.5 turns it PaleGreen.
                if ((MaxCheck && (value > MaxValue || (!MaxEqualValid && value == MaxValue))) 
                    || (MinCheck && (value < MinValue || (!MinEqualValid && value == MinValue))))
                    throw new ArgumentOutOfRangeException();

                Tbx.BackColor = Color.PaleGreen;
            }
            catch
            {
                Tbx.BackColor = Color.Pink;
            }
        }

        /// <summary>
        /// Key under which ValueChanged handlers are stored in the component's Events list.
        /// </summary>
        private static readonly object EVENT_VALUECHANGED = new object();
        public event EventHandler ValueChanged
        {
            add
            {
                Events.AddHandler(EVENT_VALUECHANGED, value);
            }
            remove
            {
                Events.RemoveHandler(EVENT_VALUECHANGED, value);
            }

        }

        private void Tbx_Leave(object sender, EventArgs e)
        {
            // A read-only box is neither committed nor reverted, and its colour is left as it is.
            if (IsReadOnly)
                return;

            // A White box has had no validated edit since the last leave, so it is neither
            // committed nor reverted.
            if (this.Tbx.BackColor == Color.PaleGreen)
            {
                m_Value = float.Parse(this.Tbx.Text);
                // Handlers are called with null event args.
                EventHandler handler = (EventHandler)Events[EVENT_VALUECHANGED];
                if (handler != null)
                    handler(this, null);
            }
            else if (this.Tbx.BackColor == Color.Pink)
            {
                this.Tbx.Text = m_Value.ToString();
            }
            
            this.Tbx.BackColor = Color.White;
        }

        private void Tbx_KeyPress(object sender, KeyPressEventArgs e)
        {
            if(e.KeyChar == '\r')
            {
                // Hiding and re-showing the control moves focus out of Tbx, so Tbx_Leave commits
                // or reverts the typed text.
                this.Visible = false;
                this.Visible = true;
                
            }
        }

        private void MPFloatValidationTextBox_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the control exactly as tall as the inner box, so only its width follows
            // resizing.
            this.Height = this.Tbx.Height;
        }

    }
}
