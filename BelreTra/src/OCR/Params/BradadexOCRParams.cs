/*
 * Declares the enums and sequentially laid-out structs exchanged with the native OCR recognizer.
 * The process parameter carries an image, sixteen detection-graph slots, a mask ROI and a
 * manual-segmentation flag. The result carries a count plus text records, each with character
 * data, a score, a graph and a horizontal or vertical status. Each plain struct uses IntPtr where
 * native memory is referenced, while its Ex twin holds the same slots as managed values such as
 * BradadexImage, arrays and List. Fixed-length reserved Int32 arrays pad the structs, and every
 * ByValArray must match its SizeConst when marshaled.
 */
using BelreTra.Common.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelreTra.OCR.Params
{
    public enum BradadexOCRRecModeFlag
    {
        BRADADEX_OCR_REC_NORMAL_MODE = 0,    //常规模式
        BRADADEX_OCR_REC_DL_MODE		 ,		//深度学习模式
    };
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct BradadexOCRProcessParam
    {
        /// <summary>
        /// SizeConst needs a constant expression, and the attribute below writes 16 as a literal,
        /// so keep both equal when either changes.
        /// </summary>
        private const int BRADADEX_OCR_GRAPH_MAX_NUM = 16;
        public IntPtr pImg;
        /// <summary>
        /// The marshaler needs exactly 16 elements here, matching BRADADEX_OCR_GRAPH_MAX_NUM; a shorter
        /// or null array fails when the struct is marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public IntPtr[] pDetectionGraph;
        public IntPtr maskRoi;
        public int manualSegmentFlag;
        /// <summary>
        /// Must hold exactly 13 Int32 values when the struct is marshaled, like the graph array
        /// above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)] public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexOCRProcessParamEx
    {
        private const int BRADADEX_OCR_GRAPH_MAX_NUM = 16;
        public BradadexImage pImg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public BradadexOCRGraphBaseEx[] pDetectionGraph;
        /// <summary>
        /// Obsolete only raises a compiler warning where the field is used; the field stays so
        /// detectionRoi and the later fields keep their sequential offsets.
        /// </summary>
        [Obsolete("不推荐使用")]
        public BradadexMaskRoi maskRoi;
        public BradadexRoi detectionRoi;
        public int manualSegmentFlag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)] public int[] reserved;
    }
    public enum BradadexOCRTextStatus
    {
        BRADADEX_OCR_TEXT_HOR = 0,
        BRADADEX_OCR_TEXT_VER
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BradadexRectangle2
    {
        public float cx;
        public float cy;
        public float lx;
        public float ly;
        public float ra;
        public float ska;
        /// <summary>
        /// With six floats ahead of 283 reserved Int32 values, the struct spans (6 + 283) * 4 =
        /// 1156 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)] public int[] reserved;
    }
    /// <summary>
    /// No StructLayout attribute is given, but C# structs default to sequential layout, so type
    /// precedes graph in memory.
    /// </summary>
    public struct BradadexOCRGraphBaseEx
    {
        public EBradadexGraphType type;
        public BradadexRectangle graph;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexOCRProcessResult
    {
        public uint nObject;
        public IntPtr pTextInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexOCRTextInfo
    {
        public uint charNum;
        public IntPtr pCharInfo;
        public int score;
        /// <summary>
        /// Marshaled as 1024 characters stored inline, using the struct's default character set.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)] public char[] contents;
        public BradadexOCRGraphBase pGraph;
        public BradadexOCRTextStatus status;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] public int[] reserved;
    }


    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexOCRProcessResultEx
    {
        public uint nObject;
        /// <summary>
        /// A managed list takes the place of the native pointer; nObject is a separate field, and
        /// this struct does not keep it equal to the list's Count.
        /// </summary>
        public List<BradadexOCRTextInfoEx> pTextInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public int[] reserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexOCRTextInfoEx
    {
        public uint charNum;
        public BradadexOCRCharInfoEx[] pCharInfo;
        public int score;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)] public char[] contents;
        public BradadexOCRGraphBaseEx pGraph;
        public BradadexOCRTextStatus status;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] public int[] reserved;
    }
    
}
