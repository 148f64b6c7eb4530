namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// How many frames a camera grabs per start.
    /// </summary>
    public enum CameraAcquisitionModeEnum
    {
        Continuous = 0,
        SingleFrame,
        MultiFrame,
        Trigger,
        Cycle,
        Off,
        Continous = Continuous,
        Continues = Continuous,
    }
}
