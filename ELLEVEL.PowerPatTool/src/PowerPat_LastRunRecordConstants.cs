/*
 * Bit flags for last-run records, so values can be combined with bitwise OR.
 */
using System;

namespace ELLEVEL;

[Flags]
public enum PowerPat_LastRunRecordConstants
{
	None = 0,
	OutputImages = 1,
	Results = 2,
	/// <summary>
	/// All is 3, both OutputImages and Results bits set.
	/// </summary>
	All = 3
}
