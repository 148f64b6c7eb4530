/*
 * Declares two flag enums that name record items for a range image stitch tool's current run and
 * last run, each with None as zero.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum RangeImageStitchCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        InputImage2 = 2,
        InputCalibrationImage1 = 3,
        InputCalibrationImage2 = 4,
        Polygons = 5,
        Points = 6,
        Polygons2 = 7,
        Points2 = 8,
        All = 15
    }

    [Flags]
    public enum RangeImageStitchLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        /// <summary>
        /// All has the same value as OutputImages, the only other non-zero member.
        /// </summary>
        All = 1
    }
}
