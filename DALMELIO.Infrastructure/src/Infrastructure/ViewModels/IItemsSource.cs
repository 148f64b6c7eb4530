/*
 * Declares a read-only item source typed as object, so callers must cast it.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IItemsSource
    {
        object ItemSource { get; }
    }
}
