/*
 * Declares two [Flags] enums whose values mark record items for a current run and a last run.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum CreatFitLinesCurrentRunRecordConstants
	{
	None = 0,
	InputImage = 1,
	ResultA = 2,
	ResultB = 3,
	ResultC = 4,
	ResultD = 5,
	All = 7
            } 
    [Flags]
    public enum CreatFitLinesLastRunRecordConstants
	{
		None = 0,
		OutputImages = 1,
		/// <summary>
		/// All equals OutputImages, so both names test the same single bit.
		/// </summary>
		All = 1
	}
}
