using System;
using System.Collections.Generic;

namespace ImageGear.Core
{
    /// <summary>
    /// Wrapper of <see cref="IDictionary{TKey,TValue}"/> that allows reading but not changing the collection. 
    /// </summary>
    public class ImGearReadOnlyDictionary<TKey,TValue> : IDictionary<TKey,TValue> 
    {
        /// <summary>
        /// The wrapped dictionary is not copied; changes made to it through Internal_Add,
        /// Internal_Remove or Internal_SetValue, or by whoever else holds it, are visible through
        /// this wrapper at once.
        /// </summary>
        IDictionary<TKey,TValue> _backingDict;

        /// <summary>
        /// Initializes new instance of <c>ImGearReadOnlyDictionary</c> class. 
        /// </summary>
        /// <param name="backingDict">The underlying collection.</param>
        public ImGearReadOnlyDictionary(IDictionary<TKey, TValue> backingDict)
        {
            _backingDict = backingDict;
        }

        #region IDictionary Members
        /// <summary>
        /// Returns 'true'. The collection cannot be changed.
        /// </summary>
        public bool IsReadOnly { get { return true; } }

        /// <summary>
        /// Determines whether the collection contains an element with the specified key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            bool result;
            // Reads that go through the dictionary lock on the backing instance itself, so they
            // exclude the internal mutators, which take the same lock.
            lock (_backingDict) result = _backingDict.ContainsKey(key);
            return result;
        }
        /// <summary>
        /// Returns the underlying collection of keys.
        /// </summary>
        public ICollection<TKey> Keys
        {
            // Hands out the live key collection of the backing dictionary without taking the lock,
            // so enumerating it while an internal mutator runs can fail.
            get { return _backingDict.Keys; }
        }
        /// <summary>
        /// Returns true if the value for the specified key is found.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool result;
            lock (_backingDict) result = _backingDict.TryGetValue(key, out value);
            return result;
        }
        /// <summary>
        /// Returns the underlying collection of values.
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return _backingDict.Values; }
        }
        /// <summary>
        /// Returns the value for the specified key or sets it.
        /// </summary>
        public TValue this[TKey key]
        {
            // Throws KeyNotFoundException for a missing key; only the getter reads, and the setter
            // always throws.
            get { lock (_backingDict) return _backingDict[key]; }
            set { throw new InvalidOperationException(); }
        }
        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            bool result;
            lock (_backingDict) result = _backingDict.Contains(item);
            return result;
        }
        /// <summary>
        /// Copies the underlying collection values to an 'System.Array', starting at a particular index.
        /// </summary>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Not guarded by the lock, unlike ContainsKey, TryGetValue and Contains.
            _backingDict.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count
        {
            get 
            {
                // Read without the lock, so the value can be stale while an internal mutator runs
                // on another thread.
                return _backingDict.Count;
            }
        }
        /// <summary>
        /// Returns the enumerator of the underlying collection.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // The enumerator walks the live backing dictionary, so an internal change during
            // enumeration invalidates it.
            return _backingDict.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_backingDict).GetEnumerator();
        }
        /// <summary>
        /// Always throws 'InvalidOperationException'. The collection cannot be changed.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Always throws 'InvalidOperationException'. The collection cannot be changed.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Always throws 'InvalidOperationException'. The collection cannot be changed.
        /// </summary>
        public void Clear()
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Always throws 'InvalidOperationException'. The collection cannot be changed.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Always throws 'InvalidOperationException'. The collection cannot be changed.
        /// </summary>
        public bool Remove(TKey key)
        {
            throw new InvalidOperationException();
        }
        #endregion

        /// <summary>
        /// Adding a key that already exists throws from the backing dictionary, and the entry is
        /// left unchanged.
        /// </summary>
        internal void Internal_Add(TKey key, TValue value)
        {
            lock (_backingDict) _backingDict.Add(key, value);
        }
        internal void Internal_Remove(TKey key)
        {
            // Removing a missing key does nothing and does not throw.
            lock (_backingDict) _backingDict.Remove(key);
        }
        internal void Internal_SetValue(TKey key, TValue value)
        {
            // Unlike Internal_Add, this adds the key when missing and overwrites it when present.
            lock (_backingDict) _backingDict[key] = value;
        }
    }
}
