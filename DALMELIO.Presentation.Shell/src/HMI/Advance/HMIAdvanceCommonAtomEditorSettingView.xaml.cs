/*
 * Code-behind for a view with a data grid that puts the grid into edit mode each time its current
 * cell changes and a cell is selected.
 */
using System;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    /// <summary>
    /// HMIAdvanceCommonAtomEditorSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class HMIAdvanceCommonAtomEditorSettingView : UserControl
    {
        public HMIAdvanceCommonAtomEditorSettingView()
        {
            InitializeComponent();
        }

        private void DataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            // Any exception from looking up the row or from BeginEdit is swallowed, so a failed
            // attempt leaves the grid as it was.
            try
            {
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid != null && dataGrid.SelectedCells.Count > 0)
                {
                    DataGridCellInfo selectedCell = dataGrid.SelectedCells[0];
                    // Only the first selected cell is looked at, and editing starts only when its
                    // row has a generated container; a row that has no container yet returns null
                    // and is skipped.
                    DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromItem(selectedCell.Item);
                    if (row != null)
                    {
                        dataGrid.BeginEdit();
                    }
                }
            }
            catch
            {

            }

        }
    }
}
