namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// Which data items of an atom a data item list shows.
    /// </summary>
    public enum AtomDataItemDisplayMode
    {
        DisplayAll,
        OnlyDisplayOutputItems,
        OnlyDisplayCommonResultItems,
        NotDisplayOutputItem
    }
}
