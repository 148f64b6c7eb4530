namespace DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport
{
    /// <summary>
    /// Comparison of one column filter. The grid view maps it by member name to the grid's own
    /// filter operator, so the names follow that enum.
    /// </summary>
    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn,
        IsNotContainedIn,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }
}
