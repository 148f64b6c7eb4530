/*
 * Declares the Cdecl callbacks native code invokes with high-speed profile data, either as one raw
 * buffer with size and count or as separate header, height and luminance arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence
{

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void HighSpeedDataCallBack(IntPtr pBuffer, uint dwSize, uint dwCount, uint dwNotify, uint dwUser);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void HighSpeedDataCallBackForSimpleArray(IntPtr pProfileHeaderArray, IntPtr pHeightProfileArray, IntPtr pLuminanceProfileArray, uint dwLuminanceEnable, uint dwProfileDataCount, uint dwCount, uint dwNotify, uint dwUser);


}
