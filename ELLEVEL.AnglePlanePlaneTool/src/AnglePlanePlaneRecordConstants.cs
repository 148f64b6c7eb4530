/*
 * Bit flags selecting which current-run and last-run data are recorded.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum AnglePlanePlaneCurrentRunRecordConstants
	{
		None = 0x00,
		InputImage = 0x01,
		Points = 0x02,
		All = 0x03
	}
	[Flags]
	public enum AnglePlanePlaneLastRunRecordConstants
	{
		None = 0x00,
		OutputImages = 0x01,
		/// <summary>
		/// Equals OutputImages, the only non-empty flag.
		/// </summary>
		All = 0x01
	}
}
