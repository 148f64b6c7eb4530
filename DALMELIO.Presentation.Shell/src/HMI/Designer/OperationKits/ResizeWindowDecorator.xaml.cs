/*
 * Code-behind for the window resize decorator control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Basic;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    /// <summary>
    /// Interaction logic for ResizeWindowDecorator.xaml
    /// </summary>
    public partial class ResizeWindowDecorator : UserControl
    {
        public ResizeWindowDecorator()
        {
            InitializeComponent();
        }
    }
}
