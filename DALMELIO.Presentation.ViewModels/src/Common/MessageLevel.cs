namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// Severity of the message a view model shows.
    /// </summary>
    public enum MessageLevel
    {
        Normal,
        Information,
        Warning,
        Error,

        Info = Information
    }
}
