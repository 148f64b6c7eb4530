/*
 * Declares two enums of numbered record identifiers: one for outputs of the last run, marked as
 * flags, and one for inputs of the current run.
 */
#nullable disable
namespace ELLEVEL
{
  [System.Flags]
  public enum MapPoints_LastRunRecordConstants
  {
    None = 0,
    OutputImage = 1,
    OutputPointsX = 2,
    OutputPointsY = 3,
    All = OutputPointsY | OutputImage, // 0x00000003
  }

  /// <summary>
  /// Unlike the enum above, this one carries no Flags attribute.
  /// </summary>
  public enum MapPoints_CurrentRunRecordConstants
  {
    None = 0,
    InputImage = 1,
    TemplateBaseX = 2,
    TemplateBaseY = 3,
    TemplateBaseR = 4,
    TargetBaseX = 5,
    TargetBaseY = 6,
    TargetBaseR = 7,
    InputPointsX = 8,
    InputPointsY = 9,
    All = 15, // 0x0000000F
  }
}
