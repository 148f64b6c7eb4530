/*
 * Code-behind for the PMAlign view: on load it runs the atom of an InnerAtom_PMAlign_ViewModel
 * DataContext, and focusing either radio button's content checks that button.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtom_PMAlign_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtom_PMAlign_View : UserControl
    {
        public InnerAtom_PMAlign_View()
        {
            InitializeComponent();
        }
    
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InnerAtom_PMAlign_ViewModel viewmodel = this.DataContext as InnerAtom_PMAlign_ViewModel;
            if (viewmodel != null)
            {
                // Runs on every Loaded event, so showing the view again runs the atom again; a
                // DataContext of another type does nothing.
                viewmodel.RunAtom();
            }
        }

        private void RB1Content_GotFocus(object sender, RoutedEventArgs e)
        {
            RB1.IsChecked = true;
        }

        private void RB2Content_GotFocus(object sender, RoutedEventArgs e)
        {
            RB2.IsChecked = true;
        }
    }
}
