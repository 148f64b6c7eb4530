using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow
{
    /// <summary>
    /// The loop start's type, count and condition.
    /// </summary>
    public partial class WhileTask : UserControl
    {
        public WhileTask()
        {
            InitializeComponent();
        }
    }
}
