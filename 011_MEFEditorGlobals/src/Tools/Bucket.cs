using System;
using System.Collections.Generic;

namespace MEFEditor.Globals.Tools
{
    /// <summary>
    /// Linear list of pairs for keys sharing a hash code; each lookup is O(n) in the bucket size.
    /// </summary>
    internal class Bucket<Type>
    {
        List<KeyValuePair<object, Type>> _data = new List<KeyValuePair<object, Type>>();

        public void Add(object key, Type item)
        {
            // Duplicate keys are rejected, so each key appears at most once.
            if (this.indexOf(key) != -1)
                throw new ArgumentException("Key is already present in collection");

            _data.Add(this.makePair(key, item));
        }

        private KeyValuePair<object, Type> makePair(object key, Type item)
        {
            return new KeyValuePair<object, Type>(key, item);
        }

        private int indexOf(object key)
        {
            for (int idx = 0; idx < _data.Count; idx++)
            {
                KeyValuePair<object, Type> item = _data[idx];
                // Equality is tried both ways so a match is found even when only one side's Equals
                // recognizes the other.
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

        internal bool TryGetValue(object key, out Type item)
        {
            int idx = this.indexOf(key);
            item = default(Type);
            if (idx == -1)
                return false;
            item = _data[idx].Value;
            return true;
        }
    }
}
