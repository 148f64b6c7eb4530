/*
 * Two flag sets mark which outputs of the last run and which inputs of the current run are
 * recorded.
 */
using System;

namespace ELLEVEL
{
    [Flags]
    public enum CreatAvgLinesLastRunRecordConstants
    {
        None = 0,
        OutputImages = 1,
        All = OutputImages
    }
    [Flags]
    public enum CreatAvgLinesCurrentRunRecordConstants
    {
        None = 0,
        InputImage = 1,
        LineA = 2,
        LineB = 3,
        InterSectPoint = 4,
        /// <summary>
        /// The OR of these values evaluates to 7.
        /// </summary>
        All = InputImage | LineA | LineB | InterSectPoint
    }
}
