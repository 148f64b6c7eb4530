using System.ComponentModel;

namespace DALMELIO.Infrastructure.Views
{
    /// <summary>
    /// A list view whose items are filtered through CollectionView and that reports how many
    /// items pass the filter.
    /// </summary>
    public interface IFilter
    {
        ICollectionView CollectionView { get; set; }

        void InitCollectionView();

        void UpdateFilterCount();
    }
}
