/*
 * A device states which configuration method it supports and applies a config object through that
 * method.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IDeviceApplyConfiguration
    {
        DeviceApplyConfigurationMethodEnum SupportConfigurationMethod { get; }

        void ApplyConfiguration(DeviceApplyConfigurationMethodEnum method, object config);
    }
}
