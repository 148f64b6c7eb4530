namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Automatic exposure mode of a camera.
    /// </summary>
    public enum CameraExposureAutoEnum
    {
        Off = 0,
        Once,
        Continuous,
        FixedFrame,
        Auto = Continuous,
    }
}
