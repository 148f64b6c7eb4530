/*
 * Code-behind for a caliper result view that keeps its data grid scrolled to the result the view
 * model has selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Caliper;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.Algorithm.UserControls.Caliper
{
    /// <summary>
    /// CaliperResult.xaml 的互動邏輯
    /// </summary>
    public partial class CaliperResult : UserControl
    {
        public CaliperResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            if (this.DataContext is AtomCaliperResultPageViewModel viewModel)
            {
                // The position is looked up in the view model's ResultItems, not in the grid, and
                // then used as a grid item index, so both must list results in the same order; a
                // selection not in ResultItems gives -1 and nothing scrolls.
                var Index = viewModel.ResultItems.IndexOf(viewModel.SelectedResult);
                if (Index >= 0)
                {
                    dataGrid.ScrollIntoView(dataGrid.Items.GetItemAt(Index));
                }
            }
        }
    }
}
