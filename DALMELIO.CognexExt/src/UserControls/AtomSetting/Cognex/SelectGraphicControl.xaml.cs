using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex
{
    /// <summary>
    /// Lists the tools of an advanced record item and their graphics, for choosing which graphics
    /// the record shows (the SelectGraphic pop-up).
    /// </summary>
    public partial class SelectGraphicControl : UserControl
    {
        public SelectGraphicControl()
        {
            InitializeComponent();
        }
    }
}
