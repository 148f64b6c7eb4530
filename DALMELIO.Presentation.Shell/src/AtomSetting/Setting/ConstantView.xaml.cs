/*
 * Supplies the code-behind for a view that edits constant entries. When its type picker loads, it
 * fills the picker with a fixed list of types. Edits to a name text box are passed to the bound
 * view model's Rename, either when the box loses focus or when Return is pressed. Both triggers go
 * through the same helper, which skips the call when the text still matches the current name.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Models.Base;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    /// <summary>
    /// ConstantView.xaml 的交互逻辑
    /// </summary>
    public partial class ConstantView : UserControl
    {
        public ConstantView()
        {
            InitializeComponent();         
        }
        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler expects the sender to be the type picker control. Any other sender is
            // ignored.
            var viewModel = sender as DALMELIO.Presentation.Shell.Common.SelectType.SelectTypeControl;
            if (viewModel != null)
            {
                // The old collection is emptied before it is replaced, so anything still holding
                // it sees it empty. The new list has six entries: five types and a "..." entry
                // whose type is null.
                viewModel.ItemsSource.Clear();
                viewModel.ItemsSource = new ObservableCollection<TypeInfo>
                {
                     new TypeInfo(typeof(bool).Name, typeof(bool)),
                     new TypeInfo(typeof(double).Name, typeof(double)),
                     new TypeInfo(typeof(int).Name, typeof(int)),
                     new TypeInfo(typeof(string).Name, typeof(string)),
                     new TypeInfo(typeof(object).Name, typeof(object)),
                     new TypeInfo("...", null)
                };
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Rename(sender as TextBox);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Rename(sender as TextBox);
            }
        }

        private void Rename(TextBox textBox)
        {
            var RefViewModel = (textBox.DataContext as RefInputItemControlViewModel);
            var oldName = RefViewModel.Name;
            var name = textBox.Text;
            // Pressing Return and then leaving the box fires both handlers. The second call finds
            // the name already equal to the text and returns without renaming again.
            if (oldName == name)
            {
                return;
            }

            RefViewModel.Rename(textBox.Text);

        }
    }
}
