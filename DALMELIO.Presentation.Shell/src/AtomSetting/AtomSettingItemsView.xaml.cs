using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting
{
    /// <summary>
    /// The settings of an engine atom whose view model has no view of its own: its setting items.
    /// </summary>
    public partial class AtomSettingItemsView : UserControl
    {
        public AtomSettingItemsView()
        {
            InitializeComponent();
        }
    }
}
