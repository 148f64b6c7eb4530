/*
 * Adapts managed point arrays to the native fit routines: passing ref pts[0] together with
 * pts.Length hands the library the array's first element and its count, and the int status is cast
 * to ErrorInfoEnum.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.MeasureTool.BradadexFitLine;

namespace BelreTra.MeasureTool.bradadexFitLine
{
    public class BradadexFitLineTool
    {
        #region fitLine
        public ErrorInfoEnum bradadexFitLine(ref BradadexPoint2D32f[] pts, int ignoreNum, ref BradadexLinePA line, ref float rms)
        {
            // An empty array throws IndexOutOfRangeException at pts[0] before any native call is
            // made.
            int ret = BradadexFitLineApi.bradadexFitLine(ref pts[0], pts.Length, ignoreNum, ref line, ref rms);
            ErrorInfoEnum result = (ErrorInfoEnum)ret;
            return result;
        }
        public ErrorInfoEnum bradadexFitCircle(ref BradadexPoint2D32f[] pts, int ignoreNum, ref BradadexCircle circle, ref float rms)
        {
            int ret = BradadexFitLineApi.bradadexFitCircle(ref pts[0], pts.Length, ignoreNum, ref circle, ref rms);
            ErrorInfoEnum result = (ErrorInfoEnum)ret;
            return result;
        }
        #endregion
    }
}
