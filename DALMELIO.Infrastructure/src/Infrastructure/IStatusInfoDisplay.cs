namespace DALMELIO.Infrastructure
{
    /// <summary>
    /// The status bar text of the main window; the shell registers it as a service.
    /// </summary>
    public interface IStatusInfoDisplay
    {
        string StatusText { get; set; }
    }
}
