// Stand-in for the MVSDK camera SDK .NET layer (namespace MVSDK, class MvApi): only the
// members DALMELIO.MindVision calls. No camera is ever found: enumeration answers none, CameraInit fails, and
// every call on a camera handle fails, since no handle is ever handed out.
using System;

namespace MVSDK
{
    public enum CameraSdkStatus
    {
        CAMERA_STATUS_SUCCESS = 0,
        CAMERA_STATUS_FAILED = -1,
        CAMERA_STATUS_NO_DEVICE_FOUND = -16,
        CAMERA_STATUS_INVALID_HANDLE = -20,
    }

    public delegate void CAMERA_SNAP_PROC(int hCamera, IntPtr pFrameBuffer, ref tSdkFrameHead pFrameHead, IntPtr pContext);

    public delegate void CAMERA_CONNECTION_STATUS_CALLBACK(int hCamera, uint MSG, uint uParam, IntPtr pContext);

    public static class MvApi
    {
        private const CameraSdkStatus NoHandle = CameraSdkStatus.CAMERA_STATUS_INVALID_HANDLE;

        public static CameraSdkStatus CameraEnumerateDevice(out tSdkCameraDevInfo[] list)
        {
            list = new tSdkCameraDevInfo[0];
            return CameraSdkStatus.CAMERA_STATUS_NO_DEVICE_FOUND;
        }

        public static CameraSdkStatus CameraInit(ref tSdkCameraDevInfo info, int paramLoadMode, int team, ref int hCamera)
        {
            return CameraSdkStatus.CAMERA_STATUS_NO_DEVICE_FOUND;
        }

        public static CameraSdkStatus CameraUnInit(int hCamera) => NoHandle;
        public static CameraSdkStatus CameraPlay(int hCamera) => NoHandle;
        public static CameraSdkStatus CameraStop(int hCamera) => NoHandle;
        public static CameraSdkStatus CameraClearBuffer(int hCamera) => NoHandle;
        public static CameraSdkStatus CameraSoftTriggerEx(int hCamera, uint flags) => NoHandle;

        public static CameraSdkStatus CameraGetCapability(int hCamera, out tSdkCameraCapbility capability)
        {
            capability = default(tSdkCameraCapbility);
            return NoHandle;
        }

        public static CameraSdkStatus CameraSetCallbackFunction(int hCamera, CAMERA_SNAP_PROC callback, IntPtr context, ref CAMERA_SNAP_PROC oldCallback) => NoHandle;
        public static CameraSdkStatus CameraSetConnectionStatusCallback(int hCamera, CAMERA_CONNECTION_STATUS_CALLBACK callback, IntPtr context) => NoHandle;
        public static CameraSdkStatus CameraSetIspOutFormat(int hCamera, uint format) => NoHandle;

        public static CameraSdkStatus CameraGetImageResolution(int hCamera, out tSdkImageResolution resolution)
        {
            resolution = default(tSdkImageResolution);
            return NoHandle;
        }

        public static CameraSdkStatus CameraSetImageResolution(int hCamera, ref tSdkImageResolution resolution) => NoHandle;
        public static CameraSdkStatus CameraSetAeState(int hCamera, uint state) => NoHandle;
        public static CameraSdkStatus CameraSetLutMode(int hCamera, int mode) => NoHandle;
        public static CameraSdkStatus CameraSetHardwareMirror(int hCamera, int direction, int enable) => NoHandle;

        public static CameraSdkStatus CameraGetExposureTimeRange(int hCamera, ref double min, ref double max, ref double step) => NoHandle;
        public static CameraSdkStatus CameraGetExposureTime(int hCamera, ref double exposure) => NoHandle;
        public static CameraSdkStatus CameraSetExposureTime(int hCamera, double exposure) => NoHandle;

        public static CameraSdkStatus CameraGetAnalogGainXRange(int hCamera, out float min, out float max, out float step)
        {
            min = max = step = 0;
            return NoHandle;
        }

        public static CameraSdkStatus CameraGetAnalogGain(int hCamera, ref int gain) => NoHandle;
        public static CameraSdkStatus CameraSetAnalogGain(int hCamera, int gain) => NoHandle;
        public static CameraSdkStatus CameraGetGamma(int hCamera, ref int gamma) => NoHandle;
        public static CameraSdkStatus CameraSetGamma(int hCamera, int gamma) => NoHandle;
        public static CameraSdkStatus CameraGetTriggerDelayTime(int hCamera, ref uint delay) => NoHandle;
        public static CameraSdkStatus CameraSetTriggerDelayTime(int hCamera, uint delay) => NoHandle;
        public static CameraSdkStatus CameraGetExtTrigJitterTime(int hCamera, ref uint time) => NoHandle;
        public static CameraSdkStatus CameraSetExtTrigJitterTime(int hCamera, uint time) => NoHandle;
        public static CameraSdkStatus CameraGetExtTrigSignalType(int hCamera, ref int type) => NoHandle;
        public static CameraSdkStatus CameraSetExtTrigSignalType(int hCamera, int type) => NoHandle;
        public static CameraSdkStatus CameraGetTriggerMode(int hCamera, ref int mode) => NoHandle;
        public static CameraSdkStatus CameraSetTriggerMode(int hCamera, int mode) => NoHandle;
    }
}
