/*
 * Creates the control by loading its XAML layout through InitializeComponent, with no further
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// Interaction logic for MPAImageView.xaml
    /// </summary>
    public partial class MPAImageView : UserControl
    {
        public MPAImageView()
        {
            InitializeComponent();
        }
    }
}
