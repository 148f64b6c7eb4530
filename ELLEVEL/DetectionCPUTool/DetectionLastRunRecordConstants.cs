/*
 * Combinable flags with a single bit, so All and OutputImages share value 1.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum DetectionLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        All = 0x1
    }
}
