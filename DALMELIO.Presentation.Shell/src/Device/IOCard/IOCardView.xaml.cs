using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Device.IOCard
{
    /// <summary>
    /// An IO card's settings, its export command and its input and output bits.
    /// </summary>
    public partial class IOCardView : UserControl
    {
        public IOCardView()
        {
            InitializeComponent();
        }
    }
}
