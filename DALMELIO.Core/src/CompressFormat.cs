namespace DALMELIO.Core
{
    /// <summary>
    /// Encoding used when an image is packed into bytes.
    /// </summary>
    public enum CompressFormat
    {
        FORMAT_BMP
    }
}
