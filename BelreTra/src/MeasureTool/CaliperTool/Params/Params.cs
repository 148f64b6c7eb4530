/*
 * Holds the caliper tool's interop records and codes: edge selection, polarity, edge mode and
 * scoring enums, caliper size, the full caliper configuration that the circle, line and tip
 * finders embed, single-edge and edge-pair records, and process input and result. The internal
 * result returns edges and pairs as pointers with an unsigned count; the public result holds
 * managed arrays and adds the distances between edges.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.MeasureTool.CaliperTool.Params
{
    /// <summary>
    /// Ordinals 0 to 2; ALL is the zero default, so a zeroed value selects every edge.
    /// </summary>
    public enum EMeasurePairsSelectMode
    {
        BRADADEX_MEASURE_SELECT_ALL = 0,                 /*<注释：测量时选择所有边>*/
        BRADADEX_MEASURE_SELECT_FIRST = 1,               /*<注释：测量时选择极性匹配的第一对边>*/
        BRADADEX_MEASURE_SELECT_LAST = 2,                /*<注释：测量时选择最后对边>*/
    }
    /// <summary>
    /// Same values as EBradadexEdgePolarity; the two must be kept numerically identical.
    /// </summary>
    public enum EBradadexEdgePolarityEdgepolarity
    {
        BRADADEX_MEASURE_TRANSITION_ALL = 0,             /*<注释：边缘匹配时，黑白边匹配时使用该模式>*/
        BRADADEX_MEASURE_TRANSITION_POSITIVE = 1,        /*<注释：边缘匹配时，只匹配由暗到亮的边>*/
        BRADADEX_MEASURE_TRANSITION_NEGATIVE = 2,        /*<注释：边缘匹配时，只匹配由亮到暗的边>*/
    }
    public enum EBradadexEdgePolarity
    {
        BRADADEX_MEASURE_TRANSITION_ALL = 0,             /*<注释：边缘匹配时，黑白边匹配时使用该模式>*/
        BRADADEX_MEASURE_TRANSITION_POSITIVE = 1,        /*<注释：边缘匹配时，只匹配由暗到亮的边>*/
        BRADADEX_MEASURE_TRANSITION_NEGATIVE = 2,        /*<注释：边缘匹配时，只匹配由亮到暗的边>*/
    }
    /// <summary>
    /// CP_EDGE_DOUBLE also sets the length of edgeDouble through SizeConst, so changing its value
    /// from 2 changes the configuration's layout.
    /// </summary>
    public enum BradadexCpEdgeMode
    {
        CP_EDGE_SINGLE = 1,                                 /*<注释：单边>*/
        CP_EDGE_DOUBLE = 2,                                 /*<注释：双边>*/
    } ;
    /// <summary>
    /// Starts at 1, so the default 0 names no polarity; IGNORE is 3, numerically DARK2LIGHT |
    /// LIGHT2DARK.
    /// </summary>
    public enum BradadexCpEdgePolarity
    {
        CP_POLARITY_DARK2LIGHT = 1,                         /*<注释：暗到亮>*/
        CP_POLARITY_LIGHT2DARK = 2,                         /*<注释：亮到暗>*/
        CP_POLARITY_IGNORE = 3,                             /*<注释：忽略极性>*/
    }
    /// <summary>
    /// Values 1, 2 and 4 are separate bits, so CONTRAST and POSITION together would be 3.
    /// </summary>
    public enum BradadexCpScoringMethod
    {
        CP_SCORING_CONTRAST = 1,                            /*<注释：积分边缘结果为相对灰度值总和>*/
        CP_SCORING_POSITION = 2,                            /*<注释：积分边缘结果为边缘坐标总和>*/
        CP_SCORING_DIRECTION = 4,                           /*<注释：积分边缘结果为边缘像素对应的梯度方向>*/
    } ;
    public struct BradadexCpChannelParam
    {
        public Int32 caliperWidth;                             /*<注释：卡尺宽度>*/
        public Int32 caliperHeight;                            /*<注释：卡尺高度>*/
    }
    /// <summary>
    /// Marshaled size is 4 + 4 + 8 + 4 + 16 + 36 + 4 + 16 + 72 = 164 bytes; FindCircle, FindLine
    /// and FindTip embed it by value, so a change here moves their later fields.
    /// </summary>
    public struct BradadexCpConfigParam
    {
        public BradadexCpEdgeMode edgeMode;                             /*<注释：边模式，单双边可选>*/
        public BradadexCpEdgePolarity edgeSingle;                       /*<注释：测量单点时边的极性>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)BradadexCpEdgeMode.CP_EDGE_DOUBLE)]
        public BradadexCpEdgePolarity[] edgeDouble;                     /* 边极性，单边时代表边极性，双边时代表两侧边极性，数组0为左侧，数组1为右侧*/
        public BradadexCpScoringMethod method;                         /* 卡尺中积分边缘结果计算模式，常用CP_SCORING_CONTRAST */
        public int contrastThresh;                                 /* 对比度阈值，决定滤除真正边缘的判据,默认30 */
        public int filterHalfSize;                                 /* 滤波半径，默认值为1 */
        public int exceptedWidth;                                  /* 预期卡尺宽度，最小为1 */
        /// <summary>
        /// With maxResNum = 3 the first three results go out, -1 sends all, and 0 lies outside the
        /// stated range.
        /// </summary>
        public int maxResNum;                                       /* 向外输出前maxResNum个结果,取值范围{-1，大于0},-1全部输出 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public float[] homography;                                     /* 当前坐标到一个坐标系的单应性变换矩阵,3*3大小 */
        /// <summary>
        /// Only bit 0 carries a meaning, so 3 and 1 pick the same mode.
        /// </summary>
        public Int32 edgeDoubleMode;                               /*设置双边定位模式， bit0 = 0 | 1, 0-根据edgeDouble局部极性方式，1 - 根据整个极性条分极性方式 */
        public Int32 LightThreshLow;                               /* 亮区判定灰度阈值低阈值 */
        public Int32 LightThreshHigh;                              /* 亮区判定灰度阈值高阈值 */
        public Int32 darkThreshLow;                                /* 暗区判定灰度阈值低阈值 */
        public Int32 darkThreshHigh;                               /* 暗区判定灰度阈值高阈值 */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] reserved;                                   /*<注释：保留字节>*/
    }
    /// <summary>
    /// A UInt32 and five floats: 24 bytes per edge record.
    /// </summary>
    public struct BradadexCpEdgeInfo
    {
        public UInt32 edgeID;
        public float position;                               /* 边缘点边缘对距离 */
        public float positionX;                              /* 边缘点横坐标 */
        public float positionY;                              /* 边缘点纵坐标 */
        public float contrast;                               /* 边缘点对比度 */
        public float score;                                  /* 边缘点评分 */
    }
    /// <summary>
    /// Two 24-byte edges and five floats: 68 bytes per pair record.
    /// </summary>
    public struct BradadexCpEdgePairInfo
    {
        public BradadexCpEdgeInfo edge0;                             /*<注释：边缘对左边缘点信息>*/
        public BradadexCpEdgeInfo edge1;                             /*<注释：边缘对右边缘点信息>*/
        public float edgeWidth;                                 /* 边缘宽度 */
        public float position;                                  /* 边缘距离 */
        public float positionX;                                 /* 边缘对横坐标 */
        public float positionY;                                 /* 边缘对纵坐标 */
        public float score;                                     /* 边缘对评分 */
    }
    public struct BradadexCpProcessResultEx
    {
        public UInt32 nEdge;                               /*<注释：边缘数量，支持双边计算边距>*/
        public BradadexCpEdgeInfo[] edgeInfo;                  /*<注释：边缘信息>*/
        public BradadexCpEdgePairInfo[] pairInfo;              /*<注释：边缘对信息，nEdge等于0时包含此参数>*/
        /// <summary>
        /// nEdge is unsigned, so nEdge - 1 for zero edges wraps to 4294967295 in an unchecked
        /// context instead of -1; 4 edges give 3 distances.
        /// </summary>
        public double[] distances;                                    /*<注释：dist数量为nEdge-1,边缘对结果两两边之间的距离>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                               /*<注释：保留字节>*/
    };

    /// <summary>
    /// Native form of the result; the pointers carry no length, so nEdge is the only count present.
    /// </summary>
    internal struct BradadexCpProcessResult
    {
        public UInt32 nEdge;                               /*<注释：边缘数量，支持双边计算边距>*/
        public IntPtr edgeInfo;                  /*<注释：边缘信息>*/
        public IntPtr pairInfo;                           /*<注释：边缘对信息，nEdge等于0时包含此参数>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                               /*<注释：保留字节>*/
    };
    /// <summary>
    /// image is a raw pointer and roiRect sits inline after it, followed by 32 reserved ints.
    /// </summary>
    internal struct BradadexCpProcessParam
    {
        public IntPtr image;                   /*<注释：输入图像，传入MvpImageStruct>*/
        public BradadexRectangle roiRect;                                    /*<注释：检测ROI>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                             /*<注释：保留字节>*/
    };
}
