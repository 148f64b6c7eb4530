/*
 * Holds the tip finder's interop records: channel size, a configuration built around a caliper
 * setup, process input with one rectangular ROI, and the located tip with the points used for the
 * fit. The internal result holds those points as a count and native pointer and the public result
 * as a List; otherwise the two match field for field.
 */
using BelreTra.Common.Params;
using BelreTra.Common;
using BelreTra.MeasureTool.CaliperTool.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelreTra.Location.FindTip.Params
{
    /// <summary>
    /// Two ints plus 16 reserved ints lay out to 72 bytes.
    /// </summary>
    public struct BradadexFtChannelParam
    {
        public int width;                                       /*<注释：图像宽，通道宽大小要设置>*/
        public int height;                                      /*<注释：图像高，通道高大小要设置>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;
    }
    /// <summary>
    /// tipMode, projectedLen, the embedded 164-byte cpConfig, caliperGap, nine homography floats
    /// and 16 reserved ints give 4 + 4 + 164 + 4 + 36 + 64 = 276 bytes.
    /// </summary>
    public struct BradadexFtConfigParam
    {
        public int tipMode;                                       /*<注释：找针尖模式（0较少边缘即其中一点！1较多边缘的直线结果）>*/
        public int projectedLen;                                  /*<注释：投影长度>*/
        public BradadexCpConfigParam cpConfig;                         /*<注释：针尖定位双边缘参数配置结构体>*/
        public int caliperGap;                                            /*<注释：caliperGap>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public float[] homography;                                 /*<注释：当前坐标到一个坐标系的单应性变换矩阵,3*3大小>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;                                    /*<注释：保留字节>*/
    }
    /// <summary>
    /// ptsNum and edgePoints.Count are separate fields; whoever fills the struct keeps them equal.
    /// </summary>
    public struct BradadexFtProcessResultEx
    {
        /// <summary>
        /// tipNum counts tips found while tipPoint holds a single coordinate, so with tipNum above
        /// 1 only one tip position is present here.
        /// </summary>
        public int tipNum;                                              /*<注释：找到的针尖数量>*/
        public BradadexPoint2f tipPoint;                                                    /*<注释：定位针尖坐标>*/
        public BradadexPoint2f locPoint;                                                    /*<注释：定位坐标>*/
        public float tipDist;                                           /*<注释：针尖距离>*/
        public int ptsNum;                                                    /*<注释：edgePoints的数量>*/
        public List<BradadexPoint2f> edgePoints;      /*<注释：拟合坐标信息集合>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;                                  /*<注释：保留字节>*/

    };
    /// <summary>
    /// edgePoints points to ptsNum native BradadexPoint2f values; reading past ptsNum goes beyond
    /// the returned data.
    /// </summary>
    internal struct BradadexFtProcessResult
    {
        public int tipNum;                                              /*<注释：找到的针尖数量>*/
        public BradadexPoint2f tipPoint;                                                    /*<注释：定位针尖坐标>*/
        public BradadexPoint2f locPoint;                                                    /*<注释：定位坐标>*/
        public float tipDist;                                           /*<注释：针尖距离>*/
        public int ptsNum;                                                    /*<注释：edgePoints的数量>*/
        public IntPtr edgePoints;      /*<注释：拟合坐标信息集合>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;                                  /*<注释：保留字节>*/

    };
    /// <summary>
    /// image is a raw pointer, while roiRect is embedded by value directly after it.
    /// </summary>
    internal struct BradadexFtProcessParam
    {
        public IntPtr image;/* 待检测定位的图像数据 */
        public BradadexRectangle roiRect;/* 检测ROI，当前只支持单个ROI */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;/* 保留字段 */

    };
}
