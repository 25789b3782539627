/*
 * Stores key/item pairs in a list and finds keys by linear search with Equals. WrappedHashCatalog
 * uses it to hold the keys that share one hash code.
 */
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals.Tools
{
    internal class Bucket<ItemType>
    {
        List<KeyValuePair<object, ItemType>> _data = new List<KeyValuePair<object, ItemType>>();

        public void Add(object key, ItemType item)
        {
            // Duplicate keys are rejected, so each key occurs at most once and Remove only has to
            // delete the first match.
            if (this.indexOf(key) != -1)
                throw new ArgumentException("Key is already present in collection");

            _data.Add(this.makePair(key, item));
        }

        private KeyValuePair<object, ItemType> makePair(object key, ItemType item)
        {
            return new KeyValuePair<object, ItemType>(key, item);
        }

        private int indexOf(object key)
        {
            for (int idx = 0; idx < _data.Count; idx++)
            {
                KeyValuePair<object, ItemType> item = _data[idx];
                // Equality is tested in both directions, so a key matches if either object's
                // Equals accepts the other.
                if (item.Key.Equals(key) || key.Equals(item.Key))
                    return idx;
            }
            return -1;
        }

        internal void Remove(object key)
        {
            int idx = this.indexOf(key);
            if (idx == -1) 
                return;                 
            _data.RemoveAt(idx);
        }

        internal bool TryGetValue(object key, out ItemType item)
        {
            int idx = this.indexOf(key);
            // item is set to default before the miss check because an out parameter must be
            // assigned on every path.
            item = default(ItemType);
            if (idx == -1)
                return false;
            item = _data[idx].Value;
            return true;
        }
    }
}
