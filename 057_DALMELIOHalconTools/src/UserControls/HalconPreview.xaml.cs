using System.Windows;
using System.Windows.Controls;


namespace DALMELIO.HalconTools.UserControls
{
    public partial class HalconPreview : UserControl
    {
        /// <summary>
        /// Only loads its layout; the snapshot combo box has no handlers here.
        /// </summary>
        public HalconPreview()
        {
            InitializeComponent();
        }
    }
}
