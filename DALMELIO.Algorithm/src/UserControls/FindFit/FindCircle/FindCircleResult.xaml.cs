/*
 * Code-behind for the find-circle result view that scrolls its grid to the point the view model
 * has selected.
 */
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.FindFit.FindCircle;

namespace DALMELIO.Algorithm.UserControls.FindFit.FindCircle
{
    public partial class FindCircleResult : UserControl
    {
        public FindCircleResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is DataGrid grid && this.DataContext is AtomFindCircleResultPageViewModel vm)
            {
                // The index found in the view model's Points is used as a grid item index; a
                // selection not in Points gives -1 and skips the scroll.
                int idx = vm.Points.IndexOf(vm.SelectedPoint);
                if (idx >= 0)
                    grid.ScrollIntoView(grid.Items.GetItemAt(idx));
            }
        }
    }
}
