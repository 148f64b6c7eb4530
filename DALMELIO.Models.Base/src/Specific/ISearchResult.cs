/*
 * Pairs a found object of type T with untyped extra info.
 */
namespace DALMELIO.Models.Base.Specific
{
    public interface ISearchResult<T>
    {
        T Source { get; }

        object Info { get; }
    }
}
