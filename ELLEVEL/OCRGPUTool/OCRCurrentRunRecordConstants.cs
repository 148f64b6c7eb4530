/*
 * Bit flags choosing what a current run records; All is InputImage|CogRectangle (1|2=3).
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum OCRCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        CogRectangle = 2,
        All = 3
    }
}
