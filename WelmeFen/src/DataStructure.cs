/*
 * Declares plain value types that carry images, geometry, tool parameters and tool results across
 * the interop boundary. Small geometry structs such as points, segments, lines and ellipses are
 * nested into larger ones. Two of them, the feature and region structs, are explicit-layout
 * unions: a type tag sits at offset 0, and every shape overlays the same bytes after it. Result
 * structs hold raw pointers and counts; the buffers behind those pointers belong to the caller and
 * must exist before the struct is handed over. Image data, point sets and tool handles are stored
 * as 64-bit integers rather than managed references, so these structs never control the lifetime
 * of that memory.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    /// <summary>
    /// Pixel memory is held as a 64-bit integer rather than a pointer, so this struct needs no
    /// unsafe context. Stride is stored apart from Width, so the distance between rows need not
    /// equal the row width.
    /// </summary>
    public struct DalreNo_Structure_Image
    {
        public long Data;
        public DalreNo_Enum_ImageType Type;
        public Int32 Width;
        public Int32 Height;
        public Int32 Stride;
    };

    /// <summary>
    /// Length and Angle are stored next to the endpoints and are not computed from them. Code that
    /// moves either endpoint must update both values, because nothing here keeps them consistent.
    /// </summary>
    public struct DalreNo_Structure_Segment
    {
        public DalreNo_Structure_Point StartPoint;
        public DalreNo_Structure_Point EndPoint;
        public float Length;
        public float Angle;
    };

    public struct DalreNo_Structure_Radial
    {
        public DalreNo_Structure_Point StartPoint;
        public float Angle;
    };

    /// <summary>
    /// CenterPoint and Angle repeat what the two endpoints already determine. As with the segment,
    /// they are only consistent if whoever fills the struct sets all of them together.
    /// </summary>
    public struct DalreNo_Structure_Line
    {
        public DalreNo_Structure_Point StartPoint;
        public DalreNo_Structure_Point EndPoint;
        public DalreNo_Structure_Point CenterPoint;
        public float Angle;
        public float A;
        public float B;
        public float C;
    };

	/// <summary>
	/// Holds the same five floats in the same order as the flat EllipseParam further down, so the
	/// two structs have identical memory layouts.
	/// </summary>
	public struct DalreNo_Structure_Ellipse
	{
		public DalreNo_Structure_Point CenterPoint;
		public float XAxis;
		public float YAxis;
		public float XAxisAngle;
	};

    /// <summary>
    /// Only the member named by Type is meaningful, because every member starts at offset 4. Angle
    /// and Point.X are both floats at offset 4, so after Point is set to (3, 5), Angle reads 3.
    /// Segment.StartPoint.X and Line.StartPoint.X read the same value too. Writing any member
    /// overwrites the leading bytes of all the others.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DalreNo_Structure_Feature
    {
        [FieldOffset(0)]
        public DalreNo_Enum_FeatureType Type;
        [FieldOffset(4)]
        public float Angle;
        [FieldOffset(4)]
        public DalreNo_Structure_Point Point;
        [FieldOffset(4)]
        public DalreNo_Structure_Segment Segment;
        [FieldOffset(4)]
        public DalreNo_Structure_Radial Radial;
        [FieldOffset(4)]
        public DalreNo_Structure_Line Line;
        [FieldOffset(4)]
        public DalreNo_Structure_Circle Circle;
		[FieldOffset(4)]
		public DalreNo_Structure_Ellipse Ellipse;
    };

    public struct DalreNo_Structure_FeatureDistanceTool_Parameter
    {
        public DalreNo_Enum_FeatureDistanceTool_Type Type;
        public DalreNo_Structure_Feature Feature1;
        public DalreNo_Structure_Feature Feature2;
    };

    public struct DalreNo_Structure_FeatureDistanceTool_Result
    {
        public float Distance;
        public DalreNo_Structure_Point Point1;
        public DalreNo_Structure_Point Point2;
    };

    public struct DalreNo_Structure_FeatureIntersectionTool_Parameter
    {
        public DalreNo_Enum_FeatureIntersection_Type Type;
        public DalreNo_Structure_Feature Feature1;
        public DalreNo_Structure_Feature Feature2;
    };

    /// <summary>
    /// The struct does not own the buffer it points to. Whoever allocates it must keep it alive
    /// until the result has been read, and must free it afterwards.
    /// </summary>
    public unsafe struct DalreNo_Structure_FeatureIntersectionTool_Result
    {
        //unknown intersection points count, should alloc memory first before call function
        public DalreNo_Structure_Point* IntersectionPointsPtr;
        public Int32 PointCount;
    };

    public struct DalreNo_Structure_FitCircleTool_Parameter
    {
        public Int32 OutlierNumber;
    };

    /// <summary>
    /// The circle, line and ellipse fit results share one pattern: the fitted shape, an Rms value,
    /// and a caller-supplied index buffer paired with OutlierCount. The buffer must be allocated
    /// before the call and stay valid while the indices are read.
    /// </summary>
    public unsafe struct DalreNo_Structure_FitCircleTool_Result
    {
        public DalreNo_Structure_Circle Circle;
        public float Rms;
        //unknown outlier points count, should alloc memory first before call function
        public Int32* OutlierIndicesPtr;
        public Int32 OutlierCount;
    };

	public struct DalreNo_Structure_FitEllipseTool_Parameter
	{
		public Int32 OutlierNumber;
	};

	public unsafe struct DalreNo_Structure_FitEllipseTool_Result
	{
		public DalreNo_Structure_Ellipse Ellipse;
		public float Rms;
		//unknown outlier points count, should alloc memory first before call function
		public Int32* OutlierIndicesPtr;
		public Int32 OutlierCount;
	};

	public struct DalreNo_Structure_FitLineTool_Parameter
    {
        public Int32 OutlierNumber;
    };

    public unsafe struct DalreNo_Structure_FitLineTool_Result
    {
        public DalreNo_Structure_Line Line;
        public float Rms;
        //unknown outlier points count, should alloc memory first before call function
        public Int32* OutlierIndicesPtr;
        public Int32 OutlierCount;
    };

    /// <summary>
    /// Text is a raw byte buffer with an explicit length. Nothing in the struct fixes an encoding,
    /// so converting it to a managed string has to agree with whatever produced the bytes.
    /// </summary>
    public unsafe struct DalreNo_Structure_String
    {
        public byte* Data;
        public Int32 Size;
    };

    /// <summary>
    /// Example: MinThreshold 0, MaxThreshold 200 and 50 bins give a BinSize of 4. Because
    /// MaxThreshold is a byte and the range is half-open, gray level 255 can never fall inside the
    /// range.
    /// </summary>
    public unsafe struct DalreNo_Structure_HistogramTool_Parameter
    {
        //gray val range
        public byte MinThreshold;
        public byte MaxThreshold;
        //gray val range [minthreshold, maxthreshold),
        //bin size > 0 and					
        //(binsize = (maxthreshold - minthreshold) / HistSize) are integer
        public Int64 BinSize;
    };

    /// <summary>
    /// Each of the four buffers has room for 256 entries, one per possible byte gray level, so any
    /// bin count up to 256 fits without resizing. The scalar statistics are returned by value and
    /// need no allocation.
    /// </summary>
    public unsafe struct DalreNo_Structure_HistogramTool_Result
    {
        public Int64* HistogramPtr;// need alloc size = 256 
        public float* RatioHistPtr;// need alloc size = 256 
        public Int64* AccumulateHistPtr;// need alloc size = 256 
        public float* RatioAccumulateHistPtr;// need alloc size = 256
        public Int32 HistSize;
        public byte MiddleGray;
        public float MeanGray;
        public byte MinVal;
        public byte MaxVal;
        public float Variance;
        public float StandardDeviation;
    };

    public struct DalreNo_Structure_ImageFilterTool_AddConstantFilterParameter
    {
        public Int32 Offset;
        public DalreNo_Enum_ImageFilterTool_OverflowMode OverflowMode;
    };

    public struct DalreNo_Structure_ImageFilterTool_FlipAndRotationParameter
    {
        public DalreNo_Enum_ImageFilter_FlipAndRotateMethod Method;
    };

    public struct DalreNo_Structure_ImageFilterTool_GaussFilterParameter
    {
        public Int32 KernelWidth;
        public Int32 KernelHeight;
        public double SigmaX;
        public double SigmaY;
    };

    public struct DalreNo_Structure_ImageFilterTool_MiddleFilterParameter
    {
        public Int32 KernelSize;
    };

    public struct DalreNo_Structure_ImageFilterTool_MorphologyFilterParameter
    {
        public DalreNo_Enum_ImageFilterTool_MorphologyType OperateType;
        public DalreNo_Enum_ImageFilterTool_MorphologyKernelShape KernelShape;
        public Int32 KernelWidth;
        public Int32 KernelHeight;
    };

    public struct DalreNo_Structure_ImageFilterTool_MulConstantFilterParameter
    {
        public double Scale;
        public DalreNo_Enum_ImageFilterTool_OverflowMode OverflowMode;
    };

    /// <summary>
    /// These members do not overlap, unlike the feature union. Each filter's settings have their
    /// own space, setting one leaves the others untouched, and FilterType names the filter being
    /// requested.
    /// </summary>
    public struct DalreNo_Structure_ImageFilterTool_Parameter
    {
        public DalreNo_Enum_ImageFilterTool_FilterType FilterType;
        public DalreNo_Structure_ImageFilterTool_MorphologyFilterParameter MorphologyParam;//4个属性
        public DalreNo_Structure_ImageFilterTool_MiddleFilterParameter MiddleParam;//1个属性
        public DalreNo_Structure_BlobTool_BinaryParameter BinaryParam;//2个属性
        public DalreNo_Structure_ImageFilterTool_GaussFilterParameter GaussParam;//4个属性
        public DalreNo_Structure_ImageFilterTool_AddConstantFilterParameter AddConstantParam;//2个属性
        public DalreNo_Structure_ImageFilterTool_UpsampleParameters UpsampleParam;//2个属性
        public DalreNo_Structure_ImageFilterTool_SubsampleParameters SubsampleParam;//3个属性
        public DalreNo_Structure_ImageFilterTool_FlipAndRotationParameter FlipAndRotParam;//1个属性
        public DalreNo_Structure_ImageFilterTool_MulConstantFilterParameter MulConstantParam;//2个属性
        public DalreNo_Structure_ImageFilterTool_QuantizationParameter QuantizationParam;//1个属性
    };

    public struct DalreNo_Structure_ImageFilterTool_QuantizationParameter
    {
        public DalreNo_Enum_ImageFilter_QuantizationLevel Level;
    };

    public struct DalreNo_Structure_ImageFilterTool_SubsampleParameters
    {
        public Int32 ScaleX;
        public Int32 ScaleY;
        public Int32 IsAveraged;
    };

    public struct DalreNo_Structure_ImageFilterTool_UpsampleParameters
    {
        public Int32 ScaleX;
        public Int32 ScaleY;
    };

    /// <summary>
    /// A single gray fill value and three per-channel fill values let one parameter block describe
    /// the fill for both single-channel and three-channel images.
    /// </summary>
    public struct DalreNo_Structure_ImageRotation_parameters
    {
        public float Scale;
        public DalreNo_Enum_ImageRotation_cropMode Mode;
        public byte FillValue_grey;
        public byte FillValue_channel0;
        public byte FillValue_channel1;
        public byte FillValue_channel2;
    };

    /// <summary>
    /// Example of the ROI rule stated in the comments below: in a 640 by 480 image, RoiStartX must
    /// be at least 1 and RoiEndX at most 639, with the start strictly less than the end.
    /// </summary>
    public struct DalreNo_Structure_LineLocationTool_Parameter
    {
        //边缘阈值
        public float EdgeThreshold;
        //边缘过滤核大小 > 0 奇数
        public Int32 SmoothKernelSize;
        //边缘模式
        public DalreNo_Enum_LineLocationTool_EdgeMode EdgeMode;
        //单一边模式的边极性,当EdgeMode为single_edge_mde时生效,其他模式无效
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation1;
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation2;
        //粗边宽度(像素)，当EdgeMode为wide_edge_pair_mode时生效,其他模式无效
        //粗边宽度 > 核大小
        public float EdgePairWidth;
        //切点选取模式
        public DalreNo_Enum_CaliperTool_SwitchPoint SwitchPoint;
        //拟合离群点去除数目 > 0
        public Int32 OutlierNumber;
        //卡尺数目>2
        public Int32 CaliperNumber;
        //卡尺宽度      >2 奇数
        public float CaliperWidth;
        //卡尺高度 > 0
        public float CaliperHeight;
        //卡尺ROI起点与终点
        //必须在图像内, 1 <= startpoint < endpoint <= size - 1
        public float RoiStartX;
        public float RoiStartY;
        public float RoiEndX;
        public float RoiEndY;
    };


    /// <summary>
    /// All three pointers refer to caller-allocated buffers. Each buffer must be large enough for
    /// the count written next to it, and the struct frees none of them.
    /// </summary>
    public unsafe struct DalreNo_Structure_LineLocationTool_Result
    {
        //输出直线
        public DalreNo_Structure_Line Line;
        //所有或内部定位点
        // need alloc memory for output out outliers indices, size = size of DalreNo_Structure_Point
        public DalreNo_Structure_Point* PointsPtr;
        public Int32 PointCount;
        //拟合离群点序号 , begin from 0
        // need alloc memory for output out outliers indices, size = sizeof(Int32 * outliercounts)
        public Int32* OutlierIndicesPtr;
        public Int32 OutlierCount;
        //定位无效卡尺id, begin from 0,eg
        // need alloc memory for output out outliers indices, size = sizeof(Int32 * invalidcounts)
        public Int32* InvalidIndicesPtr;
        public Int32 InvalidCount;
    };

    /// <summary>
    /// A single PointCount governs both buffers, so the source and destination sets must hold the
    /// same number of points. Each buffer needs room for at least that many entries.
    /// </summary>
    public unsafe struct DalreNo_Structure_NPoint2NPointTool_Parameter
    {
        // alloc memory for temporary storage of point set, size = sizeof(DalreNo_Structure_Point * pointcount)
        public DalreNo_Structure_Point* SrcPointsPtr;
        // alloc memory for temporary storage of point set,size = sizeof(DalreNo_Structure_Point * pointcount)
        public DalreNo_Structure_Point* DstPointsPtr;
        public Int32 PointCount;
    };

    /// <summary>
    /// Each standard point carries both float relative values and 16-bit absolute values for its
    /// input and output.
    /// </summary>
    public struct DalreNo_Structure_PixelMapTool_StandardPoint
    {
        public float RelativeInput;
        public float RelativeOutput;
        public UInt16 AbsoluteInput;
        public UInt16 AbsoluteOutput;
    };

    public struct DalreNo_Structure_PixelMap_AutoMapParamaters
    {
        public DalreNo_Enum_PixelMapTool_AutoMapAlgorithm AutoMapType;
        public float LowTailFraction;
        public float HighTailFraction;
        public float LowStdDev;
        public float HighStdDev;
        public float LowPadFraction;
        public float HighPadFraction;
        public DalreNo_Enum_PixelMapTool_OutputRangeType OutputType;
        public float OutputScale;
        public float Output1Fraction; //MidTone
        public float Output2Fraction;
    };

    public struct DalreNo_Structure_Point
    {
        public float X;
        public float Y;
    };

    /// <summary>
    /// Like the image data, the point buffer is carried as a 64-bit integer, so code that uses it
    /// has to convert the value back to a pointer itself.
    /// </summary>
    public struct DalreNo_Structure_PointSet
    {
        public long PointSetPtr;
        public Int32 PointCount;
    };

    public unsafe struct DalreNo_Structure_PolygonParam
    { 
        public DalreNo_Structure_Point* Points;
        public Int32 PointSize;
    };

    public struct DalreNo_Structure_RectangleParam
    {
        public float CenterX;
        public float CenterY;
        public float Width;
        public float Height;
    };

    public struct DalreNo_Structure_RotRectangleParam
    {
        public float CenterX;
        public float CenterY;
        public float Width;
        public float Height;
        public float Angle;
        public float skewAngle;
    };

    /// <summary>
    /// The type tag fills offset 0 and IsAdded sits at offset 4; bytes 5 to 7 are unused. Starting
    /// the shapes at offset 8 puts the polygon's point pointer on an 8-byte boundary. Every shape
    /// overlays that pointer, so after RectangleParam is written, PolygonParam.Points holds the
    /// rectangle's float bits, not an address.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct DalreNo_Structure_RegionTypeAndParam
    {
        [FieldOffset(0)]
        public DalreNo_Enum_RegionType Type;
        [FieldOffset(4)]
        public byte IsAdded;
        [FieldOffset(8)]
        public DalreNo_Structure_PolygonParam PolygonParam;
        [FieldOffset(8)]
        public DalreNo_Structure_RectangleParam RectangleParam;
        [FieldOffset(8)]
        public DalreNo_Structure_RotRectangleParam RotRectangleParam;
        [FieldOffset(8)]
        public DalreNo_Structure_CircleParam CircleParam;
        [FieldOffset(8)]
        public DalreNo_Structure_ConcentricCircleParam ConcentricCircleParam;
		[FieldOffset(8)]
		public DalreNo_Structure_EllipseParam EllipseParam;
    };

    public struct DalreNo_Structure_SegmentSegmentAverageTool_Parameter
    {
        public DalreNo_Structure_Segment Segment1;
        public DalreNo_Structure_Segment Segment2;
    };

    public struct DalreNo_Structure_SegmentSegmentAverageTool_Result
    {
        public DalreNo_Structure_Segment AverageSegment;
    };

    public struct DalreNo_Structure_ToolLine_Parameter
    {
        public DalreNo_Enum_ToolLine_LineType Type;
        public DalreNo_Structure_Feature Feature1;
        public DalreNo_Structure_Feature Feature2;
    };

    public struct DalreNo_Structure_ToolLine_Result
    {
        public DalreNo_Structure_Line Line;
    };

    /// <summary>
    /// The basic and advanced handle structs differ only in the enum type of their tag, so the
    /// compiler keeps the two kinds of tool from being mixed up.
    /// </summary>
    public struct DalreNo_Structure_ToolPtr
    {
        public DalreNo_Enum_ToolType Type;
        public long ToolHandle;
    };

    public struct DalreNo_Structure_ToolPtr_Advanced
    {
        public DalreNo_Enum_ToolType_Advanced Type;
        public long ToolHandle;
    }

    /// <summary>
    /// The nine public doubles are laid out row by row in declaration order. The three private
    /// doubles have no public meaning here, but they hold the struct at twelve doubles, 96 bytes.
    /// </summary>
    public struct DalreNo_Structure_TransformMatrix
    {
        public Double R00; public Double R01; public Double Tx;
        public Double R10; public Double R11; public Double Ty;
        public Double Px; public Double Py; public Double Pz;
        Double Tmp1; Double Tmp2; Double Tmp3;
    };

    /// <summary>
    /// A pointer to a contiguous block of ResultCount results. Its owner is whoever allocated the
    /// block, not this struct.
    /// </summary>
    public unsafe struct DalreNo_Structure_EdgePatternToolNew_ResultVec
    {
        public DalreNo_Structure_EdgePatternNewTool_Result* ResultPtr;
        public Int32 ResultCount;
    };

    public struct DalreNo_Structure_EllipseParam
    {
        public float CenterX;
        public float CenterY;
        public float XAxis;
        public float YAxis;
        public float XAxisAngle;
    };

    /// <summary>
    /// Const members compile to static values and take no space in an instance. The gaps between
    /// the starts leave 1000 values for the first group and 4000 for the second.
    /// </summary>
    public struct Ellevel_ToolGroupEnumStarts
    {
        public const Int32 CommonTool = 0;
        public const Int32 AdvancedTool = 1000;
        public const Int32 DLTool = 5000;
    }

    /// <summary>
    /// Four sequential floats give the same layout as two consecutive Point structs, so the first
    /// pair lines up with a first point and the second pair with a second.
    /// </summary>
    public struct DalreNo_Strucure_CreateFeature2D_PointPair
    {
        public float X1;
        public float Y1;
        public float X2;
        public float Y2;
    }
}
