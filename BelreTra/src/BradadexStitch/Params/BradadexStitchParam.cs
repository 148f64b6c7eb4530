/*
 * Sequential-layout structs for exchanging data with native code: gray statistics with two native
 * buffer pointers, a result box, a parameter block and a ROI. Field order, types and fixed array
 * sizes set the byte layout, so none of them may change unless the native side changes too.
 */
using System;
using System.Runtime.InteropServices;


namespace BradadexStitch.Params
{
	// 灰度计算
	[StructLayout(LayoutKind.Sequential)]
	internal struct BradadexStitchGrayInfo
	{
		public int idx;
		public int row;
		public int col;
		public IntPtr meandata;
		public IntPtr rowmeandata;
		public byte meanval;
	}

	/// <summary>
	/// Each array is marshalled inline as four floats, so the struct takes 32 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexStitchResBox
	{
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public float[] x;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public float[] y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexStitchparam
	{/// 坐标
		/// <summary>
		/// Each coordinate array is inlined as 100 ints (400 bytes), ahead of the scalar fields.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] x1;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] y1;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] x2;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] y2;
		public int num_rectandle;
		public int num_camrea;
		/// 缩放系数
		public int scale;
		/// 料带类型
		public int type_board;
		public int img_width;
		public int img_height;
		public int img_single_width;
		/// 行单张图片的高度
		public int img_single_height;
		/// 列之间间隔
		public int img_space;
		/// 列上下之间间
		public int img_space_y;
		/// 行之间间隔
		public int middle_space;
		/// 压胶区宽度
		public int seam_space;
		/// 压胶区高度
		public int seam_space_y;
		/// 料带之间行间隔
		public int x_space;
		/// 料带料带之间高间隔
		public int y_space;
		/// 边部到芯片(行)间隔
		public int wire_space;
		/// 缺陷阈值
		public double threshold;
		/// 模板xml文件
		public IntPtr xml_file;
		/// 模板二进制文件
		public IntPtr bin_file;
		/// 网络参数
		public float thresh;
		public float iouthresh;
		/// <summary>
		/// Under default struct marshalling each bool becomes a four-byte Win32 BOOL, not one byte.
		/// </summary>
		public bool use_mean;
		public bool save_label;
	}

	/// <summary>
	/// Repeats the four leading arrays of BradadexStitchparam, so both structs share that 1600-byte
	/// prefix.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BradadexStitchRoi
	{
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] x1;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] y1;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] x2;
		/// 坐标
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public int[] y2;
	}
}
