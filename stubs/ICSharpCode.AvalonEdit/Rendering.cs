// Stand-in for AvalonEdit (the WPF text editor): the text view. It lays out no text; it draws the
// background renderers it holds, which get no geometry since no line is laid out.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DALMELIO.AvalonEdit.Document;

namespace DALMELIO.AvalonEdit.Rendering
{
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret
    }

    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }
        void Draw(TextView textView, DrawingContext drawingContext);
    }

    public class TextView : FrameworkElement
    {
        public IList<IBackgroundRenderer> BackgroundRenderers { get; } = new List<IBackgroundRenderer>();
        public Brush CurrentLineBackground { get; set; }
        public TextEditorOptions Options { get; set; } = new TextEditorOptions();

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            foreach (var renderer in BackgroundRenderers)
                renderer.Draw(this, drawingContext);
        }
    }

    /// <summary>Builds the outline of segments from the laid-out lines of a text view.</summary>
    public sealed class BackgroundGeometryBuilder
    {
        public void AddSegment(TextView textView, ISegment segment)
        {
        }

        /// <summary>No line is laid out, so no segment has an outline.</summary>
        public Geometry CreateGeometry() => null;
    }
}
