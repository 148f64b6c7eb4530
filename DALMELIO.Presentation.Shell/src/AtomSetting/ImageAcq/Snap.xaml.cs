using System.Windows.Controls;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// Interaction logic for Snap.xaml
    /// </summary>
    public partial class Snap : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Snap()
        {
            // View for the Snap setting; all content is in XAML.
            this.InitializeComponent();
        }
    }
}
