/*
 * Combinable bit flags for parts of a last-run record.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum ImagesStitch_LastRunRecordConstants
	{
		None = 0,
		OutputImage = 1,
		/// <summary>
		/// Same value as OutputImage, the only defined bit.
		/// </summary>
		All = 1
	}
}
