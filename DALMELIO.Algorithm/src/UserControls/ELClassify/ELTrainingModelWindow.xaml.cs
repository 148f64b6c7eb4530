/*
 * Code-behind for the EL training model window. It copies the list view's selection into each
 * training item's Selected flag, loads the atom's saved model on first load when no image data set
 * is present, and hands window closing to the view model's close command so it can cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.ELClassify;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Algorithm.UserControls.ELClassify
{
    /// <summary>
    /// ELTrainingModelWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ELTrainingModelWindow : Window
    {
        public ELTrainingModelWindow()
        {
            InitializeComponent();
        }

        private void traningItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early while nothing is bound; an ItemsSource that is not an
            // ObservableCollection of TrainingItemViewModel becomes null below and is skipped.
            if ((sender as ListView).ItemsSource == null)
            {
                return;
            }

            var items = (sender as ListView).ItemsSource as System.Collections.ObjectModel.ObservableCollection<TrainingItemViewModel>;
            System.Collections.Generic.IEnumerable<TrainingItemViewModel> selectedItems = (sender as ListView).SelectedItems.Cast<TrainingItemViewModel>();

            if (items != null)
            {
                // Every item is reset, not only the ones that changed, so Selected matches the
                // current selection exactly; Contains scans the selection once per item.
                foreach (var item in items)
                    item.Selected = selectedItems.Contains(item);
            }
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            if(DataContext is ELClassifyTrainingViewModel vm)
            {
                // The model is loaded only when one exists and its image data set is not loaded
                // yet.
                if(vm.Atom.HasModel && !vm.Atom.HasImageDataSet)
                {
                    vm.Atom.LoadModel(true);
                }
            }
        }

        /// <summary>
        /// Hands the close to the view model's close command, which asks whether untrained changes
        /// are dropped and cancels the close when they are kept.
        /// </summary>
        private void self_Closing(object sender, CancelEventArgs e)
        {
            (DataContext as ELClassifyTrainingViewModel)?.CloseWindowCommand.Execute(new CommandParameterArgs(this, e, null));
        }
    }
}
