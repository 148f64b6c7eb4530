/*
 * Declares the handler for dictionary-change notifications. Each value must be a reference type
 * that carries its own key as Name.
 */
namespace DALMELIO.Core.Collections
{
    public delegate void DictionaryChangedEventHandler<TKey, TValue>(object sender, DictionaryChangedArgs<TKey, TValue> e)
        where TValue : class, INamedObject<TKey>;
}
