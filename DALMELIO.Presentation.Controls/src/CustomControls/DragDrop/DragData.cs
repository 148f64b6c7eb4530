namespace DALMELIO.Presentation.Controls.CustomControls.DragDrop
{
    /// <summary>
    /// What a drag within the shell carries under the "DragData" data format: the dragged item
    /// (a tool, a flow item or a flow) for the drop target to handle.
    /// </summary>
    public class DragData
    {
        public object Parameter { get; set; }
    }
}
