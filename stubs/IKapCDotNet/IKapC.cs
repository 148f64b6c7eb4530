// Stand-in for the IKapCDotNet camera SDK (IKapC device, feature, stream and buffer API), written from
// the calls in DALMELIO.IKap. No camera is ever found: the device count is 0 and every call that
// needs a device answers ITKSTATUS_DEVICE_NOT_FOUND. No images are produced.
using System;
using System.Text;

namespace IKapCDotNet
{
    /// <summary>Handle of an opened camera.</summary>
    public class ITKDEVICE { }

    /// <summary>Handle of a camera feature.</summary>
    public class ITKFEATURE { }

    /// <summary>Handle of an acquisition stream.</summary>
    public class ITKSTREAM { }

    /// <summary>Handle of a stream buffer.</summary>
    public class ITKBUFFER { }

    public class ITKDEV_INFO
    {
        public string DeviceClass { get; set; } = string.Empty;
        public string FullName { get; set; } = string.Empty;
        public string SerialNumber { get; set; } = string.Empty;
    }

    public class ITKGIGEDEV_INFO
    {
        public string Ip { get; set; } = string.Empty;
    }

    public class ITK_U3V_DEV_INFO { }

    public class ITK_GVB_DEV_INFO
    {
        public uint BoardIndex { get; set; }
        public string Ip { get; set; } = string.Empty;
    }

    public class ITK_CXP_DEV_INFO
    {
        public uint BoardIndex { get; set; }
    }

    public class ITK_CL_DEV_INFO
    {
        public uint BoardIndex { get; set; }
    }

    public class ITK_BUFFER_INFO
    {
        public uint State { get; set; }
        public IntPtr ImageAddress { get; set; }
    }

    public static class IKapC
    {
        public const uint ITKSTATUS_OK = 0;
        public const uint ITKSTATUS_DEVICE_NOT_FOUND = 0xC0000011;
        public const uint ITKSTATUS_INVALID_HANDLE = 0xC0000012;

        public const uint ITKDEV_VAL_ACCESS_MODE_EXCLUSIVE = 1;

        public const uint ITKSTREAM_VAL_EVENT_TYPE_START_OF_STREAM = 1;
        public const uint ITKSTREAM_VAL_EVENT_TYPE_END_OF_STREAM = 2;
        public const uint ITKSTREAM_VAL_EVENT_TYPE_END_OF_FRAME = 3;
        public const uint ITKSTREAM_VAL_EVENT_TYPE_TIME_OUT = 4;
        public const uint ITKSTREAM_VAL_EVENT_TYPE_FRAME_LOST = 5;

        public const uint ITKBUFFER_VAL_STATE_FULL = 1;

        // Pixel format codes of this stand-in: channels << 24 | pixel bits << 16 | channel bits << 8 | id.
        public const uint ITKBUFFER_VAL_FORMAT_MONO8 = 1u << 24 | 8u << 16 | 8u << 8 | 1;
        public const uint ITKBUFFER_VAL_FORMAT_MONO10 = 1u << 24 | 16u << 16 | 10u << 8 | 2;
        public const uint ITKBUFFER_VAL_FORMAT_MONO12 = 1u << 24 | 16u << 16 | 12u << 8 | 3;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GR8 = 1u << 24 | 8u << 16 | 8u << 8 | 4;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_RG8 = 1u << 24 | 8u << 16 | 8u << 8 | 5;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GB8 = 1u << 24 | 8u << 16 | 8u << 8 | 6;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_BG8 = 1u << 24 | 8u << 16 | 8u << 8 | 7;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GR10 = 1u << 24 | 16u << 16 | 10u << 8 | 8;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_RG10 = 1u << 24 | 16u << 16 | 10u << 8 | 9;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GB10 = 1u << 24 | 16u << 16 | 10u << 8 | 10;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_BG10 = 1u << 24 | 16u << 16 | 10u << 8 | 11;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GR12 = 1u << 24 | 16u << 16 | 12u << 8 | 12;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_RG12 = 1u << 24 | 16u << 16 | 12u << 8 | 13;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_GB12 = 1u << 24 | 16u << 16 | 12u << 8 | 14;
        public const uint ITKBUFFER_VAL_FORMAT_BAYER_BG12 = 1u << 24 | 16u << 16 | 12u << 8 | 15;
        public const uint ITKBUFFER_VAL_FORMAT_RGB888 = 3u << 24 | 24u << 16 | 8u << 8 | 16;
        public const uint ITKBUFFER_VAL_FORMAT_RGB101010 = 3u << 24 | 48u << 16 | 10u << 8 | 17;
        public const uint ITKBUFFER_VAL_FORMAT_RGB121212 = 3u << 24 | 48u << 16 | 12u << 8 | 18;
        public const uint ITKBUFFER_VAL_FORMAT_BGR888 = 3u << 24 | 24u << 16 | 8u << 8 | 19;
        public const uint ITKBUFFER_VAL_FORMAT_BGR101010 = 3u << 24 | 48u << 16 | 10u << 8 | 20;
        public const uint ITKBUFFER_VAL_FORMAT_BGR121212 = 3u << 24 | 48u << 16 | 12u << 8 | 21;
        public const uint ITKBUFFER_VAL_FORMAT_YUV422_8_UYUV = 2u << 24 | 16u << 16 | 8u << 8 | 22;

        public static uint ItkManInitialize() => ITKSTATUS_OK;
        public static uint ItkManTerminate() => ITKSTATUS_OK;

        public static uint ItkManGetDeviceCount(ref uint count)
        {
            count = 0;
            return ITKSTATUS_OK;
        }

        public static uint ItkManGetDeviceInfo(uint index, ITKDEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkManGetGigEDeviceInfo(uint index, ITKGIGEDEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkManGetU3VDeviceInfo(uint index, ITK_U3V_DEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkManGetGVBDeviceInfo(uint index, ITK_GVB_DEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkManGetCXPDeviceInfo(uint index, ITK_CXP_DEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkManGetCLDeviceInfo(uint index, ITK_CL_DEV_INFO info) => ITKSTATUS_DEVICE_NOT_FOUND;

        public static IntPtr get_itk_gvb_dev_info_IntPtr(ITK_GVB_DEV_INFO info) => IntPtr.Zero;
        public static IntPtr get_itk_cxp_dev_info_IntPtr(ITK_CXP_DEV_INFO info) => IntPtr.Zero;
        public static IntPtr get_itk_cl_dev_info_IntPtr(ITK_CL_DEV_INFO info) => IntPtr.Zero;

        public static uint ItkDevOpen(uint index, uint accessMode, ref ITKDEVICE device) => ITKSTATUS_DEVICE_NOT_FOUND;
        public static uint ItkDevClose(ITKDEVICE device) => ITKSTATUS_INVALID_HANDLE;

        public static uint ItkDevGetInt64(ITKDEVICE device, string name, ref long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetInt64Min(ITKDEVICE device, string name, ref long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetInt64Max(ITKDEVICE device, string name, ref long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetInt64Inc(ITKDEVICE device, string name, ref long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevSetInt64(ITKDEVICE device, string name, long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetDouble(ITKDEVICE device, string name, ref double value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetDoubleMin(ITKDEVICE device, string name, ref double value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetDoubleMax(ITKDEVICE device, string name, ref double value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevSetBool(ITKDEVICE device, string name, bool value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevToString(ITKDEVICE device, string name, StringBuilder value, ref uint size) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevFromString(ITKDEVICE device, string name, string value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetEnumCount(ITKDEVICE device, string name, ref uint count) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetEnumString(ITKDEVICE device, string name, uint index, StringBuilder value, ref uint size) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevExecuteCommand(ITKDEVICE device, string name) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevGetPixelFormatVal(ITKDEVICE device, string name, ref uint value) => ITKSTATUS_INVALID_HANDLE;

        public static uint ItkDevAllocFeature(ITKDEVICE device, string name, ref ITKFEATURE feature) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureGetType(ITKFEATURE feature, ref uint type) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureSetInt32(ITKFEATURE feature, int value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureSetInt64(ITKFEATURE feature, long value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureSetDouble(ITKFEATURE feature, double value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureFromString(ITKFEATURE feature, string value) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkFeatureExecuteCommand(ITKFEATURE feature) => ITKSTATUS_INVALID_HANDLE;

        public static uint ItkDevAllocStreamEx(ITKDEVICE device, uint index, uint bufferCount, ref ITKSTREAM stream) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkDevFreeStream(ITKSTREAM stream) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamRegisterCallback(ITKSTREAM stream, uint eventType, IntPtr callback, IntPtr context) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamUnregisterCallback(ITKSTREAM stream, uint eventType) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamStart(ITKSTREAM stream, uint count) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamStop(ITKSTREAM stream) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamWait(ITKSTREAM stream) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkStreamGetCurrentBuffer(ITKSTREAM stream, ref ITKBUFFER buffer) => ITKSTATUS_INVALID_HANDLE;
        public static uint ItkBufferGetInfo(ITKBUFFER buffer, ITK_BUFFER_INFO info) => ITKSTATUS_INVALID_HANDLE;
    }

    /// <summary>Pixel-format decoding of the stand-in's format codes (see IKapC) and stream constants.</summary>
    public static class IKapCLib
    {
        public const uint ITKSTREAM_CONTINUOUS = 0xFFFFFFFF;

        public static uint ITKBUFFER_FORMAT_IMAGE_CHANNELS(uint format) => (format >> 24) & 0xFF;
        public static uint ITKBUFFER_FORMAT_PIXEL_BITS(uint format) => (format >> 16) & 0xFF;
        public static uint ITKBUFFER_FORMAT_CHANNEL_BITS(uint format) => (format >> 8) & 0xFF;
    }
}
