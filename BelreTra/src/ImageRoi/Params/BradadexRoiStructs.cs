using System;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;
namespace BelreTra.ImageRoi.Params
{
    /// <summary>
    /// Pack = 1 means the native side must use the same packed layout. Six floats plus 26 ints add
    /// up to 128 bytes, the same as the union's 32-int reserved area.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct BradadexAnnulusSection
    {
        public float cx; /**< Center x of annular area*/
        public float cy; /**< Center y of annular area*/
        public float innerR; /**< Inner radius of annular area*/
        public float outerR; /**< Outer radius of annular area*/
        public float startAngle; /**< Start angle of annular area*/
        /// <summary>
        /// Angles wrap, so an area running from 30 to 330 covers 300 degrees. Whether the unit is
        /// degrees or radians follows the system setting.
        /// </summary>
        public float endAngle; /**< End angle of annular area. Eg. annular area: start angle = 30 degrees, end angle = 330 degrees*/
        public fixed int reserved[26];
    };

    public struct BradadexRoiChannelParam
    {
        public int width; /**< width of image*/
        public int height;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (30))]
        public Int32[] reserved;
    }
    /*!
        \brief Graph operation flag
    */
    public enum BradadexGraphOperation
    {
        BRADADEX_GRAPH_OPERATION_DELETE = 0,
        BRADADEX_GRAPH_OPERATION_ADD,
    };
    /*!
        \brief This is ROI graph
    */
    public struct BradadexRoiGraph
    {
        public EBradadexGraphType type; /**< type of graph*/
        public BradadexGraphOperation operation; /**<Graph operation flag*/
        public BradadexUnionGraphObj shape; /**< shape */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (30))]
        public Int32[] reserved; /**< retention */
    };

    /*!
        \brief This is ROI graph
    */
    public struct BradadexRoiGraphExt
    {
        public EBradadexGraphType type; /**< type of graph*/
        public BradadexGraphOperation operation; /**< Graph operation flag*/
        public BradadexGraphObj shape; /**< shape */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (30))]
        public Int32[] reserved; /**< retention */
    };

    public struct BradadexRoiProcessParamEx
    {
        /// <summary>
        /// The array always marshals 32 graphs. Only the first nGraph are used, so nGraph must not
        /// exceed 32.
        /// </summary>
        private const int BRADADEX_ROI_MAX_GRAPH_NUM = 32;
        public Int32 nGraph; /**<Number of graph*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BRADADEX_ROI_MAX_GRAPH_NUM)]

        public BradadexRoiGraphExt[] pGraph;
        /**<the addreess of graphic parameter array*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (31))]
        public Int32[] reserved;
    }

    public struct BradadexRoiProcessParamExt
    {
        private const int BRADADEX_ROI_MAX_GRAPH_NUM = 32;
        public Int32 nGraph; /**<Number of graph*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BRADADEX_ROI_MAX_GRAPH_NUM)]
        public BradadexRoiGraphExt[] pGraph;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (31))]
        public Int32[] reserved;
    }

    internal struct BradadexRoiProcessParam
    {
        public Int32 nGraph; /**<Number of graph*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (32))]
        public BradadexRoiGraph[] pGraph;
        /**<the addreess of graphic parameter array*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (31))]
        public Int32[] reserved;
    }

    /*!
        \brief Returns the roi truncation result
    */
    public struct BradadexRoiResult
    {
        public BradadexRect maxRect; /**<Maximum circumscribed rectangle*/
        /// <summary>
        /// Through BradadexMaskRoi, roi carries a raw mask pointer whose memory is not owned by this
        /// struct.
        /// </summary>
        public BradadexMaskRoi roi; /**<single-channel roi*/

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (32))]
        public Int32[] reserved;
    }
    /*!
        \brief Returns the roi truncation result
    */
    public struct BradadexRoiResultEx
    {
        public BradadexRect maxRect; /**<Maximum circumscribed rectangle*/
        public BradadexMaskRoiEx roi; /**<single-channel roi*/

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (32))]
        public Int32[] reserved;
    }

    /// <summary>
    /// Every shape starts at offset 0. The reserved array fixes the size at 32 ints, 128 bytes, so
    /// the largest shape must fit in it. Only the member chosen by the accompanying type field
    /// holds meaningful data.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public unsafe struct BradadexUnionGraphObj
    {
        [FieldOffset(0)]
        public BradadexRectangle rect;
        [FieldOffset(0)]
        public BradadexCircle circle;
        [FieldOffset(0)]
        public BradadexEllipse ellipse;
        [FieldOffset(0)]
        public BradadexPolygon polygon;
        [FieldOffset(0)]
        public BradadexAnnulusSection annulusSection;
        [FieldOffset(0)]
        public fixed int reserved[32];

    }


}
