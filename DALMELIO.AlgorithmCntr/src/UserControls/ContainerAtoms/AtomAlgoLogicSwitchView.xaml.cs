/*
 * Code-behind for the logic switch view. Input items are renamed in place when Enter is pressed or
 * the text box loses focus, and the rename is skipped when the text is unchanged. When a text box
 * loads, it is disabled if the view model's input value is a bool, then focused with its text
 * selected. Clicking a case checkbox writes the check state to that case's IsCaseAtomEnabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AtomAlgoLogicSwitchView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomAlgoLogicSwitchView : UserControl
    {
        public AtomAlgoLogicSwitchView()
        {
            InitializeComponent();
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Rename(sender as TextBox);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.Rename(sender as TextBox);
        }

        /// <summary>
        /// Both rename triggers end here. The view model's Rename is called only when the box text
        /// differs from the item's current Name.
        /// </summary>
        private void Rename(TextBox textBox)
        {
            var vm = textBox.DataContext as RefInputItemControlViewModel;
            string oldName = vm.Name;
            string newName = textBox.Text;
            if (oldName == newName)
            {
                return;
            }
            vm.Rename(textBox.Text);
        }

        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if(textBox != null)
            {
                var vm = this.DataContext as AtomAlgoLogicSwitchViewModel;
                if(vm != null)
                {
                    // Editing is turned off when the input value is a bool, but focus and
                    // selection still follow.
                    textBox.IsEnabled = !vm.InputValueIsBool;
                }
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if(checkBox != null)
            {
                var vm = checkBox.DataContext as CaseItemViewModel;
                if(vm != null)
                {
                    // The case's enabled flag follows the checkbox state after the click.
                    vm.IsCaseAtomEnabled = checkBox.IsChecked.Value;
                }
            }
        }
    }
}
