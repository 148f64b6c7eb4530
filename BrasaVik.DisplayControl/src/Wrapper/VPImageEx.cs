/*
 * Declares native image calls: CreateImage returns an IntPtr image handle for an ImgFormat, and
 * SetImageData and DisposeImage take that handle.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaVik.DisplayControl.Wrapper
{
    // 图像
    public static class VPImageEx
    {
        // 图像相关
        // 创建图像
        [DllImport("VP.ImageControl.dll", EntryPoint = "CreateImage")]
        public static extern IntPtr CreateImage(ImgFormat format);

        // 设置图像数据
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetImageData")]
        public static extern void SetImageData(IntPtr image, Int32 width, Int32 height, Int32 stride, IntPtr dataPtr);

        /// <summary>
        /// Binds the same SetImageData entry point but passes a 16-bit value by reference, so
        /// native code receives its address. Given ref array[0], that is the start of the array,
        /// which stays pinned for the duration of the call.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetImageData")]
        public static extern void SetImageData(IntPtr image, Int32 width, Int32 height, Int32 stride, ref UInt16 dataPtr);

        // 释放图像资源
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "DisposeImage")]
        public static extern void DisposeImage(IntPtr image);


    }
}
