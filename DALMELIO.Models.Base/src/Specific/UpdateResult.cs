namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Result of saving an account or role.
    /// </summary>
    public enum UpdateResult
    {
        OK,
        Error,
        UpdateDBError,
    }
}
