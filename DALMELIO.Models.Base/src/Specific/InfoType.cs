namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Severity of a build or run message.
    /// </summary>
    public enum InfoType
    {
        Information = 0,
        Warning,
        Error,
        Success,
        Failed,
        Question,
        Hardware,
        ValueIsNull,
        Warn = Warning,
        WARN = Warning,
        ERR = Error,
        ERROR = Error,
        FAIL = Failed,
    }
}
