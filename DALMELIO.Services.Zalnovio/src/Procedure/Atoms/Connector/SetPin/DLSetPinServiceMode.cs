/*
 * Selects the pin-setting service in use; the first member (0) is the default value.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
    public enum DLSetPinServiceMode
    {
        DALMELIO = 0,
        Cog = 1
    }
}
