namespace DALMELIO.Core
{
    /// <summary>
    /// Common mark of every image kind (IVPImage, IICogImage, IBitmap); callers test for the kind
    /// they handle.
    /// </summary>
    public interface IImage
    {
    }
}
