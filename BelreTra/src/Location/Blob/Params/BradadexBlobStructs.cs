using System;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;
namespace BelreTra.Location.Blob.Params
{
    /** Blob property enumeration. Blob assumes that it is required can use any of several combinations of these values**/
    public enum EBradadexBlobPropertyType
    {
        /// <summary>
        /// These are single bits, so properties are combined with OR. BRADADEX_BLOB_ALL sets bits 0 to
        /// 29, which also covers flags not declared here.
        /// </summary>
        BRADADEX_BLOB_NONE = 0x00000000, /**< null value*/
        BRADADEX_BLOB_AREA = 0x00000001, /**< Area of Blob */
        /// <summary>
        /// The existing comment gives perimeter²/area, which is about 4π for a circle, yet it also
        /// says round equals 1, so the result is taken to be normalized by the native code.
        /// </summary>
        BRADADEX_BLOB_CIRCULARITY = 0x00000002, /**< Circularity of minimal rectangular bounding box equal to ratio of perimeter squared to area(round value=1)*/
        BRADADEX_BLOB_RECTANGLULARITY = 0x00000004, /**< Rectangularity of minimum rectangular bounding box*/
        BRADADEX_BLOB_MASSCENTER_X = 0x00000008, /**< Centroid vertical coordinate of Blob*/
        BRADADEX_BLOB_MASSCENTER_Y = 0x00000010, /**< Centroid horizontal coordinate of Blob*/
        BRADADEX_BLOB_BOUND_WIDTH = 0x00000020, /**< Enclosing rectangle width of Blob*/
        BRADADEX_BLOB_BOUND_HEIGHT = 0x00000040, /**< Rectangular housing height of Blob*/
        BRADADEX_BLOB_ALL = 0x3FFFFFFF, /**<OR all above*/
    };
    public struct BradadexBlobChannelParam
    {
        public Int32 width; /**< width of image*/
        public Int32 height;
        /**< height of image*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (30))]
        public Int32[] reserved;
    }
    public struct BradadexBlobConfigParam
    {
        /// <summary>
        /// This caps how many results the native side writes. Exceeding it returns
        /// BRADADEX_BLOB_ERR_OVER_MAX_NUM, -2301.
        /// </summary>
        public Int32 blobDetectNum; /**< The number of maximum detect BLOB */
        public BradadexBlobPolar polarity; /**< The detected blob polarity(eg. Blob dark)*/
        public BradadexBlobDetectMode blobDetectMode; /**< The detected blob type (eg. detecting hole)*/
        public EBradadexBlobPropertyType resultOptions;/**< BLOB property extracted when needed for testing (eg.Only test the area)*/
        public BradadexBlobThresholdType thrType;   /**< The threshold type are fixed value, otsu, auto, these means the specific thrParam */
        public BradadexBlobThreshold thrParam; /**< The threshold parameter (-1 for BLOB, which keep all point)*/
        public BradadexBlobMorph blobmorph; /**< Morphological operation used to extract BLOB*/
        public BradadexBlobFilter blobFilter; /**< Filtering the resultOptions*/
        /// <summary>
        /// Plain ints are used here instead of enums. For sortOrder, 0 means descending and 1 means
        /// ascending.
        /// </summary>
        public Int32 sortType; /**< Sorting the resultOptions*/
        public Int32 sortOrder;/**< Rank sorting: Descending 0 or ascending 1*/
        /// <summary>
        /// There are 21 reserved ints, which keeps the struct at the size the native side expects.
        /// Adding a field means taking one int from reserved.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (21))]
        public Int32[] reserved; /**< reserved*/
    }

    /*!
        \brief Blob extraction method
    */
    public enum BradadexBlobDetectMode
    {
        BRADADEX_BLOB_DETECT_ALL = 0, /**< Default, normal blob + hole*/
        BRADADEX_BLOB_DETECT_BLOB = 1, /**< Only normal blob*/
        BRADADEX_BLOB_DETECT_HOLE = 2, /**< Only blob hole*/
        BRADADEX_BLOB_DETECT_FILL_HLOE = 3 /**< Fill blob holes*/
    };


    /*!
        \brief Blob filter conditions in binarized image can filter data in Blob through conditional filtering.s
    */
    public struct BradadexBlobFilter
    {
        public Int32 filterType; /**< Filtering method*/
        /// <summary>
        /// Each min/max pair bounds a blob property. A blob is kept only if its value lies inside
        /// the range, when filterType enables that property.
        /// </summary>
        public Int32 minArea; /**< Minimum area [u2,u1(if non-filtered)]*/
        public Int32 maxArea;/**< Maximum area [-u1,-u2(if non-filtered)] */
        public float minCircularity; /**< Minimum circularity [u2,u1(if non-filtered)] */
        public float maxCircularity; /**< Maximum circularity [-u1,-u2(if non-filtered)] */
        public float minRectangularity; /**< Minimum rectangularity [u2,u1(if non-filtered)] */
        public float maxRectangularity; /**< Maximum rectangularity [-u1,-u2(if non-filtered)] */
        public Int32 minBoundWidth; /**< Minimum width of rectangular containing node[u2,u1(if non-filtered)] */
        public Int32 maxBoundWidth; /**< Maximum width of rectangular containing node[-u1,-u2(if non-filtered)] */
        public Int32 minBoundHeight; /**< Minimum height of rectangular containing node[u2,u1(if non-filtered)] */
        public Int32 maxBoundHeight; /**< Maximum height of rectangular containing node[-u1,-u2(if non-filtered)] */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (10))]
        public Int32[] reserved; /**<reserved*/
    };
    /**<@brief Blob attributes and edge points only have the features that Blob has eg. hole, out blob, except hole blob except.*/
    public struct BradadexBlobInfo
    {
        public Int32 blobID; /**<number of blob */
        /// <summary>
        /// This is an int flag rather than a bool, to match the native 4-byte field. Nonzero means
        /// hole.
        /// </summary>
        public Int32 ishole; /**<mark whether it is a hole */
        public Int32 area; /**<# pixels in region BLOB region area*/
        public float perimeter; /**<Length of polygon: Number of pixels on the region boundary Peripheral*/
        public float circularity; /**<Roundness of minimum parallelogram of BLOB*/
        public float rectangularity; /**<Rectangularity of the smallest parallelogram of BLOB*/
        public BradadexPoint2f massCenter; /**<Center of gravity of BLOB*/
        public BradadexRect boundRect; /**<The smallest axis parallel slit region area*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
        public BradadexPoint2f[] minRect; /**<The smallest parallelogram region area*/
        public Int32 contourSize; /**<the size of contour*/
        /// <summary>
        /// This points to contourSize points in native memory. It is not owned by this struct and
        /// is valid only for as long as the native side keeps the results.
        /// </summary>
        public IntPtr contour; /**<BLOB Edge Pixel Nodes*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (16))]
        public Int32[] reserved; /**<reserved*/
    };
}
