/*
 * Bit flags choosing what a last run records; All has value 1, the same as OutputImages.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum OCRLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		All = 1
	}
}
