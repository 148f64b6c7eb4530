/*
 * Defines an image descriptor with its pixel format, plus flag sets choosing what the current and
 * last segment runs record.
 */
using System;
using System.Drawing;
using Cognex.VisionPro.Controls;

namespace ELLEVEL
{
	public enum DCCKDL_ENUM
	{
		Grey8,
		RGB8,
		Grey16,
	}
	public struct DCCKDL_IMAGE
	{
		public long Data;
		public DCCKDL_ENUM Type;
		public int Width;
		public int Height;
		public int Stride;
	}
	[System.Flags]
	public enum SegmentCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		Region = 2,
		/// <summary>
		/// All is 3, the bitwise OR of InputImage and Region.
		/// </summary>
		All = 3
	}

	[System.Flags]
	public enum SegmentLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// All equals OutputImages, the only flag.
		/// </summary>
		All = 1
	}

}
