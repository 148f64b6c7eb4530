using System;

namespace ELLEVEL
{
#if false // DCCKDL_IMAGE / DCCKDL_ENUM are built once in ELLEVEL.DetectionCPUTool (DCCKDL_IMAGE.cs, DCCKDL_ENUM.cs)
	public struct DCCKDL_IMAGE
	{
		public long Data;
		public DCCKDL_ENUM Type;
		public int Width;
		public int Height;
		public int Stride;
	}
	public enum DCCKDL_ENUM
	{
		Grey8,
		RGB8,
		Grey16
	}
#endif

	[Flags]
	public enum ClassifyCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		Region = 2,
		/// <summary>
		/// All equals InputImage | Region, so checking All by bit test requires both flags set.
		/// </summary>
		All = 3
	}

	[Flags]
	public enum ClassifyLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// All has the same value as OutputImages, the only flag defined.
		/// </summary>
		All = 1
	}
}
