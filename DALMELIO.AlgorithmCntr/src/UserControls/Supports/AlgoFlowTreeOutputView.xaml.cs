using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.AlgorithmCntr.UserControls.Supports
{
    /// <summary>
    /// The dialog in which a flow's outputs are edited (its flow tree view model's output
    /// collection).
    /// </summary>
    public partial class AlgoFlowTreeOutputView : UiServiceAwareWindow
    {
        public AlgoFlowTreeOutputView()
        {
            InitializeComponent();
        }
    }
}
