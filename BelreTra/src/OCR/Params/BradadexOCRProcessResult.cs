using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.OCR.Params
{
#if OCR_ONE_FILE_PER_CLASS // these three structs are built from BradadexOCRParams.cs, the fuller copies with the native layout the OCR tools read
    /// <summary>
    /// 运行结果传出结构体(field文本，tag标记) 
    /// </summary>
    public struct BradadexOCRProcessResult
    {
        /// <summary>对象个数;检测到的目标个数</summary>
        public uint nObject;
        /// <summary>对象特征结果;结果存储地址[BradadexOCRTextInfo]</summary>
        public System.IntPtr pTextInfo;
    };
    /// <summary>
    /// 运行结果传出结构体(field文本，tag标记) 
    /// </summary>
    public struct BradadexOCRProcessResultEx
    {
        /// <summary>对象个数;检测到的目标个数</summary>
        public uint nObject;
        /// <summary>对象特征结果[BradadexOCRTextInfoEx]</summary>
        public System.Collections.Generic.List<BradadexOCRTextInfoEx> pTextInfo;
    };
    /// <summary>
    /// OCR文本结果
    /// </summary>
    public struct BradadexOCRTextInfoEx
    {
        /// <summary>一个完整OCR行文本的字符数</summary>
        public uint charNum;
        /// <summary>完整OCR行文本的坐标[BradadexOCRGraphBaseEx]</summary>
        public BradadexOCRGraphBaseEx pGraph;
        /// <summary>完整OCR文本行字符结果[BradadexOCRCharInfoEx]</summary>
        public BradadexOCRCharInfoEx[] pCharInfo;
        /// <summary>识文本文本每个字符内容的接口结果数组</summary>
        public string contents;
        /// <summary>OCR识别文本对象质量（范围0-100）</summary>
        public int score;
        /// <summary>对象状态(0:无效对象，1:有效对象)</summary>
        public int status;
        /// <summary>预留参数</summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;

    }
#endif
    /// <summary>
    /// OCR文本结果的字符信息的接口定义
    /// </summary>
    public class BradadexOCRCharInfoEx
    {
        /// <summary>
        /// 单个字符的内容
        /// </summary>
        public string contents;
        /// <summary>
        /// 单个字符的置信度
        /// </summary>
        public int score;
        /// <summary>
        /// 单个字符的坐标
        /// </summary>
        public BradadexOCRGraphBaseEx charRect;
        /// <summary>
        /// 单个字符的图像[BradadexImage]
        /// </summary>
        public BradadexImage img;
        /// <summary>
        /// 预留参数
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public int[] reserved;
    }
}
