/*
 * Bit flags for the current run's record; All (3) combines InputImage and Region.
 */
using System;

namespace ELLEVEL
{
  [Flags]
  public enum SegmentCurrentRunRecordConstants
  {
    None = 0,
    InputImage = 1,
    Region = 2,
    All = 3
  }
}
