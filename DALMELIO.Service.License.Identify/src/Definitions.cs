/*
 * Defines a host name constant and two required version strings as shared constants.
 */
namespace DALMELIO.Service.License.Identify
{
    internal static class Definitions
    {
        public const string Localhost                   = "localhost";
        public const string RequiredRuntimeVersion      = "6.10.2000.202";
        public const string RequiredCmContainerVersion  = "3.0";
    }
}
