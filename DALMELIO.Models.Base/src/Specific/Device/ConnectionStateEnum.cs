namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// State of the connection of a communication device. Completed and Connected are one state.
    /// </summary>
    public enum ConnectionStateEnum
    {
        Normal = 0,
        Initializing,
        Connecting,
        Connected,
        ConnectionFailed,
        Disconnecting,
        Disconnected,
        Ending,
        Closing,
        Completed = Connected,
        closed = Disconnected,
    }
}
