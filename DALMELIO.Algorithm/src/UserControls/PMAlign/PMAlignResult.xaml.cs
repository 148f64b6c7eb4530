/*
 * Keeps the result grid scrolled to the view model's selected result: on each grid selection
 * change it finds that result in ResultItems and scrolls the grid to the item at the same index.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.PMAlign;

namespace DALMELIO.Algorithm.UserControls.PMAlign
{
    /// <summary>
    /// PMAlignResult.xaml 的交互逻辑
    /// </summary>
    public partial class PMAlignResult : UserControl
    {
        public PMAlignResult()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            var data = this.DataContext as AtomPMAlignResultPageViewModel;
            if (data != null)
            {
                // The index is reused on dataGrid.Items, so it points at the right row only while
                // the grid shows ResultItems in the same order; -1 skips scrolling.
                var index = data.ResultItems.IndexOf(data.SelectedResult);
                if (index >= 0)
                {                   
                    dataGrid.ScrollIntoView(dataGrid.Items.GetItemAt(index));
                }
            }
        }
    }
}
