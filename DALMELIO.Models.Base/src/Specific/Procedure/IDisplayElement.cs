namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// An element shown on a canvas, moved and resized through its display cell.
    /// </summary>
    public interface IDisplayElement
    {
        IDisplayCell DisplayCell { get; }
    }
}
