namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Colour kind of a preview image; Unknown until it has been worked out from the bitmap.
    /// </summary>
    public enum PictureColor
    {
        Unknown,
        Gray,
        Rgb,
    }
}
