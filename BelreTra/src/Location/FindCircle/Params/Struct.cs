/*
 * Defines the circle finder's interop records: channel size, caliper search configuration around
 * an expected arc, per-edge fit points, and the fitted circle and arc. Each result exists twice,
 * an internal form whose fit points are a count plus native pointer and a public form that holds
 * the same points in a List; the two differ only in that field. The configuration embeds
 * BradadexCpConfigParam by value, so any layout change there shifts every field after cpConfig.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.MeasureTool.CaliperTool.Params;

namespace BelreTra.Location.FindCircle.Params
{
    public struct BradadexFcChannelParam
    {
        public int width;
        public int height;
    }

    public struct BradadexFcConfigParam
    {
        public int nCaliper;                                              /*<注释：nCaliper>*/
        public int searchLen;                                             /*<注释：searchLen>*/
        public int ProjectedLen;                                          /*<注释：ProjectedLen>*/
        public int searchDir;                                             /*<注释：searchDir>*/
        public int ignoreNum;                                             /*<注释：ignoreNum>*/
        /// <summary>
        /// Nine inline floats hold a 3×3 homography matrix; a shorter managed array fails to
        /// marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public float[] homography;                                 /*<注释：homography>*/
        public BradadexArc expectedArc;                        /*<注释：预期圆弧>*/
        /// <summary>
        /// Embedded by value: its 164 bytes sit inline between expectedArc and searchMode.
        /// </summary>
        public BradadexCpConfigParam cpConfig;                               /*<注释：参数集合，包括边缘模式、极性、对比度阈值、滤波半径等参数>*/
        public int searchMode;                                            /*<注释：searchMode>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public int[] reserved;                                   /*<注释：保留字节>*/
    }
    public struct BradadexFcEdgeInfo
    {
        public BradadexCpEdgeInfo edge;                         /*<注释：边缘点>*/
        public BradadexCpEdgePairInfo edgePair;                 /*<注释：边缘对信息>*/
        public float err;                                  /*<注释：误差>*/
        public int caliperID;                              /*<注释：卡尺ID>*/
        public int bUsed;                                  /*<注释：是否被使用>*/
    }
    /// <summary>
    /// nSize and the List's Count are separate fields; whoever fills the struct keeps them equal.
    /// </summary>
    public struct BradadexFcFitPointsEx
    {
        public int nSize;                                  /*<注释：边缘对数量>*/
        public List<BradadexFcEdgeInfo> bradadexFcEdgeInfo;           /*<注释：边缘对信息数组，包含边缘对信息>*/
    }
    /// <summary>
    /// Native-facing form: the pointer refers to nSize consecutive BradadexFcEdgeInfo records owned
    /// by the native side.
    /// </summary>
    internal struct BradadexFcFitPoints
    {
        public int nSize;                                  /*<注释：边缘对数量>*/
        public IntPtr bradadexFcEdgeInfo;                /*<注释：边缘对信息数组，包含边缘对信息>*/
    }
    /// <summary>
    /// Public result with the same field order as BradadexFcProcessResult except cp, which holds a
    /// List instead of a count and pointer.
    /// </summary>
    public struct BradadexFcProcessResultEx
    {
        public BradadexFcFitPointsEx cp;                  /*<注释：边缘对点集>*/
        public BradadexCircle circle;                                /*<注释：输出圆，包括圆参数以及圆置信度等>*/
        public BradadexArc arc;                                      /*<注释：输出圆弧，包括圆弧参数以及圆弧置信度等>*/
        public float rms;                                       /*<注释：圆弧拟合RMS>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
    internal struct BradadexFcProcessResult
    {
        public BradadexFcFitPoints cp;                  /*<注释：边缘对点集>*/
        public BradadexCircle circle;                                /*<注释：输出圆，包括圆参数以及圆置信度等>*/
        public BradadexArc arc;                                      /*<注释：输出圆弧，包括圆弧参数以及圆弧置信度等>*/
        public float rms;                                       /*<注释：圆弧拟合RMS>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
    /// <summary>
    /// Both inputs are raw pointers, one to an image record and one to a region record; with 32
    /// reserved ints the struct is 144 bytes in 64-bit and 136 in 32-bit.
    /// </summary>
    internal struct BradadexFcProcessParam
    {
        public IntPtr image;                                /*<注释：输入图像，传入MvpImageStruct>*/
        public IntPtr rois;				                      /*<注释：输入MvpRegion>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    };
}
