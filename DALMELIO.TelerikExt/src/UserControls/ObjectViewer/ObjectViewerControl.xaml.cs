/*
 * Code-behind for the object viewer control: after loading its XAML it sets a fresh
 * ObjectViewerControlViewModel as its DataContext, so every binding in the control resolves
 * against that view model.
 */
using System.Windows.Controls;

namespace DALMELIO.TelerikExt.UserControls.ObjectViewer
{
    /// <summary>
    /// Interaction logic for ObjectViewerControl.xaml
    /// </summary>
    public partial class ObjectViewerControl : UserControl
    {
        public ObjectViewerControl()
        {
            InitializeComponent();
            this.DataContext = new ViewModels.ObjectViewer.ObjectViewerControlViewModel();
        }
    }
}
