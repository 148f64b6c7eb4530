/*
 * Groups the blob tool's interop records: threshold choice, polarity, morphology steps, process
 * input and result. The native result is a count with a pointer, while BradadexBlobProcessResultEx
 * and BradadexBlobInfoEx are managed shapes holding Lists, which the interop marshaler cannot lay
 * out.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.Location.Blob.Params
{
    public enum BradadexBlobThresholdType
    {
        BRADADEX_BLOB_THRESHOLD_AUTO = 0,                    /*<注释：自动阈值>*/
        BRADADEX_BLOB_THRESHOLD_HARD = 1,                    /*<注释：硬阈值>*/
    }
    public enum BradadexBlobPolar
    {
        BRADADEX_BLOB_POLAR_DARK_ON_LIGHT = 0,               /*<注释：亮背景上的暗目标>*/
        BRADADEX_BLOB_POLAR_LIGHT_ON_DARK = 1,               /*<注释：暗背景上的亮目标>*/
    }
    public struct BradadexBlobThrHard
    {
        public int thr;                                  /*<注释：硬阈值对应的阈值>*/
    }
    /// <summary>
    /// Size = 128 reserves 128 bytes although both fields sit at offset 0; setting reserved to 50
    /// reads back as thrHard.thr == 50, since both are ints at the same place.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 128)]
    public unsafe struct BradadexBlobThreshold
    {
        [FieldOffset(0)]
        public BradadexBlobThrHard thrHard;                      /*<注释：硬阈值参数>*/
        [FieldOffset(0)]
        public int reserved;                                /*<注释：保留>*/
    }
    /// <summary>
    /// One count, two 10-slot arrays and 11 reserved ints make 32 ints, 128 bytes; the arrays have
    /// 10 inline slots each, so an nOperation above 10 has no slots to describe its extra steps.
    /// </summary>
    public struct BradadexBlobMorph
    {
        public int nOperation;                              /*<注释：形态学操作数量>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] morphMode;                             /*<注释：形态学操作模式>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] kernelSize;                            /*<注释：形态学核大小>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public int[] reserved;                              /*<注释：保留字节>*/
    }
    public struct BradadexBlobInfoEx
    {
        public int blobID;                                  /*<注释：Blob编号>*/
        public int ishole;                                  /*<注释：是否为孔>*/
        public int area;                                    /*<注释：面积>*/
        public float perimeter;                             /*<注释：周长>*/
        public float circularity;                           /*<注释：圆度>*/
        public float rectangularity;                        /*<注释：矩形度>*/
        public BradadexPoint2f massCenter;                       /*<注释：质心>*/
        public BradadexRect boundRect;                           /*<注释：外接矩形>*/
        /// <summary>
        /// minRect and contour have no fixed length, and contourSize is separate from
        /// contour.Count, so whoever fills the struct keeps the two equal.
        /// </summary>
        public BradadexPoint2f[] minRect;                        /*<注释：最小外接矩形>*/
        public int contourSize;                             /*<注释：轮廓点数>*/
        public List<BradadexPoint2D16s> contour;                 /*<注释：轮廓点>*/
        private int[] reserved;                             /*<注释：保留字节>*/
    }
    /// <summary>
    /// In a 64-bit process the two pointers and 28 ints fill 128 bytes; in 32-bit each pointer is 4
    /// bytes, giving 120.
    /// </summary>
    internal struct BradadexBlobProcessParam
    {
        public IntPtr img;                                  /*<注释：输入图像>*/
        public IntPtr imgRoi;                               /*<注释：输入ROI>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public int[] reserved;                              /*<注释：保留字节>*/
    }
    /// <summary>
    /// nBlob counts the records at pBlob; in 64-bit the int before the pointer is followed by 4
    /// bytes of padding.
    /// </summary>
    public struct BradadexBlobProcessResult
    {
        public int nBlob;                                   /*<注释：Blob数量>*/
        public IntPtr pBlob;                                /*<注释：Blob信息>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;                              /*<注释：保留字节>*/
    }
    public struct BradadexBlobProcessResultEx
    {
        public int nBlob;                                   /*<注释：Blob数量>*/
        public List<BradadexBlobInfoEx> pBlob;                   /*<注释：Blob信息>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;                              /*<注释：保留字节>*/
    }
}
