/*
 * Shows one log entry as a row of index, time and title, with the full content in the title's
 * tooltip. The title is indented by importance level and colored by log type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvveLin
{
    public partial class MPLogItem : UserControl
    {
        public MPLogItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Colors are set only when the type differs from this field. A first entry whose type
        /// equals the field's default value keeps the label's existing colors.
        /// </summary>
        LogTypeType LastType;
        public LogItemStruct Log
        {
            set
            {
                IndexLbl.Text = value.Index.ToString();
                TimeStrLbl.Text = value.TimeStr;

                // Operation entries get a "--" prefix and Detail entries get "----"; any other
                // importance gets no prefix.
                TittleLbl.Text = (value.Importance == LogImportanceType.Operation ? "--"
                    : value.Importance == LogImportanceType.Detail ? "----" : "") + value.Tittle;
                LogToolTip.SetToolTip(TittleLbl, value.Content);

                if (LastType != value.Type)
                {
                    switch (value.Type)
                    {
                        case LogTypeType.Info:
                            TittleLbl.ForeColor = Color.Black;
                            TittleLbl.BackColor = Color.White;
                            break;
                        case LogTypeType.Notic:
                            TittleLbl.ForeColor = Color.White;
                            TittleLbl.BackColor = UIUtils.ColorMediumMain;
                            break;
                        case LogTypeType.Success:
                            TittleLbl.ForeColor = Color.White;
                            TittleLbl.BackColor = UIUtils.ColorMediumGreen;
                            break;
                        case LogTypeType.Failure:
                            TittleLbl.ForeColor = Color.White;
                            TittleLbl.BackColor = UIUtils.ColorMediumRed;
                            break;
                    }
                    // Updated even for types the switch does not cover, and those types leave the
                    // colors unchanged.
                    LastType = value.Type;
                }
            }
        }
    }
}
