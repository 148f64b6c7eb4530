namespace ELLEVEL
{
    /// <summary>
    /// Record names and messages of the tool (its string resource is not in the repo); the texts
    /// follow the names.
    /// </summary>
    internal static class Strings
    {
        internal const string RECORD_INPUT_IMAGE = "InputImage";
        internal const string RECORD_INPUT_IMAGE_ANNOTATION = "Input Image";
        internal const string RECORD_INTERSECTION = "Intersection";
        internal const string RECORD_OFFSET_LINE = "OffsetLine";
        internal const string RECORD_SOURCE_LINE_A = "SourceLineA";
        internal const string RECORD_SOURCE_LINE_B = "SourceLineB";

        // Set when the licence feature check fails.
        internal const string ERROR_NONOBJ = "No License";
        internal const string ERROR_INPUT_IS_NULL = "The input line is null";
        internal const string ERROR_INTERSECTION_LINE = "Line A and Line B do not intersect";
    }
}
