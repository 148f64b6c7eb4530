using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// The settings of the case-select atom: its input, return type, compare items and default output.
    /// </summary>
    public partial class CaseSelectView : UserControl
    {
        public CaseSelectView()
        {
            InitializeComponent();
        }
    }
}
