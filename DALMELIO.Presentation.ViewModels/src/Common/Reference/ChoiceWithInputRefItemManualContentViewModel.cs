/*
 * Lets the user pick from a list of strings and copies the selected string straight into
 * CustomValue; IsEditable is a flag that notifies only when its value changes.
 */
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class ChoiceWithInputRefItemManualContentViewModel : ChoiceRefItemManualContentViewModel<string>
    {
        private bool _isEditable = true;

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                if (_isEditable == value)
                    return;

                _isEditable = value;
                RaisePropertyChanged();
            }
        }

        public ChoiceWithInputRefItemManualContentViewModel()
        {
        }

        public ChoiceWithInputRefItemManualContentViewModel(IEnumerable<string> items) : base(items)
        {
        }

        protected override void OnChoiceSelectedItemChanged()
        {
            base.OnChoiceSelectedItemChanged();

            // There is no null check here, unlike the boolean and enum variants, so a cleared
            // selection sets CustomValue to null.
            CustomValue = Choice.SelectedItem;
        }
    }
}
