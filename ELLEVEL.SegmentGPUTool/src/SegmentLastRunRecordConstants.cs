/*
 * Bit flags for the last run's record; All equals OutputImages, the only flag.
 */
using System;

namespace ELLEVEL
{
  [Flags]
  public enum SegmentLastRunRecordConstants
  {
    None = 0,
    OutputImages = 1,
    All = 1
  }
}
