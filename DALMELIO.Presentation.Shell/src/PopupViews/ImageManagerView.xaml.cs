using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class ImageManagerView : UserControl
    {
        public ImageManagerView()
        {
            InitializeComponent();
        }
    }
}
