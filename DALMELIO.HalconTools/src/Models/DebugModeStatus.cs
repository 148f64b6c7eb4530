namespace DALMELIO.HalconTools.Models
{
    /// <summary>
    /// Where the engine executor stands in debugging its procedure with HDevelop.
    /// </summary>
    public enum DebugModeStatus
    {
        Idle,
        DebugOn,
        Waiting,
        Debuging,
        DebugOff
    }
}
