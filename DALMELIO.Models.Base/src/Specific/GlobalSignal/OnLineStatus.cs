namespace DALMELIO.Models.Base.Specific.GlobalSignal
{
    /// <summary>
    /// Whether the station takes part in production (online) or not.
    /// </summary>
    public enum OnLineStatus
    {
        Online = 0,
        Offline,
        Disable,
        OnLine = Online,
        ON_LOCAL = Online,
        On = Online,
        OffLine = Offline,
        OFF_REMOTE = Offline,
        Off = Offline,
    }
}
