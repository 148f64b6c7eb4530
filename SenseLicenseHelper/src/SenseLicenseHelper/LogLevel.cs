namespace SenseLicenseHelper
{
    /// <summary>
    /// Levels LicenseManager writes its log lines at.
    /// </summary>
    internal enum LogLevel
    {
        Error,
        Fatal,
    }
}
