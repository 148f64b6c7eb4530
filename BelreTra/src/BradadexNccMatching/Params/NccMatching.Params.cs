/*
 * Describes the interop records for NCC template training and matching: channel size, search
 * configuration, process input in three forms and per-match results. BradadexNccProcessMode picks
 * between building a template and searching with it, and each process record carries that mode
 * together with an image and a region. Results come back as a count with either a raw pointer in
 * the internal form or an array of BradadexNccMatchingInfo in the public form.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;


namespace BelreTra.BradadexNccMatching.Params
{
    /// <summary>
    /// Two ints plus 32 reserved ints lay out to 136 bytes.
    /// </summary>
    public struct BradadexNccChannelParam
    {
        public int width;                                       /*<注释：通道宽度>*/
        public int height;                                      /*<注释：通道高度>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    }

    /// <summary>
    /// Eleven 4-byte fields and 32 reserved ints make 172 bytes; both angle bounds lie in [-180,
    /// 180], so the widest search runs from -180 to 180, a full 360 degrees.
    /// </summary>
    public struct BradadexNccConfigParam
    {
        public float minAngle;                                  /*<注释：搜索最小角度,[-180,180]>*/
        public float maxAngle;                                  /*<注释：搜索最大角度,[-180,180]>*/
        public int maxMatching;                                 /*<注释：最大匹配数>*/
        public float minScore;                                  /*<注释：最小分数>*/
        public int ignorePolarity;                              /*<注释：忽略极性>*/
        public int maxPyrlevel;                                 /*<注释：匹配金字塔起始层(匹配用，和模板的金字塔层数无关，所以根据模板大小自己定义)>*/
        public float originX;                                   /*<注释：图像分割产生模板时的原点>*/
        public float originY;                                   /*<注释：图像分割产生模板时的原点>*/
        public int subpixel;                                    /*<注释：是否进行亚像素处理>*/
        public float maxOverlap;                                /*<注释：最大重叠度>*/
        public int lastLevel;                                   /*<注释：匹配结束所在金字塔层数(匹配用，和模板的金字塔层数无关，默认设置为0表示金字塔最后一层即原图，不支持超过5层金字塔)>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    }

    public struct BradadexNccDebugParam
    {
        public int none;                                        /*<注释：debug参数，暂时没用>*/
    }

    /// <summary>
    /// Internal form holding raw pointers for imgSrc and roi; BradadexNccProcessParamEx and
    /// BradadexNccXlProcessParam carry the same mode with the image and region held by value.
    /// </summary>
    internal struct BradadexNccProcessParam
    {
        public BradadexNccProcessMode mode;                          /*<注释：算法模式：造模板或找匹配>*/
        public IntPtr imgSrc;                                   /*<注释：输入图像，BradadexImageStruct.传入的内存必须与SetChannel时一致>*/
        public IntPtr roi;                                      /*<注释：输入MvpRegion>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    }

    /// <summary>
    /// Public form that embeds the image and a mask ROI by value instead of pointers.
    /// </summary>
    public struct BradadexNccProcessParamEx
    {
        public BradadexNccProcessMode mode;                          /*<注释：算法模式：造模板或找匹配>*/
        public BradadexImage imgSrc;                                 /*<注释：输入图像>*/
        public BradadexMaskRoiEx maskRoi;                            /*<注释：输入MvpRegion>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    }

    /// <summary>
    /// Same shape as the Ex form except that the region is a BradadexRoi rather than a mask ROI.
    /// </summary>
    public struct BradadexNccXlProcessParam
    {
        public BradadexNccProcessMode mode;                          /*<注释：算法模式：造模板或找匹配>*/
        public BradadexImage imgSrc;                                 /*<注释：输入图像，BradadexImage.传入的内存必须与SetChannel时一致>*/
        public BradadexRoi roi;                                      /*<注释：输入MvpRegion>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;                                  /*<注释：保留字节>*/
    }

    /// <summary>
    /// pMatching points to nMatching native BradadexNccMatchingInfo records.
    /// </summary>
    internal struct BradadexNccProcessResult
    {
        public int nMatching;                                   /*<注释：匹配结果数>*/
        public IntPtr pMatching;                                /*<注释：匹配结果, BradadexNccMatchingInfo结构体>*/
    }
    /// <summary>
    /// Public counterpart of BradadexNccProcessResult with the pointer replaced by an array;
    /// nothing ties nMatching to pMatching.Length, so whoever fills the struct keeps them equal.
    /// </summary>
    public struct BradadexNccProcessResultEx
    {
        public int nMatching;                                   /*<注释：匹配结果数>*/
        public BradadexNccMatchingInfo[] pMatching;                /*<注释：匹配结果, BradadexNccMatchingInfo结构体>*/
    }

    public struct BradadexNccMatchingInfo
    {
        public float score;                                     /*<注释：匹配分数>*/
        /// <summary>
        /// Four corners in a fixed inline array of 4; a shorter managed array fails to marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BradadexPoint2D32f[] pt;                         /*<注释：矩形四角坐标，原始摆正模板时的四角>*/
        public BradadexPoint2D32f pos;                          /*<注释：model的中点的位置，匹配矩阵的中点位置>*/
        public float angle;                                     /*<注释：角度>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] reserved;                                    /*<注释：保留字节>*/
    }

    /// <summary>
    /// BRADADEX_MATCHING_NCC gets 1 implicitly, one past the explicit 0 before it; inserting a
    /// member between them would shift its value.
    /// </summary>
    public enum BradadexNccProcessMode
    {
        BRADADEX_TRAINING_NCC = 0,   /*<注释：造模板模式>*/
        BRADADEX_MATCHING_NCC,       /*<注释：找匹配模式>*/
    }
}
