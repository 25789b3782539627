/*
 * Keeps a process-wide map from keys to cached data. A later Cache call for the same key replaces
 * the earlier value, and looking up an absent key gives null.
 */
using MEFEditor.ExtensionPoints;
using System.Collections.Generic;

namespace MEFEditor.Globals.CacheSystem
{
    internal static class DataCache
    {
        static Dictionary<object, object> _keyBased = new Dictionary<object, object>();

        public static void Cache(object key, object data, IDependency[] dependencies)
        {
            // Indexer assignment overwrites any existing entry instead of throwing on a duplicate
            // key.
            _keyBased[key] = data;
        }

        public static object GetCached(object key)
        {
            object data;
            if (_keyBased.TryGetValue(key, out data))
                return data;
            return null;
        }

        public static void UnCache(object key)
        {
            _keyBased.Remove(key);
        }
    }
}
