using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    /// <summary>
    /// P/Invoke bindings for the SR7 3D sensor library (SR7Link.dll), with the signatures that
    /// Sszn3DDevice and SSZNHelper call. Calls returning int pass the native status code back
    /// unchanged (SR7IF_ERROR).
    /// </summary>
    internal static class SR7LinkFunc
    {
        private const string Dll = "SR7Link.dll";

        [DllImport(Dll)]
        internal static extern IntPtr SR7IF_SearchOnline(IntPtr readNum, int timeOut);
        [DllImport(Dll)]
        internal static extern int SR7IF_EthernetOpenExt(int deviceId, ref SR7IF_ETHERNET_CONFIG ethernetConfig, int timeOut, TcpConnectFunc connectFunc);
        [DllImport(Dll)]
        internal static extern int SR7IF_CommClose(int deviceId);
        [DllImport(Dll)]
        internal static extern IntPtr SR7IF_GetModels(int deviceId);
        [DllImport(Dll)]
        internal static extern IntPtr SR7IF_GetVersion();
        [DllImport(Dll)]
        internal static extern int SR7IF_GetOnlineCameraB(int deviceId);
        [DllImport(Dll)]
        internal static extern int SR7IF_GetSingleProfile(uint deviceId, IntPtr profileData, IntPtr encoderData);
        [DllImport(Dll)]
        internal static extern int SR7IF_StartMeasure(int deviceId, int timeout);
        [DllImport(Dll)]
        internal static extern int SR7IF_StartIOTriggerMeasure(int deviceId, int timeout, int restart);
        [DllImport(Dll)]
        internal static extern int SR7IF_StopMeasure(int deviceId);
        [DllImport(Dll)]
        internal static extern int SR7IF_ReceiveData(int deviceId, IntPtr dataObj);
        [DllImport(Dll)]
        internal static extern int SR7IF_GetProfileData(int deviceId, IntPtr dataObj, IntPtr profileData);
        [DllImport(Dll)]
        internal static extern int SR7IF_GetIntensityData(int deviceId, IntPtr dataObj, IntPtr intensityData);
        [DllImport(Dll)]
        internal static extern int SR7IF_ProfileDataWidth(int deviceId, IntPtr dataObj);
        [DllImport(Dll)]
        internal static extern int SR7IF_ProfilePointSetCount(int deviceId, IntPtr dataObj);
        [DllImport(Dll)]
        internal static extern double SR7IF_ProfileData_XPitch(int deviceId, IntPtr dataObj);
        [DllImport(Dll)]
        internal static extern int SR7IF_GetActivityProgramNo(int deviceId, ref int programNo);
        [DllImport(Dll)]
        internal static extern int SR7IF_SwitchProgram(int deviceId, int programNo);
        [DllImport(Dll)]
        internal static extern int SR7IF_SetSetting(uint deviceId, int depth, int type, int category, int item, int[] target, IntPtr data, int dataSize);
        [DllImport(Dll)]
        internal static extern int SR7IF_GetSetting(uint deviceId, int type, int category, int item, int[] target, IntPtr data, int dataSize);
    }
}
