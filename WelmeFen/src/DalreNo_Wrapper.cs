using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    #region Parameter Type Enum

    /// <summary>
    /// Numeric values cross into native code, so existing members must keep their values. The gaps
    /// (24 to 1000, 1001 to 5000) are part of the numbering and must stay.
    /// </summary>
    public enum DalreNo_Enum_ToolType
    {
        CommonTool = 0,
        BlobTool = 1,
        CaliperTool = 2,
        CheckerboardTool = 3,
        CircleLocationTool = 4,
        ColorExtractTool = 5,
        ColorMatchTool = 6,
        ConvertImageTool = 7,
        CreateFeature2DTool = 8,
        DecoderTool = 9,
        EdgePatternTool = 10,
        FeatureDistanceTool = 11,
        FeatureIntersectionTool = 12,
        FitCircleTool = 13,
        FitEllipseTool = 14,
        FitLineTool = 15,
        FixtureTool = 16,
        HistogramTool = 17,
        ImageFilterTool = 18,
        ImageRotationTool = 19,
        LineLocationTool = 20,
        NPoint2NPointTool = 21,
        PixelMapTool = 22,
        SegmentSegmentAverageTool = 23,
        ToolLineTool = 24,
        /// <summary>
        /// These two must stay equal to the members of the same name in
        /// DalreNo_Enum_ToolType_Advanced, because both enums describe the same tools.
        /// </summary>
        EasyLine = 1000,
        EasyCircle = 1001,
        DLTool = 5000,
        OCRCPU = 5001,
        DetectionCPU = 5002,
        SegmentCPU = 5003,
        ClassifyGPU = 5004,
        OCRGPU = 5005,
        DetectionGPU = 5006,
        SegmentGPU = 5007,
    }

    /// <summary>
    /// With no explicit values, the members number 0, 1, 2 in order. Reordering or inserting a
    /// member changes what the native side receives.
    /// </summary>
    public enum DalreNo_Enum_ImageType
    {
        Grey8,
        RGB8,
        Grey16,
    }

    /// <summary>
    /// A subset of DalreNo_Enum_ToolType that repeats the same numbers, so a value casts between
    /// the two enums unchanged.
    /// </summary>
    public enum DalreNo_Enum_ToolType_Advanced
    {
        EasyLine = 1000,
        EasyCircle = 1001,
    }

    /// <summary>
    /// Invalid is pinned to 0, so a default-initialized region type reads as Invalid rather than as
    /// a real shape.
    /// </summary>
    public enum DalreNo_Enum_RegionType
    {
        Invalid = 0,
        Rectangle,
        RotRectangle,
        Circle,
        ConcentricCircle,
        Ellipse,
        Polygon,
    }

    /// <summary>
    /// Members after Grey take implicit values: RGB2HSI = 1, Plane0 = 2, Plane1 = 3, Plane2 = 4,
    /// HSI2RGB = 5, WeightedRGB = 6. Inserting a member shifts all later ones.
    /// </summary>
    public enum DalreNo_Enum_ConvertImageType
    {
        Grey = 0, // 灰度图   输出 1 通道
        RGB2HSI,  // RGB->HSI 输出 3 通道
        // RGB 的一个通道 （输出 1 通道）
        Plane0,   // R 通道
        Plane1,   // G 通道
        Plane2,   // B 通道
        HSI2RGB,      // HSI->RGB 输出 3 通道
        WeightedRGB,  // 加权后的 RGB， 输出 1 通道
    }

    public enum DalreNo_Enum_LineLocationTool_EdgeMode
    {
        SingleEdge,
        EdgePair, // 边缘对
    }

    public enum DalreNo_Enum_CaliperTool_SwitchPoint
    {
        FirstPoint,
        LastPoint, 
        BestPoint,
    }

    public enum DalreNo_Enum_CaliperTool_SingleEdgeTransition
    {
        SingleDarkToLight,
        SingleLightToDark,
        SingleAllTransition,
    }

    public enum DalreNo_Enum_FeatureType
    {
        Angle,
        Point,
        Line,
        Circle,
        Ellipse,
        Segment,
        Radial,
    }

    public enum DalreNo_Enum_FeatureDistanceTool_Type
    {
        Point2Point = 0,
        Point2Segment,
        Point2Line,
        Point2Circle,
        Point2Ellipse,
        Segment2Segment,
        Segment2Line,
        Segment2Circle,
        Segment2Ellipse,
        Line2Circle,
        Line2Ellipse,
        Circle2Circle,
    }

    public enum DalreNo_Enum_FeatureIntersection_Type
    {
        LineLine = 0,
        SegmentLine,
        SegmentSegment,
        CircleCircle,
        LineEllipse,
        SegmentEllipse,
        LineCircle,
    }

    public enum DalreNo_Enum_ToolLine_LineType
    {
        PerpendicularLine, // 垂直线
        ParallelLine,      // 平行线
        AngleBisectorLine, // 角平分线
        VerticalBisectorLine, // 垂直平分线
        SegmentSegmentAverage, // 对称线
    }

    /// <summary>
    /// Implicit numbering from Morphology = 0, so for example Quantization = 11. Append new members
    /// only at the end.
    /// </summary>
    public enum DalreNo_Enum_ImageFilterTool_FilterType
    {
        Morphology = 0,
        Middle,
        Binary,
        Gauss,
        AddConstant,
        Conv,
        HistEqu,
        Upsample,
        Subsample,
        FlipAndRotate,
        MulConstant,
        Quantization,
    }

    public enum DalreNo_Enum_ImageFilterTool_MorphologyKernelShape
    {
        Rectangle = 0,  // 矩形
        Cross,          // 十字型
        Ellipse         // 椭圆
    }

    public enum DalreNo_Enum_ImageFilterTool_MorphologyType
    {
        Dilate = 0,     // 膨胀   
        Erode,          // 腐蚀    
        Open,           // 开运算  
        Close,          // 闭运算  
        Gradient,       // 梯度    
        TopHat,         // 顶帽    
        BlackHat,       // 黑帽    
        HITMISS         // 击中击不中
    }

    public enum DalreNo_Enum_ImageFilter_ConvMarginMode
    {
        Constant = 0,   // 填充常数值
        Replicate,      // 复制边缘
        Reflected,      // 反射边缘
        Wrap,           // 边缘回绕
    }

    public enum DalreNo_Enum_ImageFilterTool_OverflowMode
    {
        Maximum = 0,    // 超出一个严格最大值会被设置为类型的最大值。比如 b + c = 271，超出 255 被设置为 255
        Remainder,      // 超出一个严格最大值会被设置为余数。比如 b + c = 271，被设置成为 271 - 256 = 15
    }

    /// <summary>
    /// The level count is 2 raised to (value + 1). For example Q16 has value 3, giving 2^4 = 16
    /// levels, and Q128 has value 6, giving 128.
    /// </summary>
    public enum DalreNo_Enum_ImageFilter_QuantizationLevel
    {
        Q2 = 0,         // 分割为 2 份
        Q4,             // 分割为 4 份
        Q8,             // 分割为 8 份
        Q16,            // 分割为 16 份
        Q32,            // 分割为 32 份
        Q64,            // 分割为 64 份
        Q128,           // 分割为 128 份
    }

    /// <summary>
    /// Rot90 = 0 through FlipAndRotate270 = 6. Values are positional, so order must not change.
    /// </summary>
    public enum DalreNo_Enum_ImageFilter_FlipAndRotateMethod
    {
        Rot90 = 0, 
        Rot180,
        Rot270,
        Flip,
        FlipAndRot90,
        FlipAndRot180,
        FlipAndRot270,
    }

    public enum DalreNo_Enum_ImageRotation_cropMode
    {
        Fill0 = 0,
        FillConstant,
    }

    #endregion


    #region Blob Tool Enumeration

    /// <summary>
    /// Twelve values from 0 to 11, grouped as operation by direction. Erode_* are 0 to 2, Dilate_*
    /// 3 to 5, Open_* 6 to 8 and Close_* 9 to 11.
    /// </summary>
    public enum DalreNo_Enum_BlobTool_MorphologyOperatorType
    {
        Erode_Horizontal = 0,
        Erode_Vertical,
        Erode_Square,
        Dilate_Horizontal,
        Dilate_Vertical,
        Dilate_Square,
        Open_Horizontal,
        Open_Vertical,
        Open_Square,
        Close_Horizontal,
        Close_Vertical,
        Close_Square,
    }

    public enum DalreNo_Enum_BlobTool_BlobType
    {
        ObjectAndBackground = 0,
    }

    /// <summary>
    /// Each member has a matching parameter struct inside
    /// DalreNo_Structure_BlobTool_BinaryParameter.
    /// </summary>
    public enum DalreNo_Enum_BlobTool_ImageBinaryMethod
    {
        HardFixed = 0,
        HardRelative,
        HardDynamic,
        SoftFixed,
        SoftRelative,
    }

    public enum DalreNo_Enum_BlobTool_ClearOperation
    {
        None = 0,
        Pruning,
        Filling,
    }

    #endregion

    #region Advanced Tools Enumeration

    public enum DalreNo_Enum_DecoderTool_CodeType
    {
        DATAMATRIX = 0,
        QR,
    }

    public enum DalreNo_Enum_PixelMapTool_AutoMapAlgorithm
    {
        MinMax = 0,
        Tails,
        MeanStdDev,
        TypeRange,
    }

    /// <summary>
    /// CustomRelative is the only value whose bounds are not fixed by these comments. It goes with
    /// OutRelativeMin and OutRelativeMax in the auto-map parameter struct.
    /// </summary>
    public enum DalreNo_Enum_PixelMapTool_OutputRangeType
    {
        Full = 0,       // Out_max = 255, Out_min = 0
        FullInvert,     // Out_max = 0, Out_min = 255
        CustomRelative,
    }

    #region Commom structures

#if false // repeats DalreNo_Structure_RotRectangleParam in DataStructure.cs (the fuller copy, used by callers)
    /// <summary>
    /// C# structs default to sequential layout, so field order and types here set the native memory
    /// layout. Don't reorder, insert or retype fields.
    /// </summary>
    public struct DalreNo_Structure_RotRectangleParam
    {
        public float CenterX;
        public float CenterY;
        public float Width;
        public float Height;
        public float Radian;
    }
#endif

    public struct DalreNo_Structure_CircleParam
    {
        public float CenterX;
        public float CenterY;
        public float Radius;
        public float StartAngle;
        public float AngleRange;
    }

    public struct DalreNo_Structure_ConcentricCircleParam
    {
        public float CenterX;
        public float CenterY;
        public float RadiusMin;
        public float RadiusMax;
        public float StartAngle;
        public float AngleRange;
    }

    #endregion

    #region Blob Tool Structures

    /// <summary>
    /// The three filter shapes differ only in the threshold type: float, int or byte. The three
    /// one-byte flags follow the thresholds in every shape.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_ResultFilter_Float
    {
        public float MinThreshold;
        public float MaxThreshold;
        public byte WhetherFilter;
        public byte WhetherDetect;
        public byte Include;
    }

    public struct DalreNo_Structure_BlobTool_ResultFilter_Int
    {
        public int MinThreshold;
        public int MaxThreshold;
        public byte WhetherFilter;
        public byte WhetherDetect;
        public byte Include;
    }

    public struct DalreNo_Structure_BlobTool_ResultFilter_Bool
    {
        public byte MinThreshold;
        public byte MaxThreshold;
        public byte WhetherFilter;
        public byte WhetherDetect;
        public byte Include;
    }

    /// <summary>
    /// Each entry's threshold type (Float, Int or Bool) is fixed by the native layout, so changing
    /// one entry's shape shifts every later field.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Filters
    {
        public DalreNo_Structure_BlobTool_ResultFilter_Float AreaFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int PerimeterFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Bool BlobTypeFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float CircularityFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int ChildNumberFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ExtentFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float MassCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float MassCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaMinFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaMaxFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float InertiaYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int MedianXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Int MedianYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float ImageBoundingBoxAspectFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float BoundingBoxAspectFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxCenterXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxCenterYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMinXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMaxXFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMinYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxMaxYFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxWidthFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxHeightFilter;
        public DalreNo_Structure_BlobTool_ResultFilter_Float PrincipleBoundingBoxAspectFilter;
    }

    /// <summary>
    /// Unlike the other percent fields, Steps is a single byte, so the struct ends with one byte
    /// plus padding.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_SoftRelativeParameter
    {
        public int LowTailPercent;
        public int HighTailPercent;
        public int LowThresholdPercent;
        public int HighThresholdPercent;
        public byte Steps;
    }

    public struct DalreNo_Structure_BlobTool_SoftFixedParameter
    {
        public byte LowThreshold;
        public byte HighThreshold;
        public byte Steps;
    }

    public struct DalreNo_Structure_BlobTool_HardDynamicParameter
    {
        public int LowTailPercent;
        public int HighTailPercent;
    }

    public struct DalreNo_Structure_BlobTool_HardRelativeParameter
    {
        public int LowTailPercent;
        public int HighTailPercent;
        public int ThresholdPercent;
    }

    public struct DalreNo_Structure_BlobTool_HardFixedParameter
    {
        public byte Threshold;
    }

    public struct DalreNo_Structure_BlobTool_ClearParameter
    {
        public DalreNo_Enum_BlobTool_ClearOperation ClearType;
        public float MinAreaThreshold;
    }

    /// <summary>
    /// All five method parameter sets sit one after another rather than overlapping, so every set
    /// takes space whatever BinaryType holds.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_BinaryParameter
    {
        public DalreNo_Enum_BlobTool_ImageBinaryMethod BinaryType;
        public byte WhiteObject;
        public DalreNo_Structure_BlobTool_HardFixedParameter HardFixedParam;
        public DalreNo_Structure_BlobTool_HardRelativeParameter HardRelativeParam;
        public DalreNo_Structure_BlobTool_HardDynamicParameter HardDynamicParam;
        public DalreNo_Structure_BlobTool_SoftFixedParameter SoftFixedParam;
        public DalreNo_Structure_BlobTool_SoftRelativeParameter SoftRelativeParam;
    }

    /// <summary>
    /// The three trailing bytes are per-section change flags, kept as byte so each is exactly one
    /// byte in native layout.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Parameters
    {
        public DalreNo_Structure_BlobTool_BinaryParameter BinaryParam;
        public DalreNo_Structure_BlobTool_ClearParameter ClearParam;
        public DalreNo_Structure_BlobTool_Filters FilterParam;
        public byte BinaryParamChanged;
        public byte ClearParamChanged;
        public byte FilterParamChanged;
    }

    /// <summary>
    /// BlobType is a single byte between floats, so padding follows it in the native layout. Keep
    /// it a byte.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Result
    {
        public float Area;
        public float Perimeter;
        public byte BlobType;
        public float Circularity;
        public int ChildNumber;
        public float Extent;
        public float MassCenterX;
        public float MassCenterY;
        public float InertiaMin;
        public float InertiaMax;
        public float InertiaX;
        public float InertiaY;
        public float MedianX;
        public float MedianY;
        public float ImageBoundingBoxCenterX;
        public float ImageBoundingBoxCenterY;
        public float ImageBoundingBoxMinX;
        public float ImageBoundingBoxMaxX;
        public float ImageBoundingBoxMinY;
        public float ImageBoundingBoxMaxY;
        public float ImageBoundingBoxWidth;
        public float ImageBoundingBoxHeight;
        public float ImageBoundingBoxAspect;
        public float BoundingBoxCenterX;
        public float BoundingBoxCenterY;
        public float BoundingBoxMinX;
        public float BoundingBoxMaxX;
        public float BoundingBoxMinY;
        public float BoundingBoxMaxY;
        public float BoundingBoxWidth;
        public float BoundingBoxHeight;
        public float BoundingBoxAspect;
        public float PrincipleBoundingBoxCenterX;
        public float PrincipleBoundingBoxCenterY;
        public float PrincipleBoundingBoxMinX;
        public float PrincipleBoundingBoxMaxX;
        public float PrincipleBoundingBoxMinY;
        public float PrincipleBoundingBoxMaxY;
        public float PrincipleBoundingBoxWidth;
        public float PrincipleBoundingBoxHeight;
        public float PrincipleBoundingBoxAspect;
        /// <summary>
        /// Points to PointSize native points. Dereferencing needs an unsafe context, and the memory
        /// belongs to the native side.
        /// </summary>
        public unsafe DalreNo_Structure_Point* ContourPonitsPtr;
        public int PointSize;
    }

    /// <summary>
    /// resultPtr is a 64-bit native address held as long, so it is 8 bytes in both 32- and 64-bit
    /// processes. resultCount gives the number of DalreNo_Structure_BlobTool_Result records
    /// there.
    /// </summary>
    public struct DalreNo_Structure_BlobTool_Results
    {
        public long resultPtr;
        public int resultCount;
    }
    #endregion

    #region EasyLine Structures

    /// <summary>
    /// The three int flags at the end are 4-byte integers on the native side, not one-byte flags
    /// like the blob-tool switches.
    /// </summary>
    public struct DalreNo_Structure_EasyLine_ModelParam
    {
        public DalreNo_Structure_Point RoiStartPoint;
        public DalreNo_Structure_Point RoiEndPoint;
        public int CaliperNumber;
        public float SearchLength;
        public float ProjectionLength;
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;
        public int SmoothSize;
        public int AutoRelocateRoi;
        public int AutoCaliperParameters;
    }

    public struct DalreNo_Structure_EasyLine_Result
    {
        public DalreNo_Structure_Line Line;
        public DalreNo_Structure_PointSet LinePoints;
    }

    #endregion

    #region EasyCircle Structures

    /// <summary>
    /// This mirrors the EasyLine model parameters, except that the search region is an arc given by
    /// center, radius, start angle and range.
    /// </summary>
    public struct DalreNo_Structure_EasyCircle_ModelParam 
    {
        public DalreNo_Structure_Point RoiCircleCenter;
        public float RoiCircleRadius;
        public float RoiStartAngle;
        public float RoiAngleRange;
        public int CaliperNumber;
        public float SearchLength;
        public float ProjectionLength;
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;
        public int SmoothSize;
        public int AutoRelocateRoi;
        public int AutoCaliperParam;
    }

    public struct DalreNo_Structure_EasyCircle_Result
    {
        public DalreNo_Structure_Circle Circle;
        public DalreNo_Structure_PointSet CirclePoints;
    }

    #endregion

    #region ColorExtract Structures
    /// <summary>
    /// The explicit I4 marshalling matches the default for int. It is stated to pin each field to 4
    /// bytes.
    /// </summary>
    public struct DalreNo_Structure_ColorExtractTool_RegionParam
    {
        [MarshalAs(UnmanagedType.I4)]
        public int BBoxX;

        [MarshalAs(UnmanagedType.I4)]
        public int BBoxY;

        [MarshalAs(UnmanagedType.I4)]
        public int BBoxWidth;

        [MarshalAs(UnmanagedType.I4)]
        public int BBoxHeight;

        public DalreNo_Structure_Image Mask;

        public DalreNo_Structure_Image RoiImg;

        public DalreNo_Enum_RegionType RegionType;

        /// <summary>
        /// IsAdded and IsUsed are one-byte fields between larger members, so the native layout has
        /// padding around them.
        /// </summary>
        public byte IsAdded;

        public DalreNo_Structure_String RegionName;

        public byte IsUsed;

        [MarshalAs(UnmanagedType.I4)]
        public int DilateSize;

        [MarshalAs(UnmanagedType.I4)]
        public int RegionSteps;

        [MarshalAs(UnmanagedType.I4)]
        public int MinArea;
    }

    public struct DalreNo_Structure_ColorExtractTool_Result
    {
        public int PixelCount;
    }
    #endregion

    #region ColorMatch Structures

    /// <summary>
    /// DistanceWeight carries both RGB and HSI weights. MeasurementSpace selects the color space,
    /// while both triples stay in the layout.
    /// </summary>
    public struct DalreNo_Structure_ColorMatch_Parameter
    {
        public DalreNo_Enum_ColorMatch_ColorSpace MeasurementSpace;
        public DalreNo_Structure_ColorMatch_RegionValue DistanceWeight;
    }

    public enum DalreNo_Enum_ColorMatch_ColorSpace
    { 
        RGB = 0,
        HSI,
    }

    /// <summary>
    /// RGB and HSI triples are stored side by side rather than overlapped, so this struct is always
    /// six floats (24 bytes).
    /// </summary>
    public struct DalreNo_Structure_ColorMatch_RegionValue
    {
        public float Rgb0;
        public float Rgb1;
        public float Rgb2;
        public float Hsi0;
        public float Hsi1;
        public float Hsi2;
    };

    public struct DalreNo_Structure_ColorMatchTool_RegionParam
    {
        public DalreNo_Enum_ColorMatch_ColorSpace ColorSpace;
        public DalreNo_Structure_String RegionName;
        public byte IsUsed;
        public DalreNo_Structure_ColorMatch_RegionValue RegionValue;
        public float score;
    }

    public struct DalreNo_Structure_ColorMatchTool_ExtractRegionParam
    {
        public DalreNo_Structure_RegionTypeAndParam RegionTypeAndParam;
        public DalreNo_Structure_String Name;
    }
    
    /// <summary>
    /// MatchRegionsHandle is a 64-bit native address stored as long. MatchRegionCount gives the
    /// number of entries it refers to.
    /// </summary>
    public struct DalreNo_Structure_ColorMatchTool_Result
    {
        public long MatchRegionsHandle;
        public int MatchRegionCount;
        public DalreNo_Structure_String Name;
        public float Score;
        public float ConfidenceScore;
        public DalreNo_Structure_ColorMatch_RegionValue ObjectColor;
    }
    #endregion

    #region CalibrationOperator Structures

    /// <summary>
    /// PointCount applies to both ImgPoints and BoardPoints, so the two arrays must hold at least
    /// that many points each.
    /// </summary>
    public struct DalreNo_Structure_CheckerboardTool_Parameter
    {
        public int CodeSkipInBoard;
        public int InlierRatio;
        public float PointDist;
        public int ImgWidth;
        public int ImgHeight;
        public int MapType;       // 当 CalibFromImage 为 true 时， MapType 为 None
        /// <summary>
        /// One-byte flag. The trailing comment on MapType ties its value to this flag.
        /// </summary>
        public byte CalibFromImage;
        public unsafe DalreNo_Structure_Point* ImgPoints;
        public unsafe DalreNo_Structure_Point* BoardPoints;
        public int PointCount;
    }

    /// <summary>
    /// CorrectedImagePoints is paired with DisplayPointCount, not PointCount, so the two counts can
    /// differ.
    /// </summary>
    public struct DalreNo_Structure_CheckerboardTool_Result
    {
        public float Rms;
        public unsafe DalreNo_Structure_Point* ImgPoints;
        public unsafe DalreNo_Structure_Point* BoardPoints;
        public int PointCount;
        public unsafe DalreNo_Structure_Point* CorrectedImagePoints;
        public int DisplayPointCount;
    }

    #endregion

    #region CircleLocation Structures

    public struct DalreNo_Structure_Circle
    {
        public DalreNo_Structure_Point CenterPoint;
        public float Radius;
    }

    // 定位圆内外圆过滤功能 

    public enum DalreNo_Enum_CircleLocation_EdgeDirection
    {
        InsideOut = 0,
        OutsideIn,
    }

    /// <summary>
    /// The two trailing bytes are change flags, one byte each in native layout.
    /// </summary>
    public struct DalreNo_Structure_CircleLocationTool_Parameter
    {
        public float EdgeThreshold;
        public int SmoothKernelSize;
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition Transition;
        public int CaliperNumber;
        public float CaliperWidth;
        public float CaliperHeight;
        public int OutlierNumber;
        public DalreNo_Enum_CircleLocation_EdgeDirection Direction;
        public DalreNo_Structure_CircleParam CircleParam;
        public byte ParamChanged;
        public byte RegionParamChanged;
    }

    /// <summary>
    /// Each pointer comes with its own count: AllPointsHandle with PointSize, OutlierIndicesHandle
    /// with OutlierSize, InvalidIndicesHandle with InvalidSize. The index arrays hold ints.
    /// </summary>
    public struct DalreNo_Structure_CircleLocationTool_Result
    {
        public DalreNo_Structure_Circle Circle;
        public unsafe DalreNo_Structure_Point* AllPointsHandle;
        public int PointSize;
        public unsafe int* OutlierIndicesHandle;
        public int OutlierSize;
        public unsafe int* InvalidIndicesHandle;
        public int InvalidSize;
    }
    #endregion

    #region CaliperLine Structures

    /// <summary>
    /// Sequential layout is declared explicitly here, which matches the C# default for structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DalreNo_Structure_CaliperTool_Parameters
    {
        [MarshalAs(UnmanagedType.I4)]
        public int SmoothKernelSize;

        [MarshalAs(UnmanagedType.R4)]
        public float EdgeThreshold;

        [MarshalAs(UnmanagedType.I4)]
        public int MaxCount;

        /// <summary>
        /// Enum fields marshal as 4-byte ints, matching the int fields around them.
        /// </summary>
        public DalreNo_Enum_CaliperTool_SwitchPoint SwtichPoint;

        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;

        public DalreNo_Structure_RotRectangleParam RotRectangleParam;
    }

    /// <summary>
    /// A struct of raw native pointers, so reading EdgeCount entries through them requires unsafe
    /// code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct DalreNo_Structure_CaliperTool_Result
    {
        /// <summary>
        /// EdgeValues and EdgePositions each hold EdgeCount entries.
        /// </summary>
        public float* EdgeValues;

        public DalreNo_Structure_Point* EdgePositions;

        public DalreNo_Structure_Point* DisplayPoints1;

        public DalreNo_Structure_Point* DisplayPoints2;

        [MarshalAs(UnmanagedType.I4)]
        public int EdgeCount;
    }

    #endregion

    #region EdgePatternNew Structures
    /// <summary>
    /// Default marshalling maps bool to a 4-byte value, so IsCorner takes four bytes in the native
    /// layout rather than one.
    /// </summary>
    [Serializable]
    public struct DalreNo_Structure_EdgePatternNewTool_Dipole
    {
        public float Px;
        public float Py;
        public float Dx;
        public float Dy;
        public float Rad;
        public bool IsCorner;
        public int LeftNeighbor;
        public int RightNeighbor;
    }

    /// <summary>
    /// Six floats with no padding, 24 bytes in native memory.
    /// </summary>
    [Serializable]
    public struct DalreNo_Structure_EdgePatternNewTool_Probe
    {
        public float X;
        public float Y;
        public float Rad;
        public float Ux;
        public float Uy;
        public float Weight;
    }

    /// <summary>
    /// DisplayContoursPtr holds DisplayPointsNumber points.
    /// </summary>
    public struct DalreNo_Structure_EdgePatternNewTool_Result
    {
        public DalreNo_Structure_Radial Pose;
        public float Scale;
        public float Score;

        public DalreNo_Structure_RegionTypeAndParam OuterContour;
        public unsafe DalreNo_Structure_Point* DisplayContoursPtr;
        public Int32 DisplayPointsNumber;

        public Int32 ResultLevel;
    }

    /// <summary>
    /// UsePolarity is a bool, so by default it marshals as 4 bytes, while ParamChanged and
    /// OriginChanged are single bytes.
    /// </summary>
    public struct DalreNo_Structure_EdgePatternNewTool_Parameter
    {
        public float AngleLow;
        public float AngleHigh;
        public float ScaleLow;
        public float ScaleHigh;

        public int MaxSearchNumber;
        public float ScoreThreshold;
        public bool UsePolarity; 
        public float OverlapRatio;
        public int MaxSearchTime;
        public byte ParamChanged;
        public DalreNo_Structure_Radial Origin;
        public byte OriginChanged;
    }

    public struct DalreNo_Structure_EdgePatternNewTool_TrainParameter
    {
        public byte AutoEdgeThreshold;
        public int EdgeThreshold;
    }
    #endregion

    #region CreateFeature2D Structures

    public enum DalreNo_Enum_CreateFeature2D_Type
    {
        Point = 0,
        Line,
        Segment,
        Circle,
        Ellipse,
    }

    /// <summary>
    /// Type sits at offset 0 as a 4-byte enum, and every payload overlaps at offset 4. The struct
    /// size is 4 plus the largest payload.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DalreNo_Structure_CreateFeature2D_Parameter
    {
        [FieldOffset(0)]
        public DalreNo_Enum_CreateFeature2D_Type Type;

        /// <summary>
        /// Writing any one payload overwrites the others. Read only the member that matches Type.
        /// </summary>
        [FieldOffset(4)]
        public DalreNo_Structure_Point Point;

        [FieldOffset(4)]
        public DalreNo_Strucure_CreateFeature2D_PointPair PointPair;

        [FieldOffset(4)]
        public DalreNo_Structure_CreateFeature2D_LineParam Line;

        [FieldOffset(4)]
        public DalreNo_Structure_CreateFeature2D_CircleParam Circle;

        [FieldOffset(4)]
        public DalreNo_Structure_Ellipse Ellipse;
    }

    public struct DalreNo_Structure_CreateFeature2D_Result
    {
        public DalreNo_Structure_Feature Feature;
    }

    public struct DalreNo_Structure_CreateFeature2D_LineParam
    {
        public float CenterX;
        public float CenterY;
        public float Angle;
    }

    public struct DalreNo_Structure_CreateFeature2D_CircleParam
    {
        public float CenterX;
        public float CenterY;
        public float Radius;
    }

    #endregion

    #region ConvertImage Structures

    /// <summary>
    /// The three weights sit in the layout whatever type holds. DalreNo_Enum_ConvertImageType
    /// marks WeightedRGB as the weighted-output mode.
    /// </summary>
    public struct DalreNo_Structure_ConvertImage_Parameters
    {
        public DalreNo_Enum_ConvertImageType type;
        public float rWeight;
        public float gWeight;
        public float bWeight;
    }
    #endregion

    #region NPoint2NPointTool Structures

    public struct DalreNo_NPoint2NPointTool_Result
    {
        public float Rms;
    }
    #endregion

    #region FeatureDistanceTool Structures
    #endregion

    #region DecoderTool Structures
    /// <summary>
    /// CodeValue holds the decoded text. The four corner points bound the code in the image.
    /// </summary>
    public struct DalreNo_Structure_DecoderTool_CodeResult
    {
        public DalreNo_Enum_DecoderTool_CodeType CodeType;
        public DalreNo_Structure_String CodeValue;
        public DalreNo_Structure_Point CornerPoint1;
        public DalreNo_Structure_Point CornerPoint2;
        public DalreNo_Structure_Point CornerPoint3;
        public DalreNo_Structure_Point CornerPoint4;
        public int ArraySize;
    }

    public struct DalreNo_Structure_DecoderTool_DMParams
    {
        public int Mirror;
        public int BlackCode;
    }

    public struct DalreNo_Structure_DecoderTool_QRParams
    {
        public int Mirror;
        public int BlackCode;
    }

    /// <summary>
    /// OpenedTypes is an int. DmParams and QrParams each sit inline, both present whatever code
    /// types are enabled.
    /// </summary>
    public struct DalreNo_Structure_DecoderTool_Parameter
    {
        public int MaxTime;
        public int MaxCount;
        public int OpenedTypes;
        public DalreNo_Structure_DecoderTool_DMParams DmParams;
        public DalreNo_Structure_DecoderTool_QRParams QrParams;
        public byte ParamChanged;
    }

    /// <summary>
    /// ResultHandle points to ResultCount native code results.
    /// </summary>
    public struct DalreNo_Structure_DecoderTool_ResultVec
    {
        public unsafe DalreNo_Structure_DecoderTool_CodeResult* ResultHandle;
        public int ResultCount;
    }

    #endregion

    #region ImageFilter Structures
    #endregion

    #region PixelMap Structures
#if false // repeats DalreNo_Structure_PixelMap_AutoMapParamaters and DalreNo_Structure_PixelMapTool_StandardPoint in DataStructure.cs (the fuller copy, used by callers)
    /// <summary>
    /// The names list OutMax and OutMin before the relative pair, and the native layout follows
    /// that order. Keep it.
    /// </summary>
    public struct DalreNo_Structure_PixelMap_AutoMapParamaters
    {
        public DalreNo_Enum_PixelMapTool_AutoMapAlgorithm AutoMapAlgo;
        public Int32 OutlierRatioAllowed;
        public DalreNo_Enum_PixelMapTool_OutputRangeType OutputRangeType;

        public Int32 OutMax;
        public Int32 OutMin;
        public Int32 OutRelativeMax;
        public Int32 OutRelativeMin;
    };

    /// <summary>
    /// Both bool fields marshal as 4 bytes each by default.
    /// </summary>
    public struct DalreNo_Structure_PixelMapTool_StandardPoint
    {
        public Int32 InIndex;
        public Int32 OutIndex;
        public Int32 InValue;
        public Int32 OutValue;

        public bool IsSelected;
        public bool IsAutoCalculate;
    };
#endif

    #endregion
    #endregion
}
