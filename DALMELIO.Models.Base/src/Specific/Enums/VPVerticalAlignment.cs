namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Vertical alignment of a cell content; the values follow the WPF VerticalAlignment values.
    /// </summary>
    public enum VPVerticalAlignment
    {
        Top = 0,
        Center,
    }
}
