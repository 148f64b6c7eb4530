using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanlaZa.Framework;

namespace LanlaZa.UI
{
    /// <summary>
    /// One-line view of a measure result: its value in its unit on a pass (green) or fail (red)
    /// background, "Invalid" while the result is not valid.
    /// </summary>
    public class SMeasureResultValue : UserControl
    {
        private MeasureResult mEntity;
        private Label ValueLbl;

        public SMeasureResultValue()
        {
            ValueLbl = new Label();
            ValueLbl.Dock = DockStyle.Fill;
            ValueLbl.Margin = new Padding(0);
            ValueLbl.ForeColor = Color.White;
            ValueLbl.TextAlign = ContentAlignment.MiddleCenter;
            ValueLbl.Font = new Font("微软雅黑", 12F, FontStyle.Bold, GraphicsUnit.Point, 134);
            Controls.Add(ValueLbl);
            Margin = new Padding(0);
        }

        public MeasureResult Entity
        {
            get { return mEntity; }
            set
            {
                if (mEntity != null)
                    mEntity.PropertyChanged -= Entity_PropertyChanged;
                mEntity = value;
                if (mEntity == null)
                    return;
                mEntity.PropertyChanged += Entity_PropertyChanged;
                UpdateDisplay();
            }
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Timestamp" && e.PropertyName != "Value" && e.PropertyName != "Pass" && e.PropertyName != "Unit")
                return;
            if (InvokeRequired)
                Invoke(new Action(UpdateDisplay));
            else
                UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            if (!Entity.Valid)
            {
                ValueLbl.BackColor = MeasureViewCenter.ColorMediumRed;
                ValueLbl.Text = Language.Translate("LanlaZa.Invalid");
                return;
            }
            ValueLbl.BackColor = Entity.Pass ? MeasureViewCenter.ColorMediumGreen : MeasureViewCenter.ColorMediumRed;
            ValueLbl.Text = Tools.CovertUnitFromMm(Entity.Value, Entity.Unit) + " " + Entity.Unit.ToString();
        }
    }
}
