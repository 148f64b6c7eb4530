// Stand-in for the SciCamera.Net camera SDK (SciCam device, node and payload API), written from the
// calls in DALMELIO.OPT. No camera is ever found: discovery answers an empty list and creating or
// opening a device answers SCI_CAMERA_ERR_NO_DEVICE. No payloads or images are produced.
using System;
using System.Runtime.InteropServices;

namespace SciCamera.Net
{
    public enum SciCamErrorDefine : uint
    {
        SCI_CAMERA_OK = 0,
        SCI_CAMERA_ERR_NO_DEVICE = 0x80000010,
        SCI_CAMERA_ERR_INVALID_HANDLE = 0x80000011,
    }

    public enum SciCamPixelType
    {
        SCI_PIXFMT_MONO1P,
        SCI_PIXFMT_MONO2P,
        SCI_PIXFMT_MONO4P,
        SCI_PIXFMT_MONO8,
        SCI_PIXFMT_MONO8S,
        SCI_PIXFMT_MONO10,
        SCI_PIXFMT_MONO10P,
        SCI_PIXFMT_MONO10_PACKED,
        SCI_PIXFMT_MONO12,
        SCI_PIXFMT_MONO12P,
        SCI_PIXFMT_MONO12_PACKED,
        SCI_PIXFMT_MONO14,
        SCI_PIXFMT_MONO14P,
        SCI_PIXFMT_MONO16,
        SCI_PIXFMT_RGB8,
    }

    public enum SciCamPayloadMode
    {
        SCI_PAYLOAD_MODE_IMG,
        SCI_PAYLOAD_MODE_CHUNK_IMG,
    }

    /// <summary>One camera handle; every call on it fails, since this stand-in finds no camera.</summary>
    public class SciCam
    {
        public const uint OK = (uint)SciCamErrorDefine.SCI_CAMERA_OK;

        private const uint NoDevice = (uint)SciCamErrorDefine.SCI_CAMERA_ERR_NO_DEVICE;
        private const uint InvalidHandle = (uint)SciCamErrorDefine.SCI_CAMERA_ERR_INVALID_HANDLE;

        public enum SCI_DISCOVER_TYPE
        {
            ALL,
            GIGE,
            USB,
        }

        public enum SciCamTLType
        {
            SCI_TL_GIGE,
            SCI_TL_USB,
            GIGE = SCI_TL_GIGE,
            U3V = SCI_TL_USB,
        }

        public struct SCI_DEVICE_INFO_UNION
        {
            public byte[] gigeInfo;
            public byte[] usb3Info;
        }

        public struct SCI_DEVICE_INFO
        {
            public SciCamTLType tlType;
            public SCI_DEVICE_INFO_UNION info;
        }

        public struct SCI_DEVICE_INFO_LIST
        {
            public uint count;
            public SCI_DEVICE_INFO[] pDevInfo;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SCI_DEVICE_GIGE_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string modelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string serialNumber;
            public uint ip;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SCI_DEVICE_USB3_INFO
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string modelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string serialNumber;
        }

        public struct SCI_CAM_EVENT
        {
            public uint id;
        }

        public delegate void fnOnEventDelegate(ref SCI_CAM_EVENT evt, IntPtr tag);

        public struct SCI_NODE_VAL_INT
        {
            public long nVal;
            public long nMin;
            public long nMax;
            public long nInc;
        }

        public struct SCI_NODE_VAL_FLOAT
        {
            public double dVal;
            public double dMin;
            public double dMax;
            public double dInc;
        }

        public struct SCI_NODE_VAL_ENUM_ITEM
        {
            public long val;
            public string desc;
        }

        public struct SCI_NODE_VAL_ENUM
        {
            public long nVal;
            public SCI_NODE_VAL_ENUM_ITEM[] items;
        }

        public struct SCI_CAM_IMAGE_ATTRIBUTE
        {
            public SciCamPixelType pixelType;
            public ulong width;
            public ulong height;
        }

        public struct SCI_CAM_PAYLOAD_ATTRIBUTE
        {
            public bool isComplete;
            public SciCamPayloadMode payloadMode;
            public SCI_CAM_IMAGE_ATTRIBUTE imgAttr;
        }

        public static uint DiscoveryDevices(ref SCI_DEVICE_INFO_LIST list, SCI_DISCOVER_TYPE type)
        {
            list.count = 0;
            list.pDevInfo = new SCI_DEVICE_INFO[0];
            return OK;
        }

        /// <summary>Reads a device-info record from its raw bytes.</summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                var data = new byte[size];
                if (bytes != null)
                    Array.Copy(bytes, data, Math.Min(size, bytes.Length));
                Marshal.Copy(data, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static uint Gige_ModifyCamIp(string serialNumber, uint ip, uint subNetmask, uint defaultGateway) => NoDevice;

        public static uint PayloadGetAttribute(IntPtr payload, ref SCI_CAM_PAYLOAD_ATTRIBUTE attribute) => InvalidHandle;
        public static uint PayloadGetImage(IntPtr payload, ref IntPtr image) => InvalidHandle;
        public static uint PayloadConvertImage(ref SCI_CAM_IMAGE_ATTRIBUTE attribute, IntPtr image, SciCamPixelType dstType, IntPtr dst, ref long dstSize, bool copy) => InvalidHandle;

        public uint CreateDevice(ref SCI_DEVICE_INFO info) => NoDevice;
        public uint OpenDevice() => NoDevice;
        public uint CloseDevice() => InvalidHandle;
        public uint DeleteDevice() => InvalidHandle;
        public uint RegisterEventCallback(fnOnEventDelegate callback, IntPtr tag) => InvalidHandle;
        public uint StartGrabbing() => InvalidHandle;
        public uint StopGrabbing() => InvalidHandle;
        public uint Grab(ref IntPtr payload) => InvalidHandle;
        public uint FreePayload(IntPtr payload) => InvalidHandle;
        public uint SetBoolValue(string name, bool value) => InvalidHandle;
        public uint GetIntValue(string name, ref SCI_NODE_VAL_INT value) => InvalidHandle;
        public uint SetIntValue(string name, long value) => InvalidHandle;
        public uint GetFloatValue(string name, ref SCI_NODE_VAL_FLOAT value) => InvalidHandle;
        public uint SetFloatValue(string name, double value) => InvalidHandle;
        public uint GetEnumValue(string name, ref SCI_NODE_VAL_ENUM value) => InvalidHandle;
        public uint SetEnumValueByString(string name, string value) => InvalidHandle;
        public uint SetCommandValue(string name) => InvalidHandle;
    }
}
