/*
 * Code-behind for the find-line result view that keeps its grid scrolled to the point the view
 * model has selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.FindFit.FindLine;

namespace DALMELIO.Algorithm.UserControls.FindFit.FindLine
{
    /// <summary>
    /// FindLineResult.xaml 的互動邏輯
    /// </summary>
    public partial class FindLineResult : UserControl
    {
        public FindLineResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (this.DataContext is AtomFindLineResultPageViewModel viewModel)
            {
                // The index found in the view model's Points is used directly as a grid item
                // index, so both must list points in the same order; a selection not in Points
                // gives -1 and nothing scrolls.
                var selectedIndex = viewModel.Points.IndexOf(viewModel.SelectedPoint);
                if (selectedIndex >= 0)
                {
                    dataGrid.ScrollIntoView(dataGrid.Items.GetItemAt(selectedIndex));
                }
            }
        }
    }
}
