/*
 * Display item whose text is its Description, set at construction, with a separate settable Value.
 * ToString returns the description so that controls showing the object directly display that text.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public class SelectionItemViewModel: ViewModel
    {
        public SelectionItemViewModel(string description)
        {
            Description = description;
        }

        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
