/*
 * Pooled list wrapper, emptied on release, with index access, enumeration and a bracketed text
 * form.
 */
using System.Collections.Generic;

namespace HTMLEngine
{
    internal class PList<T> : PoolableObject
    {
        protected readonly List<T> list = new List<T>();

        public PList()
        {
        }

        internal override void OnAcquire()
        {
        }

        internal override void OnRelease()
        {
            list.Clear();
        }

        public int Count
        {
            get { return list.Count; }
        }

        public void Add(T value)
        {
            list.Add(value);
        }

        public IEnumerable<T> Items
        {
            get { return list; }
        }

        /// <summary>
        /// Because this method is public, foreach can iterate a PList directly.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public T this[int index]
        {
            get { return list[index]; }
            set { list[index] = value; }
        }

        public override string ToString()
        {
            // The pooled builder goes back when the using block ends, after its text has already
            // been copied into the returned string.
            using (PStringBuilder psb = OP<PStringBuilder>.Acquire())
            {
                for (int i = 0; i < list.Count; i++)
                {
                    T t = list[i];
                    psb.Append('[');
                    // Items equal to default(T) print as null, and for value types that includes
                    // 0; for example, strings a, null, b give [a],[null],[b], and an empty list
                    // gives an empty string.
                    psb.Append(Equals(t, default(T)) ? "null" : t.ToString());
                    psb.Append(']');
                    if (i < list.Count - 1)
                    {
                        psb.Append(',');
                    }
                }
                return psb.ToString();
            }
        }
    }
}
