/*
 * Two bit-flag sets whose values can be combined to select record items, one set for the current
 * run and one for the last run.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum CreatFindCircleMinMaxPointsCurrentRunRecordConstants
    {
        None = 0,

        InputImage = 1 << 0,

        Result = 1 << 1,

        /// <summary>
        /// All sets both bits, so its value is 3.
        /// </summary>
        All = InputImage | Result,
    }

    [Flags]
    public enum CreatFindCircleMinMaxPointsLastRunRecordConstants
    {
        None = 0,

        OutputImages = 1 << 0,

        /// <summary>
        /// Only one bit exists here, so All equals OutputImages with value 1.
        /// </summary>
        All = OutputImages,
    }
}
