using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls.PopupViews
{
    public partial class RenameView : UserControl
    {
        public RenameView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applies the new name and closes the dialog with true.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ((RenameWindowViewModel)DataContext).Rename();
            Window.GetWindow(this).DialogResult = true;
        }
    }
}
