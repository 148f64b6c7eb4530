/*
 * Exposes the display control's native functions as static extern calls into VP.ImageControl.dll.
 * InitHWND takes a window handle and returns an IntPtr, and the other functions take such an
 * IntPtr as their first argument, along with image or geometry handles from the sibling wrappers.
 * Boolean parameters carry no MarshalAs attribute, so each crosses as a four-byte Win32 BOOL. C#
 * defaults such as isRefresh = false are written in at each call site when it is compiled, so the
 * native side never sees them.
 */
using System;
using System.Runtime.InteropServices;

namespace BrasaVik.DisplayControl.Wrapper
{
    /// <summary>
    /// Geometry handles that GeoIsMouseNearby returns, and that AddVPGeometry, RemoveGeometry and
    /// GeoRefreshByVec take, are plain IntPtr values, so only the native side interprets them.
    /// GetGreyValueByControl takes value by ref, so the caller must assign it before the call,
    /// while pixX and pixY are out parameters that the native side fills.
    /// </summary>
    public static class ImageControlEx
    {
        // 初始化控件，需要传递control控件hwnd
        [DllImport("VP.ImageControl.dll", EntryPoint = "InitHWND")]
        public static extern IntPtr InitHWND(IntPtr handle);

        // 设置控件显示窗口大小
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetControlViewSize")]
        public static extern void SetControlViewSize(IntPtr control, Int32 width, Int32 height);

        // 渲染图像
        [DllImport("VP.ImageControl.dll", EntryPoint = "RenderImage")]
        public static extern void RenderImage(IntPtr control, IntPtr image,Boolean isFit = true);
        //刷新图像
        [DllImport("VP.ImageControl.dll", EntryPoint = "Render")]
        public static extern void Render(IntPtr control, Boolean isFlush = false);
        // 添加几何图形
        [DllImport("VP.ImageControl.dll", EntryPoint = "AddVPGeometry")]
        public static extern void AddVPGeometry(IntPtr control, IntPtr geo, Boolean isRefresh = false);
        
        // 移除几何图形
        [DllImport("VP.ImageControl.dll", EntryPoint = "RemoveGeometry")]
        public static extern void RemoveGeometry(IntPtr control, IntPtr geo, Boolean isRefresh = false);

        // 移除集合中所有geometry
        [DllImport("VP.ImageControl.dll", EntryPoint = "ClearGeometrys")]
        public static extern void ClearGeometrys(IntPtr control, Boolean isRefresh = false);

        // 通过控件坐标获取像素坐标和对应值
        [DllImport("VP.ImageControl.dll", EntryPoint = "GetGreyValueByControl")]
        public static extern void GetGreyValueByControl(IntPtr control, Int32 controlX, Int32 controlY, ref Int32 value, out float pixX, out float pixY);
        // 通过控件坐标缩放
        [DllImport("VP.ImageControl.dll", EntryPoint = "ZoomByPos")]
        public static extern void ZoomByPos(IntPtr control, Int32 ControlX, Int32 ControlY, Boolean isEnlarge = true);
        // 设置图像固定显示
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetZoomKeepImageMode")]
        public static extern void SetZoomKeepImageMode(IntPtr control, Boolean status = false);
        // 通过偏移量平移图像
        [DllImport("VP.ImageControl.dll", EntryPoint = "MoveByOffset")]
        public static extern void MoveByOffset(IntPtr control, Int32 OffsetX, Int32 OffsetY);

        // 设置控件背景颜色
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetBackColor")]
        public static extern void SetBackColor(IntPtr control, Byte red, Byte green, Byte blue, Byte alpha = 0xFF);

        // 获取鼠标键下最近的几何图形
        [DllImport("VP.ImageControl.dll", EntryPoint = "GeoIsMouseNearby")]
        public static extern IntPtr GeoIsMouseNearby(IntPtr control, float controlX, float controlY);
        // 清空当前图像所有几何图形的选择状态
        [DllImport("VP.ImageControl.dll", EntryPoint = "ClearGeoSelected")]
        public static extern void ClearGeoSelected(IntPtr control);

        // 根据当前图元当前中心点和传入透视变换后的中心点计算偏移量
        [DllImport("VP.ImageControl.dll", EntryPoint = "GeoRefreshByVec")]
        public static extern void GeoRefreshByVec(IntPtr control, IntPtr geo, float vecCx, float vecCy, float cpx, float cpy);

        // 释放控件资源
        [DllImport("VP.ImageControl.dll", EntryPoint = "Dispose")]
        public static extern void Dispose(IntPtr control);

        // 注册几何属性变化回调
        [DllImport("VP.ImageControl.dll", EntryPoint = "RegGeoChangeEvent")]
        public static extern void RegGeoChangeEvent(IntPtr control, GeometryAttribChange geo);
        /// <summary>
        /// A delegate handed to RegGeoChangeEvent is turned into a native function pointer that
        /// stays valid only while the delegate object is reachable. The caller must therefore keep
        /// a reference to it for as long as the native side may call back with a geometry handle.
        /// </summary>
        public delegate void GeometryAttribChange(IntPtr geo);

        // 设置伪彩色显示 是否启动伪彩色显示和设置对比度
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetEnableColorMap")]
        public static extern void SetEnableColorMap(IntPtr control, Int32 UpperLimit, Int32 LowerLimit, Boolean status = false);


    }
}
