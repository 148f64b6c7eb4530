/*
 * Flag set for last-run record parts, so values can be combined with bitwise OR.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum PowerLine_LastRunRecordConstants
	{
		None,
		OutputImages,
		Line,
		LineSegment,
		All = LineSegment | Line
	}
}
