/*
 * Describes sub-pixel edge contours: each vertex has x, y and five attribute floats, a contour is
 * a vertex count with a pointer, and a full set is a contour count, an attribute int and a
 * pointer, with managed List forms beside the pointer forms.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.BradadexXldContour.Params
{
    /// <summary>
    /// Attribute codes are separate bits, so a set of them ORs into one int; all five together give
    /// 0x1F, that is 31.
    /// </summary>
    public enum BradadexXldContourAttribute
    {
        BRADADEX_XLD_ATTRIBUTE_ANGLE = 0x01,
        BRADADEX_XLD_ATTRIBUTE_DIRECTION = 0x02,
        BRADADEX_XLD_ATTRIBUTE_CONTRAST = 0x04,
        BRADADEX_XLD_ATTRIBUTE_RESPONSE = 0x08,
        BRADADEX_XLD_ATTRIBUTE_DISTANCE = 0x10,
    }
    /// <summary>
    /// Two coordinates plus five inline attribute floats make 28 bytes per vertex.
    /// </summary>
    public struct BradadexXldContourVertex
    {
        public float x;                                              /*<注释：边缘点列坐标>*/
        public float y;                                              /*<注释：边缘点行坐标>*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public float[] attrib;                                  /*<注释：边缘attrib保留字节>*/
    }
    public struct BradadexXldContour
    {
        public int nVertex;                                      /*<注释：边缘点像素数>*/
        public IntPtr pts;                                       /*<注释：边缘点数>*/
    }
    public struct XldContour
    {
        public int nVertex;                                      /*<注释：边缘点像素数>*/
        public BradadexXldContourVertex pts;
    }
    public struct BradadexXldTotalContour
    {
        public int nContour;                                   /*<注释：轮廓数>*/
        public int xldAttrib;
        public IntPtr contour;                           /*<注释：轮廓信息>*/
    }
    /// <summary>
    /// Managed form of BradadexXldTotalContour with the pointer replaced by a List.
    /// </summary>
    public struct BradadexXldTotalContourEx
    {
        public int nContour;                                   /*<注释：轮廓数>*/
        public int xldAttrib;
        public List<XldContour> contour;                  /*<注释：轮廓信息>*/
    }

}
