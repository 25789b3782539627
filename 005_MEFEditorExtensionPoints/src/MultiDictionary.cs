using System.Collections.Generic;

namespace MEFEditor.ExtensionPoints
{
    /// <summary>
    /// Maps a key to a list of values.
    /// </summary>
    public class MultiDictionary<TKey,TValue>
    {
        private Dictionary<TKey, List<TValue>> _data = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Returns null for an unknown key, not an empty list.
        /// </summary>
        public List<TValue> Get(TKey key)
        {
            List<TValue> par;
            _data.TryGetValue(key, out par);
            return par;
        }

        /// <summary>
        /// Adding with no items still creates an empty list for the key.
        /// </summary>
        public void Add(TKey key, params TValue[] items)
        {
            List<TValue> par;
            if (_data.TryGetValue(key, out par))
            {
                // AddRange throws if items is null and the key already exists.
                par.AddRange(items);
                return;
            }
            par = new List<TValue>();
            if (items != null)
                par.AddRange(items);
            _data[key] = par;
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
