using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A cache dictionary with multiple items and simple expiration of the oldest items. 
    /// </summary>
    /// <typeparam name="T0"> The type of the cached item key. </typeparam>
    /// <typeparam name="T1"> The type of the cached item value. </typeparam>
    internal class ImGearTimedCache<T0, T1>
    {
        /// <summary>
        /// Holds the same keys as _cache in insertion order, so index 0 is always the next one to
        /// evict.
        /// </summary>
        List<T0> _queue; // a queue that has newest items added at the end 
        ImageGear.Core.ImGearReadOnlyDictionary<T0, CacheRecord> _cache;

        /// <summary>
        /// The sum of ItemSize over all cached records; it is kept in step by CacheItem and Remove.
        /// </summary>
        int _currentSize;
        int _cacheSize;
        public ImGearTimedCache(int cacheSize)
        {
            _cacheSize = cacheSize;
            _queue = new List<T0>();
            _cache = new ImageGear.Core.ImGearReadOnlyDictionary<T0, CacheRecord>(new Dictionary<T0, CacheRecord>());
        }

        public T1 GetItemByKey(T0 key)
        {
            // Throws KeyNotFoundException when the key is not cached, so call IsCached first.
            return _cache[key].Value;
        }

        public bool IsCached(T0 key)
        {
            return _cache.ContainsKey(key);
        }

        public void CacheItem(T0 cacheKey, T1 cacheValue, int itemSize)
        {
            T0 queueKey;
            CacheRecord queueValue;
            // Evicts oldest first until the new item fits. An item larger than the whole limit
            // empties the queue and is then stored anyway, so _currentSize can exceed _cacheSize.
            // For example, with a limit of 100 holding items of 40 and 50, adding 30 evicts only
            // the 40.
            while (_currentSize + itemSize > _cacheSize && _queue.Count > 0)
            {
                // pop queue item
                queueKey = _queue[0];
                _queue.RemoveAt(0);

                // clear queue item from cache
                queueValue = _cache[queueKey];
                _currentSize -= queueValue.ItemSize;
                _cache.Internal_Remove(queueKey);
            }

            CacheRecord valueRec = new CacheRecord();
            valueRec.Value = cacheValue;
            valueRec.ItemSize = itemSize;
            // Caching a key that is already present throws here after evictions have already
            // happened.
            _cache.Internal_Add(cacheKey, valueRec);
            _queue.Add(cacheKey);
            _currentSize += itemSize;
        }

        public void Remove(T0 key)
        {
            _queue.Remove(key);
            // Throws KeyNotFoundException for a key that is not cached, after the queue has
            // already been changed.
            CacheRecord cached = _cache[key];
            _currentSize -= cached.ItemSize;
            _cache.Internal_Remove(key);
        }

        public struct CacheRecord
        {
            public T1 Value;
            public int ItemSize;
        }
    }
}
