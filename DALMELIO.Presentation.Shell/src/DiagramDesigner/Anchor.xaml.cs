/*
 * Code-behind for an anchor control that loads its markup and stops double-clicks on the anchor
 * from being routed further.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// Interaction logic for Anchor.xaml
    /// </summary>
    public partial class Anchor : UserControl
    {
        public Anchor()
        {
            InitializeComponent();
        }

        private void Anchor_OnPreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Handling the tunneling preview event also marks the matching bubbling double-click
            // as handled, so parent handlers do not react to it.
            e.Handled = true;
        }
    }
}
