/*
 * Pooled wrapper around a generic Dictionary whose contents are cleared on release, so a reused
 * instance starts empty.
 */
using System.Collections.Generic;

namespace HTMLEngine
{
    internal class PDictionary<K, V> : PoolableObject
    {
        private readonly Dictionary<K, V> dict = new Dictionary<K, V>();

        public PDictionary()
        {
        }

        internal override void OnAcquire()
        {
        }

        internal override void OnRelease()
        {
            dict.Clear();
        }

        public void Clear()
        {
            dict.Clear();
        }

        public int Count
        {
            get { return dict.Count; }
        }

        /// <summary>
        /// Keys and Values expose the live collections, so changing the dictionary while
        /// enumerating them throws.
        /// </summary>
        public IEnumerable<K> Keys
        {
            get { return dict.Keys; }
        }

        public IEnumerable<V> Values
        {
            get { return dict.Values; }
        }

        public V this[K key]
        {
            get
            {
                V value;
                // A missing key yields default(V), such as null or 0, instead of throwing; the
                // setter adds the key or overwrites its value.
                return dict.TryGetValue(key, out value) ? value : default(V);
            }
            set { dict[key] = value; }
        }
    }
}
