/*
 * Adds a settable selected item and selected index to the item source of IItemsSource.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface ISelector : IItemsSource
    {
        object SelectedItem { get; set; }
        int SelectedIndex { get; set; }
    }
}
