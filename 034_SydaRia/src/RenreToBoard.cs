using System;

namespace SydaRia {
/// <summary>
/// Managed face of the native board driver. Every method hands its arguments straight to
/// RenreToBoardPINVOKE and returns the native result unchanged, so callers must check each int
/// result themselves; no method here throws on a failed status.
/// </summary>
public class RenreToBoard {
  public static int RenreToGetVersion(ref uint version) {
    return RenreToBoardPINVOKE.RenreToGetVersion(ref version);
  }

  /// <summary>
  /// resourceCount is an out value written by the driver. Its incoming value is not used by this
  /// wrapper.
  /// </summary>
  public static int RenreToGetBoardCount(uint resourceType, ref uint resourceCount) {
    return RenreToBoardPINVOKE.RenreToGetBoardCount(resourceType, ref resourceCount);
  }

  /// <summary>
  /// resourceNameSize is passed by ref so the native side can write a size back. The
  /// StringBuilder's capacity is what the native code can write into, so keep the two consistent.
  /// </summary>
  public static int RenreToGetBoardName(uint resourceType, uint resourceIndex, System.Text.StringBuilder resourceName, ref uint resourceNameSize) {
    return RenreToBoardPINVOKE.RenreToGetBoardName(resourceType, resourceIndex, resourceName, ref resourceNameSize);
  }

  /// <summary>
  /// Returns the raw native handle as an IntPtr. Nothing here wraps or frees it, so each handle
  /// from an open call must be passed to RenreToClose by the caller.
  /// </summary>
  public static IntPtr RenreToOpen(uint resourceType, uint resourceIndex) {
    return RenreToBoardPINVOKE.RenreToOpen(resourceType, resourceIndex);
  }

  /// <summary>
  /// Unlike most methods here, this open call checks SWIG's pending-exception slot after the native
  /// call returns. An error raised on the native side therefore surfaces as a managed exception,
  /// and no handle is returned in that case.
  /// </summary>
  public static IntPtr RenreToOpenCXP(uint resourceType, uint resourceIndex, RENRETO_CXP_BOARD_INFO info) {
    IntPtr ret = RenreToBoardPINVOKE.RenreToOpenCXP(resourceType, resourceIndex, RENRETO_CXP_BOARD_INFO.getCPtr(info));
    // This check must stay directly after the native call. Any other call into the wrapper before
    // it could raise or clear the pending exception and lose this one.
    if (RenreToBoardPINVOKE.SWIGPendingException.Pending) throw RenreToBoardPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same pattern as RenreToOpenCXP: the native call may leave a pending exception, which is
  /// rethrown here instead of returning the handle.
  /// </summary>
  public static IntPtr RenreToOpenGVB(uint resourceType, uint resourceIndex, RENRETO_GVB_BOARD_INFO info) {
    IntPtr ret = RenreToBoardPINVOKE.RenreToOpenGVB(resourceType, resourceIndex, RENRETO_GVB_BOARD_INFO.getCPtr(info));
    if (RenreToBoardPINVOKE.SWIGPendingException.Pending) throw RenreToBoardPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The info pointer goes through untouched. Its layout and lifetime are the caller's
  /// responsibility, because no marshalling happens in this method.
  /// </summary>
  public static IntPtr RenreToOpenWithSpecificInfo(IntPtr info) {
    return RenreToBoardPINVOKE.RenreToOpenWithSpecificInfo(info);
  }

  /// <summary>
  /// After this call the handle must not be passed to any other method here. The wrapper keeps no
  /// state that could detect a stale handle.
  /// </summary>
  public static int RenreToClose(IntPtr hDev) {
    return RenreToBoardPINVOKE.RenreToClose(hDev);
  }

  public static int RenreToLoadConfigurationFromFile(IntPtr hDev, string lpFileName) {
    return RenreToBoardPINVOKE.RenreToLoadConfigurationFromFile(hDev, lpFileName);
  }

  public static int RenreToSaveConfigurationToFile(IntPtr hDev, string lpFileName) {
    return RenreToBoardPINVOKE.RenreToSaveConfigurationToFile(hDev, lpFileName);
  }

  /// <summary>
  /// uType selects the parameter, normally one of the IKP_ fields below. The value comes back
  /// through npValue, and the result is the native status.
  /// </summary>
  public static int RenreToGetInfo(IntPtr hDev, uint uType, ref int npValue) {
    return RenreToBoardPINVOKE.RenreToGetInfo(hDev, uType, ref npValue);
  }

  /// <summary>
  /// 64-bit variant of RenreToGetInfo for parameters whose values do not fit in an int.
  /// </summary>
  public static int RenreToGetInfo64(IntPtr hDev, uint uType, ref long npValue) {
    return RenreToBoardPINVOKE.RenreToGetInfo64(hDev, uType, ref npValue);
  }

  /// <summary>
  /// Writes a 32-bit value. For wider values use RenreToSetInfo64.
  /// </summary>
  public static int RenreToSetInfo(IntPtr hDev, uint uType, int nValue) {
    return RenreToBoardPINVOKE.RenreToSetInfo(hDev, uType, nValue);
  }

  public static int RenreToSetInfo64(IntPtr hDev, uint uType, long nValue) {
    return RenreToBoardPINVOKE.RenreToSetInfo64(hDev, uType, nValue);
  }

  /// <summary>
  /// fEventFunc is handed to native code as a bare pointer. If it comes from
  /// Marshal.GetFunctionPointerForDelegate, the delegate must be kept referenced until
  /// RenreToUnRegisterCallback. The runtime does not know native code holds the pointer, so the
  /// delegate could be collected while events still arrive.
  /// </summary>
  public static int RenreToRegisterCallback(IntPtr hDev, uint uEventType, IntPtr fEventFunc, IntPtr pContext) {
    return RenreToBoardPINVOKE.RenreToRegisterCallback(hDev, uEventType, fEventFunc, pContext);
  }

  /// <summary>
  /// Unregisters by event type only, so one registration per event type is what can be removed
  /// here.
  /// </summary>
  public static int RenreToUnRegisterCallback(IntPtr hDev, uint uEventType) {
    return RenreToBoardPINVOKE.RenreToUnRegisterCallback(hDev, uEventType);
  }

  public static int RenreToStartGrab(IntPtr hDev, int nFrameCount) {
    return RenreToBoardPINVOKE.RenreToStartGrab(hDev, nFrameCount);
  }

  public static int RenreToStopGrab(IntPtr hDev) {
    return RenreToBoardPINVOKE.RenreToStopGrab(hDev);
  }

  public static int RenreToWaitGrab(IntPtr hDev) {
    return RenreToBoardPINVOKE.RenreToWaitGrab(hDev);
  }

  public static int RenreToClearGrab(IntPtr hDev) {
    return RenreToBoardPINVOKE.RenreToClearGrab(hDev);
  }

  /// <summary>
  /// pFrameIndex is written by the native side when a frame is ready. The timeout is passed as a
  /// 64-bit value in milliseconds, as the parameter name says.
  /// </summary>
  public static int RenreToWaitOneFrameReady(IntPtr hDev, ref int pFrameIndex, long timeout_ms) {
    return RenreToBoardPINVOKE.RenreToWaitOneFrameReady(hDev, ref pFrameIndex, timeout_ms);
  }

  /// <summary>
  /// pAddress is filled by the native side. The pointer refers to driver memory, so it is valid
  /// only while the handle is open.
  /// </summary>
  public static int RenreToGetBufferAddress(IntPtr hDev, int nFrameNum, ref IntPtr pAddress) {
    return RenreToBoardPINVOKE.RenreToGetBufferAddress(hDev, nFrameNum, ref pAddress);
  }

  /// <summary>
  /// The wrapper neither pins nor copies the memory behind pAddress. Memory handed to the board
  /// must stay valid and fixed in place for as long as the board may use it.
  /// </summary>
  public static int RenreToSetBufferAddress(IntPtr hDev, int nFrameNum, IntPtr pAddress) {
    return RenreToBoardPINVOKE.RenreToSetBufferAddress(hDev, nFrameNum, pAddress);
  }

  /// <summary>
  /// Same contract as RenreToSetBufferAddress: the pointer is passed through and its memory stays
  /// owned by the caller.
  /// </summary>
  public static int RenreToSetDvpBufferAddress(IntPtr hDev, int nFrameNum, IntPtr pAddress) {
    return RenreToBoardPINVOKE.RenreToSetDvpBufferAddress(hDev, nFrameNum, pAddress);
  }

  /// <summary>
  /// The status object is passed by its native pointer (getCPtr), so the driver fills the same
  /// native memory the managed object wraps.
  /// </summary>
  public static int RenreToGetBufferStatus(IntPtr hDev, int nFrameNum, IKAPBUFFERSTATUS pRenreToBufferStatus) {
    return RenreToBoardPINVOKE.RenreToGetBufferStatus(hDev, nFrameNum, IKAPBUFFERSTATUS.getCPtr(pRenreToBufferStatus));
  }

  /// <summary>
  /// Extended form of RenreToGetBufferStatus, filled through its native pointer in the same way.
  /// </summary>
  public static int RenreToGetBufferStatusEx(IntPtr hDev, int nFrameNum, IKAPBUFFERSTATUSEX pRenreToBufferStatusEx) {
    return RenreToBoardPINVOKE.RenreToGetBufferStatusEx(hDev, nFrameNum, IKAPBUFFERSTATUSEX.getCPtr(pRenreToBufferStatusEx));
  }

  public static int RenreToReleaseBuffer(IntPtr hDev, int nFrameNum) {
    return RenreToBoardPINVOKE.RenreToReleaseBuffer(hDev, nFrameNum);
  }

  public static int RenreToGetCameraStatus(IntPtr hDev, ref int npValue) {
    return RenreToBoardPINVOKE.RenreToGetCameraStatus(hDev, ref npValue);
  }

  /// <summary>
  /// Returns nothing: the error details land in pRenreToErrorInfo. bErrorReset is passed on to
  /// tell the driver whether to reset the stored error.
  /// </summary>
  public static void RenreToGetLastError(IKAPERRORINFO pRenreToErrorInfo, bool bErrorReset) {
    RenreToBoardPINVOKE.RenreToGetLastError(IKAPERRORINFO.getCPtr(pRenreToErrorInfo), bErrorReset);
  }

  public static int RenreToGetSerialPort(IntPtr hDev, ref int npPortNumber) {
    return RenreToBoardPINVOKE.RenreToGetSerialPort(hDev, ref npPortNumber);
  }

  public static int RenreToGetFrameRate(IntPtr hDev, ref double dpFrameRate) {
    return RenreToBoardPINVOKE.RenreToGetFrameRate(hDev, ref dpFrameRate);
  }

  /// <summary>
  /// nFlag takes the save-option values further down, such as the IKP_JPEG_, IKP_TIFF_, IKP_PNG_
  /// and IKP_SAVE_BUFFER_RED_BLUE_SWAP fields.
  /// </summary>
  public static int RenreToSaveBuffer(IntPtr hDev, int nFrameNum, string fileName, int nFlag) {
    return RenreToBoardPINVOKE.RenreToSaveBuffer(hDev, nFrameNum, fileName, nFlag);
  }

  public static int RenreToLoadBuffer(IntPtr hDev, int nFrameNum, string fileName) {
    return RenreToBoardPINVOKE.RenreToLoadBuffer(hDev, nFrameNum, fileName);
  }

  public static int RenreToPrepareGrab(IntPtr hDev) {
    return RenreToBoardPINVOKE.RenreToPrepareGrab(hDev);
  }

  /// <summary>
  /// id and cnt are ref so the native side can write them back. The info struct is filled through
  /// its native pointer.
  /// </summary>
  public static int RenreToGetCentralLine(IntPtr hDev, ref uint id, RENRETO_CENTRAL_INFO info, ref uint cnt) {
    return RenreToBoardPINVOKE.RenreToGetCentralLine(hDev, ref id, RENRETO_CENTRAL_INFO.getCPtr(info), ref cnt);
  }

  /// <summary>
  /// All IKP_, IKEvent_, IKBoard, IK_RTN_ and IKStatus_ fields are static readonly, not const. Each
  /// one calls a native getter while the class is being initialized. As a result, the first use of
  /// any member of this class loads the native library. If that fails, a
  /// TypeInitializationException is thrown and the class stays unusable. Because the values are
  /// only known at run time, these fields also cannot be used as switch case labels or attribute
  /// arguments.
  /// </summary>
  public static readonly int IKP_IMAGE_WIDTH = RenreToBoardPINVOKE.IKP_IMAGE_WIDTH_get();
  public static readonly int IKP_IMAGE_HEIGHT = RenreToBoardPINVOKE.IKP_IMAGE_HEIGHT_get();
  public static readonly int IKP_DATA_FORMAT = RenreToBoardPINVOKE.IKP_DATA_FORMAT_get();
  public static readonly int IKP_BOARD_BIT = RenreToBoardPINVOKE.IKP_BOARD_BIT_get();
  public static readonly int IKP_TIME_OUT = RenreToBoardPINVOKE.IKP_TIME_OUT_get();
  public static readonly int IKP_SCAN_TYPE = RenreToBoardPINVOKE.IKP_SCAN_TYPE_get();
  public static readonly int IKP_FPGA_VERSION = RenreToBoardPINVOKE.IKP_FPGA_VERSION_get();
  public static readonly int IKP_INTERNEL_BUFFER_SIZE = RenreToBoardPINVOKE.IKP_INTERNEL_BUFFER_SIZE_get();
  public static readonly int IKP_FRAME_SIZE = RenreToBoardPINVOKE.IKP_FRAME_SIZE_get();
  public static readonly int IKP_IMAGE_TYPE = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_get();
  public static readonly int IKP_FRAME_COUNT = RenreToBoardPINVOKE.IKP_FRAME_COUNT_get();
  public static readonly int IKP_FRAME_TRANSFER_MODE = RenreToBoardPINVOKE.IKP_FRAME_TRANSFER_MODE_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR = RenreToBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_get();
  public static readonly int IKP_GRAB_MODE = RenreToBoardPINVOKE.IKP_GRAB_MODE_get();
  public static readonly int IKP_FRAME_TIME_STAMP_LOW = RenreToBoardPINVOKE.IKP_FRAME_TIME_STAMP_LOW_get();
  public static readonly int IKP_FRAME_TIME_STAMP_HIGH = RenreToBoardPINVOKE.IKP_FRAME_TIME_STAMP_HIGH_get();
  public static readonly int IKP_BLOCK_TIME_STAMP_LOW = RenreToBoardPINVOKE.IKP_BLOCK_TIME_STAMP_LOW_get();
  public static readonly int IKP_BLOCK_TIME_STAMP_HIGH = RenreToBoardPINVOKE.IKP_BLOCK_TIME_STAMP_HIGH_get();
  public static readonly int IKP_TAP_NUMBER = RenreToBoardPINVOKE.IKP_TAP_NUMBER_get();
  public static readonly int IKP_TAP_ARRANGEMENT = RenreToBoardPINVOKE.IKP_TAP_ARRANGEMENT_get();
  public static readonly int IKP_BAYER_PATTERN = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_get();
  public static readonly int IKP_PIXEL_CLOCK = RenreToBoardPINVOKE.IKP_PIXEL_CLOCK_get();
  public static readonly int IKP_DATA_VALID_ENABLE = RenreToBoardPINVOKE.IKP_DATA_VALID_ENABLE_get();
  public static readonly int IKP_CC1_SOURCE = RenreToBoardPINVOKE.IKP_CC1_SOURCE_get();
  public static readonly int IKP_CC2_SOURCE = RenreToBoardPINVOKE.IKP_CC2_SOURCE_get();
  public static readonly int IKP_CC3_SOURCE = RenreToBoardPINVOKE.IKP_CC3_SOURCE_get();
  public static readonly int IKP_CC4_SOURCE = RenreToBoardPINVOKE.IKP_CC4_SOURCE_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_get();
  public static readonly int IKP_GENERAL_INPUT1_SAMPLE_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_SAMPLE_MODE_get();
  public static readonly int IKP_GENERAL_INPUT1_PROTECT_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_PROTECT_MODE_get();
  public static readonly int IKP_GENERAL_INPUT1_MINIMUM_INTERVAL = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_MINIMUM_INTERVAL_get();
  public static readonly int IKP_GENERAL_INPUT2_SAMPLE_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_SAMPLE_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_PROTECT_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_PROTECT_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_MINIMUM_INTERVAL = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_MINIMUM_INTERVAL_get();
  public static readonly int IKP_SHAFT_ENCODER1_PULSE_DROP = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_PULSE_DROP_get();
  public static readonly int IKP_SHAFT_ENCODER1_PROTECT_MODE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_PROTECT_MODE_get();
  public static readonly int IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_MINIMUM_INTERVAL_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_FREQUENCY = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_FREQUENCY_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT1_SOURCE = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT1_SOURCE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT2_SOURCE = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT2_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT1_SOURCE = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT1_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT2_SOURCE = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT2_SOURCE_get();
  public static readonly int IKP_INTEGRATION_METHOD = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_get();
  public static readonly int IKP_INTEGRATION_PARAM1 = RenreToBoardPINVOKE.IKP_INTEGRATION_PARAM1_get();
  public static readonly int IKP_INTEGRATION_PARAM2 = RenreToBoardPINVOKE.IKP_INTEGRATION_PARAM2_get();
  public static readonly int IKP_INTEGRATION_PARAM3 = RenreToBoardPINVOKE.IKP_INTEGRATION_PARAM3_get();
  public static readonly int IKP_INTEGRATION_PARAM4 = RenreToBoardPINVOKE.IKP_INTEGRATION_PARAM4_get();
  public static readonly int IKP_INTEGRATION_POLARITY1 = RenreToBoardPINVOKE.IKP_INTEGRATION_POLARITY1_get();
  public static readonly int IKP_INTEGRATION_POLARITY2 = RenreToBoardPINVOKE.IKP_INTEGRATION_POLARITY2_get();
  public static readonly int IKP_STROBE_METHOD = RenreToBoardPINVOKE.IKP_STROBE_METHOD_get();
  public static readonly int IKP_STROBE_PARAM1 = RenreToBoardPINVOKE.IKP_STROBE_PARAM1_get();
  public static readonly int IKP_STROBE_PARAM2 = RenreToBoardPINVOKE.IKP_STROBE_PARAM2_get();
  public static readonly int IKP_STROBE_PARAM3 = RenreToBoardPINVOKE.IKP_STROBE_PARAM3_get();
  public static readonly int IKP_STROBE_PARAM4 = RenreToBoardPINVOKE.IKP_STROBE_PARAM4_get();
  public static readonly int IKP_STROBE_POLARITY = RenreToBoardPINVOKE.IKP_STROBE_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT1_POLARITY = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT1_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT1_DELAY = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT1_DELAY_get();
  public static readonly int IKP_GENERAL_OUTPUT2_POLARITY = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT2_POLARITY_get();
  public static readonly int IKP_GENERAL_OUTPUT2_DELAY = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT2_DELAY_get();
  public static readonly int IKP_GENERAL_INPUT1_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_TRIGGER_MODE_get();
  public static readonly int IKP_GENERAL_INPUT2_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_SYNC1_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_BOARD_SYNC1_TRIGGER_MODE_get();
  public static readonly int IKP_BOARD_SYNC2_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_BOARD_SYNC2_TRIGGER_MODE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CHANNEL = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_CHANNEL_get();
  public static readonly int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_get();
  public static readonly int IKP_PCB_VERSION = RenreToBoardPINVOKE.IKP_PCB_VERSION_get();
  public static readonly int IKP_LVAL_FILTER = RenreToBoardPINVOKE.IKP_LVAL_FILTER_get();
  public static readonly int IKP_FRAME_TRANSFER_PERIOD = RenreToBoardPINVOKE.IKP_FRAME_TRANSFER_PERIOD_get();
  public static readonly int IKP_LINE_TRANSFER_PERIOD = RenreToBoardPINVOKE.IKP_LINE_TRANSFER_PERIOD_get();
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT = RenreToBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_get();
  public static readonly int IKP_IMAGE_OFFSET_X = RenreToBoardPINVOKE.IKP_IMAGE_OFFSET_X_get();
  public static readonly int IKP_GENERAL_INPUT1_POLARITY = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_POLARITY_get();
  public static readonly int IKP_GENERAL_INPUT1_MIN_WIDTH = RenreToBoardPINVOKE.IKP_GENERAL_INPUT1_MIN_WIDTH_get();
  public static readonly int IKP_GENERAL_INPUT2_POLARITY = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_POLARITY_get();
  public static readonly int IKP_GENERAL_INPUT2_MIN_WIDTH = RenreToBoardPINVOKE.IKP_GENERAL_INPUT2_MIN_WIDTH_get();
  public static readonly int IKP_CAMERA_PIXEL_CLOCK = RenreToBoardPINVOKE.IKP_CAMERA_PIXEL_CLOCK_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_WIDTH = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_WIDTH_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_PERIOD = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_PERIOD_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_COUNT = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_COUNT_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_START = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_START_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_DELAY = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_DELAY_get();
  public static readonly int IKP_SFOTWARE_TRIGGER_POLARITY = RenreToBoardPINVOKE.IKP_SFOTWARE_TRIGGER_POLARITY_get();
  public static readonly int IKP_GRAB_STATUS = RenreToBoardPINVOKE.IKP_GRAB_STATUS_get();
  public static readonly int IKP_CHECK_FRAME_VALID_SIGNAL = RenreToBoardPINVOKE.IKP_CHECK_FRAME_VALID_SIGNAL_get();
  public static readonly int IKP_PIXEL_CLOCK_POLLING_TIME = RenreToBoardPINVOKE.IKP_PIXEL_CLOCK_POLLING_TIME_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_get();
  public static readonly int IKP_IMAGE_ROI_X = RenreToBoardPINVOKE.IKP_IMAGE_ROI_X_get();
  public static readonly int IKP_SHAFT_ENCODER1_MIN_WIDTH = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_MIN_WIDTH_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIRECTION = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIRECTION_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_get();
  public static readonly int IKP_FRAME_SIZE_64_LOW = RenreToBoardPINVOKE.IKP_FRAME_SIZE_64_LOW_get();
  public static readonly int IKP_FRAME_SIZE_64_HIGH = RenreToBoardPINVOKE.IKP_FRAME_SIZE_64_HIGH_get();
  public static readonly int IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_OUTTER_MODE_FRAME_COUNT_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_get();
  public static readonly int IKP_CURRENT_BUFFER_INDEX = RenreToBoardPINVOKE.IKP_CURRENT_BUFFER_INDEX_get();
  public static readonly int IKP_WATCHDOG_TIMEOUT = RenreToBoardPINVOKE.IKP_WATCHDOG_TIMEOUT_get();
  public static readonly int IKP_WATCHDOG_START = RenreToBoardPINVOKE.IKP_WATCHDOG_START_get();
  public static readonly int IKP_WATCHDOG_STOP = RenreToBoardPINVOKE.IKP_WATCHDOG_STOP_get();
  public static readonly int IKP_WATCHDOG_RESET = RenreToBoardPINVOKE.IKP_WATCHDOG_RESET_get();
  public static readonly int IKP_WATCHDOG_OUTPUT_TIME = RenreToBoardPINVOKE.IKP_WATCHDOG_OUTPUT_TIME_get();
  public static readonly int IKP_MULTIPLE_LIGHT_COUNT = RenreToBoardPINVOKE.IKP_MULTIPLE_LIGHT_COUNT_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_get();
  public static readonly int IKP_RGBD_EXTENDED_MODE = RenreToBoardPINVOKE.IKP_RGBD_EXTENDED_MODE_get();
  public static readonly int IKP_BOARD_SYNC1_DEBOUNCE = RenreToBoardPINVOKE.IKP_BOARD_SYNC1_DEBOUNCE_get();
  public static readonly int IKP_BOARD_SYNC2_DEBOUNCE = RenreToBoardPINVOKE.IKP_BOARD_SYNC2_DEBOUNCE_get();
  public static readonly int IKP_CHUNK_COUNT_MINIMUM = RenreToBoardPINVOKE.IKP_CHUNK_COUNT_MINIMUM_get();
  public static readonly int IKP_OVERLAPPED_HEIGHT = RenreToBoardPINVOKE.IKP_OVERLAPPED_HEIGHT_get();
  public static readonly int IKP_FRAME_ACTIVE_AUTO_BLANK = RenreToBoardPINVOKE.IKP_FRAME_ACTIVE_AUTO_BLANK_get();
  public static readonly int IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_MULTIPlY_FACTOR_ANY_get();
  public static readonly int IKP_IMAGE_HEIGHT_2ND = RenreToBoardPINVOKE.IKP_IMAGE_HEIGHT_2ND_get();
  public static readonly int IKP_IMAGE_PIXEL_FORMAT_PFNC = RenreToBoardPINVOKE.IKP_IMAGE_PIXEL_FORMAT_PFNC_get();
  public static readonly int IKP_GRAB_THREAD_AFFINITY = RenreToBoardPINVOKE.IKP_GRAB_THREAD_AFFINITY_get();
  public static readonly int IKP_MESSAGE_THREAD_AFFINITY = RenreToBoardPINVOKE.IKP_MESSAGE_THREAD_AFFINITY_get();
  public static readonly int IKP_ORIGIN_IMAGE_WIDTH = RenreToBoardPINVOKE.IKP_ORIGIN_IMAGE_WIDTH_get();
  public static readonly int IKP_ROI_ENABLE = RenreToBoardPINVOKE.IKP_ROI_ENABLE_get();
  public static readonly int IKP_MULTI_FRAME_FUSION_COUNT = RenreToBoardPINVOKE.IKP_MULTI_FRAME_FUSION_COUNT_get();
  public static readonly int IKP_DDR_EMPTY_BUFFER_SIZE = RenreToBoardPINVOKE.IKP_DDR_EMPTY_BUFFER_SIZE_get();
  public static readonly int IKP_ENABLE_GPU_DIRECT_FOR_VIDEO = RenreToBoardPINVOKE.IKP_ENABLE_GPU_DIRECT_FOR_VIDEO_get();
  public static readonly int IKP_MULTIPLE_LIGHT_OUTPUT_MODE = RenreToBoardPINVOKE.IKP_MULTIPLE_LIGHT_OUTPUT_MODE_get();
  public static readonly int IKP_OVERLAPPED_HEIGHT_MODE = RenreToBoardPINVOKE.IKP_OVERLAPPED_HEIGHT_MODE_get();
  public static readonly int IKP_FRAME_CONCATENATION_COUNT = RenreToBoardPINVOKE.IKP_FRAME_CONCATENATION_COUNT_get();
  public static readonly int IKP_FPGA_SERIAL_NUMBER = RenreToBoardPINVOKE.IKP_FPGA_SERIAL_NUMBER_get();
  public static readonly int IKP_PCIE_LINK_STATE = RenreToBoardPINVOKE.IKP_PCIE_LINK_STATE_get();
  public static readonly int IKP_PCIE_SPEED_MISS_REQUIREMENT = RenreToBoardPINVOKE.IKP_PCIE_SPEED_MISS_REQUIREMENT_get();
  public static readonly int IKP_PCI_CONFIGURATION = RenreToBoardPINVOKE.IKP_PCI_CONFIGURATION_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT1_DELAY_IN_LINES_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT2_DELAY_IN_LINES_get();
  public static readonly int IKP_EVENT_INPUT_INTERNAL_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTERNAL_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_1_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_2_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_2_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_A_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_B_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_BOARD_SYNC_IN_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_1_COUNT_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_2_COUNT_get();
  public static readonly int IKP_RCV_MORE_DATA_IN_TRIGGER_MODE = RenreToBoardPINVOKE.IKP_RCV_MORE_DATA_IN_TRIGGER_MODE_get();
  public static readonly int IKP_DISABLE_IO_EVENT = RenreToBoardPINVOKE.IKP_DISABLE_IO_EVENT_get();
  public static readonly int IKP_PUBLIC_VERSION_SUPPORT = RenreToBoardPINVOKE.IKP_PUBLIC_VERSION_SUPPORT_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_LIMIT_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_TYPE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_WIDTH_get();
  public static readonly int IKP_CL_VALID_COLUMN = RenreToBoardPINVOKE.IKP_CL_VALID_COLUMN_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE = RenreToBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION = RenreToBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_get();
  public static readonly int IKP_FPGA_SERIAL_NUMBER_HIGH = RenreToBoardPINVOKE.IKP_FPGA_SERIAL_NUMBER_HIGH_get();
  public static readonly int IKP_CL_LONG_CABLE_WORKING_MODE = RenreToBoardPINVOKE.IKP_CL_LONG_CABLE_WORKING_MODE_get();
  public static readonly int IKP_CL_GPIO_ENABLE = RenreToBoardPINVOKE.IKP_CL_GPIO_ENABLE_get();
  public static readonly int IKP_CL_CLOCK_DELAY_X = RenreToBoardPINVOKE.IKP_CL_CLOCK_DELAY_X_get();
  public static readonly int IKP_CL_CLOCK_DELAY_Y = RenreToBoardPINVOKE.IKP_CL_CLOCK_DELAY_Y_get();
  public static readonly int IKP_CL_CLOCK_DELAY_Z = RenreToBoardPINVOKE.IKP_CL_CLOCK_DELAY_Z_get();
  public static readonly int IKP_CXP_TEST_IMAGE = RenreToBoardPINVOKE.IKP_CXP_TEST_IMAGE_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_SELECTOR = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_SELECTOR_get();
  public static readonly int IKP_LAST_FRAME_INDEX = RenreToBoardPINVOKE.IKP_LAST_FRAME_INDEX_get();
  public static readonly int IKP_CXP_VOLTAGE_SUPPLY_STATUS = RenreToBoardPINVOKE.IKP_CXP_VOLTAGE_SUPPLY_STATUS_get();
  public static readonly int IKP_CXP_POWER_SWITCH = RenreToBoardPINVOKE.IKP_CXP_POWER_SWITCH_get();
  public static readonly int IKP_CXP_POWER_STATUS = RenreToBoardPINVOKE.IKP_CXP_POWER_STATUS_get();
  public static readonly int IKP_CXP_SENSE_CURRENT = RenreToBoardPINVOKE.IKP_CXP_SENSE_CURRENT_get();
  public static readonly int IKP_CXP_BUS_VOLTAGE = RenreToBoardPINVOKE.IKP_CXP_BUS_VOLTAGE_get();
  public static readonly int IKP_CXP_RESET_OCP = RenreToBoardPINVOKE.IKP_CXP_RESET_OCP_get();
  public static readonly int IKP_CXP_SENSE_VOLTAGE_HIGH = RenreToBoardPINVOKE.IKP_CXP_SENSE_VOLTAGE_HIGH_get();
  public static readonly int IKP_CXP_SENSE_VOLTAGE_LOW = RenreToBoardPINVOKE.IKP_CXP_SENSE_VOLTAGE_LOW_get();
  public static readonly int IKP_CXP_SUPPLY_VOLTAGE_LOW = RenreToBoardPINVOKE.IKP_CXP_SUPPLY_VOLTAGE_LOW_get();
  public static readonly int IKP_CXP_SUPPLY_CURRENT_LOW = RenreToBoardPINVOKE.IKP_CXP_SUPPLY_CURRENT_LOW_get();
  public static readonly int IKP_CXP_FPGA_FRAME_TIMEOUT = RenreToBoardPINVOKE.IKP_CXP_FPGA_FRAME_TIMEOUT_get();
  public static readonly int IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE = RenreToBoardPINVOKE.IKP_CXP_FPGA_FRAME_TIMEOUT_MULTIPLE_get();
  public static readonly int IKP_CXP_CRC_ERROR_COUNT = RenreToBoardPINVOKE.IKP_CXP_CRC_ERROR_COUNT_get();
  public static readonly int IKP_CXP_PoCXP_CHANNEL = RenreToBoardPINVOKE.IKP_CXP_PoCXP_CHANNEL_get();
  public static readonly int IKP_CXP_PoCXP_LOCKED_VOLTAGE = RenreToBoardPINVOKE.IKP_CXP_PoCXP_LOCKED_VOLTAGE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_DEBOUNCE = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_DEBOUNCE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MAX = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_RESET = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_RESET_get();
  public static readonly int IKP_SHAFT_ENCODER_TICK_COUNT = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_TICK_COUNT_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_COUNT = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_COUNT_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MAX = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_RESET = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_RESET_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_COUNT_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT1_THRESHOLD = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT1_THRESHOLD_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT2_THRESHOLD = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT2_THRESHOLD_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_get();
  public static readonly int IKP_GVB_FIRMWARE_TYPE = RenreToBoardPINVOKE.IKP_GVB_FIRMWARE_TYPE_get();
  public static readonly int IKP_CXP_TEMPERATURE = RenreToBoardPINVOKE.IKP_CXP_TEMPERATURE_get();
  public static readonly int IKP_GVB_TEMPERATURE = RenreToBoardPINVOKE.IKP_GVB_TEMPERATURE_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT1_SOURCE_CHANNEL_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT2_SOURCE_CHANNEL_get();
  public static readonly int IKP_CXP_GENERAL_INPUT1_TYPE = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT1_TYPE_get();
  public static readonly int IKP_CXP_GENERAL_INPUT2_TYPE = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT2_TYPE_get();
  public static readonly int IKP_CXP_TRANSFER_CHANNEL_SELECTOR = RenreToBoardPINVOKE.IKP_CXP_TRANSFER_CHANNEL_SELECTOR_get();
  public static readonly int IKP_CXP_CHANNEL_LOST_COUNT = RenreToBoardPINVOKE.IKP_CXP_CHANNEL_LOST_COUNT_get();
  public static readonly int IKP_CXP_CHANNEL_ERROR_COUNT = RenreToBoardPINVOKE.IKP_CXP_CHANNEL_ERROR_COUNT_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE = RenreToBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_get();
  public static readonly int IKP_JPEG_COMPRESS_ENABLE = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_get();
  public static readonly int IKP_JPEG_COMPRESS_QUALITY = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_get();
  public static readonly int IKP_CXP_FRAME_BURST_COUNT = RenreToBoardPINVOKE.IKP_CXP_FRAME_BURST_COUNT_get();
  public static readonly int IKP_CXP_FRAME_BURST_PERIOD = RenreToBoardPINVOKE.IKP_CXP_FRAME_BURST_PERIOD_get();
  public static readonly int IKP_CXP_CHANNEL_CRC_ERROR_COUNT = RenreToBoardPINVOKE.IKP_CXP_CHANNEL_CRC_ERROR_COUNT_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE = RenreToBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER = RenreToBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_get();
  public static readonly int IKP_CXP_TRIG_LEVEL = RenreToBoardPINVOKE.IKP_CXP_TRIG_LEVEL_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_POLARITY = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC1_POLARITY_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_POLARITY = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC2_POLARITY_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_RISE_COUNT = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC1_RISE_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC1_FALL_COUNT = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC1_FALL_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_RISE_COUNT = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC2_RISE_COUNT_get();
  public static readonly int IKP_CXP_BOARD_SYNC2_FALL_COUNT = RenreToBoardPINVOKE.IKP_CXP_BOARD_SYNC2_FALL_COUNT_get();
  public static readonly int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE = RenreToBoardPINVOKE.IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_get();
  public static readonly int IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL = RenreToBoardPINVOKE.IKP_CXP_CAMERA_SYNC_TRIGGER_SOURCE_CHANNEL_get();
  public static readonly int IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE = RenreToBoardPINVOKE.IKP_SFP_ENABLE_CENTRAL_LINE_OUTPUT_MODE_get();
  public static readonly int IKP_DEVICE_SLOT_INDEX = RenreToBoardPINVOKE.IKP_DEVICE_SLOT_INDEX_get();
  public static readonly int IKP_CXP_TRIGGER_RESEND_MAX_TIMES = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_RESEND_MAX_TIMES_get();
  public static readonly int IKP_CXP_TRIGGER_TIMEOUT = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_TIMEOUT_get();
  public static readonly int IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_TIMEOUT_EVENT_COUNT_get();
  public static readonly int IKP_GVB_ENABLE_COMPRESSION_TRANSFER = RenreToBoardPINVOKE.IKP_GVB_ENABLE_COMPRESSION_TRANSFER_get();
  public static readonly int IKP_GVB_ENABLE_PACKET_RESEND = RenreToBoardPINVOKE.IKP_GVB_ENABLE_PACKET_RESEND_get();
  public static readonly int IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES = RenreToBoardPINVOKE.IKP_GVB_SINGLE_PACKET_RESEND_RETRY_MAX_TIMES_get();
  public static readonly int IKP_GVB_PACKET_RESEND_OFFSET = RenreToBoardPINVOKE.IKP_GVB_PACKET_RESEND_OFFSET_get();
  public static readonly int IKP_GVB_PACKET_RESEND_TIMEOUT = RenreToBoardPINVOKE.IKP_GVB_PACKET_RESEND_TIMEOUT_get();
  public static readonly int IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT = RenreToBoardPINVOKE.IKP_GVB_VALID_PACKET_RESEND_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_LOST_EVENT_COUNT = RenreToBoardPINVOKE.IKP_GVB_PACKET_LOST_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT = RenreToBoardPINVOKE.IKP_GVB_PACKET_RESEND_TIMEOUT_EVENT_COUNT_get();
  public static readonly int IKP_GVB_PACKET_GAP_TIMEOUT = RenreToBoardPINVOKE.IKP_GVB_PACKET_GAP_TIMEOUT_get();
  public static readonly int IKP_GVB_MAC_ADDRESS = RenreToBoardPINVOKE.IKP_GVB_MAC_ADDRESS_get();
  /// <summary>
  /// From here on the fields are value codes for the parameters above, not parameter ids. Pass them
  /// as the value to RenreToSetInfo, not as uType.
  /// </summary>
  public static readonly int IKP_DATA_FORMAT_VAL_8Bit = RenreToBoardPINVOKE.IKP_DATA_FORMAT_VAL_8Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_10Bit = RenreToBoardPINVOKE.IKP_DATA_FORMAT_VAL_10Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_12Bit = RenreToBoardPINVOKE.IKP_DATA_FORMAT_VAL_12Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_14Bit = RenreToBoardPINVOKE.IKP_DATA_FORMAT_VAL_14Bit_get();
  public static readonly int IKP_DATA_FORMAT_VAL_16Bit = RenreToBoardPINVOKE.IKP_DATA_FORMAT_VAL_16Bit_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_MONOCHROME = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_MONOCHROME_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_COLORFUL = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_COLORFUL_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_RGB = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_RGB_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_RGBC = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_RGBC_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_BGR = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_BGR_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_BGRC = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_BGRC_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_YUV422 = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_YUV422_get();
  public static readonly int IKP_IMAGE_TYPE_VAL_YUV422_YUYV = RenreToBoardPINVOKE.IKP_IMAGE_TYPE_VAL_YUV422_YUYV_get();
  public static readonly int IKP_SCAN_TYPE_VAL_LINEAR = RenreToBoardPINVOKE.IKP_SCAN_TYPE_VAL_LINEAR_get();
  public static readonly int IKP_SCAN_TYPE_VAL_AREA = RenreToBoardPINVOKE.IKP_SCAN_TYPE_VAL_AREA_get();
  public static readonly int IKP_GRAB_BLOCK = RenreToBoardPINVOKE.IKP_GRAB_BLOCK_get();
  public static readonly int IKP_GRAB_NON_BLOCK = RenreToBoardPINVOKE.IKP_GRAB_NON_BLOCK_get();
  public static readonly int IKP_FRAME_TRANSFER_SYNCHRONOUS = RenreToBoardPINVOKE.IKP_FRAME_TRANSFER_SYNCHRONOUS_get();
  public static readonly int IKP_FRAME_TRANSFER_ASYNCHRONOUS = RenreToBoardPINVOKE.IKP_FRAME_TRANSFER_ASYNCHRONOUS_get();
  public static readonly int IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT = RenreToBoardPINVOKE.IKP_FRAME_TRANSFER_SYNCHRONOUS_NEXT_EMPTY_WITH_PROTECT_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR_VAL_DISABLE = RenreToBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_VAL_DISABLE_get();
  public static readonly int IKP_FRAME_AUTO_CLEAR_VAL_ENABLE = RenreToBoardPINVOKE.IKP_FRAME_AUTO_CLEAR_VAL_ENABLE_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_NULL = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_VAL_NULL_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_BGGR = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_VAL_BGGR_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_RGGB = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_VAL_RGGB_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_GBRG = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_VAL_GBRG_get();
  public static readonly int IKP_BAYER_PATTERN_VAL_GRBG = RenreToBoardPINVOKE.IKP_BAYER_PATTERN_VAL_GRBG_get();
  public static readonly int IKP_CC_SOURCE_VAL_NOT_USE = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_NOT_USE_get();
  public static readonly int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_CC_SOURCE_VAL_LOW = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_LOW_get();
  public static readonly int IKP_CC_SOURCE_VAL_HIGH = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_HIGH_get();
  public static readonly int IKP_CC_SOURCE_VAL_SOFTWARE = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_CC_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_CC_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_CC_SOURCE_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_CC_SOURCE_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_CC_SOURCE_VAL_STROBE = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_STROBE_get();
  public static readonly int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_SHAFT_ENCODER_A_get();
  public static readonly int IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B = RenreToBoardPINVOKE.IKP_CC_SOURCE_VAL_SHAFT_ENCODER_B_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_INNER = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_INNER_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_OUTTER = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_OUTTER_get();
  public static readonly int IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_MODE_VAL_CXP_LEVEL_VALID_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INNER_TRIGGER_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_1_get();
  public static readonly int IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2 = RenreToBoardPINVOKE.IKP_BOARD_TRIGGER_SOURCE_VAL_INTEGRATION_SIGNAL_2_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_HIGH_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_ACTIVE_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_RISING_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_SAMPLE_MODE_VAL_FALLING_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_NOT_USE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_DELETE_get();
  public static readonly int IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_PROTECT_MODE_VAL_MEMORIZE_get();
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_NOT_USE_get();
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_DELETE_get();
  public static readonly int IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_PROTECT_MODE_VAL_MEMORIZE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER = RenreToBoardPINVOKE.IKP_INTEGRATION_TRIGGER_SOURCE_VAL_CAMERA_SYNC_TRIGGER_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1 = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_END_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_TRANSFER_START_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_START_get();
  public static readonly int IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END = RenreToBoardPINVOKE.IKP_STROBE_TRIGGER_SOURCE_VAL_FRAME_GRAB_END_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_NOT_USE_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_BOARD_SYNC_OUTPUT_SOURCE_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTERNAL_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_GENERAL_INPUT2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_SHAFT_ENCODER1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_STROBLE_SIGNAL1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_SOFTWARE_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC1_get();
  public static readonly int IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_SOURCE_VAL_VAL_BOARD_SYNC2_get();
  public static readonly int IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_POLARITY_VAL_SAME_TO_SOURCE_get();
  public static readonly int IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_POLARITY_VAL_OPPOSITE_TO_SOURCE_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_1 = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_1_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_2 = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_2_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_3 = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_3_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_4 = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_4_get();
  public static readonly int IKP_INTEGRATION_METHOD_VAL_5 = RenreToBoardPINVOKE.IKP_INTEGRATION_METHOD_VAL_5_get();
  public static readonly int IKP_INTEGRATION_POLARITY_VAL_HIGH = RenreToBoardPINVOKE.IKP_INTEGRATION_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_INTEGRATION_POLARITY_VAL_LOW = RenreToBoardPINVOKE.IKP_INTEGRATION_POLARITY_VAL_LOW_get();
  public static readonly int IKP_STROBE_METHOD_VAL_1 = RenreToBoardPINVOKE.IKP_STROBE_METHOD_VAL_1_get();
  public static readonly int IKP_STROBE_METHOD_VAL_2 = RenreToBoardPINVOKE.IKP_STROBE_METHOD_VAL_2_get();
  public static readonly int IKP_STROBE_METHOD_VAL_3 = RenreToBoardPINVOKE.IKP_STROBE_METHOD_VAL_3_get();
  public static readonly int IKP_STROBE_METHOD_VAL_4 = RenreToBoardPINVOKE.IKP_STROBE_METHOD_VAL_4_get();
  public static readonly int IKP_STROBE_POLARITY_VAL_HIGH = RenreToBoardPINVOKE.IKP_STROBE_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_STROBE_POLARITY_VAL_LOW = RenreToBoardPINVOKE.IKP_STROBE_POLARITY_VAL_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_EDGE_get();
  public static readonly int IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_TRIGGER_MODE_VAL_LEVEL_get();
  public static readonly int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE = RenreToBoardPINVOKE.IKP_BOARD_SYNC_TRIGGER_MODE_VAL_EDGE_get();
  public static readonly int IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL = RenreToBoardPINVOKE.IKP_BOARD_SYNC_TRIGGER_MODE_VAL_LEVEL_get();
  public static readonly int IKP_SHAFT_ENCODER_CHANNEL_VAL_A = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_CHANNEL_VAL_A_get();
  public static readonly int IKP_SHAFT_ENCODER_CHANNLE_VAL_B = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_CHANNLE_VAL_B_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_1_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_2_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_4_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_8_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_16_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_32_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_64_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_128_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_256_get();
  public static readonly int IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512 = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_MULTIPLY_FACTOR_VAL_512_get();
  public static readonly int IKP_LVAL_FILTER_DISABLE = RenreToBoardPINVOKE.IKP_LVAL_FILTER_DISABLE_get();
  public static readonly int IKP_LVAL_FILTER_ENABLE = RenreToBoardPINVOKE.IKP_LVAL_FILTER_ENABLE_get();
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN = RenreToBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MIN_get();
  public static readonly int IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX = RenreToBoardPINVOKE.IKP_FPGA_EXTERNAL_TRIGGER_TIMEOUT_MAX_get();
  public static readonly int IKP_GENERAL_INPUT_POLARITY_VAL_HIGH = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_GENERAL_INPUT_POLARITY_VAL_LOW = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_POLARITY_VAL_LOW_get();
  public static readonly int IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM = RenreToBoardPINVOKE.IKP_GENERAL_INPUT_MIN_WIDTH_VAL_MINIMUM_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_1M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_4M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_8M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_12M_get();
  public static readonly int IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M = RenreToBoardPINVOKE.IKP_PCIE_KERNAL_BLOCK_SIZE_VAL_16M_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_POLARITY_VAL_HIGH_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_POLARITY_VAL_LOW_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_DISABLE_get();
  public static readonly int IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE = RenreToBoardPINVOKE.IKP_SOFTWARE_TRIGGER_SYNC_MODE_VAL_ENABLE_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_NO = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_NO_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1 = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL1_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2 = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_INTEGRATION_SIGNAL2_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1 = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC1_get();
  public static readonly int IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2 = RenreToBoardPINVOKE.IKP_CXP_TRIGGER_OUTPUT_BOARD_SYNC2_get();
  public static readonly int IKP_EVENT_INPUT_INTERNAL = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTERNAL_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_1 = RenreToBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_1_get();
  public static readonly int IKP_EVENT_INPUT_GENERAL_2 = RenreToBoardPINVOKE.IKP_EVENT_INPUT_GENERAL_2_get();
  public static readonly int IKP_EVENT_INPUT_SHAFT_ENCODER_A = RenreToBoardPINVOKE.IKP_EVENT_INPUT_SHAFT_ENCODER_A_get();
  public static readonly int IKP_EVENT_INPUT_SHFAT_ENCODER_B = RenreToBoardPINVOKE.IKP_EVENT_INPUT_SHFAT_ENCODER_B_get();
  public static readonly int IKP_EVENT_INPUT_BOARD_SYNC_IN_1 = RenreToBoardPINVOKE.IKP_EVENT_INPUT_BOARD_SYNC_IN_1_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_1 = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_1_get();
  public static readonly int IKP_EVENT_INPUT_INTEGRATION_SIG_2 = RenreToBoardPINVOKE.IKP_EVENT_INPUT_INTEGRATION_SIG_2_get();
  public static readonly int IKP_CXP_TEST_IMAGE_OFF = RenreToBoardPINVOKE.IKP_CXP_TEST_IMAGE_OFF_get();
  public static readonly int IKP_CXP_TEST_IMAGE_1 = RenreToBoardPINVOKE.IKP_CXP_TEST_IMAGE_1_get();
  public static readonly int IKP_CXP_TEST_IMAGE_2 = RenreToBoardPINVOKE.IKP_CXP_TEST_IMAGE_2_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_BOTH = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_BOTH_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_FORWARD_get();
  public static readonly int IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_VALID_DIR_BACKWARD_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_OFF_get();
  public static readonly int IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_REVERSE_COMPENSATION_ON_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MIN_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER1_DEBOUNCE_PERIOD_MAX_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_FOLLOW_DIRECTION_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_TICK_MODE_ANY_DIRECTION_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_1_CAMERA = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_1_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_2_CAMERA = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_2_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_4_CAMERA = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_4_CAMERA_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_2_CAMERA_NEW_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_8_CAMERA_NEW_get();
  public static readonly int IKP_CXP_FIRMWARE_TYPE_8_CAMERA = RenreToBoardPINVOKE.IKP_CXP_FIRMWARE_TYPE_8_CAMERA_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_A_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_B_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_C_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_D_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_E_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_F_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_G_get();
  public static readonly int IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H = RenreToBoardPINVOKE.IKP_CXP_GENERAL_OUTPUT_SOURCE_CHANNEL_H_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT_TYPE_DIFFERENTIAL_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT_TYPE_SINGLE_END_get();
  public static readonly int IKP_CL_VALID_COLUMN_ALL = RenreToBoardPINVOKE.IKP_CL_VALID_COLUMN_ALL_get();
  public static readonly int IKP_CL_VALID_COLUMN_EVEN = RenreToBoardPINVOKE.IKP_CL_VALID_COLUMN_EVEN_get();
  public static readonly int IKP_CL_VALID_COLUMN_ODD = RenreToBoardPINVOKE.IKP_CL_VALID_COLUMN_ODD_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE_OFF = RenreToBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_OFF_get();
  public static readonly int IKP_CL_SIGNAL_ENHANCE_MODE_ON = RenreToBoardPINVOKE.IKP_CL_SIGNAL_ENHANCE_MODE_ON_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF = RenreToBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_OFF_get();
  public static readonly int IKP_CL_LONG_DISTANCE_TRANSMISSION_ON = RenreToBoardPINVOKE.IKP_CL_LONG_DISTANCE_TRANSMISSION_ON_get();
  public static readonly int IKP_CXP_UART_PORT = RenreToBoardPINVOKE.IKP_CXP_UART_PORT_get();
  public static readonly int IKP_DEFAULT_COMPRESSION = RenreToBoardPINVOKE.IKP_DEFAULT_COMPRESSION_get();
  public static readonly int IKP_JPEG_QUALITYSUPERB = RenreToBoardPINVOKE.IKP_JPEG_QUALITYSUPERB_get();
  public static readonly int IKP_JPEG_QUALITYGOOD = RenreToBoardPINVOKE.IKP_JPEG_QUALITYGOOD_get();
  public static readonly int IKP_JPEG_QUALITYNORMAL = RenreToBoardPINVOKE.IKP_JPEG_QUALITYNORMAL_get();
  public static readonly int IKP_JPEG_QUALITYAVERAGE = RenreToBoardPINVOKE.IKP_JPEG_QUALITYAVERAGE_get();
  public static readonly int IKP_JPEG_QUALITYBAD = RenreToBoardPINVOKE.IKP_JPEG_QUALITYBAD_get();
  public static readonly int IKP_TIFF_NONE = RenreToBoardPINVOKE.IKP_TIFF_NONE_get();
  public static readonly int IKP_TIFF_LZW = RenreToBoardPINVOKE.IKP_TIFF_LZW_get();
  public static readonly int IKP_PNG_Z_NO_COMPRESSION = RenreToBoardPINVOKE.IKP_PNG_Z_NO_COMPRESSION_get();
  public static readonly int IKP_PNG_Z_BEST_SPEED = RenreToBoardPINVOKE.IKP_PNG_Z_BEST_SPEED_get();
  public static readonly int IKP_PNG_Z_DEFAULT_COMPRESSION = RenreToBoardPINVOKE.IKP_PNG_Z_DEFAULT_COMPRESSION_get();
  public static readonly int IKP_PNG_Z_BEST_COMPRESSION = RenreToBoardPINVOKE.IKP_PNG_Z_BEST_COMPRESSION_get();
  public static readonly int IKP_SAVE_BUFFER_RED_BLUE_SWAP = RenreToBoardPINVOKE.IKP_SAVE_BUFFER_RED_BLUE_SWAP_get();
  public static readonly int IKP_GENERAL_OUTPUT_THRESHOLD_3V3 = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_THRESHOLD_3V3_get();
  public static readonly int IKP_GENERAL_OUTPUT_THRESHOLD_24V = RenreToBoardPINVOKE.IKP_GENERAL_OUTPUT_THRESHOLD_24V_get();
  public static readonly int IKP_SHAFT_ENCODER_DEBOUNCE_MIN = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_DEBOUNCE_MIN_get();
  public static readonly int IKP_SHAFT_ENCODER_DEBOUNCE_MAX = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER_DEBOUNCE_MAX_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD_5V = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_5V_get();
  public static readonly int IKP_CXP_GENERAL_INPUT_THRESHOLD_3V = RenreToBoardPINVOKE.IKP_CXP_GENERAL_INPUT_THRESHOLD_3V_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_LINES_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_MODE_IN_US_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MIN_get();
  public static readonly int IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX = RenreToBoardPINVOKE.IKP_HARDWARE_TRIGGER_GENERAL_INPUT_DELAY_IN_LINES_MAX_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_DOUBLE_CHANNEL_get();
  public static readonly int IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_QUAD_FREQUENCY_SOURCE_TYPE_VAL_SINGLE_CHANNEL_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF = RenreToBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_OFF_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_ON = RenreToBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_ON_get();
  public static readonly int IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS = RenreToBoardPINVOKE.IKP_TRIGGER_FRAME_ACTIVE_MODE_ALL_LEVELS_get();
  public static readonly int IKP_JPEG_COMPRESS_ENABLE_OFF = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_OFF_get();
  public static readonly int IKP_JPEG_COMPRESS_ENABLE_ON = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_ENABLE_ON_get();
  public static readonly int IKP_JPEG_COMPRESS_QUALITY_MIN = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_MIN_get();
  public static readonly int IKP_JPEG_COMPRESS_QUALITY_MAX = RenreToBoardPINVOKE.IKP_JPEG_COMPRESS_QUALITY_MAX_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_RISING_EDGE_get();
  public static readonly int IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE = RenreToBoardPINVOKE.IKP_SHAFT_ENCODER1_CLOCK_DUTY_COMPENSATION_FALLING_EDGE_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_FORWARD_ONLY_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_ANY_DIRECTION_get();
  public static readonly int IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY = RenreToBoardPINVOKE.IKP_CXP_SHAFT_ENCODER_REVERSE_MODE_BACKWARD_ONLY_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE = RenreToBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_DOUBLE_EDGE_get();
  public static readonly int IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY = RenreToBoardPINVOKE.IKP_CXP_TRIG_EDGE_MODE_RISE_ONLY_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER_OFF = RenreToBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_OFF_get();
  public static readonly int IKP_CXP_DATA_PACKED_TRANSFER_ON = RenreToBoardPINVOKE.IKP_CXP_DATA_PACKED_TRANSFER_ON_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_ALL_LOW = RenreToBoardPINVOKE.IKP_CXP_TRIG_LEVEL_ALL_LOW_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_ALL_HIGH = RenreToBoardPINVOKE.IKP_CXP_TRIG_LEVEL_ALL_HIGH_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1 = RenreToBoardPINVOKE.IKP_CXP_TRIG_LEVEL_GENERAL_INPUT1_get();
  public static readonly int IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2 = RenreToBoardPINVOKE.IKP_CXP_TRIG_LEVEL_GENERAL_INPUT2_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_0 = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_0_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_4 = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_4_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_8 = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_8_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_16 = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_16_get();
  public static readonly int IKP_THUMBNAIL_SIZE_FACTOR_32 = RenreToBoardPINVOKE.IKP_THUMBNAIL_SIZE_FACTOR_32_get();
  /// <summary>
  /// Like every other field here, this value is read from the native library at initialization and
  /// is not fixed in managed code.
  /// </summary>
  public static readonly int IKAPBOARD_PACKING = RenreToBoardPINVOKE.IKAPBOARD_PACKING_get();
  /// <summary>
  /// Event type codes for RenreToRegisterCallback and RenreToUnRegisterCallback.
  /// </summary>
  public static readonly int IKEvent_GrabStart = RenreToBoardPINVOKE.IKEvent_GrabStart_get();
  public static readonly int IKEvent_FrameReady = RenreToBoardPINVOKE.IKEvent_FrameReady_get();
  public static readonly int IKEvent_GrabStop = RenreToBoardPINVOKE.IKEvent_GrabStop_get();
  public static readonly int IKEvent_FrameLost = RenreToBoardPINVOKE.IKEvent_FrameLost_get();
  public static readonly int IKEvent_TimeOut = RenreToBoardPINVOKE.IKEvent_TimeOut_get();
  public static readonly int IKEvent_PixelClock = RenreToBoardPINVOKE.IKEvent_PixelClock_get();
  public static readonly int IKEvent_No_PixelClock = RenreToBoardPINVOKE.IKEvent_No_PixelClock_get();
  public static readonly int IKEvent_External_Trigger_Ignored = RenreToBoardPINVOKE.IKEvent_External_Trigger_Ignored_get();
  public static readonly int IKEvent_CXP_Over_Current_Protection = RenreToBoardPINVOKE.IKEvent_CXP_Over_Current_Protection_get();
  public static readonly int IKEvent_CXP_CRC_Check_Error = RenreToBoardPINVOKE.IKEvent_CXP_CRC_Check_Error_get();
  public static readonly int IKEvent_CXP_Transfer_Error = RenreToBoardPINVOKE.IKEvent_CXP_Transfer_Error_get();
  public static readonly int IKEvent_Line_Timeout = RenreToBoardPINVOKE.IKEvent_Line_Timeout_get();
  public static readonly int IKEvent_CXP_Incomplete_Frame = RenreToBoardPINVOKE.IKEvent_CXP_Incomplete_Frame_get();
  public static readonly int IKEvent_GVB_Incomplete_Frame = RenreToBoardPINVOKE.IKEvent_GVB_Incomplete_Frame_get();
  public static readonly int IKEvent_GVB_GVSP_CRC_Check_Error = RenreToBoardPINVOKE.IKEvent_GVB_GVSP_CRC_Check_Error_get();
  public static readonly int IKEvent_Thumbnail_End = RenreToBoardPINVOKE.IKEvent_Thumbnail_End_get();
  public static readonly int IKEvent_SFP_Central_Line_End = RenreToBoardPINVOKE.IKEvent_SFP_Central_Line_End_get();
  public static readonly int IKEvent_GrabLine = RenreToBoardPINVOKE.IKEvent_GrabLine_get();
  public static readonly int IKEvent_GrabLineEnd = RenreToBoardPINVOKE.IKEvent_GrabLineEnd_get();
  public static readonly int IKEvent_INPUT_FALLING_EDGE = RenreToBoardPINVOKE.IKEvent_INPUT_FALLING_EDGE_get();
  public static readonly int IKEVENT_INPUT_RISING_EDGE = RenreToBoardPINVOKE.IKEVENT_INPUT_RISING_EDGE_get();
  public static readonly int IKEvent_Start_Of_Frame = RenreToBoardPINVOKE.IKEvent_Start_Of_Frame_get();
  public static readonly int IKEvent_End_Of_Frame = RenreToBoardPINVOKE.IKEvent_End_Of_Frame_get();
  public static readonly int IKEvent_End_Of_Transfer = RenreToBoardPINVOKE.IKEvent_End_Of_Transfer_get();
  public static readonly int IKEvent_SubFrameReady = RenreToBoardPINVOKE.IKEvent_SubFrameReady_get();
  /// <summary>
  /// Resource type codes for RenreToGetBoardCount, RenreToGetBoardName and the open calls.
  /// </summary>
  public static readonly int IKBoardUnknown = RenreToBoardPINVOKE.IKBoardUnknown_get();
  public static readonly int IKBoardALL = RenreToBoardPINVOKE.IKBoardALL_get();
  public static readonly int IKBoardUSB30 = RenreToBoardPINVOKE.IKBoardUSB30_get();
  public static readonly int IKBoardPCIE = RenreToBoardPINVOKE.IKBoardPCIE_get();
  /// <summary>
  /// General result codes. Compare method results against these fields, not against literal
  /// numbers, since their values come from the native side.
  /// </summary>
  public static readonly int IK_RTN_OK = RenreToBoardPINVOKE.IK_RTN_OK_get();
  public static readonly int IK_RTN_ERROR = RenreToBoardPINVOKE.IK_RTN_ERROR_get();
  /// <summary>
  /// Detailed status codes that the native calls may report.
  /// </summary>
  public static readonly int IKStatus_Success = RenreToBoardPINVOKE.IKStatus_Success_get();
  public static readonly int IKStatus_BoardNotFound = RenreToBoardPINVOKE.IKStatus_BoardNotFound_get();
  public static readonly int IKStatus_AllocMemoryFail = RenreToBoardPINVOKE.IKStatus_AllocMemoryFail_get();
  public static readonly int IKStatus_InvalidParameter = RenreToBoardPINVOKE.IKStatus_InvalidParameter_get();
  public static readonly int IKStatus_OpenBoardFail = RenreToBoardPINVOKE.IKStatus_OpenBoardFail_get();
  public static readonly int IKStatus_TimeOut = RenreToBoardPINVOKE.IKStatus_TimeOut_get();
  public static readonly int IKStatus_WinError = RenreToBoardPINVOKE.IKStatus_WinError_get();
  public static readonly int IKStatus_BoardNotOpen = RenreToBoardPINVOKE.IKStatus_BoardNotOpen_get();
  public static readonly int IKStatus_ConfigFilePathInvalid = RenreToBoardPINVOKE.IKStatus_ConfigFilePathInvalid_get();
  public static readonly int IKStatus_ConfigParameterInvalid = RenreToBoardPINVOKE.IKStatus_ConfigParameterInvalid_get();
  public static readonly int IKStatus_ZLP = RenreToBoardPINVOKE.IKStatus_ZLP_get();
  public static readonly int IKStatus_ThreadUnsetup = RenreToBoardPINVOKE.IKStatus_ThreadUnsetup_get();
  public static readonly int IKStatus_ThreadExist = RenreToBoardPINVOKE.IKStatus_ThreadExist_get();
  public static readonly int IKStatus_CameraUnsupport = RenreToBoardPINVOKE.IKStatus_CameraUnsupport_get();
  public static readonly int IKStatus_XMLFileLoadFail = RenreToBoardPINVOKE.IKStatus_XMLFileLoadFail_get();
  public static readonly int IKStatus_NodeNotExist = RenreToBoardPINVOKE.IKStatus_NodeNotExist_get();
  public static readonly int IKStatus_WriteSerialFail = RenreToBoardPINVOKE.IKStatus_WriteSerialFail_get();
  public static readonly int IKStatus_CommandNotExist = RenreToBoardPINVOKE.IKStatus_CommandNotExist_get();
  public static readonly int IKStatus_CommandCollision = RenreToBoardPINVOKE.IKStatus_CommandCollision_get();
  public static readonly int IKStatus_CommandMissRequirement = RenreToBoardPINVOKE.IKStatus_CommandMissRequirement_get();
  public static readonly int IKStatus_CommandNotAllow = RenreToBoardPINVOKE.IKStatus_CommandNotAllow_get();
  public static readonly int IKStatus_CommandSyntaxError = RenreToBoardPINVOKE.IKStatus_CommandSyntaxError_get();
  public static readonly int IKStatus_NodeTypeDismatch = RenreToBoardPINVOKE.IKStatus_NodeTypeDismatch_get();
  public static readonly int IKStatus_FeatureUnSupport = RenreToBoardPINVOKE.IKStatus_FeatureUnSupport_get();
  public static readonly int IKStatus_CommandResultNoExit = RenreToBoardPINVOKE.IKStatus_CommandResultNoExit_get();
  public static readonly int IKStatus_CLRegPathNotFound = RenreToBoardPINVOKE.IKStatus_CLRegPathNotFound_get();
  public static readonly int IKStatus_CLDLLNotFound = RenreToBoardPINVOKE.IKStatus_CLDLLNotFound_get();
  public static readonly int IKStatus_CameraNotFound = RenreToBoardPINVOKE.IKStatus_CameraNotFound_get();
  public static readonly int IKStatus_BufferTooSmall = RenreToBoardPINVOKE.IKStatus_BufferTooSmall_get();
  public static readonly int IKStatus_BaudrateNotSupport = RenreToBoardPINVOKE.IKStatus_BaudrateNotSupport_get();
  public static readonly int IKStatus_CameraInUse = RenreToBoardPINVOKE.IKStatus_CameraInUse_get();
  public static readonly int IKStatus_FPGA_EraseFlashFail = RenreToBoardPINVOKE.IKStatus_FPGA_EraseFlashFail_get();
  public static readonly int IKStatus_FPGA_CheckFail = RenreToBoardPINVOKE.IKStatus_FPGA_CheckFail_get();
  public static readonly int IKStatus_BoardNotBindingCOM = RenreToBoardPINVOKE.IKStatus_BoardNotBindingCOM_get();
  public static readonly int IKStatus_ReadRegFail = RenreToBoardPINVOKE.IKStatus_ReadRegFail_get();
  public static readonly int IKStatus_Invalid_Mutex = RenreToBoardPINVOKE.IKStatus_Invalid_Mutex_get();
  public static readonly int IKStatus_Mutex_Locked = RenreToBoardPINVOKE.IKStatus_Mutex_Locked_get();
  public static readonly int IKStatus_Invalid_Handle = RenreToBoardPINVOKE.IKStatus_Invalid_Handle_get();
  public static readonly int IKStatus_Set_Info_Error = RenreToBoardPINVOKE.IKStatus_Set_Info_Error_get();
  public static readonly int IKStatus_Grab_Pending = RenreToBoardPINVOKE.IKStatus_Grab_Pending_get();
  public static readonly int IKStatus_Insufficient_Resource = RenreToBoardPINVOKE.IKStatus_Insufficient_Resource_get();
  public static readonly int IKStatus_Grab_Abort = RenreToBoardPINVOKE.IKStatus_Grab_Abort_get();
  public static readonly int IKStatus_Need_Reboot = RenreToBoardPINVOKE.IKStatus_Need_Reboot_get();
  public static readonly int IKStatus_Need_Restart = RenreToBoardPINVOKE.IKStatus_Need_Restart_get();
  public static readonly int IKStatus_Not_Implement = RenreToBoardPINVOKE.IKStatus_Not_Implement_get();
  public static readonly int IKStatus_Not_In_Callback = RenreToBoardPINVOKE.IKStatus_Not_In_Callback_get();
  public static readonly int IKStatus_Not_Match_Driver_Version = RenreToBoardPINVOKE.IKStatus_Not_Match_Driver_Version_get();
  public static readonly int IKStatus_Prm_Not_Available = RenreToBoardPINVOKE.IKStatus_Prm_Not_Available_get();
  public static readonly int IKStatus_Prm_Locked = RenreToBoardPINVOKE.IKStatus_Prm_Locked_get();
  public static readonly int IKStatus_Logic_Error = RenreToBoardPINVOKE.IKStatus_Logic_Error_get();
  public static readonly int IKStatus_Out_Of_Bounds = RenreToBoardPINVOKE.IKStatus_Out_Of_Bounds_get();
  public static readonly int IKStatus_Dvp_Error = RenreToBoardPINVOKE.IKStatus_Dvp_Error_get();
  public static readonly int IKStatus_Prm_Write_Only = RenreToBoardPINVOKE.IKStatus_Prm_Write_Only_get();

}

}
