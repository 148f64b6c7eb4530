/*
 * A flags enum with one zero-valued member, None, so it defines no bits.
 */
using System;

namespace CompensationOffsets
{
	[Flags]
	public enum CompensationOffsetCurrentRunRecordConstants
	{
		None = 0
	}
}
