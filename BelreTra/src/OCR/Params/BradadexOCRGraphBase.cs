using BelreTra.Common.Params;
using System;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// 图形结构体
    /// </summary>
    public struct BradadexOCRGraphBase
    { 
        /// <summary>图形类型;外观类型(支持矩形、平行四边形、旋转矩形、多边形)[BradadexGraphType]</summary>
        public int type;
        /// <summary>图形;图形数据指针(指针类型需要根据graph的含义转换为EBradadexGraphType定义的结构体类型)</summary>
        public System.IntPtr graph;

    }
    /// <summary>
    /// The managed form of a graph. The shape is always held as BradadexRectangle, whatever the type
    /// value says, and gets converted to an unmanaged pointer before native calls.
    /// </summary>
    public struct BradadexOCRGraphBaseEx
    {
        /// <summary>图形类型;外观类型(支持矩形、平行四边形、旋转矩形、多边形)[EBradadexGraphType]</summary>
        public EBradadexGraphType type;
        /// <summary>图形;图形数据指针(指针类型需要根据graph的含义转换为EBradadexGraphType定义的结构体类型)</summary>
        public BradadexRectangle graph;
    }
}
