/*
 * Defines integer codes for contour work (point order, regression mode, splitting, parallel
 * generation, feature selection, sorting and shape fitting) plus two interop layouts.
 * BradadexContourStruct carries a count with a pointer to that many contour records.
 * BradadexUnionData overlays five pointer fields in one 8-byte slot, so one stored pointer can be
 * read through whichever typed name matches the data it addresses.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common;

namespace BelreTra.BradadexContour.Params
{
    /// <summary>
    /// 点序类型
    /// </summary>
    public enum EPointOrder
    {
        /// <summary>
        /// EPointOrder and EContourPointOrderType use the same numbers, so a cast between them
        /// keeps negative at 0 and positive at 1.
        /// </summary>
        BRADADEX_NEGATIVE = 0,                                                  /*<注释：区域轮廓以负方向(顺时针)给出>*/
        BRADADEX_POSITIVE = 1,                                                  /*<注释：区域轮廓以正方向(逆时针)给出>*/
    }

    /// <summary>
    /// 轮廓点序类型
    /// </summary>
    public enum EContourPointOrderType
    {
        BRADADEX_POINTORDER_NEGATIVE = 0,                                       /*<注释：负方向(顺时针)>*/
        BRADADEX_POINTORDER_POSITIVE = 1,                                       /*<注释：正方向(逆时针)>*/
    }

    /// <summary>
    /// 区域回归时使用的模式
    /// </summary>
    public enum EContoursModelType
    {
        BRADADEX_CON_REG_BORDER = 0,                                            /*<注释：用区域的边界轮廓拟合，用1个轮廓点序给出>*/
        BRADADEX_CON_REG_BORDER_HOLES = 1,                                      /*<注释：用区域的边界和孔的轮廓拟合，用n个轮廓点序给出>*/
        BRADADEX_CON_REG_CENTER = 2,                                            /*<注释：用区域的中心拟合，用多个轮廓点序给出>*/
    }

    /// <summary>
    /// 在轮廓上执行分割操作的类型
    /// </summary>
    public enum EContoursSplitType
    {
        /// <summary>
        /// Each later value adds a primitive to the split: lines only, then lines with circles,
        /// then lines with ellipses. The values are plain ordinals, not bits, so 1 | 2 = 3 is no
        /// member.
        /// </summary>
        BRADADEX_CON_SEG_LINES = 0,                                             /*<注释：直线分割>*/
        BRADADEX_CON_SEG_LINES_CIRCLES = 1,                                     /*<注释：直线和圆分割>*/
        BRADADEX_CON_SEG_LINES_ELLIPSES = 2,                                    /*<注释：直线和椭圆分割>*/
    }

    /// <summary>
    /// 平行轮廓生成的类型
    /// </summary>
    public enum EContourParallelContour
    {
        /// <summary>
        /// The only member is -1; default(EContourParallelContour) is 0, which names no member, so
        /// a zeroed parameter does not select this mode.
        /// </summary>
        BRADADEX_REGRESSION_NORMAL = -1,                                        /*<注释：区域回归直线的法线方向>*/
    }

    /// <summary>
    /// 轮廓筛选类型
    /// </summary>
    public enum EContoursShapeType
    {
        /// <summary>
        /// Members run without gaps from 0 to 40, 41 codes in all, so a value can index a 41-slot
        /// table directly; the first word in each comment sorts the feature into boundary, closed
        /// or None.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_AREA = 0,                                        /*<注释：boundary、area,轮廓面积>*/
        /// <summary>
        /// Each _POINTS member pairs with the feature above or beside it, taken over every boundary
        /// point rather than the contour as a whole, e.g. AREA 0 with AREA_POINTS 1.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_AREA_POINTS = 1,                                /*<注释：boundary、area_points,轮廓面积>*/
        BRADADEX_CON_SEL_SHAPE_ROW = 2,                                        /*<注释：boundary、row,轮廓点行坐标>*/
        BRADADEX_CON_SEL_SHAPE_COLUMN = 3,                                     /*<注释：boundary、column,轮廓点列坐标>*/
        BRADADEX_CON_SEL_SHAPE_ROW_POINTS = 4,                                 /*<注释：boundary、row_points,轮廓点上所有边界点行坐标>*/
        BRADADEX_CON_SEL_SHAPE_COLUMN_POINTS = 5,                              /*<注释：boundary、column_points,轮廓点上所有边界点列坐标>*/
        BRADADEX_CON_SEL_SHAPE_WIDTH = 6,                                      /*<注释：boundary、width,轮廓宽度>*/
        BRADADEX_CON_SEL_SHAPE_HEIGHT = 7,                                     /*<注释：boundary、height,轮廓高度>*/
        /// <summary>
        /// RATIO is height over width, so a contour 20 high and 10 wide gives 2.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_RATIO = 8,                                      /*<注释：boundary、ratio,轮廓高宽比>*/
        BRADADEX_CON_SEL_SHAPE_ROW1 = 9,                                       /*<注释：boundary、row1,轮廓所在区域最小的行坐标>*/
        BRADADEX_CON_SEL_SHAPE_COLUMN1 = 10,                                   /*<注释：boundary、column1,轮廓所在区域最小的列坐标>*/
        BRADADEX_CON_SEL_SHAPE_ROW2 = 11,                                      /*<注释：boundary、row2,轮廓所在区域最大的行坐标>*/
        BRADADEX_CON_SEL_SHAPE_COLUMN2 = 12,                                   /*<注释：boundary、colmun2,轮廓所在区域最大的列坐标>*/
        BRADADEX_CON_SEL_SHAPE_CIRCULARITY = 13,                               /*<注释：closed、circularity,轮廓圆度>*/
        BRADADEX_CON_SEL_SHAPE_COMPACTNESS = 14,                               /*<注释：closed、compactness,轮廓紧密度>*/
        BRADADEX_CON_SEL_SHAPE_RECTANGULARITY = 15,                            /*<注释：closed、rectangularity,轮廓方度>*/
        BRADADEX_CON_SEL_SHAPE_CONTLENGTH = 16,                                /*<注释：None、contlength,轮廓轮廓长度>*/
        BRADADEX_CON_SEL_SHAPE_CONVEXITY = 17,                                 /*<注释：closed、convexity,轮廓凸度>*/
        BRADADEX_CON_SEL_SHAPE_RA = 18,                                        /*<注释：closed、ra,轮廓椭圆外接矩形的长半轴>*/
        BRADADEX_CON_SEL_SHAPE_RB = 19,                                        /*<注释：closed、rb,轮廓椭圆外接矩形的短半轴>*/
        /// <summary>
        /// An ellipse axis repeats every pi, so with phi kept in (-pi/2, pi/2] an axis at 3pi/4
        /// comes out as -pi/4.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_PHI = 20,                                       /*<注释：closed、phi,轮廓椭圆外接矩形起始方向（-pi/2< phi<=pi/2）>*/
        BRADADEX_CON_SEL_SHAPE_RA_POINTS = 21,                                 /*<注释：closed、ra_points,轮廓上所有边界点的椭圆外接矩形的长半轴>*/
        BRADADEX_CON_SEL_SHAPE_RB_POINTS = 22,                                 /*<注释：closed、rb_points,轮廓上所有边界点的椭圆外接矩形的短半轴>*/
        BRADADEX_CON_SEL_SHAPE_PHI_POINTS = 23,                                /*<注释：closed、phi_points,轮廓上所有边界点的椭圆外接矩形的起始方向>*/
        /// <summary>
        /// RA is the major semi-axis and RB the minor, so anisometry RA/RB is at least 1; RA 6 and
        /// RB 3 give 2.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_ANISOMETRY = 24,                                /*<注释：closed、anisometry,轮廓椭圆外接矩形的长轴和短轴的比> */
        BRADADEX_CON_SEL_SHAPE_ANISOMETRY_POINTS = 25,                         /*<注释：closed、anisometry_points,轮廓上所有边界点的椭圆外接矩形的长轴和短轴的比>*/
        BRADADEX_CON_SEL_SHAPE_BULKINESS = 26,                                 /*<注释：boundary、bulkiness,轮廓椭圆二阶矩的平均值>*/
        /// <summary>
        /// With anisometry 2 and bulkiness 1.5 the struct factor is 2 × 1.5 = 3.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_STRUCT_FACTOR = 27,                             /*<注释：closed、struct_factor,轮廓形状因子，为anisometry与bulkiness相乘的结果>*/
        BRADADEX_CON_SEL_SHAPE_OUTER_RADIUS = 28,                              /*<注释：closed、outer_radius,轮廓外包圆面积>*/
        BRADADEX_CON_SEL_SHAPE_MAX_DIAMETER = 29,                              /*<注释：closed、max_diameter,轮廓内沿圆面积>*/
        BRADADEX_CON_SEL_SHAPE_ORIENTATION = 30,                               /*<注释：None、orientation,轮廓极向>*/
        BRADADEX_CON_SEL_SHAPE_ORIENTATION_POINTS = 31,                        /*<注释：None、orientation_points,轮廓点上所有边界点的极向>*/
        BRADADEX_CON_SEL_SHAPE_RECT2_PHI = 32,                                 /*<注释：closed、rect2_phi,轮廓最小外接矩形的角度>*/
        BRADADEX_CON_SEL_SHAPE_RECT2_LEN1 = 33,                                /*<注释：closed、rect2_len1,轮廓最小外接矩形的长半边>*/
        BRADADEX_CON_SEL_SHAPE_RECT2_LEN2 = 34,                                /*<注释：closed、rect2_len2,轮廓最小外接矩形的短半边>*/
        /// <summary>
        /// These are central moments built from raw moments; for m00 = 4, m10 = 6, m01 = 8, m11 =
        /// 14 the formula gives mu11 = 14 - 6×8/4 = 2, and m00 = 0 makes each of the three formulas
        /// divide by zero.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_M11 = 35,                                       /*<注释：boundary、mu11 = m11 - m10*m01/m00,轮廓边界转置矩阵>*/
        /// <summary>
        /// With the same m00 = 4 and m10 = 6 and a raw m20 = 12, mu20 = 12 - 6×6/4 = 3.
        /// </summary>
        BRADADEX_CON_SEL_SHAPE_M20 = 36,                                       /*<注释：boundary、mu20 = m20 - m10*m10/m00,轮廓边界x的转置矩阵>*/
        BRADADEX_CON_SEL_SHAPE_M02 = 37,                                       /*<注释：boundary、mu02 = m02 - m01*m01/m00,轮廓边界y的转置矩阵>*/
        BRADADEX_CON_SEL_SHAPE_M11_POINTS = 38,                                /*<注释：None、mu11_points,轮廓点上所有边界点的转置矩阵>*/
        BRADADEX_CON_SEL_SHAPE_M20_POINTS = 39,                                /*<注释：boundary、mu20_points,轮廓点上所有边界点的x的转置矩阵>*/
        BRADADEX_CON_SEL_SHAPE_M02_POINTS = 40,                                /*<注释：boundary、mu02_points,轮廓点上所有边界点的y的转置矩阵>*/
    }

    /// <summary>
    /// 轮廓排序类型
    /// </summary>
    public enum EContoursSortType
    {
        /// <summary>
        /// CHARACTER is 0, then the four corner orders take 1 to 4, upper row before lower and left
        /// before right.
        /// </summary>
        BRADADEX_CON_SORT_CHARACTER = 0,                                        /*<注释：根据首字母排序>*/
        BRADADEX_CON_SORT_UPPER_LEFT = 1,                                       /*<注释：左上角>*/
        BRADADEX_CON_SORT_UPPER_RIGHT = 2,                                      /*<注释：右上角>*/
        BRADADEX_CON_SORT_LOWER_LEFT = 3,                                       /*<注释：左下角>*/
        BRADADEX_CON_SORT_LOWER_RIGHT = 4,                                      /*<注释：右下角>*/
    }

    /// <summary>
    /// 轮廓形状类型
    /// </summary>
    public enum EContourShapeType
    {
        /// <summary>
        /// Ordinals 0 to 4: three hull or round shapes first, then the axis-parallel and the freely
        /// rotated rectangle.
        /// </summary>
        BRADADEX_CON_SHAPE_CONVEX = 0,                                                /*<注释：区域的凸壳>*/
        BRADADEX_CON_SHAPE_ELLIPSE = 1,                                               /*<注释：椭圆>*/
        BRADADEX_CON_SHAPE_OUT_CIRCLE = 2,                                            /*<注释：最小外界矩形的外围圆>*/
        BRADADEX_CON_SHAPE_RECTANGLE_1 = 3,                                           /*<注释：边平行于坐标轴的矩形>*/
        BRADADEX_CON_SHAPE_RECTANGLE_2= 4,                                            /*<注释：方向角任意的矩形>*/
    }

    /// <summary>
    /// nContours tells how many records start at pContours; with sequential layout the struct takes
    /// 40 bytes in a 64-bit process (4 for the count, 4 of padding, 8 for the pointer, 24 for
    /// reserved) and 32 in a 32-bit one.
    /// </summary>
    public struct BradadexContourStruct
    {
        public Int32 nContours;
        public IntPtr pContours;              /*<注释：保存所有轮廓的结构体数组>*/
        /// <summary>
        /// reserved is internal, so code outside the assembly cannot fill it; ByValArray lays its 6
        /// ints inline rather than as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal Int32[] reserved;                            /*<注释：保留字段，防止结构体长度修改时可能会造成内存析构问题。>*/
    }

    /// <summary>
    /// Size = 8 fixes the union at 8 bytes even in a 32-bit process, where each IntPtr fills only
    /// the first 4.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public unsafe struct BradadexUnionData
    {
        /// <summary>
        /// All five fields share offset 0, so writing one overwrites the rest; read back only
        /// through the name that matches what was stored.
        /// </summary>
        [FieldOffset(0)]
        public IntPtr v;                                    /*<注释：空元素，new的数据结构>*/
        [FieldOffset(0)]
        public IntPtr s32;                                  /*<注释：< Pointer to long value.>*/
        [FieldOffset(0)]
        public IntPtr f32;                                       /*<注释：< Pointer to float value.>*/
        [FieldOffset(0)]
        public IntPtr f64;                                /*<注释：< Pointer to double value.>*/
        [FieldOffset(0)]
        public IntPtr str;                                      /*<注释：< Pointer to null-terminated string value.>*/
    }

}
