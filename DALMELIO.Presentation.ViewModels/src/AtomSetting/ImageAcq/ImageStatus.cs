namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Load state of a preview image source.
    /// </summary>
    public enum ImageStatus
    {
        Loading,
        Ready,
        Error,
    }
}
