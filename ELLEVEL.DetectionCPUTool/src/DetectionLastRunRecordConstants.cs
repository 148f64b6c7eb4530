/*
 * Flag set for what a last run records; All has the same value, 1, as OutputImages.
 */
using System;
namespace ELLEVEL
{
	[Flags]
	public enum DetectionLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		All = 1
	}
}
