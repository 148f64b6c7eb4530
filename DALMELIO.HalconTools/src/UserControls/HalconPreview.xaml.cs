using System.Windows;
using System.Windows.Controls;


namespace DALMELIO.HalconTools.UserControls
{
    public partial class HalconPreview : UserControl
    {
        public HalconPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the shared preview display; it is let go when the view goes, for the next preview
        /// view that shows it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayHost.Content = HalconRecordDisplayHost.InstanceUsedByPreview;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DisplayHost.Content = null;
        }
    }
}
