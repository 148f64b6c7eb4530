namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Whether a camera waits for a trigger before it grabs.
    /// </summary>
    public enum CameraTriggerModeEnum
    {
        Off = 0,
        On,
        Software,
        Hardware,
        OFF = Off,
        ON = On,
    }
}
