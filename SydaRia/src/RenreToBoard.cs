/*
 * Gives C# code access to a native frame-grabber driver through one static class. Its methods pass
 * their arguments to IKapBoardPINVOKE and return one of three things: the native int status, an
 * IntPtr handle, or values written through ref parameters and SWIG structure pointers. The long
 * run of static readonly int fields holds parameter ids, value codes, event types, resource types
 * and result codes, each read from the native library while the type is initialized. The managed
 * side keeps no per-board state. The IntPtr from an open call is the only thing linking later
 * calls, so call order and the lifetime of handles, buffers and callbacks rest with the caller and
 * the driver. Among the methods, only IKapOpenCXP and IKapOpenGVB check for a pending native error
 * and rethrow it.
 */
using System;

namespace SydaRia {
/// <summary>
/// Managed face of the native board driver. Every method hands its arguments straight to
/// IKapBoardPINVOKE and returns the native result unchanged, so callers must check each int
/// result themselves; no method here throws on a failed status.
/// </summary>
public class IKapBoard {
  /// <summary>
  /// version is written through ref, and the returned int is the native status. The wrapper neither
  /// clears version first nor inspects the status, so after a failed call the variable may still
  /// hold whatever the caller put in. Test the result before logging or comparing the version. No
  /// handle is taken, so nothing in this method ties it to an opened board.
  /// </summary>
  public static int IKapGetVersion(ref uint version) {
    return IKapBoardPINVOKE.IKapGetVersion(ref version);
  }

  /// <summary>
  /// resourceCount is an out value written by the driver. Its incoming value is not used by this
  /// wrapper.
  /// </summary>
  public static int IKapGetBoardCount(uint resourceType, ref uint resourceCount) {
    // resourceType is a uint, but the IKBoard resource type fields near the end of the class are
    // int, so a call needs an explicit cast, for example
    // IKapGetBoardCount((uint)IKapBoard.IKBoardPCIE, ref count). In the default unchecked context
    // a negative field value would wrap to a large uint instead of failing. The count comes back
    // as the same uint type as the resourceIndex arguments of IKapGetBoardName and the open calls.
    return IKapBoardPINVOKE.IKapGetBoardCount(resourceType, ref resourceCount);
  }

  /// <summary>
  /// resourceNameSize is passed by ref so the native side can write a size back. The
  /// StringBuilder's capacity is what the native code can write into, so keep the two consistent.
  /// </summary>
  public static int IKapGetBoardName(uint resourceType, uint resourceIndex, System.Text.StringBuilder resourceName, ref uint resourceNameSize) {
    // Size the two together, for example var name = new StringBuilder(256) with uint size = 256,
    // then IKapGetBoardName(type, index, name, ref size). The interop layer marshals the
    // StringBuilder as a writable character buffer for the length of the call, so enlarging it
    // afterwards changes nothing about what was written. resourceType needs the same uint cast
    // from an IKBoard field as in IKapGetBoardCount. Read name.ToString() and size only after the
    // returned status reports success.
    return IKapBoardPINVOKE.IKapGetBoardName(resourceType, resourceIndex, resourceName, ref resourceNameSize);
  }

  /// <summary>
  /// Returns the raw native handle as an IntPtr. Nothing here wraps or frees it, so each handle
  /// from an open call must be passed to IKapClose by the caller.
  /// </summary>
  public static IntPtr IKapOpen(uint resourceType, uint resourceIndex) {
    // There is no status result here, so the returned pointer is the only direct sign of success;
    // the wrapper neither inspects it nor throws. IKapGetLastError takes no handle, so it is the
    // method in this class that can still be called to ask about a failed open. resourceType and
    // resourceIndex are the same uint arguments as in IKapGetBoardCount and IKapGetBoardName. Use
    // the same resource type value for counting, naming and opening so that an index refers to the
    // same list each time.
    return IKapBoardPINVOKE.IKapOpen(resourceType, resourceIndex);
  }

  /// <summary>
  /// Unlike most methods here, this open call checks SWIG's pending-exception slot after the native
  /// call returns. An error raised on the native side therefore surfaces as a managed exception,
  /// and no handle is returned in that case.
  /// </summary>
  public static IntPtr IKapOpenCXP(uint resourceType, uint resourceIndex, IKAP_CXP_BOARD_INFO info) {
    // info crosses as the native pointer from IKAP_CXP_BOARD_INFO.getCPtr. Whatever the caller set
    // on that wrapper object is therefore what the driver finds in its native memory, and the
    // object must exist before the call. resourceType takes the same uint cast from an IKBoard
    // field as the plain IKapOpen.
    IntPtr ret = IKapBoardPINVOKE.IKapOpenCXP(resourceType, resourceIndex, IKAP_CXP_BOARD_INFO.getCPtr(info));
    // This check must stay directly after the native call. Any other call into the wrapper before
    // it could raise or clear the pending exception and lose this one.
    if (IKapBoardPINVOKE.SWIGPendingException.Pending) throw IKapBoardPINVOKE.SWIGPendingException.Retrieve();
    // Reached only when no exception was pending. The handle goes back exactly as the driver
    // produced it, with no check on its value, just as in IKapOpen.
    return ret;
  }

  /// <summary>
  /// Same pattern as IKapOpenCXP: the native call may leave a pending exception, which is
  /// rethrown here instead of returning the handle.
  /// </summary>
  public static IntPtr IKapOpenGVB(uint resourceType, uint resourceIndex, IKAP_GVB_BOARD_INFO info) {
    // Differs from IKapOpenCXP only in the info type passed through getCPtr. Any new statement
    // belongs after the pending-exception test on the next line, never between the native call and
    // that test.
    IntPtr ret = IKapBoardPINVOKE.IKapOpenGVB(resourceType, resourceIndex, IKAP_GVB_BOARD_INFO.getCPtr(info));
    if (IKapBoardPINVOKE.SWIGPendingException.Pending) throw IKapBoardPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The info pointer goes through untouched. Its layout and lifetime are the caller's
  /// responsibility, because no marshalling happens in this method.
  /// </summary>
  public static IntPtr IKapOpenWithSpecificInfo(IntPtr info) {
    // No resource type or index is passed, so everything the driver needs to choose a board must
    // already be in the memory behind info. Unlike the CXP and GVB variants, this method does not
    // test SWIG's pending-exception slot, so no native error becomes a managed exception here. If
    // the block is built with Marshal.AllocHGlobal and Marshal.StructureToPtr, keep it allocated
    // at least until this call returns, and release it later with Marshal.FreeHGlobal.
    return IKapBoardPINVOKE.IKapOpenWithSpecificInfo(info);
  }

  /// <summary>
  /// After this call the handle must not be passed to any other method here. The wrapper keeps no
  /// state that could detect a stale handle.
  /// </summary>
  public static int IKapClose(IntPtr hDev) {
    // The wrapper does not call IKapStopGrab, IKapUnRegisterCallback or anything else on the
    // caller's behalf, and no other method here releases a handle. Delegates kept alive for
    // IKapRegisterCallback and memory handed to IKapSetBufferAddress are still the caller's to
    // release. Setting the caller's IntPtr to IntPtr.Zero after closing makes accidental reuse
    // easier to spot, because nothing here will notice it.
    return IKapBoardPINVOKE.IKapClose(hDev);
  }

  /// <summary>
  /// lpFileName reaches the native side as a managed string, marshalled by the P/Invoke
  /// declaration; this method checks neither the path nor whether the file exists. Loading changes
  /// settings on the native side, so values read earlier through IKapGetInfo can be stale
  /// afterwards and are worth reading again.
  /// </summary>
  public static int IKapLoadConfigurationFromFile(IntPtr hDev, string lpFileName) {
    return IKapBoardPINVOKE.IKapLoadConfigurationFromFile(hDev, lpFileName);
  }

  /// <summary>
  /// Takes the same handle and file name arguments as IKapLoadConfigurationFromFile, so a name used
  /// for saving can later be passed to a load. The wrapper does not touch the file system itself.
  /// Whether an existing file is replaced, and in what format the file is written, are decided
  /// natively.
  /// </summary>
  public static int IKapSaveConfigurationToFile(IntPtr hDev, string lpFileName) {
    return IKapBoardPINVOKE.IKapSaveConfigurationToFile(hDev, lpFileName);
  }

  /// <summary>
  /// uType selects the parameter, normally one of the IKP_ fields below. The value comes back
  /// through npValue, and the result is the native status.
  /// </summary>
  public static int IKapGetInfo(IntPtr hDev, uint uType, ref int npValue) {
    // uType is uint while the IKP_ parameter fields are int, so calls look like IKapGetInfo(hDev,
    // (uint)IKapBoard.IKP_IMAGE_WIDTH, ref width). npValue is signed. If the driver writes an
    // unsigned 32-bit number, anything above int.MaxValue arrives negative, and (uint)npValue
    // recovers it: -1 becomes 4294967295.
    return IKapBoardPINVOKE.IKapGetInfo(hDev, uType, ref npValue);
  }

  /// <summary>
  /// 64-bit variant of IKapGetInfo for parameters whose values do not fit in an int.
  /// </summary>
  public static int IKapGetInfo64(IntPtr hDev, uint uType, ref long npValue) {
    // Takes the same uint parameter ids as IKapGetInfo but writes a long. Which ids the driver
    // answers through this 64-bit path is decided natively, so check the returned status rather
    // than assume an id works with both getters. Ids that come as _LOW and _HIGH pairs, such as
    // IKP_FRAME_SIZE_64_LOW and IKP_FRAME_SIZE_64_HIGH, can still be read as two 32-bit values
    // through IKapGetInfo.
    return IKapBoardPINVOKE.IKapGetInfo64(hDev, uType, ref npValue);
  }

  /// <summary>
  /// Writes a 32-bit value. For wider values use IKapSetInfo64.
  /// </summary>
  public static int IKapSetInfo(IntPtr hDev, uint uType, int nValue) {
    // Pass one of the value code fields as nValue rather than a literal, for example
    // IKapSetInfo(hDev, (uint)IKapBoard.IKP_DATA_FORMAT, IKapBoard.IKP_DATA_FORMAT_VAL_8Bit). Only
    // uType needs the uint cast, because the value fields are already int. No range or type check
    // happens here, so an unsuitable value reaches the driver, and the wrapper itself raises
    // nothing about it.
    return IKapBoardPINVOKE.IKapSetInfo(hDev, uType, nValue);
  }

  /// <summary>
  /// Same shape as IKapSetInfo, but with a long value. An int argument widens to long implicitly,
  /// so a 32-bit value code also compiles here without a cast. The compiler cannot tell which
  /// setter the driver expects for a given id, so choose the setter on purpose.
  /// </summary>
  public static int IKapSetInfo64(IntPtr hDev, uint uType, long nValue) {
    return IKapBoardPINVOKE.IKapSetInfo64(hDev, uType, nValue);
  }

  /// <summary>
  /// fEventFunc is handed to native code as a bare pointer. If it comes from
  /// Marshal.GetFunctionPointerForDelegate, the delegate must be kept referenced until
  /// IKapUnRegisterCallback. The runtime does not know native code holds the pointer, so the
  /// delegate could be collected while events still arrive.
  /// </summary>
  public static int IKapRegisterCallback(IntPtr hDev, uint uEventType, IntPtr fEventFunc, IntPtr pContext) {
    // uEventType needs the uint cast from one of the IKEvent_ fields, such as
    // (uint)IKapBoard.IKEvent_FrameReady. pContext is passed through untouched. A common way to
    // reach a managed object from the callback is GCHandle.ToIntPtr(GCHandle.Alloc(obj)) here and
    // GCHandle.FromIntPtr inside the callback, freeing the GCHandle only after unregistering.
    // Nothing here moves the callback onto the caller's thread, so code it touches should not
    // assume the UI or calling thread.
    return IKapBoardPINVOKE.IKapRegisterCallback(hDev, uEventType, fEventFunc, pContext);
  }

  /// <summary>
  /// Unregisters by event type only, so one registration per event type is what can be removed
  /// here.
  /// </summary>
  public static int IKapUnRegisterCallback(IntPtr hDev, uint uEventType) {
    // Takes the same uint event type cast as registration. Keep the delegate behind the registered
    // function pointer, and any GCHandle passed as pContext, alive at least until this call has
    // returned. Freeing them earlier leaves the driver holding pointers to memory that may already
    // be reclaimed.
    return IKapBoardPINVOKE.IKapUnRegisterCallback(hDev, uEventType);
  }

  /// <summary>
  /// nFrameCount goes to the driver as given; the wrapper gives no meaning to zero or negative
  /// counts. No managed flag records that a grab is running. A second start, or a start on a handle
  /// that was never configured, is therefore not caught here and is left to the returned status.
  /// </summary>
  public static int IKapStartGrab(IntPtr hDev, int nFrameCount) {
    return IKapBoardPINVOKE.IKapStartGrab(hDev, nFrameCount);
  }

  /// <summary>
  /// Only forwards the stop request. The wrapper does not wait for callbacks that are already
  /// running, so freeing buffers or a callback's context right after this call depends on the
  /// driver having finished with them.
  /// </summary>
  public static int IKapStopGrab(IntPtr hDev) {
    return IKapBoardPINVOKE.IKapStopGrab(hDev);
  }

  /// <summary>
  /// Unlike IKapWaitOneFrameReady, this takes no timeout, so how long it can take is up to the
  /// driver. Calling it on a UI thread holds that thread for as long as the native call runs.
  /// </summary>
  public static int IKapWaitGrab(IntPtr hDev) {
    return IKapBoardPINVOKE.IKapWaitGrab(hDev);
  }

  /// <summary>
  /// Acts on the handle as a whole. Unlike IKapReleaseBuffer and the other per-frame methods, it
  /// takes no frame index.
  /// </summary>
  public static int IKapClearGrab(IntPtr hDev) {
    return IKapBoardPINVOKE.IKapClearGrab(hDev);
  }

  /// <summary>
  /// pFrameIndex is written by the native side when a frame is ready. The timeout is passed as a
  /// 64-bit value in milliseconds, as the parameter name says.
  /// </summary>
  public static int IKapWaitOneFrameReady(IntPtr hDev, ref int pFrameIndex, long timeout_ms) {
    // A typical loop sets int idx = 0, then checks if (IKapWaitOneFrameReady(hDev, ref idx, 1000)
    // == IKapBoard.IK_RTN_OK). It then reads buffer idx with IKapGetBufferAddress or
    // IKapGetBufferStatus and hands it back with IKapReleaseBuffer(hDev, idx). Because the timeout
    // is a long, values above int.MaxValue milliseconds (about 24.8 days) pass without truncation.
    // When the status is not success, do not use idx as a frame number.
    return IKapBoardPINVOKE.IKapWaitOneFrameReady(hDev, ref pFrameIndex, timeout_ms);
  }

  /// <summary>
  /// pAddress is filled by the native side. The pointer refers to driver memory, so it is valid
  /// only while the handle is open.
  /// </summary>
  public static int IKapGetBufferAddress(IntPtr hDev, int nFrameNum, ref IntPtr pAddress) {
    // Any frame index an int can hold is accepted here, so the index written by
    // IKapWaitOneFrameReady can be passed straight in. To copy pixels out, read the frame size
    // first, for example with IKapGetInfo(hDev, (uint)IKapBoard.IKP_FRAME_SIZE, ref size), then
    // call Marshal.Copy(pAddress, bytes, 0, size). Marshal.Copy trusts the length it is given, so
    // a size larger than the driver's buffer reads past its end; nothing in this method knows that
    // length.
    return IKapBoardPINVOKE.IKapGetBufferAddress(hDev, nFrameNum, ref pAddress);
  }

  /// <summary>
  /// The wrapper neither pins nor copies the memory behind pAddress. Memory handed to the board
  /// must stay valid and fixed in place for as long as the board may use it.
  /// </summary>
  public static int IKapSetBufferAddress(IntPtr hDev, int nFrameNum, IntPtr pAddress) {
    // Memory that stays put can come from Marshal.AllocHGlobal or from an array pinned with
    // GCHandle.Alloc(array, GCHandleType.Pinned). An array pinned only by a C# fixed block is
    // unpinned as soon as the block ends, which is too early for a board that keeps writing. Free
    // or unpin it only after the board can no longer write, for example after stopping the grab
    // and closing the handle.
    return IKapBoardPINVOKE.IKapSetBufferAddress(hDev, nFrameNum, pAddress);
  }

  /// <summary>
  /// Same contract as IKapSetBufferAddress: the pointer is passed through and its memory stays
  /// owned by the caller.
  /// </summary>
  public static int IKapSetDvpBufferAddress(IntPtr hDev, int nFrameNum, IntPtr pAddress) {
    // Goes to a separate native entry from IKapSetBufferAddress, with the same arguments. This
    // wrapper does not relate the two calls, so which one a given setup needs is a driver matter.
    return IKapBoardPINVOKE.IKapSetDvpBufferAddress(hDev, nFrameNum, pAddress);
  }

  /// <summary>
  /// The status object is passed by its native pointer (getCPtr), so the driver fills the same
  /// native memory the managed object wraps.
  /// </summary>
  public static int IKapGetBufferStatus(IntPtr hDev, int nFrameNum, IKAPBUFFERSTATUS pIKapBufferStatus) {
    // Create the IKAPBUFFERSTATUS before the call and read its properties afterwards. One object
    // can be reused across frames, but its earlier contents remain unless the driver overwrites
    // them, so read it only after a call that returned success.
    return IKapBoardPINVOKE.IKapGetBufferStatus(hDev, nFrameNum, IKAPBUFFERSTATUS.getCPtr(pIKapBufferStatus));
  }

  /// <summary>
  /// Extended form of IKapGetBufferStatus, filled through its native pointer in the same way.
  /// </summary>
  public static int IKapGetBufferStatusEx(IntPtr hDev, int nFrameNum, IKAPBUFFERSTATUSEX pIKapBufferStatusEx) {
    // Takes the same handle and frame index as IKapGetBufferStatus. Each method accepts only its
    // own structure type, so passing a status object to the wrong one does not compile.
    return IKapBoardPINVOKE.IKapGetBufferStatusEx(hDev, nFrameNum, IKAPBUFFERSTATUSEX.getCPtr(pIKapBufferStatusEx));
  }

  /// <summary>
  /// Copy anything still needed from the frame before calling this, because nothing here keeps a
  /// copy or stops the driver from reusing that buffer. Pass the same index the frame was read
  /// with, for example the one IKapWaitOneFrameReady wrote into pFrameIndex.
  /// </summary>
  public static int IKapReleaseBuffer(IntPtr hDev, int nFrameNum) {
    return IKapBoardPINVOKE.IKapReleaseBuffer(hDev, nFrameNum);
  }

  /// <summary>
  /// npValue is written through ref. The meaning of its bits is defined natively, and nothing in
  /// this class decodes it into named states.
  /// </summary>
  public static int IKapGetCameraStatus(IntPtr hDev, ref int npValue) {
    return IKapBoardPINVOKE.IKapGetCameraStatus(hDev, ref npValue);
  }

  /// <summary>
  /// Returns nothing: the error details land in pIKapErrorInfo. bErrorReset is passed on to
  /// tell the driver whether to reset the stored error.
  /// </summary>
  public static void IKapGetLastError(IKAPERRORINFO pIKapErrorInfo, bool bErrorReset) {
    // With no status to return, the call itself does not show whether the structure was filled, so
    // a fresh IKAPERRORINFO for each query avoids reading leftovers from an earlier one. It takes
    // no handle, so it stays usable after an open call has failed.
    IKapBoardPINVOKE.IKapGetLastError(IKAPERRORINFO.getCPtr(pIKapErrorInfo), bErrorReset);
  }

  /// <summary>
  /// The port number is written through ref and returned as reported; this method neither opens nor
  /// checks a serial port.
  /// </summary>
  public static int IKapGetSerialPort(IntPtr hDev, ref int npPortNumber) {
    return IKapBoardPINVOKE.IKapGetSerialPort(hDev, ref npPortNumber);
  }

  /// <summary>
  /// dpFrameRate is a double written through ref. After a failed call it may still hold the
  /// caller's starting value, such as 0.0, which says nothing about the real rate, so test the
  /// status first.
  /// </summary>
  public static int IKapGetFrameRate(IntPtr hDev, ref double dpFrameRate) {
    return IKapBoardPINVOKE.IKapGetFrameRate(hDev, ref dpFrameRate);
  }

  /// <summary>
  /// nFlag takes the save-option values further down, such as the IKP_JPEG_, IKP_TIFF_, IKP_PNG_
  /// and IKP_SAVE_BUFFER_RED_BLUE_SWAP fields.
  /// </summary>
  public static int IKapSaveBuffer(IntPtr hDev, int nFrameNum, string fileName, int nFlag) {
    // fileName and nFlag both go through untouched. Whether several save codes may be combined
    // with | is up to the driver, because nothing here combines or validates them. Example:
    // IKapSaveBuffer(hDev, idx, "frame.png", IKapBoard.IKP_PNG_Z_BEST_SPEED).
    return IKapBoardPINVOKE.IKapSaveBuffer(hDev, nFrameNum, fileName, nFlag);
  }

  /// <summary>
  /// Loads fileName into frame nFrameNum, the opposite direction to IKapSaveBuffer. Nothing here
  /// compares the file's image size with the buffer, so a mismatch can only show up in the returned
  /// status.
  /// </summary>
  public static int IKapLoadBuffer(IntPtr hDev, int nFrameNum, string fileName) {
    return IKapBoardPINVOKE.IKapLoadBuffer(hDev, nFrameNum, fileName);
  }

  /// <summary>
  /// Takes only the handle. No call order is enforced in this class, so if the driver expects this
  /// step before IKapStartGrab, the caller has to arrange it.
  /// </summary>
  public static int IKapPrepareGrab(IntPtr hDev) {
    return IKapBoardPINVOKE.IKapPrepareGrab(hDev);
  }

  /// <summary>
  /// id and cnt are ref so the native side can write them back. The info struct is filled through
  /// its native pointer.
  /// </summary>
  public static int IKapGetCentralLine(IntPtr hDev, ref uint id, IKAP_CENTRAL_INFO info, ref uint cnt) {
    // Create info before the call; it is filled through its native pointer. id and cnt come back
    // as uint and are meaningful only after a success status. The fields whose names match this
    // call are IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE and IKEvent_SFP_Central_Line_End.
    return IKapBoardPINVOKE.IKapGetCentralLine(hDev, ref id, IKAP_CENTRAL_INFO.getCPtr(info), ref cnt);
  }

  /// <summary>
  /// All IKP_, IKEvent_, IKBoard, IK_RTN_ and IKStatus_ fields are static readonly, not const. Each
  /// one calls a native getter while the class is being initialized. As a result, the first use of
  /// any member of this class loads the native library. If that fails, a
  /// TypeInitializationException is thrown and the class stays unusable. Because the values are
  /// only known at run time, these fields also cannot be used as switch case labels or attribute
  /// arguments.
  /// </summary>
  public static readonly int IKP_IMAGE_WIDTH = IKapBoardPINVOKE.IKP_IMAGE_WIDTH_get();
  /// <summary>
  /// Each parameter id is read with its own IKapGetInfo call, so reading width and height takes two
  /// calls, each with its own status to test. This class derives no frame byte size from them, and
  /// IKP_FRAME_SIZE can be read directly instead.
  /// </summary>
  public static readonly int IKP_IMAGE_HEIGHT = IKapBoardPINVOKE.IKP_IMAGE_HEIGHT_get();
  /// <summary>
  /// Its value codes are the IKP_DATA_FORMAT_VAL_ fields further down; setting one looks like
  /// IKapSetInfo(hDev, (uint)IKapBoard.IKP_DATA_FORMAT, IKapBoard.IKP_DATA_FORMAT_VAL_12Bit). The
  /// bit count in a value's name is not promised to equal the stored number, so compare reads
  /// against the fields, never against 8, 10 or 12.
  /// </summary>
  public static readonly int IKP_DATA_FORMAT = IKapBoardPINVOKE.IKP_DATA_FORMAT_get();
  public static readonly int IKP_BOARD_BIT = IKapBoardPINVOKE.IKP_BOARD_BIT_get();
  /// <summary>
  /// The unit of this parameter is not stated anywhere in this class, unlike the timeout_ms
  /// argument of IKapWaitOneFrameReady, so do not assume the two are measured alike.
  /// </summary>
  public static readonly int IKP_TIME_OUT = IKapBoardPINVOKE.IKP_TIME_OUT_get();
  public static readonly int IKP_SCAN_TYPE = IKapBoardPINVOKE.IKP_SCAN_TYPE_get();
  public static readonly int IKP_FPGA_VERSION = IKapBoardPINVOKE.IKP_FPGA_VERSION_get();
  public static readonly int IKP_INTERNEL_BUFFER_SIZE = IKapBoardPINVOKE.IKP_INTERNEL_BUFFER_SIZE_get();
  public static readonly int IKP_FRAME_SIZE = IKapBoardPINVOKE.IKP_FRAME_SIZE_get();
  /// <summary>
  /// Its value codes are the IKP_IMAGE_TYPE_VAL_ fields, from IKP_IMAGE_TYPE_VAL_MONOCHROME to
  /// IKP_IMAGE_TYPE_VAL_YUV422_YUYV. A read returns one int, so map it back by comparing against
  /// those fields in an if chain.
  /// </summary>
  public static readonly int IKP_IMAGE_TYPE = IKapBoardPINVOKE.IKP_IMAGE_TYPE_get();
  public static readonly int IKP_FRAME_COUNT = IKapBoardPINVOKE.IKP_FRAME_COUNT_get();
  public static readonly int IKP_FRAME_TRANSFER_MODE = IKapBoardPINVOKE.IKP_FRAME_TRANSFER_MODE_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR = IKapBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_get();
  public static readonly int IKP_GRAB_MODE = IKapBoardPINVOKE.IKP_GRAB_MODE_get();
  /// <summary>
  /// This id and IKP_FRAME_TIME_STAMP_HIGH are read with two separate IKapGetInfo calls. To join
  /// them into one 64-bit number, cast the low part through uint so its sign does not spread:
  /// ((long)(uint)high &lt;&lt; 32) | (uint)low. With high = 1 and low = -1 that gives 4294967296 +
  /// 4294967295 = 8589934591, whereas (long)low would be -1 and wipe out the high part. The two
  /// reads are not atomic, so the halves can come from different moments if the value changes
  /// between them.
  /// </summary>
  public static readonly int IKP_FRAME_TIME_STAMP_LOW = IKapBoardPINVOKE.IKP_FRAME_TIME_STAMP_LOW_get();
  public static readonly int IKP_FRAME_TIME_STAMP_HIGH = IKapBoardPINVOKE.IKP_FRAME_TIME_STAMP_HIGH_get();
  /// <summary>
  /// The block time stamp halves follow the same joining rule as the frame time stamp pair above,
  /// including the cast of the low half through uint.
  /// </summary>
  public static readonly int IKP_BLOCK_TIME_STAMP_LOW = IKapBoardPINVOKE.IKP_BLOCK_TIME_STAMP_LOW_get();
  public static readonly int IKP_BLOCK_TIME_STAMP_HIGH = IKapBoardPINVOKE.IKP_BLOCK_TIME_STAMP_HIGH_get();
  public static readonly int IKP_TAP_NUMBER = IKapBoardPINVOKE.IKP_TAP_NUMBER_get();
  public static readonly int IKP_TAP_ARRANGEMENT = IKapBoardPINVOKE.IKP_TAP_ARRANGEMENT_get();
  public static readonly int IKP_BAYER_PATTERN = IKapBoardPINVOKE.IKP_BAYER_PATTERN_get();
  public static readonly int IKP_PIXEL_CLOCK = IKapBoardPINVOKE.IKP_PIXEL_CLOCK_get();
  public static readonly int IKP_DATA_VALID_ENABLE = IKapBoardPINVOKE.IKP_DATA_VALID_ENABLE_get();
  /// <summary>
  /// IKP_CC1_SOURCE through IKP_CC4_SOURCE share one set of value codes, the IKP_CC_SOURCE_VAL_
  /// fields. The same value field can be written to any of the four ids, and a read from any of
  /// them is matched against that one list.
  /// </summary>
  public static readonly int IKP_CC1_SOURCE = IKapBoardPINVOKE.IKP_CC1_SOURCE_get();
  public static readonly int IKP_CC2_SOURCE = IKapBoardPINVOKE.IKP_CC2_SOURCE_get();
  public static readonly int IKP_CC3_SOURCE = IKapBoardPINVOKE.IKP_CC3_SOURCE_get();
  public static readonly int IKP_CC4_SOURCE = IKapBoardPINVOKE.IKP_CC4_SOURCE_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_get();
  public static readonly int IKP_GENERAL_INPUT1_SAMPLE_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_SAMPLE_MODE_get();
  public static readonly int IKP_GENERAL_INPUT1_PROTECT_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_PROTECT_MODE_get();
  public static readonly int IKP_GENERAL_INPUT1_MINIMUM_INTERVAL = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_MINIMUM_INTERVAL_get();
  public static readonly int IKP_GENERAL_INPUT2_SAMPLE_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_SAMPLE_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_PROTECT_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_PROTECT_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_MINIMUM_INTERVAL = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_MINIMUM_INTERVAL_get();
  public static readonly int IKP_SHAFT_ENCODER1_PULSE_DROP = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_PULSE_DROP_get();
  public static readonly int IKP_SHAFT_ENCODER1_PROTECT_MODE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_PROTECT_MODE_get();
  public static readonly int IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_FREQUENCY = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_FREQUENCY_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT1_SOURCE = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT1_SOURCE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT2_SOURCE = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT2_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT1_SOURCE = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT1_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT2_SOURCE = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT2_SOURCE_get();
  public static readonly int IKP_INTEGRATION_METHOD = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_get();
  public static readonly int IKP_INTEGRATION_PARAM1 = IKapBoardPINVOKE.IKP_INTEGRATION_PARAM1_get();
  public static readonly int IKP_INTEGRATION_PARAM2 = IKapBoardPINVOKE.IKP_INTEGRATION_PARAM2_get();
  public static readonly int IKP_INTEGRATION_PARAM3 = IKapBoardPINVOKE.IKP_INTEGRATION_PARAM3_get();
  public static readonly int IKP_INTEGRATION_PARAM4 = IKapBoardPINVOKE.IKP_INTEGRATION_PARAM4_get();
  public static readonly int IKP_INTEGRATION_POLARITY1 = IKapBoardPINVOKE.IKP_INTEGRATION_POLARITY1_get();
  public static readonly int IKP_INTEGRATION_POLARITY2 = IKapBoardPINVOKE.IKP_INTEGRATION_POLARITY2_get();
  public static readonly int IKP_STROBE_METHOD = IKapBoardPINVOKE.IKP_STROBE_METHOD_get();
  public static readonly int IKP_STROBE_PARAM1 = IKapBoardPINVOKE.IKP_STROBE_PARAM1_get();
  public static readonly int IKP_STROBE_PARAM2 = IKapBoardPINVOKE.IKP_STROBE_PARAM2_get();
  public static readonly int IKP_STROBE_PARAM3 = IKapBoardPINVOKE.IKP_STROBE_PARAM3_get();
  public static readonly int IKP_STROBE_PARAM4 = IKapBoardPINVOKE.IKP_STROBE_PARAM4_get();
  public static readonly int IKP_STROBE_POLARITY = IKapBoardPINVOKE.IKP_STROBE_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT1_POLARITY = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT1_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT1_DELAY = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT1_DELAY_get();
  public static readonly int IKP_GENERAL_OUTPUT2_POLARITY = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT2_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT2_DELAY = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT2_DELAY_get();
  public static readonly int IKP_GENERAL_INPUT1_TRIGGER_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_TRIGGER_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_TRIGGER_MODE = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_SYNC1_TRIGGER_MODE = IKapBoardPINVOKE.IKP_BOARD_SYNC1_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_SYNC2_TRIGGER_MODE = IKapBoardPINVOKE.IKP_BOARD_SYNC2_TRIGGER_MODE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CHANNEL = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_CHANNEL_get();
  public static readonly int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_get();
  public static readonly int IKP_PCB_VERSION = IKapBoardPINVOKE.IKP_PCB_VERSION_get();
  public static readonly int IKP_LVAL_FILTER = IKapBoardPINVOKE.IKP_LVAL_FILTER_get();
  public static readonly int IKP_FRAME_TRANSFER_PERIOD = IKapBoardPINVOKE.IKP_FRAME_TRANSFER_PERIOD_get();
  public static readonly int IKP_LINE_TRANSFER_PERIOD = IKapBoardPINVOKE.IKP_LINE_TRANSFER_PERIOD_get();
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT = IKapBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_get();
  public static readonly int IKP_IMAGE_OFFSET_X = IKapBoardPINVOKE.IKP_IMAGE_OFFSET_X_get();
  public static readonly int IKP_GENERAL_INPUT1_POLARITY = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_POLARITY_get();
  public static readonly int IKP_GENERAL_INPUT1_MIN_WIDTH = IKapBoardPINVOKE.IKP_GENERAL_INPUT1_MIN_WIDTH_get();
  public static readonly int IKP_GENERAL_INPUT2_POLARITY = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_POLARITY_get();
  public static readonly int IKP_GENERAL_INPUT2_MIN_WIDTH = IKapBoardPINVOKE.IKP_GENERAL_INPUT2_MIN_WIDTH_get();
  public static readonly int IKP_CAMERA_PIXEL_CLOCK = IKapBoardPINVOKE.IKP_CAMERA_PIXEL_CLOCK_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_WIDTH = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_WIDTH_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_PERIOD = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_PERIOD_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_COUNT = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_COUNT_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_START = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_START_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_DELAY = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_DELAY_get();
  public static readonly int IKP_SFOTWARE_TRIGGER_POLARITY = IKapBoardPINVOKE.IKP_SFOTWARE_TRIGGER_POLARITY_get();
  public static readonly int IKP_GRAB_STATUS = IKapBoardPINVOKE.IKP_GRAB_STATUS_get();
  public static readonly int IKP_CHECK_FRAME_VALID_SIGNAL = IKapBoardPINVOKE.IKP_CHECK_FRAME_VALID_SIGNAL_get();
  public static readonly int IKP_PIXEL_CLOCK_POLLING_TIME = IKapBoardPINVOKE.IKP_PIXEL_CLOCK_POLLING_TIME_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_get();
  public static readonly int IKP_IMAGE_ROI_X = IKapBoardPINVOKE.IKP_IMAGE_ROI_X_get();
  public static readonly int IKP_SHAFT_ENCODER1_MIN_WIDTH = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_MIN_WIDTH_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIRECTION = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIRECTION_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_get();
  /// <summary>
  /// When the frame size is read as this LOW/HIGH pair, join it as ((long)(uint)high &lt;&lt; 32) |
  /// (uint)low; high = 1 and low = 0 give 4294967296 bytes. That is more than Marshal.Copy can move
  /// in one call, since its length argument is an int, so copying such a frame must be split into
  /// chunks.
  /// </summary>
  public static readonly int IKP_FRAME_SIZE_64_LOW = IKapBoardPINVOKE.IKP_FRAME_SIZE_64_LOW_get();
  public static readonly int IKP_FRAME_SIZE_64_HIGH = IKapBoardPINVOKE.IKP_FRAME_SIZE_64_HIGH_get();
  public static readonly int IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_get();
  public static readonly int IKP_CURRENT_BUFFER_INDEX = IKapBoardPINVOKE.IKP_CURRENT_BUFFER_INDEX_get();
  public static readonly int IKP_WATCHDOG_TIMEOUT = IKapBoardPINVOKE.IKP_WATCHDOG_TIMEOUT_get();
  public static readonly int IKP_WATCHDOG_START = IKapBoardPINVOKE.IKP_WATCHDOG_START_get();
  public static readonly int IKP_WATCHDOG_STOP = IKapBoardPINVOKE.IKP_WATCHDOG_STOP_get();
  public static readonly int IKP_WATCHDOG_RESET = IKapBoardPINVOKE.IKP_WATCHDOG_RESET_get();
  public static readonly int IKP_WATCHDOG_OUTPUT_TIME = IKapBoardPINVOKE.IKP_WATCHDOG_OUTPUT_TIME_get();
  public static readonly int IKP_MULTIPLE_LIGHT_COUNT = IKapBoardPINVOKE.IKP_MULTIPLE_LIGHT_COUNT_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_get();
  public static readonly int IKP_RGBD_EXTENDED_MODE = IKapBoardPINVOKE.IKP_RGBD_EXTENDED_MODE_get();
  public static readonly int IKP_BOARD_SYNC1_DEBOUNCE = IKapBoardPINVOKE.IKP_BOARD_SYNC1_DEBOUNCE_get();
  public static readonly int IKP_BOARD_SYNC2_DEBOUNCE = IKapBoardPINVOKE.IKP_BOARD_SYNC2_DEBOUNCE_get();
  public static readonly int IKP_CHUNK_COUNT_MINIMUM = IKapBoardPINVOKE.IKP_CHUNK_COUNT_MINIMUM_get();
  public static readonly int IKP_OVERLAPPED_HEIGHT = IKapBoardPINVOKE.IKP_OVERLAPPED_HEIGHT_get();
  public static readonly int IKP_FRAME_ACTIVE_AUTO_BLANK = IKapBoardPINVOKE.IKP_FRAME_ACTIVE_AUTO_BLANK_get();
  public static readonly int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY_get();
  public static readonly int IKP_IMAGE_HEIGHT_2ND = IKapBoardPINVOKE.IKP_IMAGE_HEIGHT_2ND_get();
  public static readonly int IKP_IMAGE_PIXEL_FORMAT_PFNC = IKapBoardPINVOKE.IKP_IMAGE_PIXEL_FORMAT_PFNC_get();
  public static readonly int IKP_GRAB_THREAD_AFFINITY = IKapBoardPINVOKE.IKP_GRAB_THREAD_AFFINITY_get();
  public static readonly int IKP_MESSAGE_THREAD_AFFINITY = IKapBoardPINVOKE.IKP_MESSAGE_THREAD_AFFINITY_get();
  public static readonly int IKP_ORIGIN_IMAGE_WIDTH = IKapBoardPINVOKE.IKP_ORIGIN_IMAGE_WIDTH_get();
  public static readonly int IKP_ROI_ENABLE = IKapBoardPINVOKE.IKP_ROI_ENABLE_get();
  public static readonly int IKP_MULTI_FRAME_FUSION_COUNT = IKapBoardPINVOKE.IKP_MULTI_FRAME_FUSION_COUNT_get();
  public static readonly int IKP_DDR_EMPTY_BUFFER_SIZE = IKapBoardPINVOKE.IKP_DDR_EMPTY_BUFFER_SIZE_get();
  public static readonly int IKP_ENABLE_GPU_DIRECT_FOR_VIDEO = IKapBoardPINVOKE.IKP_ENABLE_GPU_DIRECT_FOR_VIDEO_get();
  public static readonly int IKP_MULTIPLE_LIGHT_OUTPUT_MODE = IKapBoardPINVOKE.IKP_MULTIPLE_LIGHT_OUTPUT_MODE_get();
  public static readonly int IKP_OVERLAPPED_HEIGHT_MODE = IKapBoardPINVOKE.IKP_OVERLAPPED_HEIGHT_MODE_get();
  public static readonly int IKP_FRAME_CONCATENATION_COUNT = IKapBoardPINVOKE.IKP_FRAME_CONCATENATION_COUNT_get();
  public static readonly int IKP_FPGA_SERIAL_NUMBER = IKapBoardPINVOKE.IKP_FPGA_SERIAL_NUMBER_get();
  public static readonly int IKP_PCIE_LINK_STATE = IKapBoardPINVOKE.IKP_PCIE_LINK_STATE_get();
  public static readonly int IKP_PCIE_SPEED_MISS_REQUIREMENT = IKapBoardPINVOKE.IKP_PCIE_SPEED_MISS_REQUIREMENT_get();
  public static readonly int IKP_PCI_CONFIGURATION = IKapBoardPINVOKE.IKP_PCI_CONFIGURATION_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES_get();
  /// <summary>
  /// The IKP_EVENT_INPUT_..._COUNT fields are parameter ids read through IKapGetInfo. The similarly
  /// named IKP_EVENT_INPUT_ fields without _COUNT, further down, are value codes. Passing a value
  /// code as uType, or a _COUNT id as a value, still compiles because all of them are int, so only
  /// the names keep them apart.
  /// </summary>
  public static readonly int IKP_EVENT_INPUT_INTERNAL_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTERNAL_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_1_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_2_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_2_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT_get();
  public static readonly int IKP_RCV_MORE_DATA_IN_TRIGGER_MODE = IKapBoardPINVOKE.IKP_RCV_MORE_DATA_IN_TRIGGER_MODE_get();
  public static readonly int IKP_DISABLE_IO_EVENT = IKapBoardPINVOKE.IKP_DISABLE_IO_EVENT_get();
  public static readonly int IKP_PUBLIC_VERSION_SUPPORT = IKapBoardPINVOKE.IKP_PUBLIC_VERSION_SUPPORT_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH_get();
  public static readonly int IKP_CL_VALID_COLUMN = IKapBoardPINVOKE.IKP_CL_VALID_COLUMN_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE = IKapBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION = IKapBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_get();
  /// <summary>
  /// IKP_FPGA_SERIAL_NUMBER and IKP_FPGA_SERIAL_NUMBER_HIGH are separate ids, each read with its
  /// own IKapGetInfo call. If the HIGH id holds the upper 32 bits, join the two with the uint cast
  /// shown for the time stamp pair.
  /// </summary>
  public static readonly int IKP_FPGA_SERIAL_NUMBER_HIGH = IKapBoardPINVOKE.IKP_FPGA_SERIAL_NUMBER_HIGH_get();
  public static readonly int IKP_CL_LONG_CABLE_WORKING_MODE = IKapBoardPINVOKE.IKP_CL_LONG_CABLE_WORKING_MODE_get();
  public static readonly int IKP_CL_GPIO_ENABLE = IKapBoardPINVOKE.IKP_CL_GPIO_ENABLE_get();
  public static readonly int IKP_CL_CLOCK_DELAY_X = IKapBoardPINVOKE.IKP_CL_CLOCK_DELAY_X_get();
  public static readonly int IKP_CL_CLOCK_DELAY_Y = IKapBoardPINVOKE.IKP_CL_CLOCK_DELAY_Y_get();
  public static readonly int IKP_CL_CLOCK_DELAY_Z = IKapBoardPINVOKE.IKP_CL_CLOCK_DELAY_Z_get();
  /// <summary>
  /// Written with the IKP_CXP_TEST_IMAGE_OFF, IKP_CXP_TEST_IMAGE_1 and IKP_CXP_TEST_IMAGE_2 value
  /// fields. As with the other value codes, the digit in a name says nothing about the stored
  /// number.
  /// </summary>
  public static readonly int IKP_CXP_TEST_IMAGE = IKapBoardPINVOKE.IKP_CXP_TEST_IMAGE_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_SELECTOR = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_SELECTOR_get();
  public static readonly int IKP_LAST_FRAME_INDEX = IKapBoardPINVOKE.IKP_LAST_FRAME_INDEX_get();
  public static readonly int IKP_CXP_VOLTAGE_SUPPLY_STATUS = IKapBoardPINVOKE.IKP_CXP_VOLTAGE_SUPPLY_STATUS_get();
  public static readonly int IKP_CXP_POWER_SWITCH = IKapBoardPINVOKE.IKP_CXP_POWER_SWITCH_get();
  public static readonly int IKP_CXP_POWER_STATUS = IKapBoardPINVOKE.IKP_CXP_POWER_STATUS_get();
  public static readonly int IKP_CXP_SENSE_CURRENT = IKapBoardPINVOKE.IKP_CXP_SENSE_CURRENT_get();
  public static readonly int IKP_CXP_BUS_VOLTAGE = IKapBoardPINVOKE.IKP_CXP_BUS_VOLTAGE_get();
  public static readonly int IKP_CXP_RESET_OCP = IKapBoardPINVOKE.IKP_CXP_RESET_OCP_get();
  public static readonly int IKP_CXP_SENSE_VOLTAGE_HIGH = IKapBoardPINVOKE.IKP_CXP_SENSE_VOLTAGE_HIGH_get();
  public static readonly int IKP_CXP_SENSE_VOLTAGE_LOW = IKapBoardPINVOKE.IKP_CXP_SENSE_VOLTAGE_LOW_get();
  public static readonly int IKP_CXP_SUPPLY_VOLTAGE_LOW = IKapBoardPINVOKE.IKP_CXP_SUPPLY_VOLTAGE_LOW_get();
  public static readonly int IKP_CXP_SUPPLY_CURRENT_LOW = IKapBoardPINVOKE.IKP_CXP_SUPPLY_CURRENT_LOW_get();
  public static readonly int IKP_CXP_FPGA_FRAME_TIMEOUT = IKapBoardPINVOKE.IKP_CXP_FPGA_FRAME_TIMEOUT_get();
  public static readonly int IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE = IKapBoardPINVOKE.IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE_get();
  public static readonly int IKP_CXP_CRC_ERROR_COUNT = IKapBoardPINVOKE.IKP_CXP_CRC_ERROR_COUNT_get();
  public static readonly int IKP_CXP_PoCXP_CHANNEL = IKapBoardPINVOKE.IKP_CXP_PoCXP_CHANNEL_get();
  public static readonly int IKP_CXP_PoCXP_LOCKED_VOLTAGE = IKapBoardPINVOKE.IKP_CXP_PoCXP_LOCKED_VOLTAGE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_DEBOUNCE = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_DEBOUNCE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MAX = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_RESET = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_RESET_get();
  public static readonly int IKP_SHAFT_ENCODER_TICK_COUNT = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_TICK_COUNT_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_COUNT = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_COUNT_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MAX = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_RESET = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_RESET_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT1_THRESHOLD = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT1_THRESHOLD_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT2_THRESHOLD = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT2_THRESHOLD_get();
  /// <summary>
  /// A read of this id is compared with the IKP_CXP_FIRMWARE_TYPE_ value fields, such as
  /// IKP_CXP_FIRMWARE_TYPE_4_CAMERA. The number in each of those names is part of the identifier
  /// and does not give its value.
  /// </summary>
  public static readonly int IKP_CXP_FIRMWARE_TYPE = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_get();
  public static readonly int IKP_GVB_FIRMWARE_TYPE = IKapBoardPINVOKE.IKP_GVB_FIRMWARE_TYPE_get();
  public static readonly int IKP_CXP_TEMPERATURE = IKapBoardPINVOKE.IKP_CXP_TEMPERATURE_get();
  public static readonly int IKP_GVB_TEMPERATURE = IKapBoardPINVOKE.IKP_GVB_TEMPERATURE_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL_get();
  public static readonly int IKP_CXP_GENERAL_INPUT1_TYPE = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT1_TYPE_get();
  public static readonly int IKP_CXP_GENERAL_INPUT2_TYPE = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT2_TYPE_get();
  public static readonly int IKP_CXP_TRANSFER_CHANNEL_SELECTOR = IKapBoardPINVOKE.IKP_CXP_TRANSFER_CHANNEL_SELECTOR_get();
  public static readonly int IKP_CXP_CHANNEL_LOST_COUNT = IKapBoardPINVOKE.IKP_CXP_CHANNEL_LOST_COUNT_get();
  public static readonly int IKP_CXP_CHANNEL_ERROR_COUNT = IKapBoardPINVOKE.IKP_CXP_CHANNEL_ERROR_COUNT_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE = IKapBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_get();
  /// <summary>
  /// IKP_JPEG_COMPRESS_ENABLE takes IKP_JPEG_COMPRESS_ENABLE_OFF or IKP_JPEG_COMPRESS_ENABLE_ON,
  /// and IKP_JPEG_COMPRESS_QUALITY takes a number bounded by the _MIN and _MAX fields further down.
  /// Both are set through IKapSetInfo with the usual uint cast on the id.
  /// </summary>
  public static readonly int IKP_JPEG_COMPRESS_ENABLE = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_get();
  public static readonly int IKP_JPEG_COMPRESS_QUALITY = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_get();
  public static readonly int IKP_CXP_FRAME_BURST_COUNT = IKapBoardPINVOKE.IKP_CXP_FRAME_BURST_COUNT_get();
  public static readonly int IKP_CXP_FRAME_BURST_PERIOD = IKapBoardPINVOKE.IKP_CXP_FRAME_BURST_PERIOD_get();
  public static readonly int IKP_CXP_CHANNEL_CRC_ERROR_COUNT = IKapBoardPINVOKE.IKP_CXP_CHANNEL_CRC_ERROR_COUNT_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE = IKapBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER = IKapBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_get();
  public static readonly int IKP_CXP_TRIG_LEVEL = IKapBoardPINVOKE.IKP_CXP_TRIG_LEVEL_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_POLARITY = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC1_POLARITY_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_POLARITY = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC2_POLARITY_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_RISE_COUNT = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC1_RISE_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_FALL_COUNT = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC1_FALL_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_RISE_COUNT = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC2_RISE_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_FALL_COUNT = IKapBoardPINVOKE.IKP_CXP_BOARD_SYNC2_FALL_COUNT_get();
  public static readonly int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE = IKapBoardPINVOKE.IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_get();
  public static readonly int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL = IKapBoardPINVOKE.IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL_get();
  public static readonly int IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE = IKapBoardPINVOKE.IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE_get();
  public static readonly int IKP_DEVICE_SLOT_INDEX = IKapBoardPINVOKE.IKP_DEVICE_SLOT_INDEX_get();
  public static readonly int IKP_CXP_TRIGGER_RESEND_MAX_TIMES = IKapBoardPINVOKE.IKP_CXP_TRIGGER_RESEND_MAX_TIMES_get();
  public static readonly int IKP_CXP_TRIGGER_TIMEOUT = IKapBoardPINVOKE.IKP_CXP_TRIGGER_TIMEOUT_get();
  public static readonly int IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT = IKapBoardPINVOKE.IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT_get();
  public static readonly int IKP_GVB_ENABLE_COMPRESSION_TRANSFER = IKapBoardPINVOKE.IKP_GVB_ENABLE_COMPRESSION_TRANSFER_get();
  public static readonly int IKP_GVB_ENABLE_PACKET_RESEND = IKapBoardPINVOKE.IKP_GVB_ENABLE_PACKET_RESEND_get();
  public static readonly int IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES = IKapBoardPINVOKE.IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES_get();
  public static readonly int IKP_GVB_PACKET_RESEND_OFFSET = IKapBoardPINVOKE.IKP_GVB_PACKET_RESEND_OFFSET_get();
  public static readonly int IKP_GVB_PACKET_RESEND_TIMEOUT = IKapBoardPINVOKE.IKP_GVB_PACKET_RESEND_TIMEOUT_get();
  public static readonly int IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT = IKapBoardPINVOKE.IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_LOST_EVENT_COUNT = IKapBoardPINVOKE.IKP_GVB_PACKET_LOST_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT = IKapBoardPINVOKE.IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_GAP_TIMEOUT = IKapBoardPINVOKE.IKP_GVB_PACKET_GAP_TIMEOUT_get();
  public static readonly int IKP_GVB_MAC_ADDRESS = IKapBoardPINVOKE.IKP_GVB_MAC_ADDRESS_get();
  /// <summary>
  /// From here on the fields are value codes for the parameters above, not parameter ids. Pass them
  /// as the value to IKapSetInfo, not as uType.
  /// </summary>
  public static readonly int IKP_DATA_FORMAT_VAL_8Bit = IKapBoardPINVOKE.IKP_DATA_FORMAT_VAL_8Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_10Bit = IKapBoardPINVOKE.IKP_DATA_FORMAT_VAL_10Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_12Bit = IKapBoardPINVOKE.IKP_DATA_FORMAT_VAL_12Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_14Bit = IKapBoardPINVOKE.IKP_DATA_FORMAT_VAL_14Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_16Bit = IKapBoardPINVOKE.IKP_DATA_FORMAT_VAL_16Bit_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_MONOCHROME = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_MONOCHROME_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_COLORFUL = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_COLORFUL_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_RGB = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_RGB_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_RGBC = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_RGBC_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_BGR = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_BGR_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_BGRC = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_BGRC_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_YUV422 = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_YUV422_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_YUV422_YUYV = IKapBoardPINVOKE.IKP_IMAGE_TYPE_VAL_YUV422_YUYV_get();
  /// <summary>
  /// IKP_SCAN_TYPE_VAL_LINEAR and IKP_SCAN_TYPE_VAL_AREA are the value codes for IKP_SCAN_TYPE.
  /// Code that branches on the scan type compares a read against them, for example if (v ==
  /// IKapBoard.IKP_SCAN_TYPE_VAL_LINEAR).
  /// </summary>
  public static readonly int IKP_SCAN_TYPE_VAL_LINEAR = IKapBoardPINVOKE.IKP_SCAN_TYPE_VAL_LINEAR_get();
  public static readonly int IKP_SCAN_TYPE_VAL_AREA = IKapBoardPINVOKE.IKP_SCAN_TYPE_VAL_AREA_get();
  /// <summary>
  /// IKP_GRAB_BLOCK and IKP_GRAB_NON_BLOCK lack the _VAL_ marker but are the value codes for
  /// IKP_GRAB_MODE, so a search for _VAL_ alone misses them.
  /// </summary>
  public static readonly int IKP_GRAB_BLOCK = IKapBoardPINVOKE.IKP_GRAB_BLOCK_get();
  public static readonly int IKP_GRAB_NON_BLOCK = IKapBoardPINVOKE.IKP_GRAB_NON_BLOCK_get();
  /// <summary>
  /// The three IKP_FRAME_TRANSFER_ values are codes for IKP_FRAME_TRANSFER_MODE and, like the grab
  /// mode codes, have no _VAL_ in their names. They share their prefix with
  /// IKP_FRAME_TRANSFER_PERIOD, which is a parameter id, not one of these values.
  /// </summary>
  public static readonly int IKP_FRAME_TRANSFER_SYNCHRONOUS = IKapBoardPINVOKE.IKP_FRAME_TRANSFER_SYNCHRONOUS_get();
  public static readonly int IKP_FRAME_TRANSFER_ASYNCHRONOUS = IKapBoardPINVOKE.IKP_FRAME_TRANSFER_ASYNCHRONOUS_get();
  public static readonly int IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT = IKapBoardPINVOKE.IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR_VAL_DISABLE = IKapBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_VAL_DISABLE_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR_VAL_ENABLE = IKapBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_VAL_ENABLE_get();
  /// <summary>
  /// IKP_BAYER_PATTERN_VAL_NULL is a value code read from the native side like the others. It is
  /// not a null reference, and nothing here makes it zero.
  /// </summary>
  public static readonly int IKP_BAYER_PATTERN_VAL_NULL = IKapBoardPINVOKE.IKP_BAYER_PATTERN_VAL_NULL_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_BGGR = IKapBoardPINVOKE.IKP_BAYER_PATTERN_VAL_BGGR_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_RGGB = IKapBoardPINVOKE.IKP_BAYER_PATTERN_VAL_RGGB_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_GBRG = IKapBoardPINVOKE.IKP_BAYER_PATTERN_VAL_GBRG_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_GRBG = IKapBoardPINVOKE.IKP_BAYER_PATTERN_VAL_GRBG_get();
  public static readonly int IKP_CC_SOURCE_VAL_NOT_USE = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_NOT_USE_get();
  public static readonly int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_CC_SOURCE_VAL_LOW = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_LOW_get();
  public static readonly int IKP_CC_SOURCE_VAL_HIGH = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_HIGH_get();
  public static readonly int IKP_CC_SOURCE_VAL_SOFTWARE = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_CC_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_CC_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_CC_SOURCE_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_CC_SOURCE_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_CC_SOURCE_VAL_STROBE = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_STROBE_get();
  public static readonly int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A_get();
  public static readonly int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B = IKapBoardPINVOKE.IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B_get();
  /// <summary>
  /// IKP_BOARD_TRIGGER_MODE takes the IKP_BOARD_TRIGGER_MODE_VAL_ codes, and
  /// IKP_BOARD_TRIGGER_SOURCE takes the IKP_BOARD_TRIGGER_SOURCE_VAL_ codes. They are written with
  /// separate IKapSetInfo calls, and the wrapper does not check that the pair fits together, so any
  /// complaint about a combination comes from the driver.
  /// </summary>
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_INNER = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_INNER_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_OUTTER = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_OUTTER_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2 = IKapBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2_get();
  /// <summary>
  /// Sample mode codes and protect mode codes are two separate lists. The IKP_GENERAL_INPUT1_ and
  /// IKP_GENERAL_INPUT2_ ids both use them, which is why the value names carry no input number.
  /// </summary>
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH = IKapBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW = IKapBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE_get();
  /// <summary>
  /// The shaft encoder protect codes parallel the general input protect codes by name, but each
  /// comes from its own getter. Do not assume they equal the general input codes, and write only
  /// these to IKP_SHAFT_ENCODER1_PROTECT_MODE.
  /// </summary>
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE_get();
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE_get();
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER = IKapBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END = IKapBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE_get();
  /// <summary>
  /// IKP_INTEGRATION_METHOD_VAL_1 to IKP_INTEGRATION_METHOD_VAL_5 are codes for
  /// IKP_INTEGRATION_METHOD. The digit is part of the name, so pass the field rather than a literal
  /// 1 to 5. The strobe method codes below follow the same rule.
  /// </summary>
  public static readonly int IKP_INTEGRATION_METHOD_VAL_1 = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_1_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_2 = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_2_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_3 = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_3_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_4 = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_4_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_5 = IKapBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_5_get();
  public static readonly int IKP_INTEGRATION_POLARITY_VAL_HIGH = IKapBoardPINVOKE.IKP_INTEGRATION_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_INTEGRATION_POLARITY_VAL_LOW = IKapBoardPINVOKE.IKP_INTEGRATION_POLARITY_VAL_LOW_get();
  public static readonly int IKP_STROBE_METHOD_VAL_1 = IKapBoardPINVOKE.IKP_STROBE_METHOD_VAL_1_get();
  public static readonly int IKP_STROBE_METHOD_VAL_2 = IKapBoardPINVOKE.IKP_STROBE_METHOD_VAL_2_get();
  public static readonly int IKP_STROBE_METHOD_VAL_3 = IKapBoardPINVOKE.IKP_STROBE_METHOD_VAL_3_get();
  public static readonly int IKP_STROBE_METHOD_VAL_4 = IKapBoardPINVOKE.IKP_STROBE_METHOD_VAL_4_get();
  public static readonly int IKP_STROBE_POLARITY_VAL_HIGH = IKapBoardPINVOKE.IKP_STROBE_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_STROBE_POLARITY_VAL_LOW = IKapBoardPINVOKE.IKP_STROBE_POLARITY_VAL_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE = IKapBoardPINVOKE.IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL = IKapBoardPINVOKE.IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL_get();
  public static readonly int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE = IKapBoardPINVOKE.IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE_get();
  public static readonly int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL = IKapBoardPINVOKE.IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL_get();
  public static readonly int IKP_SHAFT_ENCODER_CHANNEL_VAL_A = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_CHANNEL_VAL_A_get();
  public static readonly int IKP_SHAFT_ENCODER_CHANNLE_VAL_B = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_CHANNLE_VAL_B_get();
  /// <summary>
  /// Select a factor by passing the field, for example IKapSetInfo(hDev,
  /// (uint)IKapBoard.IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR,
  /// IKapBoard.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4). Passing the literal 4 does not necessarily
  /// select that factor. IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY is a separate parameter id, not one
  /// of these codes.
  /// </summary>
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512 = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512_get();
  public static readonly int IKP_LVAL_FILTER_DISABLE = IKapBoardPINVOKE.IKP_LVAL_FILTER_DISABLE_get();
  public static readonly int IKP_LVAL_FILTER_ENABLE = IKapBoardPINVOKE.IKP_LVAL_FILTER_ENABLE_get();
  /// <summary>
  /// As their names indicate, these two bound the value written to
  /// IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT. IKapSetInfo does not check ranges, so clamp first, for
  /// example with Math.Clamp(v, IKapBoard.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN,
  /// IKapBoard.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX) where Math.Clamp is available. Math.Clamp
  /// throws ArgumentException when the minimum exceeds the maximum, which could only happen here if
  /// the native getters returned such a pair.
  /// </summary>
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN = IKapBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN_get();
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX = IKapBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX_get();
  public static readonly int IKP_GENERAL_INPUT_POLARITY_VAL_HIGH = IKapBoardPINVOKE.IKP_GENERAL_INPUT_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_GENERAL_INPUT_POLARITY_VAL_LOW = IKapBoardPINVOKE.IKP_GENERAL_INPUT_POLARITY_VAL_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM = IKapBoardPINVOKE.IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM_get();
  /// <summary>
  /// The size in each PCIe block size name, such as 4M, is part of the identifier, not the number
  /// to pass. Write the field itself to IKP_PCIE_KERNAL_BLOCK_SIZE.
  /// </summary>
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M = IKapBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE = IKapBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE_get();
  /// <summary>
  /// IKP_CXP_TRIGGER_OUTPUT_NO through IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2 are the codes for
  /// IKP_CXP_TRIGGER_OUTPUT_SELECTOR. Like the grab mode codes, their names have no _VAL_.
  /// </summary>
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_NO = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_NO_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1 = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2 = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1 = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2 = IKapBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2_get();
  public static readonly int IKP_EVENT_INPUT_INTERNAL = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTERNAL_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_1 = IKapBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_1_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_2 = IKapBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_2_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_A = IKapBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_A_get();
  public static readonly int IKP_EVENT_INPUT_SHFAT_ENCODER_B = IKapBoardPINVOKE.IKP_EVENT_INPUT_SHFAT_ENCODER_B_get();
  public static readonly int IKP_EVENT_INPUT_BOARD_SYNC_IN_1 = IKapBoardPINVOKE.IKP_EVENT_INPUT_BOARD_SYNC_IN_1_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_1 = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_1_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_2 = IKapBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_2_get();
  public static readonly int IKP_CXP_TEST_IMAGE_OFF = IKapBoardPINVOKE.IKP_CXP_TEST_IMAGE_OFF_get();
  public static readonly int IKP_CXP_TEST_IMAGE_1 = IKapBoardPINVOKE.IKP_CXP_TEST_IMAGE_1_get();
  public static readonly int IKP_CXP_TEST_IMAGE_2 = IKapBoardPINVOKE.IKP_CXP_TEST_IMAGE_2_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_BOTH = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_BOTH_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON_get();
  /// <summary>
  /// There are two debounce ranges: these CXP ones, and IKP_SHAFT_ENCODER_DEBOUNCE_MIN and
  /// IKP_SHAFT_ENCODER_DEBOUNCE_MAX further down. They come from separate getters, so clamp against
  /// the pair that matches the id being written.
  /// </summary>
  public static readonly int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_1_CAMERA = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_1_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_2_CAMERA = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_2_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_4_CAMERA = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_4_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_8_CAMERA = IKapBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_8_CAMERA_get();
  /// <summary>
  /// The channel codes A to H are values for IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL and
  /// IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL. The letters are only names, and nothing in this class
  /// says how many of them a given board accepts.
  /// </summary>
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H = IKapBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END_get();
  /// <summary>
  /// The ALL, EVEN and ODD codes go to IKP_CL_VALID_COLUMN. The OFF and ON pairs after them belong
  /// in the same way to IKP_CL_SIGNAL_ENHANCE_MODE and IKP_CL_LONG_DISTANCE_TRANSMISSION.
  /// </summary>
  public static readonly int IKP_CL_VALID_COLUMN_ALL = IKapBoardPINVOKE.IKP_CL_VALID_COLUMN_ALL_get();
  public static readonly int IKP_CL_VALID_COLUMN_EVEN = IKapBoardPINVOKE.IKP_CL_VALID_COLUMN_EVEN_get();
  public static readonly int IKP_CL_VALID_COLUMN_ODD = IKapBoardPINVOKE.IKP_CL_VALID_COLUMN_ODD_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE_OFF = IKapBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_OFF_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE_ON = IKapBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_ON_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF = IKapBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION_ON = IKapBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_ON_get();
  public static readonly int IKP_CXP_UART_PORT = IKapBoardPINVOKE.IKP_CXP_UART_PORT_get();
  /// <summary>
  /// IKP_DEFAULT_COMPRESSION and the IKP_JPEG_QUALITY codes after it are save options for the nFlag
  /// of IKapSaveBuffer. That is a different use from the IKP_JPEG_COMPRESS_QUALITY parameter set
  /// through IKapSetInfo, so do not pass one where the other is expected.
  /// </summary>
  public static readonly int IKP_DEFAULT_COMPRESSION = IKapBoardPINVOKE.IKP_DEFAULT_COMPRESSION_get();
  public static readonly int IKP_JPEG_QUALITYSUPERB = IKapBoardPINVOKE.IKP_JPEG_QUALITYSUPERB_get();
  public static readonly int IKP_JPEG_QUALITYGOOD = IKapBoardPINVOKE.IKP_JPEG_QUALITYGOOD_get();
  public static readonly int IKP_JPEG_QUALITYNORMAL = IKapBoardPINVOKE.IKP_JPEG_QUALITYNORMAL_get();
  public static readonly int IKP_JPEG_QUALITYAVERAGE = IKapBoardPINVOKE.IKP_JPEG_QUALITYAVERAGE_get();
  public static readonly int IKP_JPEG_QUALITYBAD = IKapBoardPINVOKE.IKP_JPEG_QUALITYBAD_get();
  /// <summary>
  /// IKP_TIFF_NONE, IKP_TIFF_LZW and the four IKP_PNG_Z_ codes are further nFlag values. The
  /// wrapper does not check that the flag suits the file name handed to IKapSaveBuffer.
  /// </summary>
  public static readonly int IKP_TIFF_NONE = IKapBoardPINVOKE.IKP_TIFF_NONE_get();
  public static readonly int IKP_TIFF_LZW = IKapBoardPINVOKE.IKP_TIFF_LZW_get();
  public static readonly int IKP_PNG_Z_NO_COMPRESSION = IKapBoardPINVOKE.IKP_PNG_Z_NO_COMPRESSION_get();
  public static readonly int IKP_PNG_Z_BEST_SPEED = IKapBoardPINVOKE.IKP_PNG_Z_BEST_SPEED_get();
  public static readonly int IKP_PNG_Z_DEFAULT_COMPRESSION = IKapBoardPINVOKE.IKP_PNG_Z_DEFAULT_COMPRESSION_get();
  public static readonly int IKP_PNG_Z_BEST_COMPRESSION = IKapBoardPINVOKE.IKP_PNG_Z_BEST_COMPRESSION_get();
  /// <summary>
  /// IKP_SAVE_BUFFER_RED_BLUE_SWAP is also an nFlag value. If it is meant to be combined with a
  /// compression code, the native side defines how, so check the status of IKapSaveBuffer rather
  /// than assume an OR of two fields is accepted.
  /// </summary>
  public static readonly int IKP_SAVE_BUFFER_RED_BLUE_SWAP = IKapBoardPINVOKE.IKP_SAVE_BUFFER_RED_BLUE_SWAP_get();
  public static readonly int IKP_GENERAL_OUTPUT_THRESHOLD_3V3 = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_THRESHOLD_3V3_get();
  public static readonly int IKP_GENERAL_OUTPUT_THRESHOLD_24V = IKapBoardPINVOKE.IKP_GENERAL_OUTPUT_THRESHOLD_24V_get();
  public static readonly int IKP_SHAFT_ENCODER_DEBOUNCE_MIN = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_DEBOUNCE_MIN_get();
  public static readonly int IKP_SHAFT_ENCODER_DEBOUNCE_MAX = IKapBoardPINVOKE.IKP_SHAFT_ENCODER_DEBOUNCE_MAX_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD_5V = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_5V_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD_3V = IKapBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_3V_get();
  /// <summary>
  /// IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE takes one of these two codes. The
  /// _DELAY_IN_LINES ids and the plain _DELAY ids are set separately, and nothing here keeps the
  /// chosen mode and the delay that was written in step. The IN_LINES_MIN and IN_LINES_MAX fields
  /// below are the values to clamp a line count against.
  /// </summary>
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX = IKapBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF = IKapBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_ON = IKapBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_ON_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS = IKapBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS_get();
  public static readonly int IKP_JPEG_COMPRESS_ENABLE_OFF = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_OFF_get();
  public static readonly int IKP_JPEG_COMPRESS_ENABLE_ON = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_ON_get();
  /// <summary>
  /// Quality values for IKP_JPEG_COMPRESS_QUALITY belong between these two fields. IKapSetInfo
  /// passes any int, so clamp with them as shown for the external trigger timeout.
  /// </summary>
  public static readonly int IKP_JPEG_COMPRESS_QUALITY_MIN = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_MIN_get();
  public static readonly int IKP_JPEG_COMPRESS_QUALITY_MAX = IKapBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_MAX_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE = IKapBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY = IKapBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE = IKapBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY = IKapBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER_OFF = IKapBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_OFF_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER_ON = IKapBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_ON_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_ALL_LOW = IKapBoardPINVOKE.IKP_CXP_TRIG_LEVEL_ALL_LOW_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_ALL_HIGH = IKapBoardPINVOKE.IKP_CXP_TRIG_LEVEL_ALL_HIGH_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1 = IKapBoardPINVOKE.IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2 = IKapBoardPINVOKE.IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2_get();
  /// <summary>
  /// The thumbnail codes are written to IKP_THUMBNAIL_SIZE_FACTOR. IKEvent_Thumbnail_End is the
  /// event whose name matches, and it is registered through IKapRegisterCallback with the usual
  /// uint cast.
  /// </summary>
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_0 = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_0_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_4 = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_4_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_8 = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_8_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_16 = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_16_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_32 = IKapBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_32_get();
  /// <summary>
  /// Like every other field here, this value is read from the native library at initialization and
  /// is not fixed in managed code.
  /// </summary>
  public static readonly int IKAPBOARD_PACKING = IKapBoardPINVOKE.IKAPBOARD_PACKING_get();
  /// <summary>
  /// Event type codes for IKapRegisterCallback and IKapUnRegisterCallback.
  /// </summary>
  public static readonly int IKEvent_GrabStart = IKapBoardPINVOKE.IKEvent_GrabStart_get();
  /// <summary>
  /// Registration example: IKapRegisterCallback(hDev, (uint)IKapBoard.IKEvent_FrameReady, fnPtr,
  /// ctx). The method takes one event type per call, so each event needs its own registration, and
  /// IKapUnRegisterCallback removes by the same type.
  /// </summary>
  public static readonly int IKEvent_FrameReady = IKapBoardPINVOKE.IKEvent_FrameReady_get();
  public static readonly int IKEvent_GrabStop = IKapBoardPINVOKE.IKEvent_GrabStop_get();
  public static readonly int IKEvent_FrameLost = IKapBoardPINVOKE.IKEvent_FrameLost_get();
  public static readonly int IKEvent_TimeOut = IKapBoardPINVOKE.IKEvent_TimeOut_get();
  public static readonly int IKEvent_PixelClock = IKapBoardPINVOKE.IKEvent_PixelClock_get();
  public static readonly int IKEvent_No_PixelClock = IKapBoardPINVOKE.IKEvent_No_PixelClock_get();
  public static readonly int IKEvent_External_Trigger_Ignored = IKapBoardPINVOKE.IKEvent_External_Trigger_Ignored_get();
  public static readonly int IKEvent_CXP_Over_Current_Protection = IKapBoardPINVOKE.IKEvent_CXP_Over_Current_Protection_get();
  public static readonly int IKEvent_CXP_CRC_Check_Error = IKapBoardPINVOKE.IKEvent_CXP_CRC_Check_Error_get();
  public static readonly int IKEvent_CXP_Transfer_Error = IKapBoardPINVOKE.IKEvent_CXP_Transfer_Error_get();
  public static readonly int IKEvent_Line_Timeout = IKapBoardPINVOKE.IKEvent_Line_Timeout_get();
  public static readonly int IKEvent_CXP_Incomplete_Frame = IKapBoardPINVOKE.IKEvent_CXP_Incomplete_Frame_get();
  public static readonly int IKEvent_GVB_Incomplete_Frame = IKapBoardPINVOKE.IKEvent_GVB_Incomplete_Frame_get();
  public static readonly int IKEvent_GVB_GVSP_CRC_Check_Error = IKapBoardPINVOKE.IKEvent_GVB_GVSP_CRC_Check_Error_get();
  public static readonly int IKEvent_Thumbnail_End = IKapBoardPINVOKE.IKEvent_Thumbnail_End_get();
  public static readonly int IKEvent_SFP_Central_Line_End = IKapBoardPINVOKE.IKEvent_SFP_Central_Line_End_get();
  public static readonly int IKEvent_GrabLine = IKapBoardPINVOKE.IKEvent_GrabLine_get();
  public static readonly int IKEvent_GrabLineEnd = IKapBoardPINVOKE.IKEvent_GrabLineEnd_get();
  /// <summary>
  /// IKEvent_INPUT_FALLING_EDGE and IKEVENT_INPUT_RISING_EDGE differ in the case of their prefix.
  /// C# names are case-sensitive, so each must be written exactly as declared.
  /// </summary>
  public static readonly int IKEvent_INPUT_FALLING_EDGE = IKapBoardPINVOKE.IKEvent_INPUT_FALLING_EDGE_get();
  public static readonly int IKEVENT_INPUT_RISING_EDGE = IKapBoardPINVOKE.IKEVENT_INPUT_RISING_EDGE_get();
  public static readonly int IKEvent_Start_Of_Frame = IKapBoardPINVOKE.IKEvent_Start_Of_Frame_get();
  public static readonly int IKEvent_End_Of_Frame = IKapBoardPINVOKE.IKEvent_End_Of_Frame_get();
  public static readonly int IKEvent_End_Of_Transfer = IKapBoardPINVOKE.IKEvent_End_Of_Transfer_get();
  public static readonly int IKEvent_SubFrameReady = IKapBoardPINVOKE.IKEvent_SubFrameReady_get();
  /// <summary>
  /// Resource type codes for IKapGetBoardCount, IKapGetBoardName and the open calls.
  /// </summary>
  public static readonly int IKBoardUnknown = IKapBoardPINVOKE.IKBoardUnknown_get();
  /// <summary>
  /// IKBoardALL, IKBoardUSB30 and IKBoardPCIE are int while the methods take uint, so cast at each
  /// use. IKBoardUnknown is a code like the others, and nothing here makes it zero.
  /// </summary>
  public static readonly int IKBoardALL = IKapBoardPINVOKE.IKBoardALL_get();
  public static readonly int IKBoardUSB30 = IKapBoardPINVOKE.IKBoardUSB30_get();
  public static readonly int IKBoardPCIE = IKapBoardPINVOKE.IKBoardPCIE_get();
  /// <summary>
  /// General result codes. Compare method results against these fields, not against literal
  /// numbers, since their values come from the native side.
  /// </summary>
  public static readonly int IK_RTN_OK = IKapBoardPINVOKE.IK_RTN_OK_get();
  /// <summary>
  /// A test of r != IK_RTN_OK catches every non-success value, while r == IK_RTN_ERROR catches only
  /// that one code. Nothing in this class converts between these two results and the IKStatus_
  /// codes below.
  /// </summary>
  public static readonly int IK_RTN_ERROR = IKapBoardPINVOKE.IK_RTN_ERROR_get();
  /// <summary>
  /// Detailed status codes that the native calls may report.
  /// </summary>
  public static readonly int IKStatus_Success = IKapBoardPINVOKE.IKStatus_Success_get();
  /// <summary>
  /// Because these are run-time values, a readable name for a status can be built once by
  /// reflection. Iterate typeof(IKapBoard).GetFields(BindingFlags.Public | BindingFlags.Static),
  /// keep the names that start with IKStatus_, and store value-to-name pairs. If two fields share a
  /// value, Dictionary.Add throws ArgumentException, so use the indexer or TryAdd when building the
  /// map.
  /// </summary>
  public static readonly int IKStatus_BoardNotFound = IKapBoardPINVOKE.IKStatus_BoardNotFound_get();
  public static readonly int IKStatus_AllocMemoryFail = IKapBoardPINVOKE.IKStatus_AllocMemoryFail_get();
  public static readonly int IKStatus_InvalidParameter = IKapBoardPINVOKE.IKStatus_InvalidParameter_get();
  public static readonly int IKStatus_OpenBoardFail = IKapBoardPINVOKE.IKStatus_OpenBoardFail_get();
  public static readonly int IKStatus_TimeOut = IKapBoardPINVOKE.IKStatus_TimeOut_get();
  public static readonly int IKStatus_WinError = IKapBoardPINVOKE.IKStatus_WinError_get();
  public static readonly int IKStatus_BoardNotOpen = IKapBoardPINVOKE.IKStatus_BoardNotOpen_get();
  public static readonly int IKStatus_ConfigFilePathInvalid = IKapBoardPINVOKE.IKStatus_ConfigFilePathInvalid_get();
  public static readonly int IKStatus_ConfigParameterInvalid = IKapBoardPINVOKE.IKStatus_ConfigParameterInvalid_get();
  public static readonly int IKStatus_ZLP = IKapBoardPINVOKE.IKStatus_ZLP_get();
  public static readonly int IKStatus_ThreadUnsetup = IKapBoardPINVOKE.IKStatus_ThreadUnsetup_get();
  public static readonly int IKStatus_ThreadExist = IKapBoardPINVOKE.IKStatus_ThreadExist_get();
  public static readonly int IKStatus_CameraUnsupport = IKapBoardPINVOKE.IKStatus_CameraUnsupport_get();
  public static readonly int IKStatus_XMLFileLoadFail = IKapBoardPINVOKE.IKStatus_XMLFileLoadFail_get();
  public static readonly int IKStatus_NodeNotExist = IKapBoardPINVOKE.IKStatus_NodeNotExist_get();
  public static readonly int IKStatus_WriteSerialFail = IKapBoardPINVOKE.IKStatus_WriteSerialFail_get();
  public static readonly int IKStatus_CommandNotExist = IKapBoardPINVOKE.IKStatus_CommandNotExist_get();
  public static readonly int IKStatus_CommandCollision = IKapBoardPINVOKE.IKStatus_CommandCollision_get();
  public static readonly int IKStatus_CommandMissRequirement = IKapBoardPINVOKE.IKStatus_CommandMissRequirement_get();
  public static readonly int IKStatus_CommandNotAllow = IKapBoardPINVOKE.IKStatus_CommandNotAllow_get();
  public static readonly int IKStatus_CommandSyntaxError = IKapBoardPINVOKE.IKStatus_CommandSyntaxError_get();
  public static readonly int IKStatus_NodeTypeDismatch = IKapBoardPINVOKE.IKStatus_NodeTypeDismatch_get();
  public static readonly int IKStatus_FeatureUnSupport = IKapBoardPINVOKE.IKStatus_FeatureUnSupport_get();
  public static readonly int IKStatus_CommandResultNoExit = IKapBoardPINVOKE.IKStatus_CommandResultNoExit_get();
  public static readonly int IKStatus_CLRegPathNotFound = IKapBoardPINVOKE.IKStatus_CLRegPathNotFound_get();
  public static readonly int IKStatus_CLDLLNotFound = IKapBoardPINVOKE.IKStatus_CLDLLNotFound_get();
  public static readonly int IKStatus_CameraNotFound = IKapBoardPINVOKE.IKStatus_CameraNotFound_get();
  /// <summary>
  /// If IKapGetBoardName reports this status and has written a size back through resourceNameSize,
  /// that size is a natural capacity for a larger StringBuilder on a retry.
  /// </summary>
  public static readonly int IKStatus_BufferTooSmall = IKapBoardPINVOKE.IKStatus_BufferTooSmall_get();
  public static readonly int IKStatus_BaudrateNotSupport = IKapBoardPINVOKE.IKStatus_BaudrateNotSupport_get();
  public static readonly int IKStatus_CameraInUse = IKapBoardPINVOKE.IKStatus_CameraInUse_get();
  public static readonly int IKStatus_FPGA_EraseFlashFail = IKapBoardPINVOKE.IKStatus_FPGA_EraseFlashFail_get();
  public static readonly int IKStatus_FPGA_CheckFail = IKapBoardPINVOKE.IKStatus_FPGA_CheckFail_get();
  public static readonly int IKStatus_BoardNotBindingCOM = IKapBoardPINVOKE.IKStatus_BoardNotBindingCOM_get();
  public static readonly int IKStatus_ReadRegFail = IKapBoardPINVOKE.IKStatus_ReadRegFail_get();
  public static readonly int IKStatus_Invalid_Mutex = IKapBoardPINVOKE.IKStatus_Invalid_Mutex_get();
  public static readonly int IKStatus_Mutex_Locked = IKapBoardPINVOKE.IKStatus_Mutex_Locked_get();
  public static readonly int IKStatus_Invalid_Handle = IKapBoardPINVOKE.IKStatus_Invalid_Handle_get();
  public static readonly int IKStatus_Set_Info_Error = IKapBoardPINVOKE.IKStatus_Set_Info_Error_get();
  public static readonly int IKStatus_Grab_Pending = IKapBoardPINVOKE.IKStatus_Grab_Pending_get();
  public static readonly int IKStatus_Insufficient_Resource = IKapBoardPINVOKE.IKStatus_Insufficient_Resource_get();
  public static readonly int IKStatus_Grab_Abort = IKapBoardPINVOKE.IKStatus_Grab_Abort_get();
  public static readonly int IKStatus_Need_Reboot = IKapBoardPINVOKE.IKStatus_Need_Reboot_get();
  public static readonly int IKStatus_Need_Restart = IKapBoardPINVOKE.IKStatus_Need_Restart_get();
  public static readonly int IKStatus_Not_Implement = IKapBoardPINVOKE.IKStatus_Not_Implement_get();
  public static readonly int IKStatus_Not_In_Callback = IKapBoardPINVOKE.IKStatus_Not_In_Callback_get();
  public static readonly int IKStatus_Not_Match_Driver_Version = IKapBoardPINVOKE.IKStatus_Not_Match_Driver_Version_get();
  public static readonly int IKStatus_Prm_Not_Available = IKapBoardPINVOKE.IKStatus_Prm_Not_Available_get();
  public static readonly int IKStatus_Prm_Locked = IKapBoardPINVOKE.IKStatus_Prm_Locked_get();
  public static readonly int IKStatus_Logic_Error = IKapBoardPINVOKE.IKStatus_Logic_Error_get();
  public static readonly int IKStatus_Out_Of_Bounds = IKapBoardPINVOKE.IKStatus_Out_Of_Bounds_get();
  public static readonly int IKStatus_Dvp_Error = IKapBoardPINVOKE.IKStatus_Dvp_Error_get();
  /// <summary>
  /// This is the last field. All fields are initialized in textual order, so a getter that fails
  /// here still fails the whole type initializer, even though every field above it has already been
  /// read.
  /// </summary>
  public static readonly int IKStatus_Prm_Write_Only = IKapBoardPINVOKE.IKStatus_Prm_Write_Only_get();

}

}
