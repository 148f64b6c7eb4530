// Stand-in for AvalonEdit (the WPF text editor): the text view. It lays out no text; it draws the
// background renderers it holds, which get no geometry since no line is laid out, and holds the line
// transformers, which a laid-out line would be shown through.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

#if ICSHARPCODE
using ICSharpCode.AvalonEdit.Document;
namespace ICSharpCode.AvalonEdit.Rendering
#else
using DALMELIO.AvalonEdit.Document;
namespace DALMELIO.AvalonEdit.Rendering
#endif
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
        public IList<IVisualLineTransformer> LineTransformers { get; } = new List<IVisualLineTransformer>();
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

    /// <summary>Changes how the elements that show a laid-out line of the document look.</summary>
    public interface IVisualLineTransformer
    {
        void Transform(DocumentLine line, IList<VisualLineElement> elements);
    }

    /// <summary>A run of a laid-out line, given by its document offset and length, and how it is drawn.</summary>
    public class VisualLineElement
    {
        public VisualLineElement(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }
        public int Length { get; }
        public VisualLineElementTextRunProperties TextRunProperties { get; } = new VisualLineElementTextRunProperties();
    }

    public class VisualLineElementTextRunProperties
    {
        public Brush BackgroundBrush { get; private set; }

        public void SetBackgroundBrush(Brush brush) => BackgroundBrush = brush;
    }

    /// <summary>A line transformer that colours the document line by line.</summary>
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        private IList<VisualLineElement> mElements;

        public void Transform(DocumentLine line, IList<VisualLineElement> elements)
        {
            mElements = elements;
            try
            {
                ColorizeLine(line);
            }
            finally
            {
                mElements = null;
            }
        }

        protected abstract void ColorizeLine(DocumentLine line);

        /// <summary>Changes the elements of the line being coloured that lie in the document range, each
        /// element whole.</summary>
        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            foreach (var element in mElements)
            {
                if (element.Offset < endOffset && element.Offset + element.Length > startOffset)
                    action(element);
            }
        }
    }
}
