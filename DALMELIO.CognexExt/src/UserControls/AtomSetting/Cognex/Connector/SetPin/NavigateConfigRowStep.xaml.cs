/*
 * Passes edits made on per-row controls of the row configuration step to
 * NavigateConfigRowStepViewModel: pin count, first pin index and row name. Each handler finds the
 * row from the control's own DataContext and the step view model from the UserControl's
 * DataContext. When the view model rejects a first pin index or a new name, the control is set
 * back to the row's current value, so the UI never shows a value the row lacks.
 */
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Interaction logic for NavigateConfigRowStep.xaml
    /// </summary>
    public partial class NavigateConfigRowStep : UserControl
    {
        public NavigateConfigRowStep()
        {
            InitializeComponent();
        }

        private void numPinCount_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            var _numPinCount = sender as NumberBox;
            var _vm = this.DataContext as NavigateConfigRowStepViewModel;
            // The NaN checks skip events fired while the box holds no number, and the box's Value
            // is cast to int, so 3.9 becomes 3.
            if(_numPinCount.DataContext is PinRowViewModel pinRow && !double.IsNaN(e.OldValue) && !double.IsNaN(e.NewValue))
            {

                _vm.UpdatePinCount(pinRow, (int)_numPinCount.Value);
            }
        }

        private void numFirstPinIndex_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            var _numFirstPinIndex = sender as NumberBox;
            var _vm = this.DataContext as NavigateConfigRowStepViewModel;
            if (_numFirstPinIndex.DataContext is PinRowViewModel pinRow && !double.IsNaN(e.OldValue) && !double.IsNaN(e.NewValue))
            {
                // UpdateFirstPinIndex reports whether the new index was accepted. On false, the
                // box is reset to pinRow.FirstPinIndex.
                var canUpdate = _vm.UpdateFirstPinIndex(pinRow, (int)_numFirstPinIndex.Value);
                if(!canUpdate)
                {
                    // This assignment changes Value again, so this handler can run once more with
                    // the row's existing index.
                    _numFirstPinIndex.Value = pinRow.FirstPinIndex;
                }

            }
        }

        private void txtRowName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            // Enter commits the name at once, and LostFocus commits it again. A second call just
            // resubmits the same text.
            UpdateRowName(sender as TextBox);
        }

        private void txtRowName_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateRowName(sender as TextBox);
        }

        private void UpdateRowName(TextBox textBox)
        {
            var _vm = this.DataContext as NavigateConfigRowStepViewModel;
            if (textBox.DataContext is PinRowViewModel pinRow)
            {
                var canRename = _vm.RenameRow(pinRow, textBox.Text);
                if (!canRename)
                {
                    // Reverting the text keeps the box matching the row's stored name after a
                    // rejected rename.
                    textBox.Text = pinRow.Name;
                }
            }
        }
    }
}
