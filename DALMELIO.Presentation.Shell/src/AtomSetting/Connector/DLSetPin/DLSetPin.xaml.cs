/*
 * Code-behind for the DLSetPin user control; its constructor only loads the control's markup
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// Interaction logic for DLSetPin.xaml
    /// </summary>
    public partial class DLSetPin : UserControl
    {
        public DLSetPin()
        {
            InitializeComponent();
        }
    }
}
