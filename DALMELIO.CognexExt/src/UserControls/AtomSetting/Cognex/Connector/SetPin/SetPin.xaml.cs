using System.Windows;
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

        /// <summary>
        /// Shows the set-pin screens' shared record display (RecordDisplayHost.InstanceUsedByAtomSetPin),
        /// on which the steps' view models draw; it is let go when the view goes, for the next view
        /// that shows it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayHost.Content = RecordDisplayHost.InstanceUsedByAtomSetPin;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DisplayHost.Content = null;
        }
    }
}
