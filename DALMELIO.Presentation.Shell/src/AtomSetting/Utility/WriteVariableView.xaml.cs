using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The variables that the write-variable atom writes, each with the value it takes, and their add and remove commands.
    /// </summary>
    public partial class WriteVariableView : UserControl
    {
        public WriteVariableView()
        {
            InitializeComponent();
        }
    }
}
