/*
 * Two bit-flag enums whose members combine with bitwise OR, where None is zero and All sets every
 * defined bit.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;

namespace ELLEVEL
{
    [Flags]
    public enum CreatFindLineExtremePointsCurrentRunRecordConstants
    {
      InputImage = 1<<0,
      Result = 1<<1,
      None = 0,
      /// <summary>
      /// InputImage (1) OR Result (2) gives 3.
      /// </summary>
      All = InputImage | Result
  }


    [Flags]
    public enum CreatFindLineExtremePointsLastRunRecordConstants
    {
      OutputImages = 1 << 0,
      None = 0,
      All = OutputImages
    }
}
