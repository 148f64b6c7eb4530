/*
 * Configuration result levels. None is declared last (3), so the default value is Success, not
 * None.
 */
namespace DALMELIO.Services.Zalnovio.MPA
{
    public enum ConfigStatus
    {
        Success,
        Warning,
        Error,
        None
    }
}
