/*
 * A flags enum with one bit, OutputImages, so All (also 1) selects exactly that option.
 */
using System;

namespace CompensationOffsets
{
	[Flags]
	public enum CompensationOffsetLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		All = 1
	}
}
