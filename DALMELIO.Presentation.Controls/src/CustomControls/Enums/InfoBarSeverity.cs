namespace DALMELIO.Presentation.Controls.CustomControls.Enums
{
    /// <summary>
    /// Severity of a message shown in an info bar: compile results of the C# script atom and
    /// the status of Cognex inner atoms are mapped to it.
    /// </summary>
    public enum InfoBarSeverity
    {
        Informational,
        Success,
        Warning,
        Error
    }
}
