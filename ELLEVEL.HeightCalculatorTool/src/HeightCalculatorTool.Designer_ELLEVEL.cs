/*
 * Declares two bit-flag sets naming record contents for the current and the last run; members
 * combine with bitwise OR, and None clears every bit.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.SearchMax;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.Dimensioning;

namespace ELLEVEL
{
	[Flags]
	public enum HeightCalculatorCurrentRunRecordConstants
	{
		None = 0,
		InputImage = 1,
		Region = 2,
		/// <summary>
		/// 3 equals InputImage | Region (1 | 2), so All sets both bits.
		/// </summary>
		All = 3,
	}

	[Flags]
	public enum HeightCalculatorLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// All has the same value 1 as OutputImages, the only other nonzero flag here, so the two
		/// compare equal.
		/// </summary>
		All = 1,
	}
}
