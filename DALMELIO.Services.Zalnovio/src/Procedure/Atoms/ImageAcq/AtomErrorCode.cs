namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// Error code an acquisition step writes to its ErrorCode result; Normal means no error.
    /// </summary>
    public enum AtomErrorCode
    {
        Normal = 0,
    }
}
