/*
 * Names two edge curbing variants, numbered 0 and 1.
 */
using BelreTra.Common;

namespace BelreTra.BradadexArithmetic
{
    public enum EBradadexEdgeCurbType
    {
        BRADADEX_EDGE_NONMAX_NMS = 0,
        BRADADEX_EDGE_NONMAX_INMS = 1,
    }
}
