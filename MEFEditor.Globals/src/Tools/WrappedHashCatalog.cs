/*
 * A hash map built on the keys' GetHashCode. Keys are grouped into one Bucket per hash code, and
 * keys within a bucket are told apart by Equals.
 */
using System.Collections.Generic;

namespace MEFEditor.Globals.Tools
{
    internal class WrappedHashCatalog<ItemType>
    {
        private Dictionary<int, Bucket<ItemType>> _buckets = new Dictionary<int,Bucket<ItemType>>();

        public void Add(object key, ItemType item)
        {
            int code = key.GetHashCode();
            Bucket<ItemType> bucket;
            if (!_buckets.TryGetValue(code, out bucket))
                _buckets[code] = bucket = new Bucket<ItemType>();
            bucket.Add(key, item);
        }

        internal bool TryGetValue(object key, out ItemType item)
        {
            Bucket<ItemType> bucket;
            // A missing bucket means no key with this hash code was ever added, so the method
            // returns false with a default item.
            if (!_buckets.TryGetValue(key.GetHashCode(), out bucket))
            {
                item = default(ItemType);
                return false;
            }
            return bucket.TryGetValue(key, out item);
        }

        internal void Remove(object key)
        {
            Bucket<ItemType> bucket;
            int code = key.GetHashCode();
            if (!_buckets.TryGetValue(code, out bucket))
                return;
            bucket.Remove(key);
        }
    }
}
