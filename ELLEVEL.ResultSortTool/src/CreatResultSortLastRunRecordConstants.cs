/*
 * Combinable bit flags; All has the same value as OutputImages.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum CreatResultSortLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		All = 1
	}
}
