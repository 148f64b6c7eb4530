namespace DALMELIO.Presentation.ViewModels.DBManager
{
    /// <summary>
    /// Which page of a table's rows to show: the first after loading, or a paging step.
    /// </summary>
    public enum PageType
    {
        Loaded,
        First,
        Previous,
        Next,
        Last,
    }
}
