// Stand-in for the 3D line-laser camera vendor's .NET layer (Mv3dLp.Net.dll): the SDK entry points,
// written from the calls of DALMELIO.DorderixRobot3D. No camera can be had here: the library starts, the device count
// is 0, opening a device fails and every call on a device answers with the SDK's own
// "invalid handle" error code.
using System;

namespace MvCamCtrl.NET
{
    public static class Mv3dLpSDK
    {
        internal const int MV3D_LP_OK = 0;
        internal const int MV3D_LP_E_HANDLE = unchecked((int)0x80060000);
        internal const int MV3D_LP_E_PARAMETER = unchecked((int)0x80060004);

        public static int MV3D_LP_Initialize() => MV3D_LP_OK;

        /// <summary>Counts the cameras present: none here.</summary>
        public static int MV3D_LP_GetDeviceNumber(ref uint pnDevNum)
        {
            pnDevNum = 0;
            return MV3D_LP_OK;
        }

        public static int MV3D_LP_GetDeviceList(MV3D_LP_DEVICE_INFO pstDevList, uint nMaxDevNum, ref uint pnDevNum)
        {
            pnDevNum = 0;
            return MV3D_LP_OK;
        }

        /// <summary>No camera answers at any address, so no handle is given out.</summary>
        public static int MV3D_LP_OpenDeviceByIP(ref nint handle, string chDeviceIp)
        {
            handle = IntPtr.Zero;
            return MV3D_LP_E_PARAMETER;
        }

        public static int MV3D_LP_CloseDevice(ref nint handle) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_StartMeasure(nint handle) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_StopMeasure(nint handle) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_ClearDataBuffer(nint handle) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_GetImage(nint handle, MV3D_LP_IMAGE_DATA pstImage, uint nTimeOut) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_GetParam(nint handle, string strKey, MV3D_LP_PARAM pstParam) => MV3D_LP_E_HANDLE;
        public static int MV3D_LP_SetParam(nint handle, string strKey, MV3D_LP_PARAM pstParam) => MV3D_LP_E_HANDLE;
    }

    /// <summary>Receives the frames a camera pushes; with no camera it is never called.</summary>
    public abstract class ImageDataCallBack
    {
        public abstract void run(MV3D_LP_IMAGE_DATA pstImageData);
    }

    /// <summary>Receives a camera's exception notices; registering needs an open device.</summary>
    public abstract class ExceptionCallBack
    {
        public abstract void run(MV3D_LP_EXCEPTION_INFO pstExceptInfo);

        public int Register(nint handle) => Mv3dLpSDK.MV3D_LP_E_HANDLE;
    }
}
