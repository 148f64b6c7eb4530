/*
 * Records changes to named values by key and folds repeated changes to the same key into one net
 * change. ValueChangedEventArgs holds one key's action, a fixed old value and an updatable new
 * value. DictionaryChangedArgs keeps at most one such entry per key in a NamedList and merges each
 * reported change into it. A batch of edits therefore ends as a single summary per key.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;

namespace DALMELIO.Core.Collections
{
    /// <summary>
    /// Keyed changedEvent arg
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class ValueChangedEventArgs<TKey, TValue> : EventArgs, INamedObject<TKey> where TValue:class,INamedObject<TKey>
    {
        public TKey Name { get; private set; }

        /// <summary>
        /// Set only in the constructor, so after any number of merges it still holds the value from
        /// before the first change.
        /// </summary>
        private readonly TValue _oldValue;
        public TValue OldValue
        {
            get { return _oldValue; }
        } 
        
        public TValue NewValue { get; private set; }

        public ValueChangedAction Action { get; private set; }

        public ValueChangedEventArgs(TKey key, ValueChangedAction action, TValue oldValue, TValue newValue)
        {
            Name = key;
            NewValue = newValue;
            _oldValue = oldValue;
            Action = action;
        }

        /// <summary>
        /// Merges a later change into this one. Added then Removed, or Removed then Added, become
        /// Replaced; Replaced then Removed becomes Removed; a repeat of the same action keeps it.
        /// Added then Replaced, Removed then Replaced and Replaced then Added throw
        /// InvalidOperationException and change nothing. Example: Removed with old X, then Added
        /// with Y, ends as Replaced with OldValue X and NewValue Y.
        /// </summary>
        public void Update(ValueChangedAction action, TValue newValue)
        {
            switch (Action)
            {
                case ValueChangedAction.Added:
                    if (action == ValueChangedAction.Replaced)
                    {
                        throw new System.InvalidOperationException();
                    }
                    else if (action == ValueChangedAction.Removed)
                    {
                        //  add and remove
                        action = ValueChangedAction.Replaced;
                    }
                    break;
                case ValueChangedAction.Removed:
                    if (action == ValueChangedAction.Replaced)
                    {
                        throw new System.InvalidOperationException();
                    }else if (action == ValueChangedAction.Added)
                    {
                        //  remove and add
                        action = ValueChangedAction.Replaced;
                    }
                    break;
                case ValueChangedAction.Replaced:
                    if (action == ValueChangedAction.Added)
                    {
                        throw new System.InvalidOperationException();
                    }
                    break;
            }

            Action = action;
            NewValue = newValue;
        }
    }

    public class DictionaryChangedArgs<TKey, TValue> : EventArgs
                                                        where TValue : class, INamedObject<TKey>
    {
        private readonly NamedList<TKey, ValueChangedEventArgs<TKey, TValue>> _modifiedItems;
        public INamedList<TKey, ValueChangedEventArgs<TKey, TValue>> ModifiedItems
        {
            get { return _modifiedItems; }
        }
         
        /// <summary>
        /// True once at least one key has a net change; it turns false again if every entry cancels
        /// out.
        /// </summary>
        public bool IsModified { get { return _modifiedItems.Count != 0; } }

        /// <summary>
        /// Chains to the parameterless constructor first so the list exists before OnUpdate writes
        /// to it.
        /// </summary>
        public DictionaryChangedArgs(TKey key, ValueChangedAction action, TValue oldValue, TValue newValue) : this()
        {
            OnUpdate(key, action, oldValue, newValue);
        }

        public DictionaryChangedArgs(ValueChangedAction action, params KeyValuePair<TKey, TValue>[] modifiedItems)
            : this()
        {
            OnUpdate(action, modifiedItems);
        }

        public DictionaryChangedArgs()
        {
            _modifiedItems = new NamedList<TKey, ValueChangedEventArgs<TKey, TValue>>();
        }

        public void OnUpdate(TKey key, ValueChangedAction action, TValue oldValue, TValue newValue)
        {
            // One entry per key: a second change on the same key is merged into the first, and a
            // key added and removed again leaves no entry.
            var item = _modifiedItems.TryGetItem(key);
            if (item == null)
            {
                item = new ValueChangedEventArgs<TKey, TValue>(key, action, oldValue, newValue);
                _modifiedItems.Add(item);
            }
            else if (item.Action == ValueChangedAction.Added && action == ValueChangedAction.Removed)
            {
                // Because the entry is dropped here, Update never receives Added followed by
                // Removed from this method.
                _modifiedItems.Remove(key);
            }
            else
            {
                // Throws when Update rejects the pair, such as Replaced followed by Added, and the
                // entry stays as it was.
                item.Update(action, newValue);
            }
            
        }

        /// <summary>
        /// Replays another instance's entries into this one in their order, using their merged
        /// action, old and new values, so two batches combine into one.
        /// </summary>
        public void OnUpdate(DictionaryChangedArgs<TKey, TValue> args)
        {
                foreach (var item in args.ModifiedItems)
                {
                    OnUpdate(item.Name, item.Action, item.OldValue, item.NewValue);
                }
        }

        public void OnUpdate(ValueChangedAction action,
            params KeyValuePair<TKey, TValue>[] modifiedItems)
        {
            // Null or empty input changes nothing.
            if (modifiedItems == null || modifiedItems.Length == 0)
                return;
            // A Replaced action records nothing. Added records null as old and the pair's value as
            // new, and Removed records the value as old and null as new.
            if (action != ValueChangedAction.Replaced)
            {
                foreach (var item in modifiedItems)
                {
                    OnUpdate(item.Key, action, action != ValueChangedAction.Added ? item.Value : null,
                             action == ValueChangedAction.Removed ? null : item.Value);
                }
            }
        }
    }
}
