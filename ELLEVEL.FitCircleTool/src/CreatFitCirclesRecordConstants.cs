/*
 * Declares two bit-flag enums that choose which items are recorded for the last run and for the
 * current run.
 */
using System;
using System.Windows.Forms;

using Cognex.VisionPro;
using Cognex.VisionPro.Core;
using Cognex.VisionPro.Caliper;

namespace ELLEVEL
{
	[Flags]
	public enum CreatFitCirclesLastRunRecordConstants
	{
		None = 0x0000,
		OutputImages = 0x0001,
		/// <summary>
		/// All has the same value as OutputImages, the only other nonzero member.
		/// </summary>
		All = 0x0001,
	}

	[Flags]
	public enum CreatFitCirclesCurrentRunRecordConstants
	{
		None = 0x0000,
		InputImage = 0x0001,
		ResultA = 0x0002,
		ResultB = 0x0003,
		ResultC = 0x0004,
		ResultD = 0x0005,
		All = 0x0007,
	}
}
