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
        /// Refreshes only the record matching the chosen preview when the content is loaded; any
        /// other name, or a data context of another type, does nothing.
        /// </summary>
        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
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
    }
}
