using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.SmartPredict.Params
{
	public enum EBradadexSmartPredictBinaryStatus
	{
		/// <summary>
		/// 判别为错误
		/// </summary>
		BRADADEX_PREDICT_STATUS_FALSE = 0,
		/// <summary>
		/// 判别为正确
		/// </summary>
		BRADADEX_PREDICT_STATUS_TRUE = 1
	}

	public enum EBradadexSmartPredictDeviceInfo
	{
		/// <summary>
		/// CPU 执行推断
		/// </summary>
		TYPE_CPU = 0,
		/// <summary>
		/// GPU 执行推断
		/// </summary>
		TYPE_GPU = 1
	}

	/// <summary>
	/// 推导结果类型定义
	/// </summary>
	public enum EBradadexSmartPredictResultType
	{
		/// <summary>
		/// 分类，只有图像级结果
		/// </summary>
		BRADADEX_RESULT_CLASS,
		/// <summary>
		/// 定位，只有绘制中区域结果（通常为平级结果）
		/// </summary>
		BRADADEX_RESULT_LOCAL,
		/// <summary>
		/// OCR, 有定位和字符区域
		/// </summary>
		BRADADEX_RESULT_OCR,
		/// <summary>
		/// 分割，只有掩模结果
		/// </summary>
		BRADADEX_RESULT_SEGMENT,
		/// <summary>
		/// 回归
		/// </summary>
		BRADADEX_RESULT_IMAGE,
		/// <summary>
		/// 精细搜索
		/// </summary>
		BRADADEX_RESULT_RESERRCH,
		/// <summary>
		/// 比对
		/// </summary>
		BRADADEX_RESULT_COMPARE,
		/// <summary>
		/// 检索
		/// </summary>
		BRADADEX_RESULT_RETRIEVAL,
		/// <summary>
		/// 实例分割
		/// </summary>
		BRADADEX_RESULT_INSTANCESEGMENTATION,
		/// <summary>
		/// 一维码解码
		/// </summary>
		BRADADEX_RESULT_DECODER_1DCODE,
		/// <summary>
		/// 二维码解码
		/// </summary>
		BRADADEX_RESULT_DECODER_2DCODE
	}

	/// <summary>
	/// 推断结果的排序
	/// </summary>
	public enum EBradadexSmartPredictSortMode
	{
		/// <summary>
		/// 按分数排序
		/// </summary>
		BRADADEX_PREDICT_SORT_BY_SCORE = 0,
		/// <summary>
		/// 按类别ID
		/// </summary>
		BRADADEX_PREDICT_SORT_BY_LETTER = 1,
		/// <summary>
		/// 智能排序
		/// </summary>
		BRADADEX_PREDICT_SORT_BY_SMART = 2
	}

	/// <summary>
	/// 模型的任务类别
	/// </summary>
	public enum EBradadexSmartPredictTaskInfo
	{
		/// <summary>
		/// 分类任务
		/// </summary>
		TYPE_CLASSIFICATION = 0,
		/// <summary>
		/// 定位任务
		/// </summary>
		TYPE_LOCALIZATION = 1,
		/// <summary>
		/// 分割任务
		/// </summary>
		TYPE_SEGMENTATION = 2,
		/// <summary>
		/// 光学字符识别任务
		/// </summary>
		TYPE_OCR = 3,
		/// <summary>
		/// 回归任务
		/// </summary>
		TYPE_IMAGE = 4,
		/// <summary>
		/// 精细搜索
		/// </summary>
		TYPE_RESERRCH = 5,
		/// <summary>
		/// 比对
		/// </summary>
		TYPE_COMPARE = 6,
		/// <summary>
		/// These members use an BRADADEX_ prefix where the earlier ones use TYPE_, but the numbers
		/// continue in sequence from 7.
		/// </summary>
		BRADADEX_TYPE_RETRIEVAL = 7,
		BRADADEX_TYPE_INSTANCESEGMENTATION = 8,
		BRADADEX_TYPE_DECODER_1DCODE = 9,
		BRADADEX_TYPE_DECODER_2DCODE = 10
	}


	public struct BradadexByteImage
	{
		public int width;
		public int height;
		public int channel;
		/// <summary>
		/// Raw pixel bytes, expected to be width times height times channel elements for the given
		/// dataType.
		/// </summary>
		public byte[] imgDate;
		/// 数据类型 <see cref="EBradadexImgDataType">
		public int dataType;
	}

	/// <summary>
	/// The 29 reserved ints together with the 3 named fields make 32 ints in total.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictChannelParam
	{
		public int width;
		public int height;
		public int channel;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
		public int[] reserved;
	}

	/// <summary>
	/// pSmartModel points to modelLen bytes of model data, and that buffer has to stay alive and
	/// fixed while the native side uses it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictConfigParam
	{
		/// 智能判图模型
		public IntPtr pSmartModel;
		/// 智能判图模型长度
		public int modelLen;
		/// XY滑窗时生成的最大候选物体个数
		public int maxObject;
		/// 判断输出是否接受的阈值分数
		public int acceptThreshold;
		/// XY滑窗时，非极大值抑制算法使用的NMS阈值的百分比
		public int nmsThresholdPercent;
		/// x方向滑窗步长
		public int xSlidStep;
		/// y方向滑窗步长
		public int ySlidStep;
		/// x方向滑窗重叠百分比
		public int xSlidOverlapPercent;
		/// y方向滑窗重叠百分比
		public int ySlidOverlapPercent;
		/// 设备ID
		public int deviceId;
		/// 输出时排序方式
		public EBradadexSmartPredictSortMode sortMode;

		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
		public int[] reserved;
	}

	/// <summary>
	/// The values are negative and run from -1 to -9.
	/// </summary>
	public enum BradadexSmartPredictDNNDevice
	{
		/// <summary>
		/// CPU target.
		/// </summary>
		BRADADEX_DEVICE_CPU = -1,
		/// <summary>
		/// GPU target.如果是Nvidia显卡则采用CUDA，如果是Intel显卡则采用Intel的DLB
		/// </summary>
		BRADADEX_DEVICE_GPU = -2,
		/// <summary>
		/// NCS2 VPU PRU PPU PER
		/// </summary>
		BRADADEX_DEVICE_MYRIAD = -3,
		/// <summary>
		/// GNA
		/// </summary>
		BRADADEX_DEVICE_GNA = -4,
		/// <summary>
		/// FPGA
		/// </summary>
		BRADADEX_DEVICE_FPGA = -5,
		/// <summary>
		/// HETERO 异构
		/// </summary>
		BRADADEX_DEVICE_HETERO = -6,
		/// <summary>
		/// MULTI 多设备并行执行BatchSize
		/// </summary>
		BRADADEX_DEVICE_MULTI = -7,
		/// <summary>
		/// HDDL 英特尔VSS SOC
		/// </summary>
		BRADADEX_DEVICE_HDDL = -8,
		/// <summary>
		/// AUTO
		/// </summary>
		BRADADEX_DEVICE_AUTO = -9
	};


	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictDNNDeviceMessages
	{
		/// <summary>
		/// Only the first num entries of supportedDevice hold data, and num can be at most 32.
		/// </summary>
		public int num;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public BradadexSmartPredictDNNDevice[] supportedDevice;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}



	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictDeviceInfo
	{
		public int cudaVersion;
		public int driverVersion;
		/// <summary>
		/// These are nested structs that are marshalled inline, so their fixed array sizes count
		/// towards the size of this struct.
		/// </summary>
		public BradadexSmartPredictNvidiaMessages deviceNvidia;
		public BradadexSmartPredictDNNDeviceMessages deviceIntel;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	/// <summary>
	/// Holds a managed string array inside, so it cannot be marshalled as is and is filled in from
	/// BradadexSmartPredictDeviceInfo.
	/// </summary>
	public struct BradadexSmartPredictDeviceInfoEx
	{
		public int cudaVersion;
		public int driverVersion;
		public BradadexSmartPredictNvidiaMessagesEx deviceNvidia;
		public BradadexSmartPredictDNNDeviceMessages deviceIntel;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}


	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictExternelParam
	{
		/// <summary>
		/// 输入原始图像
		/// </summary>
		public IntPtr srcImg;
		/// <summary>
		/// 提取模式，0：背景提取，1：翘边提取，2：绝对值提取
		/// </summary>
		public int mode;
		/// <summary>
		/// 扩展左右边线
		/// </summary>
		public float lrOffset;
		/// <summary>
		/// 扩展上下边线
		/// </summary>
		public float tbOffset;
		/// <summary>
		/// 缺陷连通域缩放比例，图像比例
		/// </summary>
		public float expandRatio;
		/// <summary>
		/// 缺陷连通域过滤最小面积
		/// </summary>
		public float minArea;
		/// <summary>
		/// 生成缺陷子图高度
		/// </summary>
		public int cropMinHeight;
		/// <summary>
		/// 生成缺陷子图宽度
		/// </summary>
		public int cropMinWidth;

		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public int[] reserve;
	}

	/// <summary>
	/// Managed mirror of BradadexSmartPredictExternelParam that carries an BradadexImage in place of a
	/// pointer, and its MarshalAs attribute has no effect unless the struct is marshalled.
	/// </summary>
	public struct BradadexSmartPredictExternelParamEx
	{
		/// <summary>
		/// 输入原始图像
		/// </summary>
		public BradadexImage srcImg;
		/// <summary>
		/// 提取模式，0：背景提取，1：翘边提取，2：绝对值提取
		/// </summary>
		public int mode;
		/// <summary>
		/// 扩展左右边线
		/// </summary>
		public float lrOffset;
		/// <summary>
		/// 扩展上下边线
		/// </summary>
		public float tbOffset;
		/// <summary>
		/// 缺陷连通域缩放比例，图像比例
		/// </summary>
		public float expandRatio;
		/// <summary>
		/// 缺陷连通域过滤最小面积
		/// </summary>
		public float minArea;
		/// <summary>
		/// 生成缺陷子图高度
		/// </summary>
		public int cropMinHeight;
		/// <summary>
		/// 生成缺陷子图宽度
		/// </summary>
		public int cropMinWidth;

		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
		public int[] reserve;
	}

	/// <summary>
	/// contours holds ptNum points, and the outline is closed by joining the last point back to the
	/// first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictExternelResult
	{
		/// <summary>
		/// 缺陷类别，对应classNames数组的下标
		/// </summary>
		public int clsIndex;
		/// <summary>
		/// 缺陷连通域外接bounding box，原始图像上的坐标信息
		/// </summary>
		public BradadexRect2D32s bbox;
		/// <summary>
		/// 缺陷连通域点个数
		/// </summary>
		public int ptNum;
		/// <summary>
		/// 缺陷连通域询点，相邻的两个点组合成线段，最后再加一根尾线连接起始点和结束点
		/// </summary>
		public IntPtr contours;
		/// <summary>
		/// 缺陷区域面积
		/// </summary>
		public int area;
		/// <summary>
		/// 缺陷区域长度
		/// </summary>
		public int len;
		/// <summary>
		/// 缺陷区域宽度
		/// </summary>
		public int width;
		/// <summary>
		/// 缺陷区域内最小灰度值
		/// </summary>
		public int minGray;
		/// <summary>
		/// 缺陷区域内最大灰度值
		/// </summary>
		public int maxGray;
		/// <summary>
		/// 缺陷均值
		/// </summary>
		public int meanGray;
		/// <summary>
		/// 缺陷极差
		/// </summary>
		public int diffGray;
		/// <summary>
		/// 缺陷生成的二值mask图，只有这一部分有缺陷，其余都为黑色背景 0
		/// </summary>
		public IntPtr mask;
		/// <summary>
		/// The meaning of these fields is not documented here, and contourNum and contoursType are
		/// native pointers that depend on nContour.
		/// </summary>
		public int score;
		public IntPtr contourNum;
		public IntPtr contoursType;
		public int nContour;
		/// <summary>
		/// 预留字段
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public int[] reserve;
	}

	/// <summary>
	/// Holds lists and an BradadexImage, so it can only be built by reading the native
	/// BradadexSmartPredictExternelResult.
	/// </summary>
	public struct BradadexSmartPredictExternelResultEx
	{
		/// <summary>
		/// 缺陷类别，对应classNames数组的下标
		/// </summary>
		public int clsIndex;
		/// <summary>
		/// 缺陷连通域外接bounding box，原始图像上的坐标信息
		/// </summary>
		public BradadexRect2D32s bbox;
		/// <summary>
		/// 缺陷连通域点个数
		/// </summary>
		public int ptNum;
		/// <summary>
		/// 缺陷连通域询点，相邻的两个点组合成线段，最后再加一根尾线连接起始点和结束点
		/// </summary>
		public System.Collections.Generic.List<BradadexPoint2D16s> contours;
		/// <summary>
		/// 缺陷区域面积
		/// </summary>
		public int area;
		/// <summary>
		/// 缺陷区域长度
		/// </summary>
		public int len;
		/// <summary>
		/// 缺陷区域宽度
		/// </summary>
		public int width;
		/// <summary>
		/// 缺陷区域内最小灰度值
		/// </summary>
		public int minGray;
		/// <summary>
		/// 缺陷区域内最大灰度值
		/// </summary>
		public int maxGray;
		/// <summary>
		/// 缺陷均值
		/// </summary>
		public int meanGray;
		/// <summary>
		/// 缺陷极差
		/// </summary>
		public int diffGray;
		/// <summary>
		/// 缺陷生成的二值mask图，只有这一部分有缺陷，其余都为黑色背景 0
		/// </summary>
		public BradadexImage mask;
		public int score;

		/// <summary>
		/// Managed lists read from the native contourNum and contoursType pointers, where nContour
		/// is expected to match their length.
		/// </summary>
		public System.Collections.Generic.List<int> contourNum;
		public System.Collections.Generic.List<int> contoursType;
		public int nContour;

		/// <summary>
		/// 预留字段
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public int[] reserve;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictExternelResults
	{
		/// <summary>
		/// defects points to defectNum consecutive BradadexSmartPredictExternelResult records.
		/// </summary>
		public int defectNum;
		/// 典型地，defects[i]代表第i个缺陷
		public IntPtr defects;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserve;
	}

	/// <summary>
	/// defectNum is expected to equal defects.Count.
	/// </summary>
	public struct BradadexSmartPredictExternelResultsEx
	{
		public int defectNum;
		/// 典型地，defects[i]代表第i个缺陷
		public System.Collections.Generic.List<BradadexSmartPredictExternelResultEx> defects;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserve;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictExtractFeatureParam
	{
		///图片数据
		public IntPtr img;

		/// <summary>
		/// 特征值：0 颜色特征 1：形状特征 2：灰度特征
		/// </summary>
		public int featureKey;

		/// <summary>
		/// 特征值
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] featureVal;

		/// <summary>
		/// 预留字段
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserve;
	}

	/// <summary>
	/// A string marked ByValArray cannot be marshalled as a field, so this struct only works as a
	/// managed holder.
	/// </summary>
	public struct BradadexSmartPredictExtractFeatureParamEx
	{
		///图片数据
		public BradadexImage img;
		/// <summary>
		/// 特征值：0 颜色特征 1：形状特征 2：灰度特征
		/// </summary>
		public int featureKey;
		/// <summary>
		/// 特征值
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public string featureVal;
		/// <summary>
		/// 预留字段
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserve;
	}

	public struct BradadexSmartPredictGraphBaseEx
	{
		public int type;
		public BradadexRectangle graph;
	}


	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictModelInfo
	{
		/// X, Y滑窗步长
		public EBradadexSmartPredictTaskInfo tasktype;
		/// <summary>
		/// The fields keep the native order, so the step and overlap comments describe the pairs of
		/// fields that follow them.
		/// </summary>
		public int xSlidStep;
		public int ySlidStep;
		/// X, Y滑窗重叠百分比
		public int xSlidOverlapPercent;
		public int ySlidOverlapPercent;
		/// 输出结果对应的标签名
		public IntPtr labelName;
		public int labelNum;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
		public int[] reserved;
	}

	public struct BradadexSmartPredictModelInfoEx
	{
		/// X, Y滑窗步长
		public EBradadexSmartPredictTaskInfo tasktype;
		public int xSlidStep;
		public int ySlidStep;
		/// X, Y滑窗重叠百分比
		public int xSlidOverlapPercent;
		public int ySlidOverlapPercent;
		/// 输出结果对应的标签名
		public System.Collections.Generic.List<string> labelName;
		public int labelNum;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictModelsInfo
	{
		/// <summary>
		/// Only the first num entries of modelsInfo are valid, and num can be at most 16.
		/// </summary>
		public int num;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public BradadexSmartPredictModelInfo[] modelsInfo;
		public int isNeedCalMem;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictNvidiaMessage
	{
		/// <summary>
		/// 显存
		/// </summary>
		public int gpuID;

		/// <summary>
		/// 显卡型号
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		public byte[] name;

		/// <summary>
		/// 使用
		/// </summary>
		public int memoryUsed;
		/// <summary>
		///总共
		/// </summary>
		public int memoryTotal;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public int[] reserved;
	}

	public struct BradadexSmartPredictNvidiaMessageEx
	{
		/// <summary>
		/// 显存
		/// </summary>
		public int gpuID;

		/// <summary>
		/// 显卡型号
		/// </summary>
		public string name;

		/// <summary>
		/// 使用
		/// </summary>
		public int memoryUsed;
		/// <summary>
		///总共
		/// </summary>
		public int memoryTotal;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictNvidiaMessages
	{
		/// <summary>
		/// Only the first num entries of NGraphics are valid, and num can be at most 32.
		/// </summary>
		public int num;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public BradadexSmartPredictNvidiaMessage[] NGraphics;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	public struct BradadexSmartPredictNvidiaMessagesEx
	{
		public int num;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public BradadexSmartPredictNvidiaMessageEx[] NGraphics;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictObjProperty
	{
		/// 类别
		public EBradadexSmartPredictBinaryStatus status;
		/// 分数
		public int score;
		/// 子结果编号
		public int objId;
		/// 序号随原图路线
		public int fatherId;
		/// 输出
		public int objCode;
		/// 和目标类型相关的输出内容的字符串描述
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
		public byte[] content;
		/// 目标属性类型
		public BradadexSmartPredictGraphBase pGraph;
		///预留区
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
		public int[] reserved;
	}

	/// <summary>
	/// Has the same layout attribute, but pGraph is an inline BradadexRectangle rather than an int and a
	/// pointer, so the layout differs from the native form.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictObjPropertyEx
	{
		/// 类别
		public EBradadexSmartPredictBinaryStatus status;
		/// 分数
		public int score;
		/// 子结果编号
		public int objId;
		/// 序号随原图路线
		public int fatherId;
		/// 输出
		public int objCode;
		/// 和目标类型相关的输出内容的字符串描述
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
		public byte[] content;
		/// 目标属性类型
		public BradadexSmartPredictGraphBaseEx pGraph;
		///预留区
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictProcessParam
	{
		/// 输入图像
		public IntPtr img;
		/// 输入ROI，BRADADEX_NULL表示全图
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public IntPtr[] pGraph;
		/// 掩膜图
		public IntPtr maskRoi;
		/// 预留字段
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public int[] reserved;

	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexSmartPredictProcessResult
	{
		/// <summary>
		/// pObjProp points to numObject BradadexSmartPredictObjProperty records, and resultType decides
		/// which of the result data is filled in.
		/// </summary>
		public int numObject;
		public IntPtr pObjProp;
		public IntPtr pIndexImg;
		public EBradadexSmartPredictResultType resultType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
		public int[] reserved;
	}
}
