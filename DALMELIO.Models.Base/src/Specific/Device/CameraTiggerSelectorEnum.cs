namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Which acquisition event a trigger starts.
    /// </summary>
    public enum CameraTiggerSelectorEnum
    {
        FrameStart = 0,
        AcquisitionStart,
        LineStart,
        ExposureStart,
        FrameBurstStart,
        Off,
    }
}
