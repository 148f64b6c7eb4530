namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Direction of a camera IO line.
    /// </summary>
    public enum CameraLineModeEnum
    {
        Input = 0,
        Output,
        Strobe,
    }
}
