using System.Collections.Generic;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A cache of values that each take a given size: when an added value brings the total past
    /// the capacity, the values used least recently are dropped until it fits again. Reading a
    /// value makes it the most recently used.
    /// </summary>
    internal class ImGearLRUCacheDictionary<TKey, TValue>
    {
        private readonly long capacity;

        private long size;

        private readonly Dictionary<TKey, LinkedListNode<Entry>> entries = new Dictionary<TKey, LinkedListNode<Entry>>();

        // Most recently used first.
        private readonly LinkedList<Entry> order = new LinkedList<Entry>();

        private struct Entry
        {
            public TKey Key;
            public TValue Value;
            public long Size;
        }

        public ImGearLRUCacheDictionary(long capacity)
        {
            this.capacity = capacity;
        }

        public bool ContainsKey(TKey key)
        {
            return entries.ContainsKey(key);
        }

        public TValue this[TKey key]
        {
            get
            {
                LinkedListNode<Entry> node = entries[key];
                order.Remove(node);
                order.AddFirst(node);
                return node.Value.Value;
            }
        }

        /// <summary>
        /// Adds a value the caller knows is not in the cache yet.
        /// </summary>
        public void AddWithoutChecks(TKey key, TValue value, long valueSize)
        {
            entries[key] = order.AddFirst(new Entry { Key = key, Value = value, Size = valueSize });
            size += valueSize;
            while (size > capacity && order.Count > 1)
                Remove(order.Last.Value.Key);
        }

        public bool Remove(TKey key)
        {
            LinkedListNode<Entry> node;
            if (!entries.TryGetValue(key, out node))
                return false;
            entries.Remove(key);
            order.Remove(node);
            size -= node.Value.Size;
            return true;
        }
    }
}
