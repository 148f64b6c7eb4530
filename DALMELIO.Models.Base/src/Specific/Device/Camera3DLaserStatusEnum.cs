namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// State of the laser or sampling of a 3D camera.
    /// </summary>
    public enum Camera3DLaserStatusEnum
    {
        Off = 0,
        On,
        Open,
        Opened,
        Close,
        Closed,
        Ready,
        Started,
        Stopped,
        BeginSampling,
        EndSampling,
        Finish,
    }
}
