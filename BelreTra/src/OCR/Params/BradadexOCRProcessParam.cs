using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// 运行参数传入 
    /// </summary>
    public struct BradadexOCRProcessParam
    {
        /// <summary>图像;输入图像[BradadexImageStruct]</summary>
        public System.IntPtr pImg;
        /// <summary>检测模块图形 </summary>
        public System.IntPtr maskRoi;
        /// <summary>检测框数组;检测框数组，最后需要传入空指针(用于创建检测结果缓存export，用来加速)[BradadexOCRGraphBase]</summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.SysInt, SizeConst = 16)]
        public System.IntPtr[] pDetectionGraph;
        /// <summary>操作方式（0自动检测，1手动分割）</summary>
        public int manualSegmentFlag;
    };
    /// <summary>
    /// The managed form of BradadexOCRProcessParam. A null pDetectionGraph sends all 16 slots as null,
    /// and only the first 16 entries are used.
    /// </summary>
    public class BradadexOCRProcessParamEx
    {
        /// <summary>图像;输入图像[BradadexImageStruct]</summary>
        public BradadexImage pImg;
        /// <summary>检测模块图形</summary>
        public BradadexMaskRoi maskRoi;
        /// <summary>操作方式（0自动检测，1手动分割）</summary>
        public int manualSegmentFlag;
        /// <summary>检测框数组;检测框数组，最后需要传入空指针(用于创建检测结果缓存export，用来加速)[BradadexOCRGraphBase]</summary>
        public BradadexOCRGraphBaseEx[] pDetectionGraph;
    };
}
