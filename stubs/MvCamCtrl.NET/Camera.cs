// Stand-in for the camera vendor's .NET layer (MvCamCtrl.NET.dll): device enumeration, the camera
// handle and the device-info classes, written from the calls of DALMELIO.DorderixRobot. No camera can be had here:
// enumeration finds none, a handle cannot be created and every call on a camera answers with the
// SDK's own "invalid handle" error code.
using System;
using System.Collections.Generic;
using System.Drawing;
using MvCamCtrl.NET.CameraParams;

namespace MvCamCtrl.NET
{
    /// <summary>Pixel formats, with the GigE Vision pixel-format codes that callers compare by range.</summary>
    public enum MvGvspPixelType
    {
        PixelType_Gvsp_Mono1p = 0x01010037,
        PixelType_Gvsp_Mono2p = 0x01020038,
        PixelType_Gvsp_Mono4p = 0x01040039,
        PixelType_Gvsp_Mono8 = 0x01080001,
        PixelType_Gvsp_Mono8_Signed = 0x01080002,
        PixelType_Gvsp_Mono10 = 0x01100003,
        PixelType_Gvsp_Mono10_Packed = 0x010C0004,
        PixelType_Gvsp_Mono12 = 0x01100005,
        PixelType_Gvsp_Mono12_Packed = 0x010C0006,
        PixelType_Gvsp_Mono14 = 0x01100025,
        PixelType_Gvsp_Mono16 = 0x01100007,
        PixelType_Gvsp_RGB8_Packed = 0x02180014,
        PixelType_Gvsp_YUV422_Packed = 0x0210001F,
        PixelType_Gvsp_YUV422_YUYV_Packed = 0x02100032,
    }

    public delegate void cbOutputExdelegate(IntPtr pData, ref MV_FRAME_OUT_INFO_EX pFrameInfo, IntPtr pUser);

    public delegate void cbExceptiondelegate(uint nMsgType, IntPtr pUser);

    /// <summary>Device info as enumeration hands it out; nTLayerType is 1 GigE, 4 USB, 8 CameraLink.</summary>
    public class CCameraInfo
    {
        public uint nTLayerType;
        public ushort nMajorVer;
        public ushort nMinorVer;
        public uint nMacAddrHigh;
        public uint nMacAddrLow;
    }

    public class CGigECameraInfo : CCameraInfo
    {
        public CGigECameraInfo() { nTLayerType = 1; }
        public string chSerialNumber;
        public string chModelName;
        public string chManufacturerName;
        public string chDeviceVersion;
        public string UserDefinedName;
        public uint nCurrentIp;
    }

    public class CUSBCameraInfo : CCameraInfo
    {
        public CUSBCameraInfo() { nTLayerType = 4; }
        public string chSerialNumber;
        public string chModelName;
        public string chManufacturerName;
        public string UserDefinedName;
        public uint nDeviceNumber;
    }

    public class CCamLCameraInfo : CCameraInfo
    {
        public CCamLCameraInfo() { nTLayerType = 8; }
        public string chSerialNumber;
        public string chModelName;
        public string chManufacturerName;
        public string chDeviceVersion;
        public string chPortID;
    }

    public static class CSystem
    {
        /// <summary>Lists the devices on the given transport layers: here there are none.</summary>
        public static int EnumDevices(uint nTLayerType, ref List<CCameraInfo> stDevList)
        {
            stDevList.Clear();
            return CCamera.MV_OK;
        }
    }

    /// <summary>A camera handle. None can be created, so every call reports the invalid-handle error.</summary>
    public class CCamera
    {
        internal const int MV_OK = 0;
        internal const int MV_E_HANDLE = unchecked((int)0x80000000);
        internal const int MV_E_PARAMETER = unchecked((int)0x80000004);

        /// <summary>The given device info matches no device that is present.</summary>
        public int CreateHandle(ref CCameraInfo stDevInfo)
        {
            return MV_E_PARAMETER;
        }

        public int DestroyHandle() => MV_E_HANDLE;

        public int OpenDevice() => MV_E_HANDLE;
        public int CloseDevice() => MV_E_HANDLE;
        public bool IsDeviceConnected() => false;
        public int GIGE_GetOptimalPacketSize() => MV_E_HANDLE;
        public int CAML_GetSupportBaudrates(ref MV_CAML_BAUDRATE pnBaudrateAblity) => MV_E_HANDLE;
        public int RegisterExceptionCallBack(cbExceptiondelegate cbException, IntPtr pUser) => MV_E_HANDLE;
        public int RegisterImageCallBackEx(cbOutputExdelegate cbOutput, IntPtr pUser) => MV_E_HANDLE;
        public int GetEnumValue(string strKey, ref CEnumValue pstValue) => MV_E_HANDLE;
        public int GetEnumEntrySymbolic(string strKey, ref CEnumEntry pstEnumEntry) => MV_E_HANDLE;
        public int SetEnumValueByString(string strKey, string strValue) => MV_E_HANDLE;
        public int GetFloatValue(string strKey, ref CFloatValue pstValue) => MV_E_HANDLE;
        public int SetFloatValue(string strKey, float fValue) => MV_E_HANDLE;
        public int GetIntValue(string strKey, ref CIntValue pstValue) => MV_E_HANDLE;
        public int SetIntValue(string strKey, long nValue) => MV_E_HANDLE;
        public int GetBoolValue(string strKey, ref bool pbValue) => MV_E_HANDLE;
        public int SetBoolValue(string strKey, bool bValue) => MV_E_HANDLE;
        public int SetCommandValue(string strKey) => MV_E_HANDLE;
        public int StartGrabbing() => MV_E_HANDLE;
        public int StopGrabbing() => MV_E_HANDLE;
        public int GetImageBuffer(ref CFrameout pcFrameOut, int nMsec) => MV_E_HANDLE;
        public int FreeImageBuffer(ref CFrameout pcFrameOut) => MV_E_HANDLE;

        /// <summary>No frame ever comes from a camera here, so there is no image to convert.</summary>
        public Bitmap ImageToBitmap(ref CFrameout pcFrameOut) => null;

        public Bitmap ImageToBitmap(IntPtr pData, ref MV_FRAME_OUT_INFO_EX pFrameInfo) => null;
    }
}
