using System.Windows;
using System.Windows.Controls;

using DALMELIO.HalconTools.ViewModels;

namespace DALMELIO.HalconTools.UserControls
{
    public partial class AtomHalconSettingViewBase : UserControl
    {
        public AtomHalconSettingViewBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the shared atom display, then refreshes only the record matching the chosen
        /// preview; any other name, or a data context of another type, refreshes nothing.
        /// </summary>
        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((ContentControl)sender).Content = HalconRecordDisplayHost.InstanceUsedByAtom;
            var viewModel = DataContext as AtomHalconSettingViewModelBase;

            if (viewModel != null)
            {
                // These names are compared exactly and case-sensitively, so a preview name spelled
                // differently refreshes nothing.
                if (viewModel.SelectedPreviewName == "Current")
                {
                    viewModel.UpdateCurrentRecord();
                }
                else if (viewModel.SelectedPreviewName == "Result")
                {
                    viewModel.UpdateResultRecord();
                }
                else if (viewModel.SelectedPreviewName == "Runtime")
                {
                    viewModel.UpdateOtherRecords();
                }
            }
        }

        /// <summary>
        /// Lets the shared display go, for the next settings view that shows it.
        /// </summary>
        private void ContentControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ((ContentControl)sender).Content = null;
        }
    }
}
