namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Kind of change made to a data item.
    /// </summary>
    public enum DataItemChangeMode
    {
        Added,
        Removed,
        ValueChanged,
        TypeChanged,
        IsMonitoredChanged,
        Renamed,
        Moved,

        // Kinds the data item lists of the view models name; nothing raises them yet.
        RunTimeStateChanged,
        StructureChanged,
    }
}
