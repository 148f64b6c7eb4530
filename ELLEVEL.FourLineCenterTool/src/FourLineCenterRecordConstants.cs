/*
 * Two enums of bit values for current-run items (input image, four lines) and last-run items
 * (output images).
 */
namespace ELLEVEL
{
    public enum FourLineCenter_CurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        TopLine = 2,
        BottomLine = 4,
        LeftLine = 8,
        RightLine = 16,
        /// <summary>
        /// 31 equals 1|2|4|8|16, so every item above is set.
        /// </summary>
        All = 31
    }

    [System.Flags]
    public enum FourLineCenter_LastRunRecordConstants
    {
        None = 0x0,
        OutputImages = 0x1,
        All = 0x1
    }
}
