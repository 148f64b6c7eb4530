/*
 * Base for wrappers that hold a native pointer: Dispose and the finalizer both go through one
 * private Dispose, which frees through the subclass hook and then marks the object disposed so
 * later calls return at once.
 */
using System;

namespace DALMELIO.Data.Model.TwoDimension
{
    public abstract class CppObjectBase : IDisposable
    {
        public IntPtr NativePtr { get; protected set; }
        public bool AutoFree { get; protected set; } = true;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // 表示不调用析构函数
        }

        private bool mHasDisposed;

        // 析构函数方式自动释放资源。可选，如果析构时未Dispose，此处可以自动释放
        ~CppObjectBase()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (mHasDisposed) return;

            // With AutoFree false the native object is left alone, yet the wrapper still counts as
            // disposed.
            if (AutoFree)
            {
                FreeUnmanagedResources(); // 这里只能释放非托管资源
            }

            mHasDisposed = true;
        }

        protected abstract void FreeUnmanagedResources();
    }
}
