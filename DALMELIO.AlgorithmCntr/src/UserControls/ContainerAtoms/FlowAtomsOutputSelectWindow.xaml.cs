/*
 * Modal selection window whose code-behind only ends the dialog. The confirm button sets
 * DialogResult true and the cancel button sets it false, so the caller of ShowDialog can tell
 * which one was pressed. The selected item is not read here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// FlowAtomsOutputSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FlowAtomsOutputSelectWindow : DALMELIO.Presentation.Controls.Primitives.UiServiceAwareWindow
    {
        public FlowAtomsOutputSelectWindow()
        {
            InitializeComponent();
        }

        private void treeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void treeView_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
