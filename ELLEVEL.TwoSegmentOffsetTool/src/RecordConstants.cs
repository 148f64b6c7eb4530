/*
 * Defines named constants for what a current run and a last run record; only the last-run set
 * carries the Flags attribute.
 */
using System;

namespace ELLEVEL
{
    public enum TwoSegmentOffset_CurrentRunRecordConstants
    {
              None = 0,
              InputImage = 1,
              /// <summary>
              /// Shares value 1 with InputImage, so the two names compare equal.
              /// </summary>
              All = 1,
    }

    [Flags]
    public enum TwoSegmentOffset_LastRunRecordConstants
    {
              None = 0,
              OutputImages = 1,
              SegmentA = 2,
              SegmentB = 3,
              LineA = 4,
              LineB = 5,
              All = 7,
    }
}
