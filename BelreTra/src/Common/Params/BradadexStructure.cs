using BelreTra.ImageRoi.Params;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BelreTra.Common.Params
{
    #region struct
    /// <summary>
    /// The numbers are passed to native code as integers. BRADADEX_GRAPH_INVALID is 101 rather than the
    /// next free value, so adding a new shape does not move it.
    /// </summary>
    public enum EBradadexGraphType
    {
        BRADADEX_GRAPH_RECT = 0,
        BRADADEX_GRAPH_CIRCLE = 1,
        BRADADEX_GRAPH_ELLIPSE = 2,
        BRADADEX_GRAPH_POLYGON = 3,
        BRADADEX_GRAPH_ANNULUS = 4, /**< The graph is annulusSection */
        BRADADEX_GRAPH_INVALID = 101
    };
    public enum BradadexCHFontType
    {
        BRADADEX_FONT_CH_SONG = 0, /**< CH Song typeface font */
        BRADADEX_FONT_CH_MICROSOFT_YAHEI = 1, /**< CH Microsoft Yahei font */
        BRADADEX_FONT_CH_IMITATION_SONG = 2, /**< CH Microsoft Imitation Song font */
        BRADADEX_FONT_CH_BLACK = 3, /**< BlackTypeface font */
        BRADADEX_FONT_CH_REGULAR_SCRIPT = 4, /**< CH regular script font */
        BRADADEX_FONT_CH_ITALIC = 16 /**< CH italic font */
    };
    public enum EBradadexImgDataType
    {
        BRADADEX_IMGDTP_U8 = 0,
        BRADADEX_IMGDTP_S8,
        BRADADEX_IMGDTP_S32,
        BRADADEX_IMGDTP_U32,
        BRADADEX_IMGDTP_S16,
        BRADADEX_IMGDTP_U16,
        BRADADEX_IMGDTP_F32,
        BRADADEX_IMGDTP_F64,
    }
    public enum EColorSpace
    {
        BRADADEX_COLOR_SPACE_HSV = 0,
        BRADADEX_COLOR_SPACE_HSI,
        BRADADEX_COLOR_SPACE_YUV,
        BRADADEX_COLOR_SPACE_RGB,
        BRADADEX_COLOR_SPACE_BGR,
        BRADADEX_COLOR_SPACE_RGBX,
        BRADADEX_COLOR_SPACE_BGRX,
    }
    public enum BradadexMirrorDirection
    {
        BRADADEX_MIRROR_HORIZONTAL = 0,                                /**<  Mirror with horizontal direction.                                */
        BRADADEX_MIRROR_VERTICAL,                                      /**<  Mirror with vertical direction.                                  */
        BRADADEX_MIRROR_DIAGONAL                                       /**<  Mirror with diagonal direction.                                  */
    };
    public enum EBradadexSysParamType
    {
        /// <summary>
        /// These are single-bit values, so several settings can be combined with bitwise OR.
        /// </summary>
        BRADADEX_SYS_TYPE_CLOCKWISE = 0x00001,
        BRADADEX_SYS_TYPE_PARALLEL = 0x00002,
        BRADADEX_SYS_TYPE_RADIAN = 0x00004,
        BRADADEX_SYS_TYPE_MEMORYPOOL = 0x00008,
        BRADADEX_SYS_TYPE_LOGS = 0x00010,
        // The settings the algorithm plugin makes when it starts; the library's codes for them
        // are not in the repository, so they continue the bits above.
        SystemLicense = 0x00020,
        IncreaseSpeed = 0x00040

    };

    /**
        \brief BRADADEX System Param Value Type
    */
    public enum EBradadexSysValueType
    {
        /// <summary>
        /// Zero means "use the default" rather than false. False is 2, so a zeroed field does not
        /// turn an option off.
        /// </summary>
        BRADADEX_SYS_DEfAULT = 0,
        BRADADEX_SYS_TRUE = 1,
        BRADADEX_SYS_FALSE = 2,
        // Values of the plugin's start settings (SystemLicense, IncreaseSpeed); as with those,
        // the library's codes are not in the repository.
        LicenceCommercial = 3,
        Level2 = 4
    };

    /**
        \brief BRADADEX Image Pixel Format
    */
    public enum EBradadexImgPixelFormat
    {
        BRADADEX_IMGPF_PACKED = 0, /**< Real color format(R, G, B)*/
        BRADADEX_IMGPF_PLANAR = 1, /**< PLANAR format(R; G; B) */

    };
    public enum EBradadexInterType
    {
        /// <summary>
        /// No explicit values are given, so the numbers follow declaration order starting at 0.
        /// Inserting a member shifts every value after it.
        /// </summary>
        BRADADEX_INTERPOLATION_NEAREST,
        BRADADEX_INTERPOLATION_BILINEAR,
        BRADADEX_INTERPOLATION_BICUBIC,
        BRADADEX_INTERPOLATION_CONSTANT,


    };

    
    /**
        \brief line type
    */
    public enum BradadexLineType
    {
        /// <summary>
        /// The values are the connectivity counts 4 and 8, plus 16 for antialiased, rather than a
        /// 0-based sequence.
        /// </summary>
        BRADADEX_LINE_4 = 4,                                         /**< 4-connected line */
        BRADADEX_LINE_8 = 8,                                         /**< 8-connected line */
        BRADADEX_LINE_AA = 16                                        /**< antialiased line */
    };

    /**
        \brief Image structure
    */
    public struct BradadexImageStruct
    {
        /// <summary>
        /// The dataType field holds an EBradadexImgDataType value as a plain int. The imageData field
        /// points to memory owned outside this struct.
        /// </summary>
        public Int32 channel;
        public Int32 dataType;
        public Int32 width;
        public Int32 height;
        public IntPtr imageData;
        public IntPtr meta;
        /// <summary>
        /// The array must hold exactly 24 elements when marshaled. A null or shorter array breaks
        /// the call.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public Int32[] reserved;
    }
    /// <summary>
    /// This layout holds a managed byte[] where BradadexImageStruct holds a pointer, and reserved has 26
    /// ints instead of 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexImageEx
    {
        public Int32 channel;
        public Int32 dataType;
        public Int32 width;
        public Int32 height;
        public byte[] imageData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public Int32[] reserved;
    }
    /*!
        \brief Point structure, used to represent pixel point under integer image coordinate system.
    */
    public struct BradadexPoint
    {
        public Int32 x, y;
    };

    /*!
       \brief Three-dimension point structure, used to represent pixel point under integer image coordinate system.
    */
    public struct BradadexPoint3D32s
    {
        public Int32 x, y, z;
    };

    /*!
       \brief 2-dimensional point structures of float type
    */
    public struct BradadexPoint2D32f
    {
        public float x, y;
    };

    public struct BradadexPoint2D64f
    {
        public double x;
        public double y;
    };

    /*!
       \brief Floating-point coordinates point structure: used to represent sub-pixel level precision data in points
    */
    public struct BradadexPoint2f
    {
        public float x, y;
    };

    /*!
       \brief Three-dimensional floating point coordinate point structure, used to represent point data of sub-pixel level precision
    */
    public struct BradadexPoint3D32f
    {
        public float x, y, z;
    };

    /*!
        \brief Two-dimensional padding point structure is mainly used to represent the point data that is not %100 precision
    */
    public struct BradadexPoint2D16s
    {
        public Int16 x, y;
    };

    /*!
       Three-dimensional double-precision floating-point coordinate point structure: This structure defines a three-dimensional float-precision point.
    */
    public struct BradadexPoint3D64f
    {
        public double x;
        public double y;
        public double z;
    };

    /**
       \brief polygon coordinate structures
    */
    public unsafe struct BradadexPolygon
    {
        /// <summary>
        /// Only the first num entries of pts are meaningful. The array always marshals 128 points,
        /// so num must be kept at 128 or less.
        /// </summary>
        public int num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public BradadexPoint2D32f[] pts;
        /// <summary>
        /// A fixed buffer keeps this struct usable inside the explicit-layout union, which an array
        /// reference cannot be.
        /// </summary>
        public fixed int reserved[31];
    };

    public struct BradadexRect
    {
        public Int32 x;
        public Int32 y;
        public Int32 width;
        public Int32 height;
    };

    public struct BradadexSize
    {
        public Int32 width;
        public Int32 height;
    };

    /*!
       \brief line structure
    */
    public struct BradadexLinePA
    {
        public BradadexPoint2D32f point; // a point on the line
        public float angle; // direction of line
    }
    public struct BradadexLinePA64f
    {
        public BradadexPoint2D64f point; // a point on the line
        /// <summary>
        /// The angle stays a float even though the point is double.
        /// </summary>
        public float angle; // direction of line
    }

    /*!
       \brief Single channel image structure
    */
    public struct BradadexMask
    {
        public Int32 width;
        public Int32 height;
        /// <summary>
        /// Single-channel data with no dataType field. The pointer refers to memory that this
        /// struct does not own.
        /// </summary>
        public IntPtr imageData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;
    }
    public struct BradadexMaskEx
    {
        public Int32 width;
        public Int32 height;
        public byte[] imageData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;
    }
    /*!
        A rectangular area structure in an image with rotation coordinates
    */
    public struct BradadexRectangle
    {
        public float cx; /*<! The Cartesian center point coordinate of the rectangle */
        public float cy; /*<! The Cartesian center point coordinate of the rectangle */
        public float lx; /*<! Length of a side of the rectangle  */
        public float ly; /*<! Width of a side of the rectangle  */
        /// <summary>
        /// The angle range is ±π/2, in radians, which makes sense when the library runs with
        /// BRADADEX_SYS_TYPE_RADIAN.
        /// </summary>
        public float ra; /*<! Rotation angle of the rectangle, , values of ±π/2  */
        public float ska; /*<! unused  */
    };

    /*!
        \brief An elliptic area structure in an image with rotation coordinates
    */
    public struct BradadexEllipse
    {
        public float cx; /*<! The center point coordinates of an ellipse */
        public float cy; /*<! The center point coordinates of an ellipse */
        public float rx; /*<! Light half diameter */
        public float ry; /*<! Light half diameter */
        public float ra; /*<! Ellipse rotation Angle */
        public float ska; /*<! placeholder, unused */
    };

    public struct BradadexCircle
    {
        /* center */
        public float cx;
        public float cy;
        /* radius */
        public float radius;
    };

    public struct BradadexCircle64f
    {
        /* center */
        public double cx;
        public double cy;
        /* radius */
        public double radius;

    } ;

    public struct BradadexArc
    {
        public float cx;
        public float cy;
        public float radius;
        public float angleStart;
        public float angleSpan;

    } ;

    public struct BradadexMaskRoi
    {
        /// <summary>
        /// The mask field is a raw pointer. BradadexMaskRoiEx carries the mask struct inline instead.
        /// </summary>
        public BradadexRoi maskRoi;
        public IntPtr mask;
    }
    public struct BradadexMaskRoiEx
    {
        public BelreTra.Common.Params.BradadexRoi roi;
        public BelreTra.Common.Params.BradadexMask mask;
    }
    public struct BradadexPos2D64f
    {
        public BradadexPoint2D64f pos;
        public double angle;
    }
    /// <summary>
    /// Unlike BradadexUnionGraphObj, every shape here has its own storage, so the struct is the sum of
    /// all shapes rather than the largest one.
    /// </summary>
    public struct BradadexGraphObj
    {
        public BradadexRectangle rect;
        public BradadexCircle circle;
        public BradadexEllipse ellipse;
        public BradadexPolygon polygon;
        public BradadexAnnulusSection annulusSection;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    }
    public struct BradadexGraphBase
    {
        /// <summary>
        /// This holds an EBradadexGraphType value and selects which member of graph is valid.
        /// </summary>
        public Int32 type;
        public BradadexUnionGraphObj graph;
    }
    /*!
       \brief The structure of the rectangle: This structure is mainly used in rectangular target processing, such as rectangle processing.
    */
    public struct BradadexRect2D32s
    {
        public Int32 x; /**< horizontal coordinate of the upper left corner of the rectangle */
        public Int32 y; /**< Vertical coordinate of the upper left corner of the rectangle */
        /// <summary>
        /// The existing comment says corner, but the field is named width and is used as a size, as
        /// in BradadexRect.
        /// </summary>
        public Int32 width; /**< Rectangle the horizontal coordinate of the upper right corner */
        public Int32 height; /**< Rectangle the vertical coordinate of the upper right corner */
    };

    public struct BradadexRoi
    {
        /// <summary>
        /// Only the first num entries of rect are used. The array always marshals 64 entries.
        /// </summary>
        public Int32 num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public BradadexRect2D32s[] rect;
    };
    /// <summary>
    /// This has the same values as EBradadexImgDataType. Keep both in step if either changes.
    /// </summary>
    public enum BradadexImgDataType
    {
        BRADADEX_IMGDTP_U8 = 0,
        BRADADEX_IMGDTP_S8,
        BRADADEX_IMGDTP_S32,
        BRADADEX_IMGDTP_U32,
        BRADADEX_IMGDTP_S16,
        BRADADEX_IMGDTP_U16,
        BRADADEX_IMGDTP_F32,
        BRADADEX_IMGDTP_F64,

    };
    /*!
        \brief Edge strength calculation method
    */
    public enum BradadexEdgeType
    {
        BRADADEX_EDGE_SUM_SQRT = 0,         /**< edge_magnitude = sqrt(dx2 + dy2) */
        BRADADEX_EDGE_SUM_ABS = 1,         /**< edge_magnitude = |dx| + |dy| */
        BRADADEX_EDGE_X = 2,         /**< edge_magnitude = |dx| */
        BRADADEX_EDGE_Y = 3,         /**< edge_magnitude = |dy| */
        BRADADEX_EDGE_ROBERTS_MAX = 4,         /**< edge_magnitude = max(|dx|, |dy|) */
        /// <summary>
        /// The existing comment shows products and squares of dx and dy, so these magnitudes are in
        /// squared units rather than pixel units.
        /// </summary>
        BRADADEX_EDGE_GRADIENT_MAX = 5,         /**< edge_magnitude = max(dx2, dy2) */
        BRADADEX_EDGE_GRADIENT_SUM = 6          /**< edge_magnitude = dx2 * dy2 */
    };

    public enum BradadexFontType
    {
        BRADADEX_FONT_HERSHEY_SIMPLEX = 0, /**< normal size sans-serif font */
        BRADADEX_FONT_HERSHEY_PLAIN = 1, /**< small size sans-serif font */
        BRADADEX_FONT_HERSHEY_DUPLEX = 2, /**< normal size sans-serif font (more complex than BRADADEX_FONT_HERSHEY_SIMPLEX) */
        BRADADEX_FONT_HERSHEY_COMPLEX = 3, /**< normal size serif font */
        BRADADEX_FONT_HERSHEY_TRIPLEX = 4, /**< normal size serif font (more complex than BRADADEX_FONT_HERSHEY_COMPLEX) */
        BRADADEX_FONT_HERSHEY_COMPLEX_SMALL = 5, /**< smaller version of BRADADEX_FONT_HERSHEY_COMPLEX */
        BRADADEX_FONT_HERSHEY_SCRIPT_SIMPLEX = 6, /**< hand-writing style font */
        BRADADEX_FONT_HERSHEY_SCRIPT_COMPLEX = 7, /**< more complex variant of BRADADEX_FONT_HERSHEY_SCRIPT_SIMPLEX */        
        BRADADEX_FONT_ITALIC = 16 /**< flag for italic font */
    };

    public enum BradadexAxis
    {
        BRADADEX_AXIS_X = 0,/**< X Axis */
        BRADADEX_AXIS_Y /**< Y Axis */
    };

    /*!
        line segment type flag
    */
    public enum BradadexLineSegType
    {
        BRADADEX_LINESEG_TOW_POINT = 0,
        BRADADEX_LINESEG_POINT_SLOPE = 1,
    };

    /// <summary>
    /// All members share offset 0, so writing one overwrites the others. The total size is fixed at
    /// 128 bytes whichever member is set, and BradadexLineSeg.type tells which member is valid.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 128)]
    public struct BradadexUnionLineSeg
    {
        [FieldOffset(0)]
        public  BradadexLineSegTwoPt64f twoPt;
        [FieldOffset(0)]
        public BradadexLineSegPtSlope64f ptSlope;
        [FieldOffset(0)]
        public IntPtr reserved;
    }


    public struct BradadexLineSeg
    {
        public BradadexLineSegType type;
        public BradadexUnionLineSeg lineSeg;
        /// <summary>
        /// There are 31 ints here, unlike the 30 or 32 used elsewhere. Keep exactly this count so
        /// the native layout matches.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] reserved;
    }


    public struct BradadexLineSegTwoPt
    {
        /*<! Endpoint coordinates of start of line segment(precision is pixel level). eg. the top letf point of image is (0, 0) */
        public BradadexPoint2D32f pt1;
        /*<! Endpoint coordinates of end of line segment(precision is pixel level). eg. the top letf point of image is (0, 0) */
        public BradadexPoint2D32f pt2;
    };

    /// <summary>
    /// The angle and length are float while the midpoint is double, so the 64f in the name applies
    /// only to pt.
    /// </summary>
    public struct BradadexLineSegPtSlope64f
    {
        /*<! angle between the line segment and the horizontal axis(unit: rad,scope:(-π,π] ) */
        public float angle;
        /*<! line segment length */
        public float length;
        /*<! line segment mid point */
        public BradadexPoint2D64f pt;
    };

    public struct BradadexLineSegTwoPt64f
    {
        /*<! Endpoint coordinates of start of line segment(precision is sub-pixel level). eg. the top letf point of image is (0, 0) */
        public BradadexPoint2D64f pt1;
        /*<! Endpoint coordinates of end of line segment(precision is sub-pixel level). eg. the top letf point of image is (0, 0) */
        public BradadexPoint2D64f pt2;
    };

    public struct BradadexArrows64f
    {
        public BradadexPoint2D64f lineStartPoint;
        public BradadexPoint2D64f lineEndPoint;
    };

    public struct BradadexHomMatStruct
    {
        /// <summary>
        /// Nine values form a 3×3 matrix. The 3D version below uses 16 values for a 4×4 matrix.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public double[] mat;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] reserved;
    };

    public struct BradadexHomMat3D64f
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public double[] mat;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;
    };

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BradadexQeItem
    {
        public sbyte score;
        /// <summary>
        /// A C# char is 2 bytes and marshals as a 1-byte ANSI char only under the default charset.
        /// Changing CharSet alters the layout.
        /// </summary>
        public char grade;
    };
    #endregion
}
