namespace DALMELIO.Services.Zalnovio.Procedure
{
    /// <summary>
    /// Values an atom writes to its ErrorCode result when it reports its own run error.
    /// </summary>
    public enum E_AtomRunningErrorCode
    {
        NoError = 0,
        ImageIsNull = 1,
    }
}
