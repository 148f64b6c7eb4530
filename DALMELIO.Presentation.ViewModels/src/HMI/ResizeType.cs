namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// How HMIToolResizeViewModel resizes: the selected tools each on their own (the default), or
    /// the combined tools together as one group.
    /// </summary>
    public enum ResizeType
    {
        Resize,
        Combine
    }
}
