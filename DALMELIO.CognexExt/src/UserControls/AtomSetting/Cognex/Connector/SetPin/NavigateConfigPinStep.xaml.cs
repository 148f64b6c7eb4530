using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Interaction logic for NavigateConfigPinStep.xaml
    /// </summary>
    public partial class NavigateConfigPinStep : UserControl
    {
        public NavigateConfigPinStep()
        {
            InitializeComponent();
        }

        /// <summary>Make textbox editable when user select text inside them
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as DataGrid)?.BeginEdit();
        }

        /// <summary>ComboBox is auto drop down when selected
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var curBox = sender as ComboBox;
            // Only a visible box is opened, so hidden combo boxes in the grid do not pop open a
            // drop-down.
            if (curBox.Visibility == Visibility.Visible)
            {
                curBox.IsDropDownOpen = true;
            }
        }
    }
}
