/*
 * Wraps seven native structures in managed classes. Each class holds only a pointer to the native
 * memory and an ownership flag, and reads or writes every field through IKapBoardPINVOKE accessor
 * calls, so no field value is kept on the managed side. An instance comes either from its public
 * constructor, which gets a fresh struct from new_* and owns it, or from the internal constructor,
 * which takes an existing pointer with or without ownership. Dispose or the finalizer frees the
 * struct through the matching delete_* call only while the flag is set. swigRelease hands the
 * pointer elsewhere by clearing the flag first. After disposal the handle is zero, and later
 * property calls pass that zero pointer to the accessors.
 */
using System;
using System.Runtime.InteropServices;

namespace SydaRia {
/// <summary>
/// Exposes five 32-bit unsigned fields of a native buffer status struct; the other classes below
/// reuse its lifetime rules.
/// </summary>
public class IKAPBUFFERSTATUS : IDisposable {
    /// <summary>
    /// The HandleRef pairs the native pointer with this wrapper, so the wrapper cannot be collected
    /// while a P/Invoke call that receives it is still running.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// When true, this instance must free the native struct; when false, something else frees it
    /// and this wrapper only borrows it.
    /// </summary>
    protected bool swigCMemOwn;

    /// <summary>
    /// Stores the pointer as given, with no zero check. A wrapper built with cMemoryOwn false never
    /// calls delete_IKAPBUFFERSTATUS, even when it is disposed.
    /// </summary>
    internal IKAPBUFFERSTATUS(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Lets other wrappers pass this struct to native calls; a null argument becomes a zero handle
    /// instead of throwing.
    /// </summary>
    internal static HandleRef getCPtr(IKAPBUFFERSTATUS obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    /// <summary>
    /// Transfers ownership of the native struct to the caller. The wrapper becomes empty, and the
    /// returned handle still points at live native memory.
    /// </summary>
    internal static HandleRef swigRelease(IKAPBUFFERSTATUS obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        // Only an owning wrapper can give ownership away, because a borrowed pointer has no right
        // to be freed by the receiver.
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        // The flag is cleared before Dispose, so Dispose zeros the handle but skips delete.
        // Swapping these two lines would free the memory that is being returned.
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    /// <summary>
    /// Runs only if Dispose was never called. Then it still frees an owned native struct.
    /// </summary>
    ~IKAPBUFFERSTATUS() {
        Dispose(false);
    }

    /// <summary>
    /// Once the native side has been released here, finalization is suppressed, since the finalizer
    /// would find a zero handle and do nothing.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposing argument is not read, so the explicit and finalizer paths behave the same. The
    /// lock serializes concurrent Dispose calls on one instance.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        lock (this) {
            // A zero handle means the wrapper is already empty. This makes a second Dispose a
            // no-op: for example, new IKAPBUFFERSTATUS() then Dispose twice calls delete once.
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    // The flag is dropped before the native delete, so the memory is never treated
                    // as owned again after this point.
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAPBUFFERSTATUS(swigCPtr);
                }
                // Reset even for a borrowed pointer, so a disposed wrapper never hands out a stale
                // address.
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// Each get or set is a separate native call on the live struct, so a value read here is never
    /// cached. uint holds 0 to 4294967295.
    /// </summary>
    public uint uFull {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUS_uFull_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUS_uFull_set(swigCPtr, value); }
    }
    public uint uEmpty {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUS_uEmpty_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUS_uEmpty_set(swigCPtr, value); }
    }
    public uint uTransfer {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUS_uTransfer_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUS_uTransfer_set(swigCPtr, value); }
    }
    public uint uOverflow {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUS_uOverflow_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUS_uOverflow_set(swigCPtr, value); }
    }
    public uint uLineNum {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUS_uLineNum_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUS_uLineNum_set(swigCPtr, value); }
    }

    /// <summary>
    /// Allocates a new native struct and owns it, so this object must be disposed or finalized to
    /// free it.
    /// </summary>
    public IKAPBUFFERSTATUS() : this(IKapBoardPINVOKE.new_IKAPBUFFERSTATUS(), true) {
    }
}
/// <summary>
/// Extends the five buffer counters with 64-bit sizes and timestamps, a double rate, further 32-bit
/// counters, and a reserved pointer, all on a separate native struct type.
/// </summary>
public class IKAPBUFFERSTATUSEX : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAPBUFFERSTATUSEX(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAPBUFFERSTATUSEX obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    /// <summary>
    /// Behaves like IKAPBUFFERSTATUS.swigRelease: it throws for a borrowed pointer and returns a
    /// zero handle for null.
    /// </summary>
    internal static HandleRef swigRelease(IKAPBUFFERSTATUSEX obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAPBUFFERSTATUSEX() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Frees through delete_IKAPBUFFERSTATUSEX. The wrapper type must match the native struct,
    /// because each type has its own delete call.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAPBUFFERSTATUSEX(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    public uint uFull {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFull_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFull_set(swigCPtr, value); }
    }
    public uint uEmpty {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uEmpty_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uEmpty_set(swigCPtr, value); }
    }
    public uint uTransfer {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTransfer_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTransfer_set(swigCPtr, value); }
    }
    public uint uOverflow {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uOverflow_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uOverflow_set(swigCPtr, value); }
    }
    public uint uLineNum {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uLineNum_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uLineNum_set(swigCPtr, value); }
    }
    /// <summary>
    /// ulong accessors carry the full 64-bit value, so sizes above 4294967295 are not cut short
    /// here.
    /// </summary>
    public ulong uCompressSize {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uCompressSize_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uCompressSize_set(swigCPtr, value); }
    }
    public ulong uTimestamp {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTimestamp_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTimestamp_set(swigCPtr, value); }
    }
    /// <summary>
    /// The only floating-point field. It travels as a double through its own get and set pair.
    /// </summary>
    public double dFrameRate {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_dFrameRate_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_dFrameRate_set(swigCPtr, value); }
    }
    public uint uIntegrationSignal1Count {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uIntegrationSignal1Count_set(swigCPtr, value); }
    }
    public ulong uThumbnailSize {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uThumbnailSize_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uThumbnailSize_set(swigCPtr, value); }
    }
    public ulong uTimestampSinceEpoch {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uTimestampSinceEpoch_set(swigCPtr, value); }
    }
    public uint uVaryFrameEnd {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uVaryFrameEnd_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uVaryFrameEnd_set(swigCPtr, value); }
    }
    public uint uLevel {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uLevel_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uLevel_set(swigCPtr, value); }
    }
    public ulong uFrameStartTimestamp {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFrameStartTimestamp_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFrameStartTimestamp_set(swigCPtr, value); }
    }
    public uint uFrameTriggerId {
        get { return IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFrameTriggerId_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_uFrameTriggerId_set(swigCPtr, value); }
    }
    /// <summary>
    /// The native field is exposed as an opaque pointer wrapper, not as a managed array.
    /// </summary>
    public SWIGTYPE_p_unsigned_int Reserved {
        get {
            IntPtr ptr = IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_Reserved_get(swigCPtr);
            // A zero pointer yields null. Any other value is wrapped with cMemoryOwn false, so
            // disposing the returned object never frees memory that belongs to this struct.
            return ptr == IntPtr.Zero ? null : new SWIGTYPE_p_unsigned_int(ptr, false);
        }
        // getCPtr turns a null value into a zero handle, so assigning null passes a zero pointer
        // to the native setter.
        set { IKapBoardPINVOKE.IKAPBUFFERSTATUSEX_Reserved_set(swigCPtr, SWIGTYPE_p_unsigned_int.getCPtr(value)); }
    }

    /// <summary>
    /// Owns the new native struct, like the other public constructors in this file.
    /// </summary>
    public IKAPBUFFERSTATUSEX() : this(IKapBoardPINVOKE.new_IKAPBUFFERSTATUSEX(), true) {
    }
}
/// <summary>
/// Holds three 32-bit fields of a native error record: board type, board index, and error code.
/// </summary>
public class IKAPERRORINFO : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAPERRORINFO(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAPERRORINFO obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef swigRelease(IKAPERRORINFO obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAPERRORINFO() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAPERRORINFO(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// Like every accessor here, it reads through swigCPtr, so after Dispose it passes a zero
    /// pointer.
    /// </summary>
    public uint uBoardType {
        get { return IKapBoardPINVOKE.IKAPERRORINFO_uBoardType_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPERRORINFO_uBoardType_set(swigCPtr, value); }
    }
    public uint uBoardIndex {
        get { return IKapBoardPINVOKE.IKAPERRORINFO_uBoardIndex_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPERRORINFO_uBoardIndex_set(swigCPtr, value); }
    }
    public uint uErrorCode {
        get { return IKapBoardPINVOKE.IKAPERRORINFO_uErrorCode_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAPERRORINFO_uErrorCode_set(swigCPtr, value); }
    }

    /// <summary>
    /// Creates an owned native error record through new_IKAPERRORINFO.
    /// </summary>
    public IKAPERRORINFO() : this(IKapBoardPINVOKE.new_IKAPERRORINFO(), true) {
    }
}
/// <summary>
/// Wraps a native board description with index, port, count, topology, and reserved string fields.
/// </summary>
public class IKAP_CXP_BOARD_INFO : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAP_CXP_BOARD_INFO(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAP_CXP_BOARD_INFO obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef swigRelease(IKAP_CXP_BOARD_INFO obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAP_CXP_BOARD_INFO() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Same guarded delete sequence as the other classes, calling delete_IKAP_CXP_BOARD_INFO.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAP_CXP_BOARD_INFO(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    public uint BoardIndex {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_BoardIndex_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_BoardIndex_set(swigCPtr, value); }
    }
    public uint MasterPort {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_MasterPort_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_MasterPort_set(swigCPtr, value); }
    }
    public uint SlaveCount {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_SlaveCount_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_SlaveCount_set(swigCPtr, value); }
    }
    /// <summary>
    /// Returned as a non-owning pointer wrapper, or as null when the native pointer is zero.
    /// Nothing here ties its length to SlaveCount.
    /// </summary>
    public SWIGTYPE_p_unsigned_int SlavePort {
        get {
            IntPtr ptr = IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_SlavePort_get(swigCPtr);
            return ptr == IntPtr.Zero ? null : new SWIGTYPE_p_unsigned_int(ptr, false);
        }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_SlavePort_set(swigCPtr, SWIGTYPE_p_unsigned_int.getCPtr(value)); }
    }
    public uint CameraIndex {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_CameraIndex_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_CameraIndex_set(swigCPtr, value); }
    }
    public uint Topology {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_Topology_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_Topology_set(swigCPtr, value); }
    }
    /// <summary>
    /// The string is passed to and from the native accessors as a value, not as a pointer wrapper.
    /// </summary>
    public string Reserved {
        get { return IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_Reserved_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CXP_BOARD_INFO_Reserved_set(swigCPtr, value); }
    }

    public IKAP_CXP_BOARD_INFO() : this(IKapBoardPINVOKE.new_IKAP_CXP_BOARD_INFO(), true) {
    }
}
/// <summary>
/// Wraps a native board description whose network settings are exposed as strings, alongside 32-bit
/// index and count fields.
/// </summary>
public class IKAP_GVB_BOARD_INFO : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAP_GVB_BOARD_INFO(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAP_GVB_BOARD_INFO obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef swigRelease(IKAP_GVB_BOARD_INFO obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAP_GVB_BOARD_INFO() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Frees through delete_IKAP_GVB_BOARD_INFO, and only while this wrapper owns the struct.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAP_GVB_BOARD_INFO(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    public uint BoardIndex {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_BoardIndex_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_BoardIndex_set(swigCPtr, value); }
    }
    public uint MasterPort {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_MasterPort_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_MasterPort_set(swigCPtr, value); }
    }
    /// <summary>
    /// These four string properties go straight to native setters. No format check is done on the
    /// managed side.
    /// </summary>
    public string MAC {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_MAC_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_MAC_set(swigCPtr, value); }
    }
    public string Ip {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_Ip_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_Ip_set(swigCPtr, value); }
    }
    public string SubNetMask {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SubNetMask_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SubNetMask_set(swigCPtr, value); }
    }
    public string GateWay {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_GateWay_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_GateWay_set(swigCPtr, value); }
    }
    public uint SlaveCount {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SlaveCount_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SlaveCount_set(swigCPtr, value); }
    }
    /// <summary>
    /// Same pattern as the other SlavePort: a zero pointer gives null, and a non-zero one gives a
    /// wrapper that does not own it.
    /// </summary>
    public SWIGTYPE_p_unsigned_int SlavePort {
        get {
            IntPtr ptr = IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SlavePort_get(swigCPtr);
            return ptr == IntPtr.Zero ? null : new SWIGTYPE_p_unsigned_int(ptr, false);
        }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_SlavePort_set(swigCPtr, SWIGTYPE_p_unsigned_int.getCPtr(value)); }
    }
    /// <summary>
    /// A 32-bit unsigned value read and written like the other uint fields.
    /// </summary>
    public uint EffectPixel {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_EffectPixel_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_EffectPixel_set(swigCPtr, value); }
    }
    public string Reserved2 {
        get { return IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_Reserved2_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_GVB_BOARD_INFO_Reserved2_set(swigCPtr, value); }
    }

    /// <summary>
    /// Creates an owned native board description through new_IKAP_GVB_BOARD_INFO.
    /// </summary>
    public IKAP_GVB_BOARD_INFO() : this(IKapBoardPINVOKE.new_IKAP_GVB_BOARD_INFO(), true) {
    }
}
/// <summary>
/// This has the same ownership and disposal rules as IKAPBUFFERSTATUS. Dispose calls only
/// delete_IKAP_BUS_MEMORY on the struct itself.
/// </summary>
public class IKAP_BUS_MEMORY : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAP_BUS_MEMORY(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAP_BUS_MEMORY obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef swigRelease(IKAP_BUS_MEMORY obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAP_BUS_MEMORY() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAP_BUS_MEMORY(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// The 64-bit address is carried whole as a ulong.
    /// </summary>
    public ulong BusAddress {
        get { return IKapBoardPINVOKE.IKAP_BUS_MEMORY_BusAddress_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_BUS_MEMORY_BusAddress_set(swigCPtr, value); }
    }
    /// <summary>
    /// Size is a uint, so it is limited to 4294967295, narrower than BusAddress.
    /// </summary>
    public uint Size {
        get { return IKapBoardPINVOKE.IKAP_BUS_MEMORY_Size_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_BUS_MEMORY_Size_set(swigCPtr, value); }
    }
    /// <summary>
    /// A raw IntPtr with no wrapper and no ownership flag. Reading or writing it never allocates or
    /// frees what it points to.
    /// </summary>
    public IntPtr UserPointer {
        get { return IKapBoardPINVOKE.IKAP_BUS_MEMORY_UserPointer_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_BUS_MEMORY_UserPointer_set(swigCPtr, value); }
    }

    /// <summary>
    /// Allocates an owned native struct; all three fields start as set by new_IKAP_BUS_MEMORY.
    /// </summary>
    public IKAP_BUS_MEMORY() : this(IKapBoardPINVOKE.new_IKAP_BUS_MEMORY(), true) {
    }
}
/// <summary>
/// Wraps a small native record of one-byte, two-byte, and four-byte fields.
/// </summary>
public class IKAP_CENTRAL_INFO : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal IKAP_CENTRAL_INFO(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(IKAP_CENTRAL_INFO obj) {
        return obj != null ? obj.swigCPtr : new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef swigRelease(IKAP_CENTRAL_INFO obj) {
        if (obj == null) {
            return new HandleRef(null, IntPtr.Zero);
        }
        if (!obj.swigCMemOwn) {
            throw new ApplicationException("Cannot release ownership as memory is not owned");
        }
        HandleRef released = obj.swigCPtr;
        obj.swigCMemOwn = false;
        obj.Dispose();
        return released;
    }

    ~IKAP_CENTRAL_INFO() {
        Dispose(false);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Frees through delete_IKAP_CENTRAL_INFO, under the same lock and zero-handle check as the
    /// other classes.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        lock (this) {
            if (swigCPtr.Handle != IntPtr.Zero) {
                if (swigCMemOwn) {
                    swigCMemOwn = false;
                    IKapBoardPINVOKE.delete_IKAP_CENTRAL_INFO(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// byte fields hold 0 to 255; a C# caller must cast wider values before assigning.
    /// </summary>
    public byte strength {
        get { return IKapBoardPINVOKE.IKAP_CENTRAL_INFO_strength_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CENTRAL_INFO_strength_set(swigCPtr, value); }
    }
    public byte block_id {
        get { return IKapBoardPINVOKE.IKAP_CENTRAL_INFO_block_id_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CENTRAL_INFO_block_id_set(swigCPtr, value); }
    }
    /// <summary>
    /// pos_x is a ushort, from 0 to 65535, while pos_y is a uint. The two coordinates have
    /// different ranges.
    /// </summary>
    public ushort pos_x {
        get { return IKapBoardPINVOKE.IKAP_CENTRAL_INFO_pos_x_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CENTRAL_INFO_pos_x_set(swigCPtr, value); }
    }
    public uint pos_y {
        get { return IKapBoardPINVOKE.IKAP_CENTRAL_INFO_pos_y_get(swigCPtr); }
        set { IKapBoardPINVOKE.IKAP_CENTRAL_INFO_pos_y_set(swigCPtr, value); }
    }

    /// <summary>
    /// Creates an owned native record through new_IKAP_CENTRAL_INFO.
    /// </summary>
    public IKAP_CENTRAL_INFO() : this(IKapBoardPINVOKE.new_IKAP_CENTRAL_INFO(), true) {
    }
}
}
