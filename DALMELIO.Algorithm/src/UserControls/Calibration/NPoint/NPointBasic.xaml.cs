/*
 * Puts the N-point calibration DataGrid into edit mode on a single click or on Enter, but leaves
 * clicks on icon buttons alone. It also focuses the numeric editor as soon as it loads.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Calibration.NPoint;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.Algorithm.UserControls.Calibration.NPoint
{
    /// <summary>
    /// NPointBasic.xaml 的交互逻辑
    /// </summary>
    public partial class NPointBasic : UserControl
    {
        public NPointBasic()
        {
            this.InitializeComponent();
        }

        private void DataGrid_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on an IconButton, or on an element for which GetParentObject finds one,
            // returns early, so the button acts without the cell entering edit mode.
            if (e.OriginalSource is IconButton
                || e.OriginalSource is FrameworkElement hit && DALMELIO.Windows.Infrastructure.Utilities.Utility.GetParentObject<IconButton>(hit) != null)
                return;
            ((DataGrid)sender).BeginEdit();
        }

        private void DataGrid_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ((DataGrid)sender).BeginEdit();
            }
        }

        /// <summary>
        /// Enter commits the edit on key down, before the grid handles the key. PreviewKeyUp then
        /// starts editing again on whatever cell is current at that point.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ((DataGrid)sender).CommitEdit();
            }
        }
        /// <summary>
        /// Focusing the NumberBox when it loads lets typing reach it without another click.
        /// </summary>
        private void NumberBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as NumberBox)?.Focus();
        }
    }
}
