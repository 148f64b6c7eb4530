namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// Marks a visitor as the visitor of a camera.
    /// </summary>
    public interface ICameraVistor
    {
    }
}
