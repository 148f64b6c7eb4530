/*
 * Pins a managed object so the garbage collector cannot move it, and exposes its fixed address
 * through Pointer until Dispose frees the handle and clears it.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    /// <summary>
    ///     Provides a mechanism for releasing unmanaged objects.
    /// </summary>
    public sealed class PinnedObject : IDisposable
    {
        private GCHandle _Handle;

        public IntPtr Pointer
        {
            get { return this._Handle.AddrOfPinnedObject(); }
        }

        public PinnedObject(Object target)
        {
            this._Handle = GCHandle.Alloc(target, GCHandleType.Pinned);
        }

        public void Dispose()
        {
            this._Handle.Free();
            this._Handle = new GCHandle();
        }
    }
}
