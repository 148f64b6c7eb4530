/*
 * Code-behind for the PinPosition view; it only builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector
{
    /// <summary>
    /// PinPosition.xaml 的交互逻辑
    /// </summary>
    public partial class PinPosition : UserControl
    {
        public PinPosition()
        {
            InitializeComponent();
        }
    }
}
