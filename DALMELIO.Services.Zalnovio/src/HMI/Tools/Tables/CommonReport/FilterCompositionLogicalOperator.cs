/*
 * How report filter conditions combine; And (0) is the default value.
 */
namespace DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport
{
    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }
}
