/*
 * Bit-value enums name record items for the current and last runs, with missing-XML-doc warning
 * 1591 suppressed around them.
 */
#pragma warning disable 1591

namespace ELLEVEL
{

    public enum TwoLineOffset_CurrentRunRecordConstants
    {

        None = 0,

        InputImage = 1,

        TopLine = 2,

        RightLine = 4,

        /// <summary>
        /// 7 is 1|2|4, so every item bit is set.
        /// </summary>
        All = 7,
    }

    [System.Flags()]
    public enum TwoLineOffset_LastRunRecordConstants
    {

        None = 0,

        OutputImages = 1,

        All = 1,
    }
}

#pragma warning restore 1591
