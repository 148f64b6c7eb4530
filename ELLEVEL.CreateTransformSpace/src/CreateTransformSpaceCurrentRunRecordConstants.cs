using System;

namespace ELLEVEL
{
	/// <summary>
	/// Selects which records are created for the current run of a transform space tool.
	/// </summary>
	[Flags]
	public enum CreateTransformSpaceCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		/// <summary>
		/// All equals InputImage, so a new flag must also be ORed into All or All will not select
		/// it.
		/// </summary>
		All = 1
	}
}
