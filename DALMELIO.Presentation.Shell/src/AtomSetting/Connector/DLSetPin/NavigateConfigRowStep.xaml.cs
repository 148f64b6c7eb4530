/*
 * Code-behind that passes edits made in per-row number boxes and row-name text boxes to the step
 * view model. Each handler gets the row from the editing control's DataContext and the step from
 * this control's DataContext. When the view model rejects an edit, the handler puts the row's
 * current value back into the control.
 */
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// NavigateConfigRowStep.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateConfigRowStep : UserControl
    {
        public NavigateConfigRowStep()
        {
            InitializeComponent();
        }

        private void numPinCount_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            NumberBox numberBox = sender as NumberBox;
            NavigateConfigRowStepViewModel navigateConfigRowStep = this.DataContext as NavigateConfigRowStepViewModel;
            PinRowViewModel pinRow = numberBox.DataContext as PinRowViewModel;

            // A row-less control or a NaN on either side of the change is ignored, so changes to
            // or from NaN never reach the view model.
            if (pinRow == null || double.IsNaN(e.OldValue) || double.IsNaN(e.NewValue))
            {
                return;
            }

            // The cast truncates the value, so 3.7 becomes a pin count of 3.
            navigateConfigRowStep.UpdatePinCount(pinRow, (int)numberBox.Value);
        }

        private void numFirstPinIndex_ValueChanged(object sender, NumberBoxValueChangedEventArgs e)
        {
            NumberBox numberBox = sender as NumberBox;
            NavigateConfigRowStepViewModel navigateConfigRowStep = this.DataContext as NavigateConfigRowStepViewModel;
            PinRowViewModel pinRow = numberBox.DataContext as PinRowViewModel;

            if (pinRow == null || double.IsNaN(e.OldValue) || double.IsNaN(e.NewValue))
            {
                return;
            }

            if (!navigateConfigRowStep.UpdateFirstPinIndex(pinRow, (int)numberBox.Value))
            {
                // A rejected index is reverted in the box, so the box does not show a value the
                // row does not hold.
                numberBox.Value = pinRow.FirstPinIndex;
            }
        }

        private void txtRowName_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits here; any other key leaves the text to be committed when focus is
            // lost.
            if (e.Key != Key.Enter)
            {
                return;
            }

            UpdateRowName(sender as TextBox);
        }

        private void txtRowName_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateRowName(sender as TextBox);
        }

        private void UpdateRowName(TextBox textBox)
        {
            NavigateConfigRowStepViewModel navigateConfigRowStep = this.DataContext as NavigateConfigRowStepViewModel;
            PinRowViewModel pinRow = textBox.DataContext as PinRowViewModel;

            if (pinRow == null)
            {
                return;
            }

            if (!navigateConfigRowStep.RenameRow(pinRow, textBox.Text))
            {
                // A rejected name is replaced by the row's existing name.
                textBox.Text = pinRow.Name;
            }
        }
    }
}
