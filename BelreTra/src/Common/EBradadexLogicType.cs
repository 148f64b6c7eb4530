/*
 * Enumeration choosing AND or OR as the logical operation; with implicit numbering AND is 0 and OR
 * is 1.
 */
#region
#endregion
namespace BelreTra.Common
{
    //=============================================================
    // <summary>
    //  此接口组件的名称为基础逻辑组件接口定义；
    //  
    //  此文件定义了基础逻辑的枚举类型
    // </summary>
    //=============================================================
    public enum EBradadexLogicType
    {
        BRADADEX_OPERATION_AND, /**< 求与**/
        BRADADEX_OPERATION_OR, /**< 求或**/
    }
}
