/*
 * Binds a float value to a track bar and a validating text box: tick t (1..TotalIndex) maps to
 * MinValue + (t - 1) * ValueIncrement, rounded to Digits places. The range setters rebuild both
 * controls' limits through ResetRange. The Value setter and slider moves each update the other
 * control, and the inUpdateValue flag stops the slider handler from writing back into the text
 * box. Subscribers learn of changes through ValueChanged, which is raised from the track bar's
 * change handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvveLin
{
    public partial class MPFloatSettingItem : UserControl
    {
        public MPFloatSettingItem()
        {
            InitializeComponent();
        }

        #region 显示信息
        private int LabelLocationX = 40;
        private int TbxLocationX = 94;

        public string LabelText
        {
            get { return Lbl.Text; }
            set { Lbl.Text = value; }
        }

        /// <summary>
        /// Setting this moves the label horizontally; its vertical position stays fixed at 14.
        /// </summary>
        public int LabelLocation
        {
            get
            {
                return LabelLocationX;
            }
            set
            {
                LabelLocationX = value;
                Lbl.Location = new Point(LabelLocationX, 14);
            }
        }

        /// <summary>
        /// Setting this moves the text box horizontally; its vertical position stays fixed at 11.
        /// </summary>
        public int TbxLocation
        {
            get
            {
                return TbxLocationX;
            }
            set
            {
                TbxLocationX = value;
                Tbx.Location = new Point(TbxLocationX, 11);
            }
        }
        #endregion

        #region Value的范围
        private float m_MinValue = 0.1F;  //最小值
        private float m_ValueIncrement = 0.1f;  //增量
        private int m_TotalIndex = 1000;  //总刻度数

        public float MinValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
                ResetRange();
            }
        }

        public float ValueIncrement
        {
            get
            {
                return m_ValueIncrement;
            }
            set
            {
                m_ValueIncrement = value;
                ResetRange();
            }
        }

        public int TotalIndex
        {
            get
            {
                return m_TotalIndex;
            }
            set
            {
                m_TotalIndex = value;
                ResetRange();
            }
        }

        /// <summary>
        /// Stays float.MaxValue until a range setter calls ResetRange.
        /// </summary>
        float MaxValue = float.MaxValue; //最大值
        /// <summary>
        /// Each range setter runs this. Example: with MinValue 0.1, ValueIncrement 0.1 and
        /// TotalIndex 1000, MaxValue = 0.1 + 0.1 * 999 = 100, matching the text box limits set in
        /// InitializeComponent.
        /// </summary>
        private void ResetRange()
        {
            Tkb.Minimum = 1;
            Tkb.Maximum = TotalIndex;
            Tbx.MinValue = MinValue;
            MaxValue = MinValue + ValueIncrement * (TotalIndex - 1);
            Tbx.MaxValue = MaxValue;
        }
        #endregion

        #region 操作值
        public float Value
        {
            get
            {
                return Tbx.Value;
            }
            set
            {
                // The flag tells Tkb_ValueChanged to keep the rounded text-box value and to raise
                // ValueChanged even when IsReadOnly is set.
                inUpdateValue = true;
                if (!float.IsNaN(value))
                {
                    // A value outside [MinValue, MaxValue] is dropped silently, and the previous
                    // value stays.
                    if (value < MinValue || value > MaxValue)
                    {
                        inUpdateValue = false;
                        return;
                    }
                    Tbx.Value = (float)Math.Round(value, Digits);
                    // Called directly so the slider tick follows the new value.
                    Tbx_ValueChanged(null, null);
                }
                else
                {
                    // NaN clears the text box but leaves the slider tick where it was.
                    Tbx.Value = float.NaN;
                }
                inUpdateValue = false;
            }
        }

        private bool inUpdateValue = false;
        private void Tbx_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Inverse of the tick mapping. Example: 2.5 with MinValue 0.1 and increment 0.1
                // gives (2.5 - 0.1) / 0.1 = 24, then + 1 = tick 25. A result outside the track
                // bar's range throws, and the empty catch ignores it.
                Tkb.Value = (int)(Math.Round((Tbx.Value - MinValue) / ValueIncrement) + 1);
                 
            }
            catch { }
        }
        /// <summary>
        /// Number of decimal places used when rounding values written into the text box.
        /// </summary>
        public int Digits
        {
            get
            {
                return m_Digits;
            }
            set
            {
                m_Digits = value;
            }
        }
        private int m_Digits = 1;
        #endregion

        #region 事件
        public event EventHandler ValueChanged;


        private void Tkb_ValueChanged(object sender, EventArgs e)
        {
            if (IsReadOnly && !inUpdateValue)
            {
                return;
            }
            if(!inUpdateValue)
            {
                // Example: tick 25 gives 24 * 0.1 + 0.1 = 2.5.
                Tbx.Value = (float)Math.Round( ((Tkb.Value - 1) * ValueIncrement + MinValue),Digits);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        private void Tkb_MouseWheel(object sender, MouseEventArgs e)
        {
            HandledMouseEventArgs h = e as HandledMouseEventArgs;
            if (h != null)
            {
                // Marking the wheel event handled stops the wheel from moving the slider.
                h.Handled = true;
            }
        }

        private void Tkb_Scroll(object sender, EventArgs e)
        {
            // When read-only, a drag on the slider does not change the text box, so this resets
            // the tick to match it.
            if(IsReadOnly)
            {
                Tbx_ValueChanged(null, null);
            }
        }
        #endregion

        #region 只读
        bool m_IsReadOnly = false;
        public bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;
                Tbx.IsReadOnly = value;
            }
        }
        #endregion
    }
}
