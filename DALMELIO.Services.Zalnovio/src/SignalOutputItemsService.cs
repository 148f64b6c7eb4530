/*
 * Stores signal output values in a dictionary keyed by id, with typed and untyped reads,
 * overwriting writes and a removal that tolerates missing ids.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    public class SignalOutputItemsService : ISignalOutputItemsService
    {
        private readonly Dictionary<string, object> _outputItems = new Dictionary<string, object>();

        public bool Contains(string id)
        {
            return _outputItems.ContainsKey(id);
        }

        /// <summary>
        /// A missing id returns defaultValue; a stored value of another type throws
        /// InvalidCastException.
        /// </summary>
        public T GetData<T>(string id, T defaultValue)
        {
            return _outputItems.TryGetValue(id, out object value) ? (T)value : defaultValue;
        }

        public object GetData(string id)
        {
            // Unlike GetData<T>, a missing id throws KeyNotFoundException here.
            return _outputItems[id];
        }

        public void Add(string id, object defaultValue)
        {
            // Uses the indexer, so adding an existing id replaces its value instead of throwing.
            // Add and UpdateValue therefore behave the same.
            _outputItems[id] = defaultValue;
        }

        public void Remove(string id)
        {
            // Removing an id that is not present does nothing.
            if (_outputItems.ContainsKey(id))
            {
                _outputItems.Remove(id);
            }
        }

        public void Clear()
        {
            _outputItems.Clear();
        }

        public void UpdateValue(string id,object value)
        {
            _outputItems[id] = value;
        }
    }
}
