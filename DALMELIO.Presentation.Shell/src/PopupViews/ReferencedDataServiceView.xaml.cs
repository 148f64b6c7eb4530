using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class ReferencedDataServiceView : UserControl
    {
        public ReferencedDataServiceView()
        {
            InitializeComponent();
        }
    }
}
