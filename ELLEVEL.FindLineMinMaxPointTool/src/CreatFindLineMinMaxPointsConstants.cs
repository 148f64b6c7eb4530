/*
 * Bit flags selecting current-run and last-run record items.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum CreatFindLineMinMaxPointsCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		Result = 2,
		All = 3
	}

	[Flags]
	public enum CreatFindLineMinMaxPointsLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// Equals OutputImages, the sole flag.
		/// </summary>
		All = 1
	}
}
