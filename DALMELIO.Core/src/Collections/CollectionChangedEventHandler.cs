/*
 * Declares the handler signature for typed collection-change notifications, which carry
 * CollectionChangedArgs<T>.
 */
namespace DALMELIO.Core.Collections
{
    public delegate void CollectionChangedEventHandler<T>(object sender, CollectionChangedArgs<T> e);
}
