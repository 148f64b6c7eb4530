/*
 * Code-behind for the ToolBlock settings view. It collapses or expands the input/output panel and
 * commits record renames typed into a TextBox on Enter or focus loss, renaming the atom's matching
 * output item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.CognexExt.ViewModels.AtomSetting;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex
{
    /// <summary>
    /// ToolBlock.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBlock : UserControl
    {
        public ToolBlock()
        {
            InitializeComponent();
        }

        private void RightCollapsedButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as AtomSettingToolBlockViewModel).InputOutputVisibility = Visibility.Collapsed;
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as AtomSettingToolBlockViewModel).InputOutputVisibility = Visibility.Visible;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits right away; other keys wait for focus loss.
            if (e.Key == Key.Return)
            {
                UpdateRecordName(sender as TextBox);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateRecordName(sender as TextBox);
        }

        private void UpdateRecordName(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }
            AtomSettingToolBlockViewModel vm = this.DataContext as AtomSettingToolBlockViewModel;
            if (vm != null)
            {
                RecordItemViewModel record = textBox.DataContext as RecordItemViewModel;
                if (record != null)
                {
                    if (vm.Atom == null)
                    {
                        return;
                    }
                    // Whitespace-only text, or a name already held by an output or common result
                    // item, is rejected by restoring the record's current name.
                    if (vm.Atom.OutputItems.ContainsByName(textBox.Text) || vm.Atom.CommonResultItems.ContainsByName(textBox.Text) || string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        textBox.Text = record.Name;
                        return;
                    }
                    // The output item is looked up by the old name, before record.Name changes; if
                    // none matches, the typed text stays but nothing is renamed.
                    IOutputItem item = vm.Atom.OutputItems.GetItemByName(record.Name);

                    if (item == null)
                    {
                        return;
                    }
                    record.Name = textBox.Text;
                    // The rename goes by item Id, so it does not depend on the name that just
                    // changed.
                    vm.Atom.RenameOutputItem(item.Id, record.Name);
                }
            }
        }
    }
}
