using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class AtomEditorItemsView : UserControl
    {
        public AtomEditorItemsView()
        {
            InitializeComponent();
        }
    }
}
