using System;
using System.Runtime.InteropServices;

namespace SydaRia {
/// <summary>
/// Opaque SWIG wrapper for a native unsigned int pointer. It owns nothing; it only carries the
/// pointer between the struct accessors and the native calls.
/// </summary>
public class SWIGTYPE_p_unsigned_int {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_unsigned_int(IntPtr cPtr, bool futureUse) {
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_unsigned_int obj) {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
}
