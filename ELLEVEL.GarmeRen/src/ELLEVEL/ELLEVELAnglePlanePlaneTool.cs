/*
 * Bit flags choosing what data to record for the last and current runs; each All combines that
 * enum's defined flags.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum ELLEVELAnglePlanePlaneLastRunRecordConstants
    {
        None = 0,

        OutputImages = 1,
        All = OutputImages
    }

    [Flags]
    public enum ELLEVELAnglePlanePlaneCurrentRunRecordConstants
    {
        None = 0,

        InputImage = 1,

        Points = 2,

        All = InputImage | Points
    }
}
