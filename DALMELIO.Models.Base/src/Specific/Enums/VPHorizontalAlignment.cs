namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Horizontal alignment of a cell content; the values follow the WPF HorizontalAlignment values.
    /// </summary>
    public enum VPHorizontalAlignment
    {
        Left = 0,
        Center,
        Right,
        Stretch,
    }
}
