/*
 * Shared pool per type: Acquire takes a pooled instance or makes a new one, and the instance goes
 * back when it is disposed.
 */
using HTMLEngine.Core.MemoryPools;

namespace HTMLEngine
{
    internal static class OP<T> where T : PoolableObject, new()
    {
        private static readonly ObjectPool<T> pool = new ObjectPool<T>();

        public static T Acquire()
        {
            return pool.Acquire();
        }
    }
}
