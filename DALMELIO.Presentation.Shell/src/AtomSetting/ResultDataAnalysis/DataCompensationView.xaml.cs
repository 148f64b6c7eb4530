using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ResultDataAnalysis
{
    /// <summary>
    /// The data compensation's data items (measured value, scale, offset, result) with their commands, and its CSV output.
    /// </summary>
    public partial class DataCompensationView : UserControl
    {
        public DataCompensationView()
        {
            InitializeComponent();
        }
    }
}
