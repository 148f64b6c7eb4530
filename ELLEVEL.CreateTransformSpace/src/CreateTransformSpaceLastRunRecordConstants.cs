using System;

namespace ELLEVEL
{
	/// <summary>
	/// Selects which records are created for the last run of a transform space tool.
	/// </summary>
	[Flags]
	public enum CreateTransformSpaceLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// All equals OutputImages; add any new flag to All too, or All will stop covering every
		/// record.
		/// </summary>
		All = 1
	}
}
