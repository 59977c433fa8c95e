/*
 * Base class for pooled objects: Dispose passes the object to the handler the pool set through
 * SetPoolHandler, so a using block returns it to its pool. The finalizer logs a warning if the
 * object is collected while a handler is still set.
 */
using System;

namespace HTMLEngine
{
    public abstract class PoolableObject : IDisposable
    {
        private ObjectPoolHandler _handler;

        internal abstract void OnAcquire();
        internal abstract void OnRelease();

        internal void SetPoolHandler(ObjectPoolHandler handler)
        {
            _handler = handler;
        }

        public void Dispose()
        {
            if (_handler != null)
            {
                _handler(this);
            }
        }

        ~PoolableObject()
        {
            if (_handler != null)
            {
                HtEngine.Log(HtLogLevel.Warning, "Poolable object is not disposed: " + GetType());
            }
        }
    }
}
