/*
 * Code-behind for the reference list. Its menu handler removes every selected reference from both
 * the debug setting and the view model's list, then rebinds the grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls
{
    /// <summary>
    /// DebugReferenceControl.xaml 的交互逻辑
    /// </summary>
    public partial class DebugReferenceControl : UserControl
    {
        #region ctor

        public DebugReferenceControl()
        {
            InitializeComponent();
        }

        #endregion

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var referenceViewModel = this.DataContext as DebugReferenceViewModel;
            if (referenceViewModel != null)
            {
                foreach (var item in ReferenceDataGrid.SelectedItems)
                {
                    var referenceInfo = item as ReferenceInfo;
                    if (referenceInfo != null)
                    {
                        // Both removals are needed: the setting is updated by item id, while
                        // ReferenceInfos holds the rows the grid shows.
                        referenceViewModel.Setting.RemoveReference(referenceInfo.ItemId);
                        referenceViewModel.ReferenceInfos.Remove(referenceInfo);
                    }
                }

                //refresh dataGrid manually to make show behavior same as 3.7
                this.ReferenceDataGrid.DataContext = null;
                // Clearing the DataContext and then restoring it forces the grid to rebind to the
                // updated list.
                this.ReferenceDataGrid.DataContext = referenceViewModel;
            }
        }
    }
}
