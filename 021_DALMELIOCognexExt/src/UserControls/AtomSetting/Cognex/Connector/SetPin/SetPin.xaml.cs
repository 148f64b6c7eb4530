using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// SetPin.xaml 的交互逻辑
    /// </summary>
    public partial class SetPin : UserControl
    {
        /// <summary>
        /// The host for the pin setup steps.
        /// </summary>
        public SetPin()
        {
            InitializeComponent();
        }
    }
}
