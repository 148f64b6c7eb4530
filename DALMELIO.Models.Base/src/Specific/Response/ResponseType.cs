namespace DALMELIO.Models.Base.Specific.Response
{
    /// <summary>
    /// Device kind that a response talks to.
    /// </summary>
    public enum ResponseType
    {
        PLC = 0,
        TCP,
        OPCUA,
    }
}
