using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting
{
    /// <summary>
    /// Interaction logic for AtomSettingContainer.xaml
    /// </summary>
    public partial class AtomSettingContainer : UserControl
    {
        public AtomSettingContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accepts the settings: a modal settings window returns true to its caller, which then
        /// saves; a modeless one closes.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }
            if (ComponentDispatcher.IsThreadModal)
            {
                window.DialogResult = true;
            }
            else
            {
                window.Close();
            }
        }

        /// <summary>
        /// Turns the usual ascending/descending toggle into a three-step cycle: a third click on a
        /// descending column returns to unsorted.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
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

                    // Stops the grid's own sorting, which would otherwise apply ascending again.
                    e.Handled = true;
                }
            }
        }
    }
}
