namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// How a device takes a whole configuration object.
    /// </summary>
    public enum DeviceApplyConfigurationMethodEnum
    {
        None = 0,
    }
}
