namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Capture modes of a structured-light 3D camera that a camera plugin translates into its
    /// SDK's own mode. The values are those the RVC plugin sends for them, so a mode that is
    /// passed through unchanged is never read as another one.
    /// </summary>
    public enum Camera3DCaptureMode
    {
        HDR = 1,
        FourPhase = 16,
    }
}
