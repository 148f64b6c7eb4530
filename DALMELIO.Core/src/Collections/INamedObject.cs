/*
 * Lets collections key an object by its read-only Name of type T.
 */
namespace DALMELIO.Core.Collections
{
    public interface INamedObject<T>
    {
        T Name { get; }
    }
}
