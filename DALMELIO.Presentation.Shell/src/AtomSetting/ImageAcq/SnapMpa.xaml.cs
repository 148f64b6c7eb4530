/*
 * Code-behind for a snap view whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// Interaction logic for SnapMpa.xaml
    /// </summary>
    public partial class SnapMpa : UserControl
    {
        public SnapMpa()
        {
            this.InitializeComponent();
        }
    }
}
