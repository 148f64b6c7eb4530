using System.Windows.Controls;

namespace DALMELIO.App.UserControls
{
    /// <summary>
    /// The preview panel of the algorithm container's view: the preview types of its
    /// AlgoPreviewViewModel to choose from, and the chosen preview shown by its data template.
    /// </summary>
    public partial class Preview : UserControl
    {
        public Preview()
        {
            InitializeComponent();
        }
    }
}
