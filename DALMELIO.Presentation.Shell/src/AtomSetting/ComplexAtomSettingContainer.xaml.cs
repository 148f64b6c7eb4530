/*
 * Code-behind for a settings panel whose only logic lets OutputGrid column headers cycle through
 * ascending, descending and unsorted.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting
{
    /// <summary>
    /// Interaction logic for ComplexAtomSettingContainer.xaml
    /// </summary>
    public partial class ComplexAtomSettingContainer : UserControl
    {
        public ComplexAtomSettingContainer()
        {
            InitializeComponent();
        }

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // A click on a column already sorted descending clears sorting instead of the grid's
            // default return to ascending.
            if (e.Column.SortDirection == ListSortDirection.Descending)
            {
                e.Column.SortDirection = null;
                ICollectionView cv = CollectionViewSource.GetDefaultView(OutputGrid.ItemsSource);
                if (cv != null)
                {
                    // don't call cv.Refresh() as it restores the default ordering

                    cv.SortDescriptions.Clear();
                    foreach (var col in OutputGrid.Columns)
                    {
                        col.SortDirection = null;
                    }

                    // Handling the event keeps the grid from re-sorting; with no view found it
                    // stays unhandled and the grid sorts as usual.
                    e.Handled = true;
                }
            }
        }
    }
}
