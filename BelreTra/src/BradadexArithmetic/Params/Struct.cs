/*
 * Holds integer codes for arithmetic options and for mask shapes; the first enum packs several
 * unrelated option families into one type, so its numbers repeat.
 */
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.BradadexArithmetic.Params
{
    /// <summary>
    /// Filter, light/dark, sum and image-type members all reuse 0, so a stored 0 means whichever
    /// member the caller expects, and ToString may return any of the names sharing a value.
    /// </summary>
    public enum EBradadexArithmeticBL
    {
        BRADADEX_FILTER_LAPLACE = 0,
        BRADADEX_FILTER_CANNY = 1,
        BRADADEX_LIGHT = 0,
        BRADADEX_DARK = 1,
        BRADADEX_ALL = 2,
        BRADADEX_SUM_SQRT = 0,
        BRADADEX_SUM_ABS = 1,
        BRADADEX_IMGTP_UITL_AUTO = 0,
        BRADADEX_MAT_SVD_DEFAULT = 0x00,        /*<注释：结果矩阵存储在svd中>*/
        /// <summary>
        /// The SVD codes 0x01, 0x02 and 0x04 are separate bits, so 0x02 | 0x04 = 6 carries both U_T
        /// and V_T.
        /// </summary>
        BRADADEX_MAT_SVD_MODIFY_A = 0x01,        /*<注释：结果存储在矩阵src中>*/
        BRADADEX_MAT_SVD_U_T = 0x02,
        BRADADEX_MAT_SVD_V_T = 0x04,
    }
    /// <summary>
    /// Numbering starts at 1, so default(EBradadexMaskShape) is 0 and names no shape.
    /// </summary>
    public enum EBradadexMaskShape
    {
        BRADADEX_MASK_TYPE_CIRCLE = 1,           /*<注释：圆形>*/
        BRADADEX_MASK_TYPE_SQUARE = 2,           /*<注释：正方形>*/
        BRADADEX_MASK_TYPE_INNER = 3,
        BRADADEX_MASK_TYPE_GAUSS = 4,            /*<注释：高斯>*/
        BRADADEX_MASK_TYPE_RECTANGLE = 5,        /*<注释：矩形>*/
        BRADADEX_MASK_TYPE_RHOMBUS = 6,          /*<注释：菱形>*/
    }
}
