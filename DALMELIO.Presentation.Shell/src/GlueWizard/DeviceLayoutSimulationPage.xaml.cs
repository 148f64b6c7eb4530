/*
 * Glue-wizard page whose list view starts a drag-and-drop move of its selected item when the mouse
 * moves while the left button is held.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.GlueWizard
{
    /// <summary>
    /// Interaction logic for DeviceLayoutSimulationPage.xaml
    /// </summary>
    public partial class DeviceLayoutSimulationPage : GlueContentControlBase
    {
        public DeviceLayoutSimulationPage()
        {
            InitializeComponent();
        }

        private void ListView_MouseMove(object sender, MouseEventArgs e)
        {
            var listView = sender as ListView;
            // A drag starts only when a list view has a selection and the left button is down, so
            // ordinary mouse moves over the list do nothing.
            if (listView != null && e.LeftButton == MouseButtonState.Pressed && listView.SelectedItem != null)
            {
                // DoDragDrop blocks until the drop ends, and the selected item itself is passed as
                // the drag data.
                DragDrop.DoDragDrop(listView, listView.SelectedItem, DragDropEffects.Move);
            }
        }
    }
}
