/*
 * Puts a view model's shared display host into the cell's decorator, and on the open button moves
 * that same host into a modal record window and back. The cell also forwards the records drop-down
 * opening to the view model's command. Each handler does nothing when the data context is not an
 * HMIHalconRecordViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DALMELIO.HalconTools.ViewModels.HMI.Record;

namespace DALMELIO.HalconTools.UserControls.HMI.Record
{
    public partial class HalconRecordDisplayCell : UserControl
    {
        public HalconRecordDisplayCell()
        {
            InitializeComponent();
        }
        private void OpenImageButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as HMIHalconRecordViewModel;
            if (viewModel != null)
            {
                // A WPF element can have only one parent, so the host must leave the decorator
                // before the window can take it.
                decorator.Content = null;
                HalconRecordWindow win = new HalconRecordWindow();
                win.Content = viewModel.HalconDisplayHost;
                win.ShowDialog();
                // The window releases the host first, so the decorator can show it again.
                win.Content = null;
                decorator.Content = viewModel.HalconDisplayHost;
            }
        }

        private void cbRecords_DropDownOpened(object sender, EventArgs e)
        {
            var viewModel = DataContext as HMIHalconRecordViewModel;
            if (viewModel != null)
            {
                viewModel.DropDownOpenedCommand.Execute(null);
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as HMIHalconRecordViewModel;
            if (viewModel != null)
            {
                // Turned on before showing, so a double-click on this cell's display opens it full
                // screen.
                viewModel.HalconDisplayHost.CanDoubleClickToShowFullScreen = true;
                decorator.Content = viewModel.HalconDisplayHost;
            }
        }
    }
}
