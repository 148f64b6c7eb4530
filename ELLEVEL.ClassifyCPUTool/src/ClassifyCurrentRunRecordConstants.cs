/*
 * Flags choosing which current-run data to record; All combines InputImage and Region (1|2 = 3).
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum ClassifyCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        Region = 2,
        All = 3,
    }
}
