/*
 * Two flag sets name what is recorded for a current run and a last run; members combine bitwise.
 */
namespace ELLEVEL
{
    using System;

    [Flags]
    public enum ELLEVELAnglePlanePlaneCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        Points = 2,
        /// <summary>
        /// All is 3, with both bits set.
        /// </summary>
        All = InputImage | Points
    }

    [Flags]
    public enum ELLEVELAnglePlanePlaneLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        All = OutputImages
    }
}
