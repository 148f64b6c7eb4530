namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    /// <summary>Level of a message in the compare tool's log.</summary>
    public enum CompareLogLevel
    {
        Info,
        Error
    }
}
