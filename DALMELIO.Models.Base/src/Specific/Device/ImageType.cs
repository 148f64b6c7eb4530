namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Kind of image object held by an image data result.
    /// </summary>
    public enum ImageType
    {
        Bitmap = 0,
        Gray,
        Color,
        BGR,
        OpenCV,
        ICogImage,
        BayerRG8,
        Bmp = Bitmap,
        Grayscale = Gray,
        IICogImage = ICogImage,
    }
}
