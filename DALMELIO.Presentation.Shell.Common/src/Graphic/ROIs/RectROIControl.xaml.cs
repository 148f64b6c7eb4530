/*
 * Code-behind for a plain rectangle ROI user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// Interaction logic for RectROIControl.xaml
    /// </summary>
    public partial class RectROIControl : UserControl
    {
        public RectROIControl()
        {
            InitializeComponent();
        }
    }
}
