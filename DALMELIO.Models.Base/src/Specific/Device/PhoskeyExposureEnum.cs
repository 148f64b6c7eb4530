namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Exposure level of a Phoskey 3D camera; the value is the level number written to the device.
    /// Only the level the callers name is listed.
    /// </summary>
    public enum PhoskeyExposureEnum
    {
        ExposureTime_5 = 0,
    }
}
