/*
 * Maps each key to a list of values, creating the list on the first Add and appending on later
 * ones. Get hands out the stored list itself, or null for an unknown key.
 */
using System.Collections.Generic;

namespace MEFEditor.ExtensionPoints
{
    public class MultiDictionary<TKey,TValue>
    {
        private Dictionary<TKey, List<TValue>> _data = new Dictionary<TKey, List<TValue>>();

        public List<TValue> Get(TKey key)
        {
            List<TValue> values;
            _data.TryGetValue(key, out values);
            return values;
        }

        public void Add(TKey key, params TValue[] items)
        {
            List<TValue> values;
            if (_data.TryGetValue(key, out values))
            {
                values.AddRange(items);
                return;
            }
            values = new List<TValue>();
            // Add(key) with no items still registers an empty list, so Get then returns an empty
            // list rather than null.
            if (items != null)
                values.AddRange(items);
            _data[key] = values;
        }

        public void Remove(TKey key)
        {
            _data.Remove(key);
        }

        public void Clear()
        {
            _data.Clear();
        }
    }
}
