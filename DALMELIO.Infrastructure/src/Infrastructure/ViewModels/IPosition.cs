namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// An item placed on a canvas by its top-left corner.
    /// </summary>
    public interface IPosition
    {
        double Top { get; set; }
        double Left { get; set; }
    }
}
