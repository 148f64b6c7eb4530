namespace DALMELIO.Presentation.ViewModels
{
    /// <summary>
    /// How an image display sizes its image: fitted to the view, or at its original size.
    /// </summary>
    public enum ZoomMode
    {
        Fill,
        Original,

        // Names the algorithm views use for the same modes.
        FitScreen = Fill,
        Fit = Fill,
        Fixed = Original,
        Manual = Original,
    }
}
