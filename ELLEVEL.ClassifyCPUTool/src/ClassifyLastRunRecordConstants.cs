/*
 * Flags for last-run recording; OutputImages is the only bit, so All has the same value.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum ClassifyLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        All = 1,
    }
}
