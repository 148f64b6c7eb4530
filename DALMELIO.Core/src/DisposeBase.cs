namespace DALMELIO.Core
{
    using System;

    /// <summary>
    /// Derived classes override DisposeManaged and DisposeUnmanaged; each runs at most once per
    /// instance.
    /// </summary>
    public abstract class DisposeBase : IDisposable
    {
        /// <summary>
        /// Ensures multiple attempts to dispose are only performed once.
        /// Thread-safety of deriving classes is not guaranteed.
        /// </summary>
        private bool _disposing;

        /// <summary>
        /// Property to check whether disposing took place or not.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposal for single-staged disposable classes.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal for single-staged disposable classes.
        /// </summary>
        /// <param name="isDisposing">Free other state (managed objects).</param>
        private void Dispose(bool isDisposing)
        {
            if (!IsDisposed && !_disposing)
            {
                // Set before cleanup so a Dispose call made from inside either override returns
                // without re-entering.
                _disposing = true;
                if (isDisposing)
                {
                    // Release disposable objects used by this instance here.
                    DisposeManaged();
                }

                // If either override throws, IsDisposed stays false and _disposing stays true, so
                // later Dispose calls do nothing.
                DisposeUnmanaged();
                IsDisposed = true;
                _disposing = false;
            }
        }

        /// <summary>
        /// Clean up managed memory
        /// </summary>
        protected virtual void DisposeManaged()
        {

        }

        /// <summary>
        /// Clean up unmanaged memory
        /// </summary>
        protected virtual void DisposeUnmanaged()
        {

        }
    }
}
