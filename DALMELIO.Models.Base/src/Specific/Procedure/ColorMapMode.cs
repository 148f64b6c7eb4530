namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Colouring of a height map or gray image in the display.
    /// </summary>
    public enum ColorMapMode
    {
        Off = 0,
        Gray,
        Jet,
        HSL,
        Height,
        Pseudo,
    }
}
