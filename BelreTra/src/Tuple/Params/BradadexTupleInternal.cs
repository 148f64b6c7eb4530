using BelreTra.BradadexContour.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.Tuple.Params
{
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexTupleInternal
	{
		public int dataType;	//保存数据对应的类型 BradadexTuple the data tuple types
		public int nData;		//数据数量 Number of elements in data	
		/// <summary>
		/// The element type of pData depends on dataType, and nData counts elements, not bytes.
		/// </summary>
		public BradadexUnionData pData;	//具体数据（具体数据通过dataType进一步判断类型） pData data array pointer 
		public IntPtr hand;     //句柄
		/// <summary>
		/// This attribute applies to reserved, even though a comment sits between them.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		//预留参数
		public int[] reserved;
	}

	public struct BradadexUnionDataEx
	{
		public IntPtr v;    //字符串

		public int[] s32;   //32位整数类型

		public int[] f32;

		public int[] f64;
	}
}
