namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// A value that can be dragged with a slider; while dragging the upload may wait.
    /// </summary>
    public interface ISlideDrag
    {
        bool IsDragging { get; }

        bool IsDelayUploadValue { get; set; }
    }
}
