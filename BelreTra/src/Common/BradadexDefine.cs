/*
 * Enumerations selecting a line-fitting criterion and marking a point value as row or column.
 */
namespace BelreTra.Common
{
    //@ 结构枚举，定义查找线的类型
    public enum EFitLineType
    {
        /// <summary>
        /// Starts at 0; later members count up by one, so DROP is 3.
        /// </summary>
        BRADADEX_FIT_LINE_REGRESSION = 0/**< 最小二乘线性回归**/,
        BRADADEX_FIT_LINE_HUBER,         /**< Huber准则线性回归**/
        BRADADEX_FIT_LINE_TUKEY,         /**< Tukey准则线性回归**/
        BRADADEX_FIT_LINE_DROP,          /**< 最小投影准则线性回归**/
        BRADADEX_FIT_LINE_GAUSS,          /**< 高斯权重准则线性回归**/
    };

    //@ 枚举变量 行数变量或列数变量
    public enum EBradadexRowOrColType
    {
        BRADADEX_POINT_ROW = 0,          /**< 行数变量**/
        BRADADEX_POINT_COLUMN,          /**< 列数变量**/
    };
}
