using System.Windows.Controls;
using DALMELIO.PowerLine.ViewModels;

namespace DALMELIO.PowerLine.UserControls
{
    /// <summary>
    /// The training view of the PowerLine atom, shown in PowerLineTrainModelWindow over its view
    /// model.
    /// </summary>
    public partial class PowerLineTrainModel : UserControl
    {
        public PowerLineTrainModel(AtomPowerLineTrainViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
