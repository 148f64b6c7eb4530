namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    using System.Windows.Media;
    using DALMELIO.Presentation.ViewModels.Geometry;

    /// <summary>
    /// An object from an ObjectPool - doesnt do anything to warrant its own implementation
    /// </summary>
    internal class VPDrawingVisual : DrawingVisual
    {
        /// <summary>
        /// Set by the pool on Get and cleared on Return, so a pooled visual never keeps its old
        /// geometry.
        /// </summary>
        public VPGeometryViewModel Geometry { get; set; }
    }
}
