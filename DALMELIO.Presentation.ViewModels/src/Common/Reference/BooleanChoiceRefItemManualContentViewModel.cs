/*
 * Offers a fixed two-item true/false choice and keeps it in step with CustomValue both ways.
 * Picking an item writes its boolean to CustomValue. When the target control view model changes,
 * the current CustomValue is read back and the matching item is selected.
 */
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class BooleanChoiceRefItemManualContentViewModel : ChoiceRefItemManualContentViewModel<BooleanElementViewModel>
    {
        private string _trueDisplay = "true";
        private string _falseDisplay = "false";

        public BooleanChoiceRefItemManualContentViewModel()
        {
            Choice.Add(new BooleanElementViewModel {Value = true, Description = _trueDisplay});
            Choice.Add(new BooleanElementViewModel {Value = false, Description = _falseDisplay});
        }

        protected override void OnChoiceSelectedItemChanged()
        {
            base.OnChoiceSelectedItemChanged();

            // SelectedItem is null while the selection is cleared; CustomValue then keeps its value.
            if (Choice.SelectedItem != null)
                CustomValue = Choice.SelectedItem.Value;
        }

        protected override void OnTargetRefItemControlViewModelChanged()
        {
            base.OnTargetRefItemControlViewModelChanged();

            // A CustomValue that is null or not a bool falls back to false, so the false item gets
            // selected.
            var currentValue = false;
            if (CustomValue is bool boolean)
                currentValue = boolean;

            var selectedElement = Choice.Items
                .FirstOrDefault(x => x.Value == currentValue);

            Choice.SelectedItem = selectedElement;
        }
    }
}
