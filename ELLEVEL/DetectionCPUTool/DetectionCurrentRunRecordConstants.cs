/*
 * Combinable flags; All equals InputImage plus Region, since 1 | 2 = 3.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum DetectionCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        Region = 2,
        All = 3
    }
}
