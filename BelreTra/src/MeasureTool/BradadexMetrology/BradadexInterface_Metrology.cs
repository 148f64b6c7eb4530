/*
 * Integer codes for the metrology tool: configuration keys, generic result parameter names and
 * values, and edge polarity.
 */
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.MeasureTool.BradadexMetrology
{
    /// <summary>
    /// Keys run from 0 to 9 without gaps, so each can index a ten-slot table.
    /// </summary>
    public enum EBradadexMetrologyConfigParam
    {
        BRADADEX_METROLOGY_NUM_MEASURES = 0,
        BRADADEX_METROLOGY_MEASURE_TRANSITION = 1,
        BRADADEX_METROLOGY_MIN_SCORE = 2,
        BRADADEX_METROLOGY_OBJECT_PARAMS = 3,
        BRADADEX_METROLOGY_MEASURE_LENGTH_1 = 4,
        BRADADEX_METROLOGY_MEASURE_LENGTH_2 = 5,
        BRADADEX_METROLOGY_GAUSS_SIZE = 6,
        BRADADEX_METROLOGY_OBJECT_TYPE = 7,
        BRADADEX_METROLOGY_MEASURE_THRESHOLD = 8,
        BRADADEX_METROLOGY_NUM_IGNONRE = 9,
    }
    public enum EBradadexMetrologyGenParamName
    {
        BRADADEX_METROLOGY_RESULT_TYPE = 0,
        BRADADEX_METROLOGY_USE_EDGE = 1,
    }
    /// <summary>
    /// ALL_PARAM is 0 and the specific result fields follow from 1 to 12.
    /// </summary>
    public enum EBradadexMetrologyGenParamValue
    {
        BRADADEX_METROLOGY_ALL_PARAM = 0,
        BRADADEX_METROLOGY_ROW_BEGIN = 1,
        BRADADEX_METROLOGY_COLUMN_BEGIN = 2,
        BRADADEX_METROLOGY_ROW_END = 3,
        BRADADEX_METROLOGY_COLUMN_END = 4,
        BRADADEX_METROLOGY_ROW = 5,
        BRADADEX_METROLOGY_COLUMN = 6,
        BRADADEX_METROLOGY_RADIUS = 7,
        BRADADEX_METROLOGY_FIT_POINT_ROW = 8,
        BRADADEX_METROLOGY_FIT_POINT_COLUMN = 9,
        BRADADEX_METROLOGY_FIT_POINT_AMPLITUDE = 10,
        BRADADEX_METROLOGY_SCORE = 11,
        BRADADEX_METROLOGY_RMS = 12,
    }
    /// <summary>
    /// Polarity starts at 1, so the default 0 matches no member; ALL is 3, numerically POSITIVE |
    /// NEGATIVE (1 | 2).
    /// </summary>
    public enum EBradadexMetrologyPolar
    {
        BRADADEX_METROLOGY_POSITIVE = 1,
        BRADADEX_METROLOGY_NEGATIVE = 2,
        BRADADEX_METROLOGY_ALL = 3,
    }
}
