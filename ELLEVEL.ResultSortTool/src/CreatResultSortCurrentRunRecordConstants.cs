/*
 * Combinable bit flags; several names share one numeric value.
 */
using System;

namespace ELLEVEL
{
	[Flags]
	public enum CreatResultSortCurrentRunRecordConstants
	{
		None = 0,
		PMAlignResults = 1,
		BlobResults = 2,
		/// <summary>
		/// Value 3 sets the same bits as PMAlignResults | BlobResults, and equals All.
		/// </summary>
		IsSortX = 3,
		IsAscending = 4,
		All = 3
	}
}
