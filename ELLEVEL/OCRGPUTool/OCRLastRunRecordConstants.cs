/*
 * Bit flags choosing what a last run records; All equals OutputImages (both 1).
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum OCRLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        All = 1
    }
}
