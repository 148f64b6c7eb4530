using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Region.Params
{
    public enum ERegionGridType
    {
        BRADADEX_REG_GEN_GRID_TYPE_LINES = 0,	// The pixels are generated within the row and column range, respectively
        BRADADEX_REG_GEN_GRID_TYPE_POINTS	   // All pixel points are evenly distributed
    };

    //operator type EBradadexRegionFillType
    public enum ERegionFillType
    {
        BRADADEX_REG_FILL = 0,
        BRADADEX_REG_MARGIN = 1,
    };

    //BRADADEX_REG_MirrorRegion参数
    public enum ERegionMirrorType
    {
        BRADADEX_REG_MIRROR_MODE_COLUMN = 0,  //镜像的对称轴为y轴
        BRADADEX_REG_MIRROR_MODE_ROW = 1,        //镜像的对称轴为x轴
        BRADADEX_REG_MIRROR_MODE_DIAGONAL = 2,     //镜像的对称轴为对角线
    };

    /// <summary>
    /// Values 0x00 to 0x25 are numbered without gaps, and the moment features carry on in decimal
    /// from 38, which is 0x26.
    /// </summary>
    public enum ERegionType
    {
        //标准特征 standard features
        BRADADEX_REG_FEA_AREA = 0x00,		//area
        BRADADEX_REG_FEA_ROW = 0x01,		//center of mass row
        BRADADEX_REG_FEA_COLUMN = 0x02,		//center of mass column
        BRADADEX_REG_FEA_ROW1 = 0x03,		//upper left row
        BRADADEX_REG_FEA_COLUMN1 = 0x04,		//upper left column
        BRADADEX_REG_FEA_ROW2 = 0x05,		//lower right row
        BRADADEX_REG_FEA_COLUMN2 = 0x06,		//lower right column
        BRADADEX_REG_FEA_WIDTH = 0x07,		//width of region
        BRADADEX_REG_FEA_HEIGHT = 0x08,		//height of region
        /// <summary>
        /// Width divided by height, kept at or below 1.
        /// </summary>
        BRADADEX_REG_FEA_RATIO = 0x09,		//ratio of region width/height (<=1)
        BRADADEX_REG_FEA_CIRCULARITY = 0x0a,     //circularity	
        BRADADEX_REG_FEA_COMPACTNESS = 0x0b,		//compactness
        BRADADEX_REG_FEA_CONTLENGTH = 0x0c,		//circumference
        BRADADEX_REG_FEA_CONVEXITY = 0x0d,		//convexity
        BRADADEX_REG_FEA_RECTANGULARITY = 0x0e,	//rectangularity
        BRADADEX_REG_FEA_RA = 0x0f,		//large half-axis of ellipse with same moments of inertia
        BRADADEX_REG_FEA_RB = 0x10,		//small half-axis of ellipse with same moments of inertia
        BRADADEX_REG_FEA_PHI = 0x11,		//angle of main axis of ellipse with same moments of inertia
        BRADADEX_REG_FEA_ANISOMETRY = 0x12,		//ra/rb
        /// <summary>
        /// Example: with ra 10, rb 5 and area 157, this gives about 1.0.
        /// </summary>
        BRADADEX_REG_FEA_BULKINESS = 0x13,		//(pi*ra*rb)/area
        BRADADEX_REG_FEA_STRUCT_FACTOR = 0x14,		//compactness/isste
        BRADADEX_REG_FEA_OUTER_RADIUS = 0x15,		//Outer Border Circle Radius
        BRADADEX_REG_FEA_INNER_RADIUS = 0x16,		//Internal Border Circle Radius
        BRADADEX_REG_FEA_INNER_WIDTH = 0x17,		//Inner rectangle width
        BRADADEX_REG_FEA_INNER_HEIGHT = 0x18,		//Inner rectangle height
        BRADADEX_REG_FEA_DIST_MEAN = 0x19,		//mean distance of border points from center point 中心点到边界的平均距离
        BRADADEX_REG_FEA_DIST_DEVIATION = 0x1a,		//standard deviation of distance between border points and center point
        BRADADEX_REG_FEA_ROUNDNESS = 0x1b,		//roundness
        BRADADEX_REG_FEA_NUM_SIDES = 0x1c,		//Number of sides
        BRADADEX_REG_FEA_CONNECT_NUM = 0x1d,		//number of connections
        BRADADEX_REG_FEA_HOLES_NUM = 0x1e,		//number of holes
        BRADADEX_REG_FEA_AREA_HOLES = 0x1f,		//holes area
        BRADADEX_REG_FEA_MAX_DIAMETER = 0x20,		//maximum diameter
        BRADADEX_REG_FEA_ORIENTATION = 0x21,		//orientation
        BRADADEX_REG_FEA_EULER_NUMBER = 0x22,		//Euler number
        BRADADEX_REG_FEA_RECT2_PHI = 0x23,		//smallest enclosing rectangle with arbitrary orientation(angle)
        BRADADEX_REG_FEA_RECT2_LEN1 = 0x24,		//smallest enclosing rectangle with arbitrary orientation(half width)
        BRADADEX_REG_FEA_RECT2_LEN2 = 0x25,		//smallest enclosing rectangle with arbitrary orientation(half height)	

        /* 非标准特征 Non standard features */
        BRADADEX_REG_FEA_MOMENTS_M11 = 38,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M20 = 39,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M02 = 40,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_IA = 41,		//main inertia
        BRADADEX_REG_FEA_MOMENTS_IB = 42,		//auxiliary inertia
        BRADADEX_REG_FEA_MOMENTS_M11_INVAR = 43,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M20_INVAR = 44,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M02_INVAR = 45,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_PHI1 = 46,		//angle of the larger principal axis
        BRADADEX_REG_FEA_MOMENTS_PHI2 = 47,		//angle of the smaller principal axis
        BRADADEX_REG_FEA_MOMENTS_M21 = 48,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M12 = 49,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M03 = 50,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M30 = 51,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M21_INVAR = 52,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M12_INVAR = 53,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M03_INVAR = 54,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_M30_INVAR = 55,		/* central moment */
        BRADADEX_REG_FEA_MOMENTS_I1 = 56,		//main inertia
        BRADADEX_REG_FEA_MOMENTS_I2 = 57,		//auxiliary inertia
        BRADADEX_REG_FEA_MOMENTS_I3 = 58,		//main inertia
        BRADADEX_REG_FEA_MOMENTS_I4 = 59,		//auxiliary inertia
        BRADADEX_REG_FEA_MOMENTS_PSI1 = 60,		//angle1
        BRADADEX_REG_FEA_MOMENTS_PSI2 = 61,		//angle2
        BRADADEX_REG_FEA_MOMENTS_PSI3 = 62,		//angle3
        BRADADEX_REG_FEA_MOMENTS_PSI4 = 63,		//angle4
    };

    // gray-value features
    public enum ERegionGrayType
    {
        BRADADEX_GRAY_FEA_AREA = 0,
        BRADADEX_GRAY_FEA_ROW = 1,
        BRADADEX_GRAY_FEA_COLUMN = 2,
        BRADADEX_GRAY_FEA_RA = 3,
        BRADADEX_GRAY_FEA_RB = 4,
        BRADADEX_GRAY_FEA_PHI = 5,
        BRADADEX_GRAY_FEA_MIN = 6,
        BRADADEX_GRAY_FEA_MAX = 7,
        BRADADEX_GRAY_FEA_MEDIAN = 8,
        BRADADEX_GRAY_FEA_MEAN = 9,
        BRADADEX_GRAY_FEA_DEVIATION = 10,
        BRADADEX_GRAY_FEA_PLANE_DEVIATION = 11,
        BRADADEX_GRAY_FEA_ANISOTROPY = 12,
        BRADADEX_GRAY_FEA_ENTROPY = 13,
        BRADADEX_GRAY_FEA_MOMENTS_ROW = 14,
        BRADADEX_GRAY_FEA_MOMENTS_COLUMN = 15,
        BRADADEX_GRAY_FEA_MOMENTS_ALPHA = 16,
        BRADADEX_GRAY_FEA_MOMENTS_BETA = 17,
    };

    /* ROI selection */
    public enum ERegionSelectShapeType
    {
        BRADADEX_SEL_MAX_AREA = 0,
        BRADADEX_SEL_RECTANGLE_1 = 1,
        BRADADEX_SEL_RECTANGLE_2 = 2
    }; //BRADADEX_REG_SELECT_SHAPE_STD

    /* gray-value fraction */
    public enum ERegionsParameter
    {
        BRADADEX_SEL_REGION_AREA = 0,
        BRADADEX_SEL_REGION_ROW = 1,			//row1
        BRADADEX_SEL_REGION_COL = 2,			//column1
        BRADADEX_SEL_REGION_WIDTH = 3,
        BRADADEX_SEL_REGION_HEIGHT = 4,
        BRADADEX_SEL_REGION_ROW_UL = 5,			//upper left row
        BRADADEX_SEL_REGION_COL_UL = 6,		//upper left column
        BRADADEX_SEL_REGION_ROW_LR = 7,		//lower right row
        BRADADEX_SEL_REGION_COL_LR = 8,		//lower right column
        BRADADEX_SEL_REGION_CIRCULARITY = 9,		//circularity

        /// <summary>
        /// These repeat values 0 to 3 from the region group above, so the numbers alone do not say
        /// which group is meant.
        /// </summary>
        BRADADEX_SEL_GRAY_MIN = 0,			//grayval.min
        BRADADEX_SEL_GRAY_MAX = 1,			//grayval.max
        BRADADEX_SEL_GRAY_MEAN = 2,			//grayval.mean
        BRADADEX_SEL_GRAY_DEVIATION = 3,			//grayval.deviation


        /* ROI选择方式 */
        BRADADEX_SEL_MAX_AREA = 0,			//只获取满足条件的最大ROI
        BRADADEX_SEL_RECTANGLE_1 = 1,		//选择方式是矩形1
        BRADADEX_SEL_RECTANGLE_2 = 2,		//选择方式是矩形2

        /* Shape type of subsequent dilations */
        BRADADEX_REG_SHAPE_CONVEX = 0,
        BRADADEX_REG_SHAPE_ELLIPSE = 1,
        BRADADEX_REG_SHAPE_OUT_CIRCLE = 2,
        BRADADEX_REG_SHAPE_INNER_CIRCLE = 3,
        BRADADEX_REG_SHAPE_RECTANGLE_1 = 4,
        BRADADEX_REG_SHAPE_RECTANGLE_2 = 5,
        BRADADEX_REG_SHAPE_INNER_RECTANGLE_1 = 6,
    };

    //BRADADEX_REG_addRegionThickenness,参数nShapeType的取值
    public enum ERegionShapeType
    {
        BRADADEX_REG_SHAPE_CONVEX = 0,
        BRADADEX_REG_SHAPE_ELLIPSE = 1,
        BRADADEX_REG_SHAPE_OUT_CIRCLE = 2,
        BRADADEX_REG_SHAPE_INNER_CIRCLE = 3,
        BRADADEX_REG_SHAPE_RECTANGLE_1 = 4,
        BRADADEX_REG_SHAPE_RECTANGLE_2 = 5,
        BRADADEX_REG_SHAPE_INNER_RECTANGLE_1 = 6,
        BRADADEX_REG_SHAPE_INNER_CENTER = 7
    };

    // region color adjustment
    public enum ESeparatemethodType
    {
        BRADADEX_THR_MAX_SEPARABILITY = 0,
        BRADADEX_THR_SMOOTH_HISTO = 1
    }; // "max_separability" / "smooth_histo"

    public enum ESeparateLighType
    {
        BRADADEX_THR_LIGHT = 0,
        BRADADEX_THR_DARK = 1,
        BRADADEX_THR_EQUAL = 2,
        BRADADEX_THR_NOTEQUAL = 3
    }; //reverse   "light" / "dark" / "equal" / "not_equal"



    /// <summary>
    /// pRegions points to nRegions native region entries; keep nRegions in step with it, and with 0
    /// nothing should be read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexRegionStruct
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 nRegions;
        [MarshalAs(UnmanagedType.SysInt)]
        public IntPtr pRegions;
        /// <summary>
        /// The padding is internal, so only this assembly can allocate it; it must hold 6 entries
        /// to be marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal Int32[] reserved;
    }
    public enum ERegionSortType
    {
        BRADADEX_REG_SORT_CHARACTER = 0,
        BRADADEX_REG_SORT_FIRST_POINT = 1,
        BRADADEX_REG_SORT_LAST_POINT = 2,
        BRADADEX_REG_SORT_UPPER_LEFT = 3,
        BRADADEX_REG_SORT_UPPER_RIGHT = 4,
        BRADADEX_REG_SORT_LOWER_LEFT = 5,
        BRADADEX_REG_SORT_LOWER_RIGHT = 6,
    };

    public enum ERegionModeProjType
    {
        BRADADEX_REG_MODE_PROJ_SIMPLE = 0,
        BRADADEX_REG_MODE_PROJ_RECTANGLE = 1,
    };

    public enum ERegionShapeProto
    {
        BRADADEX_REG_FEA_DISTANCE_CONTOUR = 0,
        BRADADEX_REG_FEA_OVERLAPS_ABS			//absolute number of intersections
        = 1,
        BRADADEX_REG_FEA_OVERLAPS_REL			//intersection share
        = 2
    };
}
