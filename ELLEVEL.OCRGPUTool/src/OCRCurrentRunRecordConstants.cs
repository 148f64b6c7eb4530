/*
 * Bit flags choosing what a current run records; All (3) combines InputImage (1) and CogRectangle
 * (2).
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum OCRCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		CogRectangle = 2,
		All = 3
	}
}
