namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Which signals a signal atom waits for.
    /// </summary>
    public enum SignalTypeEnum
    {
        None = 0,
        AllSignal,
        LatestSignal,
        Any,
        OnOff,
        Trigger,
        Interaction,
        ShowMessage,
        Huaray,
        All = AllSignal,
    }
}
