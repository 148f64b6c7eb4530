namespace DALMELIO.Models.Base.Specific.Device.Factory
{
    /// <summary>
    /// Marks the view model of a device, as the device view model factory creates it.
    /// </summary>
    public interface IDeviceViewModel
    {
    }
}
