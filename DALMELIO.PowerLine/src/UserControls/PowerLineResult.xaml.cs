/*
 * Code-behind for a result view: when the grid's selection changes, it finds the view model's
 * selected point by its position in Points and scrolls the grid to the item at that same position.
 */
using System.Windows.Controls;
using DALMELIO.PowerLine.ViewModels;

namespace DALMELIO.PowerLine.UserControls
{
    /// <summary>
    /// Interaction logic for PowerLineResult.xaml
    /// </summary>
    public partial class PowerLineResult : UserControl
    {
        public PowerLineResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            var vm = this.DataContext as AtomPowerLineResultPageViewModel;
            if (vm != null)
            {
                // select & scroll to
                int i = vm.Points.IndexOf(vm.SelectedPoint);
                // IndexOf gives -1 when SelectedPoint is null or absent, so no scroll happens;
                // otherwise the grid items must be in the same order as Points.
                if (i >= 0)
                {
                    grid.ScrollIntoView(grid.Items.GetItemAt(i));
                }
            }
        }
    }
}
