/*
 * Pooled string-keyed dictionary that compares keys ignoring case, emptied on release so a reused
 * instance holds no old entries.
 */
using System.Collections.Generic;

namespace HTMLEngine
{
    internal class PIgnoreCaseDictionary<V> : PoolableObject
    {
        private readonly Dictionary<string, V> dict = new Dictionary<string, V>(System.StringComparer.OrdinalIgnoreCase);

        public PIgnoreCaseDictionary()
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

        public IEnumerable<string> Keys
        {
            get { return dict.Keys; }
        }

        public IEnumerable<V> Values
        {
            get { return dict.Values; }
        }

        /// <summary>
        /// A null key throws ArgumentNullException in both the getter and the setter.
        /// </summary>
        public V this[string key]
        {
            get
            {
                V value;
                // An absent key returns default(V) rather than throwing, so a stored null and a
                // missing key look alike.
                return dict.TryGetValue(key, out value) ? value : default(V);
            }
            // Assignment adds the key or replaces its value and never throws for a duplicate.
            set { dict[key] = value; }
        }
    }
}
