namespace BelreTra.Tuple.Params
{
    /// <summary>
    /// dataType of a native BradadexTupleInternal, numbered in the order of the BradadexUnionData
    /// views that read each kind (s32, f32, f64, str).
    /// </summary>
    public enum BradadexDataTuple
    {
        BRADADEX_TUPLE_INT_ARR = 0,
        BRADADEX_TUPLE_FLOAT_ARR = 1,
        BRADADEX_TUPLE_DOUDLE_ARR = 2,
        BRADADEX_TUPLE_CONST_STRING_ARR = 3,
    }
}
