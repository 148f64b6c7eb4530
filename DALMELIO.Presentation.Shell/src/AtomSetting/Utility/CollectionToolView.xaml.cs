using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// The collection tool's operations in sequence, the methods to add one, their commands, and the selected operation's input and parameters.
    /// </summary>
    public partial class CollectionToolView : UserControl
    {
        public CollectionToolView()
        {
            InitializeComponent();
        }
    }
}
