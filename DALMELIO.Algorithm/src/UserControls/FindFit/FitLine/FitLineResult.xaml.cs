/*
 * Code-behind for a line-fit result view that keeps the data grid's visible rows in step with the
 * selected point. When the grid's selection changes, it finds the view model's selected point in
 * its point list and scrolls that row into view.
 */
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.FindFit.FindLine;

namespace DALMELIO.Algorithm.UserControls.FindFit.FitLine
{
    /// <summary>
    /// FitLineResult.xaml 的交互逻辑
    /// </summary>
    public partial class FitLineResult : UserControl
    {
        public FitLineResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (this.DataContext is AtomFindLineResultPageViewModel viewModel)
            {
                // A result of -1, when the point is null or not listed, skips scrolling; otherwise
                // the list index is used directly as the grid item index.
                int i = viewModel.Points.IndexOf(viewModel.SelectedPoint);
                if (i >= 0)
                {
                    dataGrid.ScrollIntoView(dataGrid.Items.GetItemAt(i));
                }
            }
        }
    }
}
