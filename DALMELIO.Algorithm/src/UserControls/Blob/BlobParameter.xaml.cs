/*
 * Code-behind for the blob parameter panel: it passes a morphology combo box change to the page
 * view model and opens the add-filter context menu at the clicked button.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Blob;

namespace DALMELIO.Algorithm.UserControls.Blob
{
    /// <summary>
    /// BlobParameter.xaml 的交互逻辑
    /// </summary>
    public partial class BlobParameter : UserControl
    {
        public BlobParameter()
        {
            this.InitializeComponent();
        }

        // 形态学过滤
        private void MorphComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (this.DataContext is AtomBlobParameterPageViewModel vm)
            {
                if (cb.DataContext is AtomBlobParameterPageViewModel.MorphTypeViewModel t)
                {
                    // The combo box sits in a row whose DataContext is one MorphTypeViewModel, and
                    // its position in MorphVMs tells UpdateMorphType which entry to change. An
                    // item that is not in the list gives -1, which is passed on unchanged.
                    int index = vm.MorphVMs.IndexOf(t);
                    vm.UpdateMorphType(index, t.Value);
                }
            }
        }

        private void AddResultFilterIconButton_Click(object sender, RoutedEventArgs e)
        {
            // Anchoring the menu to the sender makes it open beside whichever button was clicked.
            this.cmAddFilter.PlacementTarget = sender as UIElement;
            this.cmAddFilter.IsOpen = true;
        }
    }
}
