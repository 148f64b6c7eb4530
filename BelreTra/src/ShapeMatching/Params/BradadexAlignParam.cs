using BelreTra.Common.Params;
using BelreTra.MeasureTool.BradadexXldContour.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.ShapeMatching.Params
{
	/// <summary>
	/// Sequential layout makes the field order the native binary layout, so fields must not be
	/// reordered, inserted or removed.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexAlignChannelParam
	{
		public int width;
		public int height;
		/// <summary>
		/// The marshaller always copies exactly 32 ints, so an array of another length will not
		/// match the native struct size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexAlignConfigParam
	{
		/// 最小缩放比例
		public float minScale;
		/// 最大缩放比例
		public float maxScale;
		/// 最小旋转角度
		public float minAngle;
		/// 最大旋转角度
		public float maxAngle;
		/// 返回最大的匹配数量
		public int maxMatching;
		/// 匹配阈值，梯度高于此值认为是有效的边缘
		/// 尽量取大一些，如80、50
		public int edgeThresh;
		/// 相同位置是否可以匹配不同梯度的点
		public int compThresh;
		/// 匹配的最低分数，范围是[0,100]，低于此分数认为是错误匹配
		/// 默认值80
		public float minScore;
		/// 是否忽略边缘极性
		public int ignorePolarity;
		/// 层级匹配时的最大层级数量。如果为零，则自动计算最大层级数
		public int maxPyrlevel;
		/// 允许模型在测试时变形的量。如果此参数设为大于0的值，模型就可以产生变形
		public int elasticity;
		/// 移动中心点X,set model origin
		public float originX;
		/// 移动中心点Y,set model origin
		public float originY;
		public int subpixel;
		/// 多个匹配中允许的最大重叠百分比
		public float maxOverlap;
		/// 是否对返回的匹配结果进行排序
		public int sortMode;
		/// 是否允许部分模型出现在测试图像外
		public int onBoundary;
		/// 是否需要考虑背景干扰和噪声
		public int considerClutter;
		/// 背景干扰和噪声的权重
		public int clutterWeight;
		/// 判定阈值
		public int minContrast;
		public int lastLevel;
		public int edgeContrast;
		/// <summary>
		/// Padding is 23 ints after the named fields, so adding a field here means shrinking this
		/// count to keep the struct size unchanged.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexAlignEdgePixel
	{
		public float sx;
		public float sy;
		public float nx;
		public float ny;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexAlignPatternEdge
	{
		/// <summary>
		/// Points to nPixel consecutive BradadexAlignEdgePixel records owned by the native side.
		/// </summary>
		public IntPtr pixels;

		public int nPixel;
	}

	public enum BradadexAlignProcessMode
	{
		/// <summary>
		/// 创建模型（不支持轮廓入参，只支持图像和掩膜图）
		/// </summary>
		BRADADEX_ALIGN_TRAIN_SHAPE = 0,
		/// <summary>
		/// 创建模型（不支持图像和掩膜图入参，只支持轮廓）
		/// </summary>
		BRADADEX_ALIGN_TRAIN_XLD = 1,
		/// <summary>
		/// 模型匹配
		/// </summary>
		BRADADEX_ALIGN_MATCH_MODEL = 2
	}

	/// <summary>
	/// Native-facing form of BradadexAlignProcessParamEx, in which image, mask and contour are passed as
	/// pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BradadexAlignProcessParam
	{
		/// <summary>
		/// 模式
		/// </summary>
		public BradadexAlignProcessMode mode;
		/// <summary>
		/// 输入图像
		/// </summary>
		public IntPtr image;
		/// <summary>
		/// 输入掩膜图
		/// </summary>
		public IntPtr maskRoi;
		/// <summary>
		/// 轮廓对象
		/// </summary>
		public IntPtr xldContour;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	/// <summary>
	/// Managed counterpart without StructLayout, so it cannot be passed to native code directly and
	/// has to be converted into BradadexAlignProcessParam first.
	/// </summary>
	public struct BradadexAlignProcessParamEx
	{
		/// <summary>
		/// 模式
		/// </summary>
		public BradadexAlignProcessMode mode;

		/// <summary>
		/// 图像
		/// </summary>
		public BradadexImage image;

		/// <summary>
		/// 掩摸图
		/// </summary>
		public BradadexMaskRoiEx maskRoi;

		/// <summary>
		/// 输入轮廓
		/// </summary>
		public BradadexXldTotalContourEx xldContour;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] reserved;
	}

	/// <summary>
	/// pMatching points to nMatching consecutive BradadexEdgeMatchingInfo records, and it is only
	/// meaningful when nMatching is greater than zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BradadexAlignProcessResult
	{
		public int nMatching;
		public IntPtr pMatching;
	}

	/// <summary>
	/// Managed copy of the match list, where nMatching is expected to equal the length of
	/// pMatching.
	/// </summary>
	public struct BradadexAlignProcessResultEx
	{
		public int nMatching;
		public BradadexEdgeMatchingInfo[] pMatching;//匹配结果
	}

	public struct BradadexAlignXLProcessParam
	{
		public BradadexAlignProcessMode mode;
		public BradadexImage image;
		public BradadexRoi roi;
		/// <summary>
		/// This field is internal, so callers outside the assembly cannot set the contour and are
		/// left with image and roi.
		/// </summary>
		internal BradadexXldTotalContourEx xldContour;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexEdgeMatchingInfo
	{
		/// <summary>
		/// 匹配分数
		/// </summary>
		public float score;

		/// <summary>
		/// 坐标信息
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public BradadexPoint2f[] pt;

		/// <summary>
		/// 中心坐标
		/// </summary>
		public BradadexPoint2f pos;

		/// <summary>
		/// 匹配角度
		/// </summary>
		public float angle;

		/// <summary>
		/// 匹配缩放比
		/// </summary>
		public float scale;

		/// <summary>
		/// 匹配模型的ID
		/// </summary>
		public float modelID;

		/// <summary>
		/// Three reserved ints keep the struct at its native size, so this count changes whenever a
		/// field is added above.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public int[] reserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexPoint2Di32
	{
		public int x;
		public int y;
	}
}
