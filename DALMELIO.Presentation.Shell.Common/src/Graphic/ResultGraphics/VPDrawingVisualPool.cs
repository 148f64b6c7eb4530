/*
 * Reuses VPDrawingVisual objects through a thread-safe stack: Get pops a spare visual or creates
 * one and binds the geometry, and Return unbinds it before pushing it back.
 */
namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    using System.Collections.Concurrent;
    using DALMELIO.Presentation.ViewModels.Geometry;

    /// <summary>
    /// The thread safe object pool used whenever we need an VPDrawingVisual
    /// </summary>
    internal class VPDrawingVisualPool
    {
        private readonly ConcurrentStack<VPDrawingVisual> _objects;
        private readonly int _maxSize = int.MaxValue;

        public VPDrawingVisualPool(int maxSize = 9999999)
        {
            this._objects = new ConcurrentStack<VPDrawingVisual>();
            this._maxSize = maxSize;
        }

        public VPDrawingVisual Get(VPGeometryViewModel geometry)
        {
            VPDrawingVisual item = null;
            if (this._objects.TryPop(out var drawingVisual))
            {
                item = drawingVisual;
            }
            else
            {
                item = new VPDrawingVisual();
            }
            item.Geometry = geometry;
            return item;
        }

        public void Return(VPDrawingVisual obj)
        {
            obj.Geometry = null;
            // Geometry is cleared first so the pooled visual holds no view model; once Count
            // reaches _maxSize, the visual is dropped rather than stored.
            if (this._objects.Count < this._maxSize) this._objects.Push(obj);
        }
    }
}
