namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Laser colors of a structured-light 3D camera that a camera plugin translates into its
    /// SDK's projector color. The values are those the RVC plugin sends for them, so a color that
    /// is passed through unchanged is never read as another one.
    /// </summary>
    public enum Camera3DLaserColor
    {
        White = 4,
        Red = 8,
    }
}
