namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Outcome of a log-in.
    /// </summary>
    public enum LoginResult
    {
        Success = 0,
        NotExist,
        PasswordNotMatch,
        IDNotMatch,
        EmptyInput,
        Forbiden,
        AccountNotInRuntime,
        Successful = Success,
    }
}
