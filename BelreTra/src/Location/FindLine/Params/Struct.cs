/*
 * Mirrors the circle finder's records for line fitting: a channel size, a caliper configuration
 * around an expected two-point line, per-edge info, and a result that reports both a line and a
 * segment. The internal result holds its fit points as a count plus native pointer and the public
 * result as a BradadexFlFitPointsEx; the process input carries only an image pointer, with no
 * region.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.MeasureTool.CaliperTool.Params;

namespace BelreTra.Location.FindLine.Params
{
    public struct BradadexFlChannelParam
    {
        public int width;
        public int height;
    }

    /// <summary>
    /// Same field order as BradadexFcConfigParam except that expectedLine takes the place of
    /// expectedArc, so a size difference between those two types moves cpConfig and every field
    /// after it.
    /// </summary>
    public struct BradadexFlConfigParam
    {
        public int nCaliper;                                              /*<注释：nCaliper>*/
        public int searchLen;                                             /*<注释：searchLen>*/
        public int ProjectedLen;                                          /*<注释：ProjectedLen>*/
        public int searchDir;                                             /*<注释：searchDir>*/
        public int ignoreNum;                                             /*<注释：ignoreNum>*/
        /// <summary>
        /// Nine inline floats form a 3×3 homography matrix.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public float[] homography;                                 /*<注释：homography>*/
        public BradadexLineSegTwoPt expectedLine;                        /*<注释：预期直线>*/
        public BradadexCpConfigParam cpConfig;                               /*<注释：参数集合，包括边缘模式、极性、对比度阈值、滤波半径等参数>*/
        public int searchMode;                                            /*<注释：searchMode>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public int[] reserved;                                   /*<注释：保留字节>*/
    }
    /// <summary>
    /// Same fields and order as BradadexFcEdgeInfo: one edge, its pair, an error value and the
    /// caliper index.
    /// </summary>
    public struct BradadexFlEdgeInfo
    {
        public BradadexCpEdgeInfo edge;                         /*<注释：边缘点>*/
        public BradadexCpEdgePairInfo edgePair;                 /*<注释：边缘对信息>*/
        public float err;                                  /*<注释：误差>*/
        public int caliperID;                              /*<注释：卡尺ID>*/
        public int bUsed;                                  /*<注释：是否被使用>*/
    }
    /// <summary>
    /// info points to nSize native BradadexFlEdgeInfo records; nothing is read past nSize.
    /// </summary>
    internal struct BradadexFlFitPoints
    {
        public int nSize;                                  /*<注释：边缘对数量>*/
        public IntPtr info;                                /*<注释：边缘对信息数组，包含边缘对信息>*/
    }
    public struct BradadexFlProcessResultEx
    {
        public BradadexFlFitPointsEx cp;                  /*<注释：边缘对点集>*/
        public BradadexLinePA line;                                /*<注释：输出直线，包括直线参数以及直线置信度等>*/
        public BradadexLineSegTwoPt lineSeg;                                    /*<注释：输出直线段，包括直线段参数以及直线段置信度等>*/
        public float rms;                                       /*<注释：直线段拟合RMS>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
    /// <summary>
    /// Internal result; it matches BradadexFlProcessResultEx field by field except cp.
    /// </summary>
    internal struct BradadexFlProcessResult
    {
        public BradadexFlFitPoints cp;                  /*<注释：边缘对点集>*/
        public BradadexLinePA line;                                /*<注释：输出直线，包括直线参数以及直线置信度等>*/
        public BradadexLineSegTwoPt lineSeg;                                    /*<注释：输出直线段，包括直线段参数以及直线段置信度等>*/
        public float rms;                                       /*<注释：直线段拟合RMS>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
    /// <summary>
    /// One image pointer then 32 ints: 136 bytes in 64-bit, 132 in 32-bit.
    /// </summary>
    internal struct BradadexFlProcessParam
    {
        public IntPtr image;                                /*<注释：输入图像，传入MvpImageStruct>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
}
