/*
 * Defines the parameter and result structs passed to the native 2D vision tools: blob, caliper,
 * checkerboard, circle and line location, color extract and match, code decoding, edge pattern
 * search, fitting, histogram, image filtering, pixel mapping, rotation and feature construction.
 * Parameter structs hold settings by value, while result structs hold pointers or long-typed
 * addresses into memory outside the managed heap, mostly paired with a count. Shared building
 * blocks such as DalreNo_Structure_Point, DalreNo_Structure_String, DalreNo_Structure_Image and
 * the region and feature unions are embedded by value in many tool structs. Changing one of them
 * therefore shifts the layout of every struct that contains it.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
	/// <summary>
	/// The Float and Int variants differ only in threshold type, and the three flags are each one
	/// byte rather than bool.
	/// </summary>
	public struct DalreNo_Structure_BlobTool_ResultFilter_Float
	{
		public float MinThreshold;
		public float MaxThreshold;
		public byte WhetherFilter;
		public byte WhetherDetect;
		public byte Include;
	};
	public struct DalreNo_Structure_BlobTool_ResultFilter_Int
	{
		public int MinThreshold;
		public int MaxThreshold;
		public byte WhetherFilter;
		public byte WhetherDetect;
		public byte Include;
	};
	public struct DalreNo_Structure_BlobTool_Results
	{
		/// <summary>
		/// resultPtr is an address stored as a 64-bit integer, not a typed pointer, so this struct
		/// does not fix the element type; resultCount is the only count paired with it.
		/// </summary>
		public long resultPtr;
		public Int32 resultCount;
	};
	public struct DalreNo_Structure_BlobTool_SoftFixedParameter
	{
		/// <summary>
		/// Both thresholds and Steps are bytes, so each is limited to 0–255.
		/// </summary>
		public byte LowThreshold;
		public byte HighThreshold;
		public byte Steps;
	};
	public struct DalreNo_Structure_BlobTool_SoftRelativeParameter
	{
		/// <summary>
		/// The percent fields are whole-number Int32 values, unlike the byte thresholds of the
		/// fixed variant.
		/// </summary>
		public Int32 LowTailPercent;
		public Int32 HighTailPercent;
		public Int32 LowThresholdPercent;
		public Int32 HighThresholdPercent;
		public byte Steps;
	};
	public struct DalreNo_Structure_CaliperTool_Parameters
	{
		public Int32 SmoothKernelSize;
		public float EdgeThreshold;
		public Int32 MaxCount;
		public DalreNo_Enum_CaliperTool_SwitchPoint SwtichPoint;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;
		/// <summary>
		/// RotRectangleParam is embedded by value, so its six floats (center, size, angle, skew)
		/// follow the two enums directly in memory.
		/// </summary>
		public DalreNo_Structure_RotRectangleParam RotRectangleParam;
	};
	public unsafe struct DalreNo_Structure_CaliperTool_Result
	{
		/// <summary>
		/// EdgeCount is the only count in this struct, so all four arrays are read with that one
		/// length.
		/// </summary>
		public float* EdgeValues;
		public DalreNo_Structure_Point* EdgePositions;
		public DalreNo_Structure_Point* DisplayPoints1;
		public DalreNo_Structure_Point* DisplayPoints2;
		public Int32 EdgeCount;
	};

	public unsafe struct DalreNo_Structure_CheckerboardTool_Parameter
	{
		public Int32 CodeSkipInBoard;
		public Int32 InlierRatio;
		public float PointDist;
		public Int32 ImgWidth;
		public Int32 ImgHeight;
		public Int32 MapType;
		public byte CalibFromImage;
		/// <summary>
		/// ImgPoints and BoardPoints share PointCount, so both arrays need at least PointCount
		/// entries.
		/// </summary>
		public DalreNo_Structure_Point* ImgPoints;
		public DalreNo_Structure_Point* BoardPoints;
		public Int32 PointCount;
		public DalreNo_Enum_Checkerboard_BoardType boardType;
	};

	public unsafe struct DalreNo_Structure_CheckerboardTool_Result
	{
		public float Rms;
		public DalreNo_Structure_Point* ImgPoints;
		public DalreNo_Structure_Point* BoardPoints;
		public Int32 PointCount;
		/// <summary>
		/// CorrectedImagePoints is sized by DisplayPointCount, not by PointCount.
		/// </summary>
		public DalreNo_Structure_Point* CorrectedImagePoints;
		public Int32 DisplayPointCount;
	};

	public struct DalreNo_Structure_Circle
	{
		public DalreNo_Structure_Point CenterPoint;
		public float Radius;
	};

	public struct DalreNo_Structure_CircleLocationTool_Parameter
	{
		public float EdgeThreshold;
		public Int32 SmoothKernelSize;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition Transition;
		public Int32 CaliperNumber;
		public float CaliperWidth;
		public float CaliperHeight;
		public Int32 OutlierNumber;
		public DalreNo_Enum_CircleLocation_EdgeDirection Direction;
		public DalreNo_Enum_CaliperTool_SwitchPoint SwitchPoint;
		/// <summary>
		/// CircleParam carries the search arc as center, radius, StartAngle and AngleRange.
		/// ParamChanged and RegionParamChanged are one-byte flags kept outside it.
		/// </summary>
		public DalreNo_Structure_CircleParam CircleParam;
		public byte ParamChanged;
		public byte RegionParamChanged;
	};

	public unsafe struct DalreNo_Structure_CircleLocationTool_Result
	{
		public DalreNo_Structure_Circle Circle;
		/// <summary>
		/// Each pointer has its own count: PointSize goes with AllPointsHandle, while OutlierSize
		/// and InvalidSize go with the two Int32 index arrays.
		/// </summary>
		public DalreNo_Structure_Point* AllPointsHandle;
		public Int32 PointSize;
		public Int32* OutlierIndicesHandle;
		public Int32 OutlierSize;
		public Int32* InvalidIndicesHandle;
		public Int32 InvalidSize;
	};

	public struct DalreNo_Structure_CircleParam
	{
		public float CenterX;
		public float CenterY;
		public float Radius;
		public float StartAngle;
		public float AngleRange;
	};

	public struct DalreNo_Structure_ColorExtractTool_RegionParam
	{
		public Int32 BBoxX;
		public Int32 BBoxY;
		public Int32 BBoxWidth;
		public Int32 BBoxHeight;
		/// <summary>
		/// Mask and RoiImg are embedded DalreNo_Structure_Image values, each with its own data
		/// address, type and dimensions.
		/// </summary>
		public DalreNo_Structure_Image Mask;
		public DalreNo_Structure_Image RoiImg;
		public DalreNo_Enum_RegionType RegionType;
		public byte IsAdded;
		/// <summary>
		/// RegionName is a byte pointer plus a size, not a managed string.
		/// </summary>
		public DalreNo_Structure_String RegionName;
		public byte IsUsed;
		public Int32 DilateSize; //默认值为0, 腐蚀，避让边缘
		public Int32 RegionSteps; //兴趣区域的切片数量
		public Int32 MinArea;
	};

	public struct DalreNo_Structure_ColorExtractTool_Result
	{
		public Int32 PixelCount; //颜色示教像素数
	};

	public struct DalreNo_Structure_ColorMatchTool_ExtractRegionParam
	{
		public DalreNo_Structure_RegionTypeAndParam RegionTypeAndParam;
		public DalreNo_Structure_String Name;
	};

	public struct DalreNo_Structure_ColorMatchTool_RegionParam
	{
		public DalreNo_Enum_ColorMatch_ColorSpace ColorSpace; //颜色匹配实际使用的颜色空间类型
		public DalreNo_Structure_String RegionName;
		public byte IsUsed; //兴趣区域是否参与颜色匹配
		public DalreNo_Structure_ColorMatch_RegionValue RegionValue;
		public float score;
	};

	public struct DalreNo_Structure_ColorMatchTool_Result
	{
		/// <summary>
		/// MatchRegionsHandle is a raw address stored as long and read with MatchRegionCount; this
		/// struct does not fix its element type.
		/// </summary>
		public long MatchRegionsHandle;
		public Int32 MatchRegionCount;
		public DalreNo_Structure_String Name;
		public float Score; //颜色匹配得分
		public float ConfidenceScore;
		public DalreNo_Structure_ColorMatch_RegionValue ObjectColor;
	};

	public struct DalreNo_Structure_ColorMatch_Parameter
	{
		public DalreNo_Enum_ColorMatch_ColorSpace MeasurementSpace; //待匹配图像使用的颜色空间
		public DalreNo_Structure_ColorMatch_RegionValue DistanceWeight;//各个颜色空间在距离计算中所占的权重
	};

	/// <summary>
	/// Six floats, three per color space. The same struct serves as a region's color, as the object
	/// color of a match result, and as per-channel distance weights in
	/// DalreNo_Structure_ColorMatch_Parameter.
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

	/// <summary>
	/// Has the same shape as DalreNo_Structure_CircleParam, but with a radius band from RadiusMin
	/// to RadiusMax instead of a single radius.
	/// </summary>
	public struct DalreNo_Structure_ConcentricCircleParam
	{
		public float CenterX;
		public float CenterY;
		public float RadiusMin;
		public float RadiusMax;
		public float StartAngle;
		public float AngleRange;
	};

	public struct DalreNo_Structure_ConvertImage_Parameters
	{
		public DalreNo_Enum_ConvertImageType type;
		public float rWeight;
		public float gWeight;
		public float bWeight;
	};

	public struct DalreNo_Structure_CreateFeature2D_CircleParam
	{
		public float CenterX;
		public float CenterY;
		public float Radius;
	};

	public struct DalreNo_Structure_CreateFeature2D_LineParam
	{
		public float CenterX;
		public float CenterY;
		public float Angle;
	};

	/// <summary>
	/// Type sits at offset 0 and every variant at offset 4, so the variants share bytes. Ellipse is
	/// the largest at 20 bytes (a two-float center plus three floats), which makes the struct 24
	/// bytes. Writing Point replaces Ellipse.CenterPoint, and writing Line.CenterX replaces
	/// Point.X.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct DalreNo_Structure_CreateFeature2D_Parameter
	{
		[FieldOffset(0)]
		public DalreNo_Enum_CreateFeature2D_Type Type;
		[FieldOffset(4)]
		public DalreNo_Structure_Ellipse Ellipse;
		[FieldOffset(4)]
		public DalreNo_Structure_Point Point;
		[FieldOffset(4)]
		public DalreNo_Strucure_CreateFeature2D_PointPair PointPair;
		[FieldOffset(4)]
		public DalreNo_Structure_CreateFeature2D_LineParam Line;
		[FieldOffset(4)]
		public DalreNo_Structure_CreateFeature2D_CircleParam Circle;
	};

	public struct DalreNo_Structure_CreateFeature2D_Result
	{
		public DalreNo_Structure_Feature Feature;
	};

	public struct DalreNo_Structure_DecoderTool_CodeResult
	{
		public DalreNo_Enum_DecoderTool_CodeType CodeType;
		/// <summary>
		/// CodeValue is raw bytes plus a length, and the four corner points follow it in memory.
		/// </summary>
		public DalreNo_Structure_String CodeValue;

		public DalreNo_Structure_Point CornerPoint1;
		public DalreNo_Structure_Point CornerPoint2;
		public DalreNo_Structure_Point CornerPoint3;
		public DalreNo_Structure_Point CornerPoint4;
		public Int32 ArraySize;
	};

	public struct DalreNo_Structure_DecoderTool_DMParams
	{
		public Int32 Mirror;
		public Int32 BlackCode;
	};

	public struct DalreNo_Structure_DecoderTool_Parameter
	{
		public Int32 MaxTime;
		public Int32 MaxCount;
		public Int32 OpenedTypes;
		public DalreNo_Structure_DecoderTool_DMParams DmParams;
		public DalreNo_Structure_DecoderTool_QRParams QrParams;
		public byte ParamChanged;
	};

	public struct DalreNo_Structure_DecoderTool_QRParams
	{
		public Int32 Mirror;
		public Int32 BlackCode;
	};

	public unsafe struct DalreNo_Structure_DecoderTool_ResultVec
	{
		/// <summary>
		/// ResultHandle points at ResultCount consecutive code results.
		/// </summary>
		public DalreNo_Structure_DecoderTool_CodeResult* ResultHandle;
		public Int32 ResultCount;
	};
	public struct DalreNo_Structure_EasyCircle_ModelParam
	{
		public DalreNo_Structure_Point RoiCircleCenter;
		public float RoiCircleRadius;
		public float RoiStartAngle;
		public float RoiAngleRange;
		public Int32 CaliperNumber;
		public float SearchLength;
		public float ProjectionLength;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;
		public Int32 SmoothSize;
		public Int32 AutoRelocateRoi;//为1表示自动根据当前对象所在位置更新兴趣区域位置
		public Int32 AutoCaliperParam;
		//推荐参数设置
		//圆半径		      测量点数量		卡尺投影长度		搜索范围	默认参数
		//R<50				360					3				R/3(最大10)	50
		//50<=R<100			360					10(最大)		R/10(最大20)	50
		//100<=R<250		360					10(最大)		R/10(最大20)	30
		//250<=R<500		400					15(最大)		R/10(最大20)	20
		//R>=500			400					20(最大)		R/10(最大20)
		//搜索范围推荐值设为圆半径的1/10 最大20
	};
	public unsafe struct DalreNo_Structure_EasyCircle_Result
	{
		public DalreNo_Structure_Circle Circle;
		/// <summary>
		/// CirclePoints is an address stored as long plus a count, so the points themselves live
		/// outside this struct.
		/// </summary>
		public DalreNo_Structure_PointSet CirclePoints;
	};

	public struct DalreNo_Structure_EasyLine_ModelParam
	{
		public DalreNo_Structure_Point RoiStartPoint;
		public DalreNo_Structure_Point RoiEndPoint;
		public Int32 CaliperNumber;
		public float SearchLength;
		public float ProjectionLength;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransition;
		public Int32 SmoothSize;
		public Int32 AutoRelocateRoi;//为1表示自动根据当前对象所在位置更新兴趣区域位置
		public Int32 AutoCaliperParameters;

		//最优自动参数设置
		// - 搜索范围= 兴趣区域宽度 / 15
		// - 测量点数量 = 最大长度 / 两个测量点的欧式距离， ( 最大长度选择Region的宽度和长度的较大值)
		// - 计算率 = 搜索范围*卡尺投影。
		// - 卡尺投影 = 默认40（除非4<搜索范围/10）
		// 　注意：卡尺投影不能大于 最大长度 / ( 测量点数量 - 1 )
	};
	public unsafe struct DalreNo_Structure_EasyLine_Result
	{
		public DalreNo_Structure_Line Line;
		public DalreNo_Structure_PointSet LinePoints;
	};

	/// <summary>
	/// Only this struct and the probe struct carry Serializable in this file.
	/// </summary>
	[Serializable]
	public struct DalreNo_Structure_EdgePatternNewTool_Dipole
	{
		public float Px, Py, Dx, Dy, Rad;//保存坐标和
		public bool IsCorner;
		public int LeftNeighbor;
		public int RightNeighbor;
	}

	public struct DalreNo_Structure_EdgePatternNewTool_Parameter
	{
		public float AngleLow;//最小角度
		public float AngleHigh;//最大角度
		public float ScaleLow;//最小比例
		public float ScaleHigh;//最大比例
		public int MaxSearchNumber;//最大个数
		public float ScoreThreshold;
		public bool UsePolarity;
		public float OverlapRatio;
		public int MaxSearchTime;
		public byte ParamChanged; //参数是否发生改变
		/// <summary>
		/// Origin is a DalreNo_Structure_Radial, which is a start point plus an angle.
		/// </summary>
		public DalreNo_Structure_Radial Origin;//训练参考中心点
		public byte OriginChanged;//原点是否发生改变
	};
	[Serializable]
	public struct DalreNo_Structure_EdgePatternNewTool_Probe
	{
		public float X, Y;//坐标
		public float Rad;//方向
		public float Ux, Uy;//单位向量
		public float Weight;//权重
	}

	public unsafe struct DalreNo_Structure_EdgePatternNewTool_Result
	{
		public DalreNo_Structure_Radial Pose;//位置，作为原点
		public float Scale;//尺寸
		public float Score;//得分
		public DalreNo_Structure_RegionTypeAndParam OuterContour;
		/// <summary>
		/// DisplayContoursPtr is read with DisplayPointsNumber. OuterContour is embedded by value
		/// and can itself hold a polygon pointer.
		/// </summary>
		public DalreNo_Structure_Point* DisplayContoursPtr;
		public Int32 DisplayPointsNumber;
		public int ResultLevel;//棋盘格搜索算法 金字塔层级结果
	};


	public struct DalreNo_Structure_EdgePatternNewTool_TrainParameter
	{
		public byte AutoEdgeThreshold;
		public Int32 EdgeThreshold;
	};

	public unsafe struct DalreNo_Structure_EdgePatternToolNew_ResultVec
	{
		/// <summary>
		/// ResultPtr points at ResultCount consecutive results, and each result carries its own
		/// contour pointer.
		/// </summary>
		public DalreNo_Structure_EdgePatternNewTool_Result* ResultPtr;
		public Int32 ResultCount;
	};

	public struct DalreNo_Structure_Ellipse
	{
		public DalreNo_Structure_Point CenterPoint;
		public float XAxis;
		public float YAxis;
		public float XAxisAngle;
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
	/// The variants overlap from offset 4, and Line is the largest at 40 bytes (three points and
	/// four floats), so the struct takes 44 bytes. Angle shares its bytes with Point.X,
	/// Segment.StartPoint.X, Radial.StartPoint.X, Line.StartPoint.X, Circle.CenterPoint.X and
	/// Ellipse.CenterPoint.X. For example, setting Angle to 1.5 makes Point.X read 1.5.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct DalreNo_Structure_Feature
	{
		[FieldOffset(0)]
		public DalreNo_Enum_FeatureType Type;
		[FieldOffset(4)]
		public float Angle; //足够大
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
		/// <summary>
		/// Feature1 and Feature2 are each a full 44-byte tagged union, so each feature carries its
		/// own Type.
		/// </summary>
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

	public unsafe struct DalreNo_Structure_FeatureIntersectionTool_Result
	{
		public DalreNo_Structure_Point* IntersectionPointsPtr;
		public Int32 PointCount;
	};

	public struct DalreNo_Structure_FitCircleTool_Parameter
	{
		public Int32 OutlierNumber;
	};

	/// <summary>
	/// The circle, ellipse and line fit results share one shape: the fitted geometry, Rms, and an
	/// Int32 array of outlier indices sized by OutlierCount.
	/// </summary>
	public unsafe struct DalreNo_Structure_FitCircleTool_Result
	{
		public DalreNo_Structure_Circle Circle;
		public float Rms;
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
		public Int32* OutlierIndicesPtr;
		public Int32 OutlierCount;
	};

	public struct DalreNo_Structure_FixtureTool_Parameter
	{
		public float _x;
		public float _y;
		public float _angle;
	};

	public unsafe struct DalreNo_Structure_HistogramTool_Parameter
	{
		/// <summary>
		/// MinThreshold and MaxThreshold are bytes, which bounds them to 0–255, while BinSize is
		/// 64-bit.
		/// </summary>
		public Byte MinThreshold;
		public Byte MaxThreshold;
		public long BinSize;
	};

	public unsafe struct DalreNo_Structure_HistogramTool_Result
	{
		/// <summary>
		/// HistSize is the only length given for the four arrays; two of them hold long counts and
		/// two hold float ratios.
		/// </summary>
		public long* HistogramPtr;
		public float* RatioHistPtr;
		public long* AccumulateHistPtr;
		public float* RatioAccumulateHistPtr;
		public Int32 HistSize;
		/// <summary>
		/// MiddleGray, MinVal and MaxVal are byte gray levels, while MeanGray, Variance and
		/// StandardDeviation are floats.
		/// </summary>
		public byte MiddleGray;
		public float MeanGray;
		public byte MinVal;
		public byte MaxVal;
		public float Variance;
		public float StandardDeviation;
	};

	public struct DalreNo_Structure_Image
	{
		/// <summary>
		/// Data is a pixel buffer address stored as long. Stride is given separately from Width, so
		/// row length is not derived from Width and Type.
		/// </summary>
		public long Data;
		public DalreNo_Enum_ImageType Type;
		public Int32 Width;
		public Int32 Height;
		public Int32 Stride;
	}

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
	/// Every sub-parameter is stored side by side, not overlapped. Setting one never disturbs
	/// another, and the struct's size is the sum of all of them.
	/// </summary>
	public struct DalreNo_Structure_ImageFilterTool_Parameter //图像滤波结构体
	{
		public DalreNo_Enum_ImageFilterTool_FilterType FilterType; //滤波类型

		public DalreNo_Structure_ImageFilterTool_MorphologyFilterParameter MorphologyParam; //形态学滤波参数

		public DalreNo_Structure_ImageFilterTool_MiddleFilterParameter MiddleParam; //中值滤波

		public DalreNo_Structure_BlobTool_BinaryParameter BinaryParam; //二值化滤波

		public DalreNo_Structure_ImageFilterTool_GaussFilterParameter GaussParam; //高斯滤波

		public DalreNo_Structure_ImageFilterTool_AddConstantFilterParameter AddConstantParam; //加常数

		public DalreNo_Structure_ImageFilterTool_UpsampleParameters UpsampleParam; //上采样

		public DalreNo_Structure_ImageFilterTool_SubsampleParameters SubsampleParam; //下采样

		public DalreNo_Structure_ImageFilterTool_FlipAndRotationParameter FlipAndRotParam; //图像翻转与旋转

		public DalreNo_Structure_ImageFilterTool_MulConstantFilterParameter MulConstantParam; //乘法增益

		public DalreNo_Structure_ImageFilterTool_QuantizationParameter QuantizationParam; //量化
	};

	public unsafe struct DalreNo_Structure_ImageFilterTool_ParameterList //图像滤波列表
	{
		/// <summary>
		/// paramPtr is read with paramCount as an array of full filter parameter entries, each of
		/// which holds every sub-parameter.
		/// </summary>
		public DalreNo_Structure_ImageFilterTool_Parameter* paramPtr; //滤波参数数组指针
		public Int32 paramCount; //滤波参数数量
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

	public struct DalreNo_Structure_ImageFilterTool_UpsampleParameters //上采样
	{
		public Int32 ScaleX; //图像宽度方向的采样放大倍数，大于1
		public Int32 ScaleY; //图像高度方向的采样放大倍数，大于1
	};

	public struct DalreNo_Structure_ImageRotation_parameters
	{
		public float Scale;
		public DalreNo_Enum_ImageRotation_cropMode Mode;
		public byte FillValue_grey;//fillValue是unit8类型,size为四个值
		public byte FillValue_channel0;
		public byte FillValue_channel1;
		public byte FillValue_channel2;
	};

	/// <summary>
	/// Holds the same line several ways at once: start, end and center points, Angle, and the
	/// coefficients A, B and C. Nothing in the struct keeps these in agreement, so a field-by-field
	/// assignment can leave them disagreeing.
	/// </summary>
	public struct DalreNo_Structure_Line
	{
		public DalreNo_Structure_Point StartPoint;
		public DalreNo_Structure_Point EndPoint;
		public DalreNo_Structure_Point CenterPoint;
		public float Angle; //足够大
		public float A;
		public float B;
		public float C;
	}

	public unsafe struct DalreNo_Structure_LineLocationTool_Parameter
	{
		public float EdgeThreshold;
		public Int32 SmoothKernelSize;
		public DalreNo_Enum_LineLocationTool_EdgeMode EdgeMode;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation1;
		public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation2;
		public float EdgePairWidth;
		public DalreNo_Enum_CaliperTool_SwitchPoint SwitchPoint;
		public Int32 OutlierNumber;
		public Int32 CaliperNumber;
		public float CaliperWidth;
		public float CaliperHeight;
		/// <summary>
		/// The ROI is given by two end points, RoiStart and RoiEnd, rather than by a rectangle.
		/// </summary>
		public float RoiStartX;
		public float RoiStartY;
		public float RoiEndX;
		public float RoiEndY;
		public byte caliperMirror;
	};

	public unsafe struct DalreNo_Structure_LineLocationTool_Result
	{
		public DalreNo_Structure_Line Line;
		/// <summary>
		/// As in the circle locator result, each array has its own count, and OutlierIndicesPtr and
		/// InvalidIndicesPtr hold Int32 indices.
		/// </summary>
		public DalreNo_Structure_Point* PointsPtr;
		public Int32 PointCount;
		public Int32* OutlierIndicesPtr;
		public Int32 OutlierCount;
		public Int32* InvalidIndicesPtr;
		public Int32 InvalidCount;
	};

	public unsafe struct DalreNo_Structure_NPoint2NPointTool_Parameter
	{
		/// <summary>
		/// SrcPointsPtr and DstPointsPtr share PointCount, so both must hold at least that many
		/// points.
		/// </summary>
		public DalreNo_Structure_Point* SrcPointsPtr;
		public DalreNo_Structure_Point* DstPointsPtr;
		public Int32 PointCount;
	};

	public struct DalreNo_Structure_PixelMapTool_StandardPoint
	{
		public float RelativeInput;
		public float RelativeOutput;
		/// <summary>
		/// AbsoluteInput and AbsoluteOutput are UInt16 with a range of 0–65535, while the relative
		/// values are floats.
		/// </summary>
		public UInt16 AbsoluteInput;
		public UInt16 AbsoluteOutput;
	};

	public struct DalreNo_Structure_PixelMap_AutoMapParamaters
	{
		public DalreNo_Enum_PixelMapTool_AutoMapAlgorithm AutoMapType; //自动倾向类型


		public float LowTailFraction;
		public float HighTailFraction;

		public float LowStdDev;
		public float HighStdDev;

		public float LowPadFraction;
		public float HighPadFraction;

		public DalreNo_Enum_PixelMapTool_OutputRangeType OutputType; //输出灰度类型
		public float OutputScale;
		public float Output1Fraction;
		public float Output2Fraction;
	};

	public struct DalreNo_Structure_Point
	{
		public float X; //横向坐标
		public float Y; //纵向坐标
	}

	public struct DalreNo_Structure_PointSet
	{
		/// <summary>
		/// PointSetPtr is an address stored as long rather than a typed pointer, so the struct
		/// itself does not say what element type lies behind it.
		/// </summary>
		public long PointSetPtr;
		public Int32 PointCount;
	}

	public unsafe struct DalreNo_Structure_PolygonParam
	{
		public DalreNo_Structure_Point* Points;
		public Int32 PointSize;
	}

	public struct DalreNo_Structure_Radial
	{
		public DalreNo_Structure_Point StartPoint; //中心点
		public float Angle;
	};

	public struct DalreNo_Structure_RectangleParam
	{
		public float CenterX;
		public float CenterY;
		public float Width;
		public float Height;
	};

	/// <summary>
	/// Type is at offset 0, IsAdded at offset 4, and every region shape at offset 8, so the shapes
	/// overlap. The largest shapes, RotRectangleParam and ConcentricCircleParam, are six floats or
	/// 24 bytes. Writing RectangleParam.CenterX also sets CircleParam.CenterX, since both are the
	/// first float at offset 8.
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

	public struct DalreNo_Structure_RotRectangleParam
	{
		public float CenterX;
		public float CenterY;
		public float Width;
		public float Height;
		public float Angle;
		public float skewAngle;
	};

	public struct DalreNo_Structure_Segment
	{
		public DalreNo_Structure_Point StartPoint;
		public DalreNo_Structure_Point EndPoint;
		public float Length;
		public float Angle;
	};

	/// <summary>
	/// Size is given explicitly, so code that reads Size bytes does not rely on the data ending in
	/// a terminator.
	/// </summary>
	public unsafe struct DalreNo_Structure_String
	{
		public byte* Data;
		public Int32 Size;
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

	public struct DalreNo_Structure_ToolPtr
	{
		/// <summary>
		/// Type and ToolHandle travel together, and the handle is an address stored as long. The
		/// advanced variant differs only in its enum type.
		/// </summary>
		public DalreNo_Enum_ToolType Type;
		public long ToolHandle;
	};

	public struct DalreNo_Structure_ToolPtr_Advanced
	{
		public DalreNo_Enum_ToolType_Advanced Type;
		public long ToolHandle;
	};

	/// <summary>
	/// Twelve doubles, 96 bytes in total: three rows of three, plus three private trailing fields.
	/// The private fields cannot be set from outside, so they stay 0 unless native code writes
	/// them.
	/// </summary>
	public struct DalreNo_Structure_TransformMatrix
	{
		public double R00;
		public double R01;
		public double Tx;
		public double R10;
		public double R11;
		public double Ty;
		public double Px;
		public double Py;
		public double Pz;
		private double Tmp1;
		private double Tmp2;
		private double Tmp3;
	};

	public struct DalreNo_Strucure_CreateFeature2D_PointPair
	{
		public float X1;
		public float Y1;
		public float X2;
		public float Y2;
	};

	/// <summary>
	/// Starting values for tool group numbering. The starts 0, 1000, 5000 and 6000 leave 1000
	/// values for common tools, 4000 for advanced tools and 1000 for the DL group before the next
	/// start.
	/// </summary>
	public struct Ellevel_ToolGroupEnumStarts
	{
		public const Int32 CommonTool = 0;
		public const Int32 AdvancedTool = 1000;
		public const Int32 DLTool = 5000;
		public const Int32 ELTool = 6000;
	};
}
