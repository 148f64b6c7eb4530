using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The variables that the advanced write-variable atom writes, each with its value, and their add and remove commands.
    /// </summary>
    public partial class WriteVariableAdvancedView : UserControl
    {
        public WriteVariableAdvancedView()
        {
            InitializeComponent();
        }
    }
}
