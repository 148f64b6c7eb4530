/*
 * Backs a filterable grid of find results. InitCollectionView puts the view model's
 * IsMatchCondition predicate on the default view of its Items, UpdateFilterCount stores how many
 * results pass it in FilterCount, and a double-clicked row's item goes to BringIntoViewCommand.
 * CollectionView is set only by InitCollectionView, so that call has to come first.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Views;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.Presentation.Shell.UserControls.View
{
    /// <summary>
    /// FindResults.xaml 的交互逻辑
    /// </summary>
    public partial class FindResults : UserControl, IFilter
    {
        public FindResults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until InitCollectionView finds a matching DataContext.
        /// </summary>
        public ICollectionView CollectionView { get; set; }

        public void InitCollectionView()
        {
            if (DataContext is ViewExplorerViewModelBase<FindResutItemViewModel> vm)
            {
                // The default view is shared by all bindings to vm.Items, so the filter set here
                // also hides rows wherever that view is shown.
                CollectionView        = CollectionViewSource.GetDefaultView(vm.Items);
                CollectionView.Filter = vm.IsMatchCondition;
            }
        }

        public void UpdateFilterCount()
        {
            if(DataContext     is FindResultsViewModel vm)
            {
                // Enumerating the filtered view counts only the results that IsMatchCondition
                // accepts.
                vm.FilterCount = CollectionView.Cast<FindResutItemViewModel>().Count();
            }
        }

        private void DataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is FindResultsViewModel vm)
            {
                var dataGrid = sender as DataGrid;
                var p        = e.GetPosition(dataGrid);
                // The innermost element under the pointer is found first, and the loop then walks
                // up through its visual parents until it reaches a DataGridRow. A double-click
                // that hits no row, such as one on a header, runs no command.
                var element  = dataGrid.InputHitTest(p) as DependencyObject;

                while (element != null)
                {
                    var row = element as DataGridRow;
                    if (row != null)
                    {
                        vm.BringIntoViewCommand.Execute(row.DataContext);
                        break;
                    }
                    else
                    {
                        element = VisualTreeHelper.GetParent(element);
                    }
                }
            }
        }
    }
}
