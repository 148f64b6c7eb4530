using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.View
{
    /// <summary>
    /// The output panel: the data items of the current atom (an OutputViewModel).
    /// </summary>
    public partial class Output : UserControl
    {
        public Output()
        {
            InitializeComponent();
        }
    }
}
