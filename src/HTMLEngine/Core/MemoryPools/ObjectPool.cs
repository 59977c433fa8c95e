/*
 * Keeps released objects of one type for reuse. An acquired object holds the pool's handler until
 * it is disposed, which releases it once.
 */
using System.Collections.Generic;

namespace HTMLEngine.Core.MemoryPools
{
    internal class ObjectPool<T> where T : PoolableObject, new()
    {
        private readonly Stack<T> free = new Stack<T>();

        public T Acquire()
        {
            T obj = free.Count > 0 ? free.Pop() : new T();
            obj.SetPoolHandler(Release);
            obj.OnAcquire();
            return obj;
        }

        private void Release(PoolableObject obj)
        {
            obj.SetPoolHandler(null);
            obj.OnRelease();
            free.Push((T)obj);
        }
    }
}
