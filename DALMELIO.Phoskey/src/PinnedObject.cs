/*
 * Pins a managed object so native code can be given a fixed address for it until Dispose frees the
 * pin.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Phoskey
{
    /// <summary>
    /// 固定托管对象并提供其地址
    /// </summary>
    public sealed class PinnedObject : IDisposable
    {
        private GCHandle _Handle;

        public IntPtr Pointer => _Handle.AddrOfPinnedObject();

        public PinnedObject(object target)
        {
            // A pinned handle only accepts blittable objects; others make Alloc throw
            // ArgumentException.
            _Handle = GCHandle.Alloc(target, GCHandleType.Pinned);
        }

        public void Dispose()
        {
            _Handle.Free();
            _Handle = default(GCHandle);
        }
    }
}
