namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// State reported by a device visitor.
    /// </summary>
    public enum DeviceStateEnum
    {
        Normal = 0,
        Idle,
        Initializing,
        Connecting,
        Connected,
        Disconected,
        Paused,
        Success,
        Warning,
        Error,
        Failed,
    }
}
