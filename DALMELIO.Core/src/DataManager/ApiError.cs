/*
 * Lists error codes for data-manager calls, where the zero value is None.
 */
namespace DALMELIO.Core.DataManager
{
    public enum ApiError
    {
        None = 0,
    }
}
