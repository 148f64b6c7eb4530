/*
 * Requires a setting to expose a read-only DeviceID string.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public interface IAtomDeviceSetting
    {
        string DeviceID { get; }
    }
}
