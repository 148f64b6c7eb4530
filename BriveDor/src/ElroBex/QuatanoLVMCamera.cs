using System;
using System.Runtime.InteropServices;

namespace ElroBex
{
    /// <summary>回调事件</summary>
    /// <param name="dev_sn">摄像机设备对象指针</param>
    /// <param name="frame">图像帧指针</param>
    /// <param name="data">数据指针</param>
    /// <param name="lines">帧行数</param>
    /// <returns>0,正常/非0，异常</returns>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate int GetImageDataEventHandler(string dev_sn, CameraModel.lvm_image_t frame, UInt16[] data, int lines);

    /// <summary>回调事件</summary>
    /// <param name="dev_sn">摄像机设备对象指针</param>
    /// <param name="frame">图像帧指针</param>
    /// <param name="data">数据指针</param>
    /// <param name="lines">帧行数</param>
    /// <returns>0,正常/非0，异常</returns>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate int GetPcldMapDataEventHandler(string dev_sn, CameraModel.lvm_point_cloud_t frame, CameraModel.lvm_point_t[] data, int lines);

    /// <summary>回调事件</summary>
    /// <param name="dev_sn">摄像机设备对象指针</param>
    /// <param name="frame">图像帧指针</param>
    /// <param name="data">数据指针</param>
    /// <param name="lines">帧行数</param>
    /// <returns>0,正常/非0，异常</returns>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate int GetDepthMapDataEventHandler(string dev_sn, CameraModel.lvm_depth_map_t frame, UInt16[] data, int lines);

}
