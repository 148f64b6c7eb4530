/*
 * Represents one selectable choice with a stored value; its Description falls back to the value,
 * so new ChoiceItemViewModel("A") shows "A".
 */
namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    public class ChoiceItemViewModel : ViewModel
    {
        public string Value { get; }

        public ChoiceItemViewModel(string value, string description = null)
        {
            Value = value;
            Description = description ?? value;
        }
    }
}
