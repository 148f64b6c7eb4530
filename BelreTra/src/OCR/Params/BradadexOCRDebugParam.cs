using BelreTra.Common.Params;
using System;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// OCR运行信息参数 
    /// </summary>
    public struct BradadexOCRDebugParam
    {
        /// <summary>预留参数</summary>
        public int reserved;
        /// <summary>封装过的图像数据</summary>
        public System.IntPtr imgBin;
    };
    /// <summary>
    /// The managed form of BradadexOCRDebugParam. imgBin is copied out of the native image and marked
    /// isDispose.
    /// </summary>
    public class BradadexOCRDebugParamEx
    {
        /// <summary>预留参数</summary>
        public int reserved;
        /// <summary>封装过的图像数据</summary>
        public BradadexImage imgBin;
    };
}
