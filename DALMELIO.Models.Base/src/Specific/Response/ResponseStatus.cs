namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// State of a response.
    /// </summary>
    public enum ResponseStatus
    {
        Normal = 0,
        Free,
        Failed,
    }
}
